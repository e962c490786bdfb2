// Stand-in for NGUI's UIProgressBar: holds a value clamped to 0..1. When the value changes it runs
// its onChange list (not nested: a change made by an onChange delegate runs no list). Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	// The bar whose onChange list is running, else null.
	static UIProgressBar current;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mValue == val) return;
			mValue = val;
			if (current == null)
			{
				current = this;
				try { EventDelegate.Execute(onChange); }
				finally { current = null; }
			}
			ForceUpdate();
		}
	}

	/// <summary>Brings the bar's look up to date with the value at once. Nothing is drawn here.</summary>
	public virtual void ForceUpdate() { }
}
