// Stand-in for NGUI's EventDelegate: a callback that NGUI widgets keep in lists (UIButton.onClick,
// UIProgressBar.onChange, UIInput.onSubmit...). It is made either from a C# callback or from a
// target MonoBehaviour and a method name (found by reflection, public or not); a method with
// parameters takes their values from `parameters`, one Parameter per method parameter.
// As in NGUI it is serializable: a copied object (Instantiate) gets copies aimed at its own
// components; a C# callback is not serialized and so is not copied.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	/// <summary>The value handed to one parameter of the target method.</summary>
	[Serializable]
	public class Parameter
	{
		public object value;
	}

	MonoBehaviour mTarget;
	string mMethodName;
	Parameter[] mParameters;
	[NonSerialized] Callback mCallback;
	[NonSerialized] MethodInfo mMethod;

	public EventDelegate(Callback call) { mCallback = call; }

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
		if (target != null && Method == null)
			Debug.LogError("Could not find method '" + methodName + "' on " + target.GetType());
	}

	MethodInfo Method
	{
		get
		{
			if (mMethod == null && mTarget != null && !string.IsNullOrEmpty(mMethodName))
				for (Type t = mTarget.GetType(); t != null && mMethod == null; t = t.BaseType)
					mMethod = t.GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			return mMethod;
		}
	}

	/// <summary>One entry per parameter of the target method (empty for callbacks and methods without parameters).</summary>
	public Parameter[] parameters
	{
		get
		{
			if (mParameters == null)
			{
				int count = Method != null ? Method.GetParameters().Length : 0;
				mParameters = new Parameter[count];
				for (int i = 0; i < count; i++) mParameters[i] = new Parameter();
			}
			return mParameters;
		}
	}

	/// <summary>Runs the callback or the target's method. Returns false when there was nothing to run.</summary>
	public bool Execute()
	{
		if (mCallback != null)
		{
			mCallback();
			return true;
		}
		MethodInfo method = Method;
		if (method == null || mTarget == null) return false;
		Parameter[] ps = parameters;
		object[] args = new object[ps.Length];
		for (int i = 0; i < ps.Length; i++) args[i] = ps[i].value;
		try
		{
			method.Invoke(method.IsStatic ? null : mTarget, args);
		}
		catch (TargetInvocationException e)
		{
			System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
		return true;
	}

	/// <summary>Runs every delegate of the list in order (a copy, so delegates may change the list).</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate del in list.ToArray())
			if (del != null) del.Execute();
	}

	/// <summary>Replaces the list's contents with the one delegate.</summary>
	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		if (list == null) return;
		list.Clear();
		list.Add(del);
	}
}
