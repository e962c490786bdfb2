using UnityEngine;
using BrataRen.MergeDragons;

public class Component_NGUI_ManualTimedOffer : MonoBehaviour
{
	public UILabel CountdownLabel;
	
	private BundleData currentBundle;
	
	/// <summary>
	/// Starts hidden; the offer is shown only while a bundle timer is running.
	/// </summary>
	public void Init()
	{
		gameObject.SetActive(false);
	}
	
	public void OnButtonClicked()
	{
		if( currentBundle != null )
			Singleton< InLevel_UIEventHandler >.Instance.ShowTimedBundle(currentBundle);
	}
	
	private void TimerListener(string i_timerID, double i_duration, double i_remaining, EnumTimerStatus i_timerStatus)
	{
		// On expiry the bundle is marked expired, its timer stops and the button hides; otherwise
		// the label shows the time left.
		if (i_timerStatus == EnumTimerStatus.EXPIRED)
		{
			StopTimerForCurrentBundle();
		}
		else
		{
			// we'll always show the countdown (no extra buffer for when the offer is available to buy)
			CountdownLabel.text = GGEventDefinition.FormatTimeSpanWithUnits(System.TimeSpan.FromSeconds(i_remaining));
		}
	}
	
	private void StopTimerForCurrentBundle()
	{
		// Without a current bundle nothing is stopped and the button stays as it is.
		if( currentBundle != null )
		{
			GGServices.GetDB().SetInt(currentBundle.ID, (int) BundleStatus.EXPIRED, false);
            GGServices.GetBundleManager().StopBundleTimer(currentBundle.ID);
            gameObject.SetActive(false);
		}
	}
}
