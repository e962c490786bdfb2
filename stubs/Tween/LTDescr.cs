// Stand-in for LeanTween's LTDescr: one running tween, returned by the LeanTween calls so that its
// options can be chained (setEase, setDelay, setOnUpdate, setOnComplete). The LeanTween runner
// advances it each frame (see LeanTween.cs).
using System;
using UnityEngine;

public class LTDescr
{
	internal enum Kind { Value, Scale, MoveLocal, Move, DelayedCall }

	public int id { get; internal set; }

	internal Kind kind;
	internal GameObject target;
	internal bool hasTarget;
	internal Vector3 from;
	internal Vector3 to;
	internal bool fromSet;
	internal float time;
	internal float delay;
	internal float passed;
	internal bool paused;
	internal bool removed;
	internal LeanTweenType ease = LeanTweenType.linear;
	internal Action<float> onUpdateFloat;
	internal Action onComplete;

	public LTDescr setEase(LeanTweenType easeType)
	{
		ease = easeType;
		return this;
	}

	public LTDescr setDelay(float delay)
	{
		this.delay = delay;
		return this;
	}

	public LTDescr setOnUpdate(Action<float> onUpdate)
	{
		onUpdateFloat = onUpdate;
		return this;
	}

	public LTDescr setOnComplete(Action onComplete)
	{
		this.onComplete = onComplete;
		return this;
	}

	/// <summary>Advances the tween by dt seconds. Returns true when it has reached its end.</summary>
	internal bool Advance(float dt)
	{
		if (delay > 0f)
		{
			delay -= dt;
			if (delay > 0f) return false;
			dt = -delay;
			delay = 0f;
		}
		if (!fromSet)
		{
			fromSet = true;
			if (kind == Kind.Scale) from = target.transform.localScale;
			else if (kind == Kind.MoveLocal) from = target.transform.localPosition;
			else if (kind == Kind.Move) from = target.transform.position;
		}
		passed += dt;
		float ratio = time <= 0f ? 1f : Mathf.Clamp01(passed / time);
		float e = LeanTween.Ease(ease, ratio);
		Vector3 v = from + (to - from) * e;
		switch (kind)
		{
			case Kind.Value: if (onUpdateFloat != null) onUpdateFloat(v.x); break;
			case Kind.Scale: target.transform.localScale = v; break;
			case Kind.MoveLocal: target.transform.localPosition = v; break;
			case Kind.Move: target.transform.position = v; break;
		}
		return ratio >= 1f;
	}
}
