/*
 * Renders a level countdown as a colored slider and a time label. SetTimerValue sets the color
 * band, plus button, clock shake and the flag that OnTimerClicked reads to open the buy-time
 * popup.
 */
using UnityEngine;
using I2.Loc;
using System;
using Script = I2.Loc.ScriptLocalization.Script;

public class Component_NGUI_LevelTimer : MonoBehaviour
{

	public Transform PlusButtonTransform;
	public Transform ClockTransform;
	public UILabel TimerLabel;
	public UISlider Slider;
	public UISprite sliderFill;
	private Vector3 initialClockPosition;

	bool isBuyTimeActive = false;

	float shakeAmplitude = 15f;
	float shakeFrequency = 60f;

	void Start()
	{
		initialClockPosition = ClockTransform.localPosition;
	}
		
	public void SetTimerValue(float currentTimeInSeconds, float totalTimeInseconds, bool isPaused)
	{

		float fillAmount = currentTimeInSeconds / totalTimeInseconds;
		fillAmount = Mathf.Clamp01( fillAmount );

		Slider.value = fillAmount;

		isBuyTimeActive = false;

		// Bands follow the remaining fraction. 20 of 100 seconds gives 0.2, which is red with the
		// plus button and shake; 0.25 up to 0.5 is yellow; 0.5 and above is green.
		if (fillAmount < 0.25f)
		{
			sliderFill.color = Color.red;
			PlusButtonTransform.gameObject.SetActive( true );

			// A sine swing moves the clock left and right by up to one unit from its Start
			// position.
			ClockTransform.localPosition = initialClockPosition + Mathf.Sin( shakeFrequency * Time.time ) * Vector3.right ;
			isBuyTimeActive = true;

		}
		else if (fillAmount < 0.5f)
		{
			sliderFill.color = Color.yellow;
			PlusButtonTransform.gameObject.SetActive( false );

		}
		else
		{
			sliderFill.color = Color.green;
			PlusButtonTransform.gameObject.SetActive( false );
		}

		if(isPaused)
			TimerLabel.text = Script.Paused;
		else
			TimerLabel.text = FormatTimeSpan(TimeSpan.FromSeconds(Mathf.Max( currentTimeInSeconds, 0)));

	}

	public void OnTimerClicked()
	{
		if (isBuyTimeActive)
			InLevel_UIEventHandler.Instance.ShowBuyTimePopup();
	}

	public static string FormatTimeSpan(float timeInSeconds)
	{
		return FormatTimeSpan( TimeSpan.FromSeconds( timeInSeconds ) );
	}

	public static string FormatTimeSpan(TimeSpan timeSpan)
	{

		// Uses the Minutes and Seconds components: 90 s gives "1m 30s", 45 s gives "45s", and
		// hours are not shown.
		if( timeSpan.Minutes > 0)
			return string.Format("{0}m {1}s", timeSpan.Minutes, timeSpan.Seconds );

		return string.Format("{0}s", timeSpan.Seconds );
	}
}
