// Stand-in for iTween, the tweening library, as far as the game calls it (MoveBy, Stop, StopByName).
// As in iTween, a tween is an iTween component added to the object it animates, so the engine loop
// updates it every frame (by Time.deltaTime) and it goes away with its object. The tween is described
// by a Hashtable (iTween.Hash("name", ..., "time", ...)); keys are read case-insensitively:
//   MoveBy   "amount" (Vector3) or "x"/"y"/"z": moved along the object's own axes ("space" Space.Self,
//            the default) or the world's, a little each frame, so it adds to other movement.
// Common keys: "name", "time" (seconds, default 1), "delay", "easetype" (default easeOutExpo),
// "looptype" (none; loop starts over; pingPong runs back and forth), and "oncomplete" (a method name
// sent with "oncompleteparams" to "oncompletetarget", default the animated object). oncomplete is
// sent at the end of the tween, and with a loop at the end of every run. As in iTween, a tween of the
// same kind started on an object replaces the one running there, unless both have the same
// arguments, in which case the new one is dropped. Stop / StopByName end tweens where they are,
// without oncomplete.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum LoopType { none, loop, pingPong }

	public enum EaseType { easeOutQuad, easeOutQuint, easeOutExpo }

	Hashtable args;
	string tweenName;
	float time = 1f;
	float delay;
	LoopType loopType = LoopType.none;
	EaseType easeType = EaseType.easeOutExpo;
	Space space = Space.Self;

	bool started;
	bool isRunning;
	bool disposed;
	bool reverse;
	float runningTime;
	Vector3 amount;
	Vector3 lastValue;

	public static Hashtable Hash(params object[] args)
	{
		if (args.Length % 2 != 0)
		{
			Debug.LogError("Tween Error: Hash requires an even number of arguments!");
			return null;
		}
		Hashtable table = new Hashtable(args.Length / 2);
		for (int i = 0; i < args.Length - 1; i += 2)
			table.Add(args[i], args[i + 1]);
		return table;
	}

	public static void MoveBy(GameObject target, Hashtable args)
	{
		if (target == null || args == null) return;
		Hashtable clean = new Hashtable();
		foreach (DictionaryEntry e in args) clean[e.Key.ToString().ToLowerInvariant()] = e.Value;
		iTween tween = target.AddComponent<iTween>();
		tween.args = clean;
		tween.tweenName = clean["name"] as string;
		if (clean.Contains("time")) tween.time = Convert.ToSingle(clean["time"]);
		if (clean.Contains("delay")) tween.delay = Convert.ToSingle(clean["delay"]);
		if (clean["looptype"] is LoopType lt) tween.loopType = lt;
		if (clean["easetype"] is EaseType et) tween.easeType = et;
		if (clean["space"] is Space sp) tween.space = sp;
	}

	/// <summary>Ends every tween on the object.</summary>
	public static void Stop(GameObject target)
	{
		if (target == null) return;
		foreach (iTween item in target.GetComponents<iTween>()) item.Dispose();
	}

	/// <summary>Ends the tweens of that name on the object.</summary>
	public static void StopByName(GameObject target, string name)
	{
		if (target == null) return;
		foreach (iTween item in target.GetComponents<iTween>())
			if (item.tweenName == name) item.Dispose();
	}

	void Update()
	{
		if (disposed) return;
		// A copy made by Instantiate carries no arguments (a Hashtable is not serialized): it ends.
		if (args == null) { Dispose(); return; }
		float dt = Time.deltaTime;
		if (!started)
		{
			if (delay > 0f)
			{
				delay -= dt;
				if (delay > 0f) return;
				dt = -delay;
			}
			started = true;
			TweenStart();
			if (disposed) return;
		}
		runningTime += dt;
		if (runningTime < time)
		{
			float p = runningTime / time;
			Apply(reverse ? 1f - p : p);
			return;
		}
		// the end of a run
		Apply(reverse ? 0f : 1f);
		if (loopType == LoopType.none)
		{
			Dispose();
		}
		else
		{
			runningTime = 0f;
			if (loopType == LoopType.pingPong) reverse = !reverse;
			else Apply(0f);
		}
		CallBack("oncomplete");
	}

	void TweenStart()
	{
		ConflictCheck();
		if (disposed) return;
		amount = args["amount"] is Vector3 a ? a : Vector3.zero;
		if (args.Contains("x")) amount.x = Convert.ToSingle(args["x"]);
		if (args.Contains("y")) amount.y = Convert.ToSingle(args["y"]);
		if (args.Contains("z")) amount.z = Convert.ToSingle(args["z"]);
		lastValue = Vector3.zero;
		isRunning = true;
	}

	// Moves by the part of the amount gained since the last frame.
	void Apply(float p)
	{
		Vector3 v = amount * Ease(easeType, p);
		Vector3 delta = v - lastValue;
		lastValue = v;
		transform.Translate(delta, space);
	}

	// A running tween on this object is replaced, unless its arguments are the same as this one's,
	// in which case this one is dropped.
	void ConflictCheck()
	{
		foreach (iTween item in GetComponents<iTween>())
		{
			if (item == this || item.disposed || !item.isRunning) continue;
			if (SameArgs(item.args, args)) { Dispose(); return; }
			item.Dispose();
		}
	}

	static bool SameArgs(Hashtable a, Hashtable b)
	{
		if (a.Count != b.Count) return false;
		foreach (DictionaryEntry e in a)
			if (!b.Contains(e.Key) || !Equals(e.Value, b[e.Key])) return false;
		return true;
	}

	void CallBack(string key)
	{
		string methodName = args[key] as string;
		if (string.IsNullOrEmpty(methodName)) return;
		GameObject target = args[key + "target"] as GameObject;
		if (target == null) target = gameObject;
		if (target == null) return;
		target.SendMessage(methodName, args[key + "params"], SendMessageOptions.DontRequireReceiver);
	}

	void Dispose()
	{
		if (disposed) return;
		disposed = true;
		isRunning = false;
		Destroy(this);
	}

	static float Ease(EaseType type, float t)
	{
		switch (type)
		{
			case EaseType.easeOutQuad: return -t * (t - 2f);
			case EaseType.easeOutQuint: { float u = t - 1f; return u * u * u * u * u + 1f; }
			default: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);	// easeOutExpo
		}
	}
}
