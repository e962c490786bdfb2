/*
 * Fills the buy-time popup with its gem cost and the seconds it adds, picking the localized
 * phrasing by the length of time.
 */
using System;
using I2.Loc;
using UnityEngine;
using Script = I2.Loc.ScriptLocalization.Script;

public class Component_NGUI_ModalBuyTime : Component_NGUI_GenericPopup
{
	public UILabel TimeAddedLabel;
	public UILabel GemCostLabel;
	public GameObject SpecialFreeBadge;

	public void SetBuyTimeData(int gemCost, int timeAdded)
	{
		SpecialFreeBadge.SetActive( gemCost == 0 );
		if( gemCost == 0 )
			GemCostLabel.text = string.Format( "[s] {0} [/s]", 50 );
		else
			GemCostLabel.text = gemCost.ToString();

		TimeSpan t = TimeSpan.FromSeconds( timeAdded );

		// Under 60 s reads as seconds. Whole minutes use the singular form only at exactly 60.
		// Otherwise 90 s gives 1 minute and 30 seconds.
		if (timeAdded < 60)
			TimeAddedLabel.text = string.Format( Script.GetTime_HowMuch, timeAdded );
		else if (t.Seconds == 0) {
			if (timeAdded == 60)
				TimeAddedLabel.text = string.Format( Script.GetTime_HowMuch_JustMinute, t.Minutes);
			else
				TimeAddedLabel.text = string.Format( Script.GetTime_HowMuch_JustMinutes, t.Minutes );
		} else
			TimeAddedLabel.text = string.Format( Script.GetTime_HowMuch_MinutesSeconds, t.Minutes, t.Seconds );
	}
}
