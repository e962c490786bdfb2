// Stand-in for NGUI's UIButton. A click (UICamera.Click(gameObject), or SimulateClick() here,
// which the host uses for `click NAME`) sends OnClick to the object; the button then runs its
// onClick list of EventDelegates, if it is enabled. isEnabled is the button's own on/off state
// (NGUI ties it to the collider); a disabled button takes no click.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	// The button whose onClick list is running, else null (a click does not nest).
	static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	/// <summary>The colour the button's widget shows when idle.</summary>
	public Color defaultColor = Color.white;

	[SerializeField] bool mIsEnabled = true;

	public bool isEnabled
	{
		get { return enabled && mIsEnabled; }
		set { mIsEnabled = value; }
	}

	/// <summary>Stub-side entry: a click on this button, as a touch would give. False if it took no click.</summary>
	public bool SimulateClick()
	{
		return UICamera.Click(gameObject);
	}

	protected virtual void OnClick()
	{
		if (current == null && isEnabled)
		{
			current = this;
			try { EventDelegate.Execute(onClick); }
			finally { current = null; }
		}
	}
}
