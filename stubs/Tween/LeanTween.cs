// Stand-in for LeanTween, the tweening library: the calls the game makes (value, scale, move,
// moveLocal, delayedCall, pause/resume, cancelAll). A tween advances every frame by Time.deltaTime
// (after its delay), following its ease from the start value to the end value; after its duration it
// sits at the end value and its onComplete runs, then it is dropped. scale/move/moveLocal start from
// the object's value when the delay ends. A tween whose object is destroyed is dropped silently.
// The tweens are run by a hidden "~LeanTween" object (kept across level loads) that the engine
// loop updates like any MonoBehaviour; it is made on the first tween.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LeanTween
{
	static LeanTweenRunner s_runner;
	static int s_nextId;

	static List<LTDescr> Tweens
	{
		get
		{
			if (s_runner == null)
			{
				GameObject go = new GameObject("~LeanTween");
				UnityEngine.Object.DontDestroyOnLoad(go);
				s_runner = go.AddComponent<LeanTweenRunner>();
			}
			return s_runner.tweens;
		}
	}

	static LTDescr Add(LTDescr d, float time)
	{
		d.id = ++s_nextId;
		d.time = time;
		Tweens.Add(d);
		return d;
	}

	public static LTDescr value(float from, float to, float time)
	{
		return Add(new LTDescr { kind = LTDescr.Kind.Value, from = new Vector3(from, 0f, 0f), to = new Vector3(to, 0f, 0f), fromSet = true }, time);
	}

	public static LTDescr value(GameObject gameObject, float from, float to, float time)
	{
		LTDescr d = value(from, to, time);
		d.target = gameObject;
		d.hasTarget = true;
		return d;
	}

	public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
	{
		return Add(new LTDescr { kind = LTDescr.Kind.Scale, target = gameObject, hasTarget = true, to = to }, time);
	}

	public static LTDescr move(GameObject gameObject, Vector3 to, float time)
	{
		return Add(new LTDescr { kind = LTDescr.Kind.Move, target = gameObject, hasTarget = true, to = to }, time);
	}

	public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
	{
		return Add(new LTDescr { kind = LTDescr.Kind.MoveLocal, target = gameObject, hasTarget = true, to = to }, time);
	}

	/// <summary>Runs the callback once the delay has passed.</summary>
	public static LTDescr delayedCall(float delayTime, Action callback)
	{
		LTDescr d = Add(new LTDescr { kind = LTDescr.Kind.DelayedCall, fromSet = true }, 0f);
		d.delay = delayTime;
		d.onComplete = callback;
		return d;
	}

	public static void pause(int uniqueId)
	{
		LTDescr d = Find(uniqueId);
		if (d != null) d.paused = true;
	}

	public static void resume(int uniqueId)
	{
		LTDescr d = Find(uniqueId);
		if (d != null) d.paused = false;
	}

	/// <summary>Drops every tween without running its onComplete.</summary>
	public static void cancelAll()
	{
		if (s_runner == null) return;
		foreach (LTDescr d in s_runner.tweens) d.removed = true;
		s_runner.tweens.Clear();
	}

	static LTDescr Find(int id)
	{
		if (s_runner == null) return null;
		return s_runner.tweens.Find(d => d.id == id);
	}

	/// <summary>The eased fraction (0..1 in, curve value out) of a tween's progress.</summary>
	internal static float Ease(LeanTweenType type, float t)
	{
		switch (type)
		{
			case LeanTweenType.easeInQuad: return t * t;
			case LeanTweenType.easeOutQuad: return -t * (t - 2f);
			case LeanTweenType.easeInOutQuad:
				return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
			case LeanTweenType.easeOutCubic: { float u = t - 1f; return u * u * u + 1f; }
			case LeanTweenType.easeInOutCubic:
				return t < 0.5f ? 4f * t * t * t : (t - 1f) * (2f * t - 2f) * (2f * t - 2f) + 1f;
			case LeanTweenType.easeOutBack: { const float s = 1.70158f; float u = t - 1f; return u * u * ((s + 1f) * u + s) + 1f; }
			default: return t;
		}
	}

	/// <summary>One frame for every tween (called by the runner's Update).</summary>
	internal static void Step(List<LTDescr> tweens, float dt)
	{
		foreach (LTDescr d in tweens.ToArray())
		{
			if (d.removed) continue;
			if (d.hasTarget && d.target == null)
			{
				d.removed = true;
				tweens.Remove(d);
				continue;
			}
			if (d.paused) continue;
			if (!d.Advance(dt)) continue;
			d.removed = true;
			tweens.Remove(d);
			if (d.onComplete != null) d.onComplete();
		}
	}
}
