// Stand-in for NGUI's UIInput: a text field. It holds the typed value and shows it on its label
// (defaultText while the value is empty). Setting value runs onChange when it changes; Submit()
// runs onSubmit, as pressing Enter does. The host types into a field by setting value, then Submit().
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	// The input whose onChange/onSubmit list is running, else null.
	static UIInput current;

	public UILabel label;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	public List<EventDelegate> onSubmit = new List<EventDelegate>();

	[SerializeField] string mValue = "";
	[SerializeField] string mDefaultText = "";

	public string value
	{
		get { return mValue; }
		set
		{
			if (value == null) value = "";
			if (mValue == value) return;
			mValue = value;
			UpdateLabel();
			Run(onChange);
		}
	}

	/// <summary>The text the label shows while the value is empty.</summary>
	public string defaultText
	{
		get { return mDefaultText; }
		set
		{
			mDefaultText = value ?? "";
			UpdateLabel();
		}
	}

	/// <summary>Runs the onSubmit list, as pressing Enter in the field does.</summary>
	public void Submit()
	{
		Run(onSubmit);
	}

	void UpdateLabel()
	{
		if (label != null) label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
	}

	void Run(List<EventDelegate> list)
	{
		if (current != null) return;
		current = this;
		try { EventDelegate.Execute(list); }
		finally { current = null; }
	}
}
