
/*
 * Drives a modal that lets the player choose between high and low performance, stored in the
 * static IsHighPerformance flag that sets the target frame rate. The toggle works as a draft. The
 * label bars follow it as it changes, Okay commits it to the flag and applies the frame rate, and
 * X resets it to the stored flag. The flag converts to and from a float through
 * GetPerformanceAsFloat and InitPerformanceWithFloat.
 */
using UnityEngine;
using BrataRen.MergeDragons;

public class Modal_Battery : MonoBehaviour 
{
	#region vars
	public static bool IsHighPerformance = true;
	public static string FillHigh = "||||||||||||";
	public static string FillLow = "||||||";

	public UILabel Battery_Label;
	public UILabel FPS_Label;
	public Component_NGUI_UITransition m_transitioner;
	public ToggleButton m_performanceToggle;
	#endregion

	#region behaviours
	void Start()
	{
		// Shows the committed setting each time the modal starts.
		m_performanceToggle.Turn(IsHighPerformance);
		SetLabelFills();
	}
	#endregion

	#region public
	public void Event_PerformanceToggled()
	{
		GGAnalyticsHelper.SendUIEvent("ModalBattery", "Performance");
		SetLabelFills();
		if(m_performanceToggle.isOn)
			Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_OptionToggleOn, 1 );
		else
			Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_OptionToggleOff, 1 );
	}

	public void Event_OkayPressed()
	{
		GGAnalyticsHelper.SendUIEvent("ModalBattery", "Okay");

		// The flag changes only here, on confirmation.
		IsHighPerformance = m_performanceToggle.isOn;
		SetApplicationFrameRate();
		m_transitioner.Hide();
	}

	public void Event_XPressed()
	{
		GGAnalyticsHelper.SendUIEvent("ModalBattery", "X");
		// Discards an unconfirmed toggle change.
		m_performanceToggle.Turn(IsHighPerformance);
		m_transitioner.Hide();
	}
	#endregion

	#region static
    public static void SetApplicationFrameRate()
    {
        // High performance targets 60 frames per second; low targets 30.
        int frameRate = IsHighPerformance ? 60 : 30;
        Debug.Log("Setting Target FPS to: " + frameRate);
        Application.targetFrameRate = frameRate;
    }
	#endregion

	#region utils
	void SetLabelFills()
	{
		// Off gives a full battery bar and a short FPS bar, and on swaps them.
		Battery_Label.text = ( m_performanceToggle.isOn == false ) ? FillHigh : FillLow;
		FPS_Label.text = ( m_performanceToggle.isOn == false ) ? FillLow : FillHigh;
	}

	public static float GetPerformanceAsFloat()
	{
		if( IsHighPerformance )
		{
			return 1f;
		}
		else
		{
			return 0f;
		}
	}

	public static void InitPerformanceWithFloat( float performance )
	{
		// The threshold sits at 0.5, so 1 maps to true and 0 to false, matching
		// GetPerformanceAsFloat.
		if( performance >= 0.5f )
		{
			IsHighPerformance = true;
		}
		else
		{
			IsHighPerformance = false;
		}
	}
	#endregion
}
