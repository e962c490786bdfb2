/*
 * Drives the modal that reports whether dragons are asleep or awake. Init switches between the
 * wake-now and shop controls based on AreDragonsSleeping, draws the best-home and alarm icons, and
 * fills the discount and level labels. RefreshInfo updates the countdown, the progress bar and the
 * gem cost. Waking goes through a purchase confirmation, and the cost is checked against the
 * balance again before any charge. The left and right tabs cycle through three description pages,
 * each with a matching pip.
 */
using BrataRen.MergeDragons.BrataRen.Game;
using BrataRen.MergeDragons;
using System;
using UnityEngine;

public class Component_NGUI_ModalDragonSleeping : MonoBehaviour
{
	//---------------------------------------------------------------------------------------------
	// REFERENCES TO OBJECTS USED

	public GameObject WakeNowButton;
	public GameObject ShopButton;
	public GameObject WakeNowText;
	public GameObject DragonSleepingIcon;
	public GameObject DragonAwakeIcon;
	public UILabel WakeNowCostLabel;
	public UILabel TimeToAwakeLabel;
	public UISprite ProgressFill;
	public UILabel DescriptionLabel;
	public UISprite[] Pips;
	public Component_NGUI_DrawnObjectIcon SmallBestHome;
	public Component_NGUI_DrawnObjectIcon LargeBestHome;
	public Component_NGUI_DrawnObjectIcon AlarmIcon;
    public GameObject HomeDiscountcontainer;
    public GameObject AlarmDiscountcontainer;
	public UILabel HomeDiscountLabel;
	public UILabel AlarmDiscountLabel;
    public UILabel HomeLevelLabel;

	//---------------------------------------------------------------------------------------------
	// CACHE

	private int _pageIndex = 0;

	//---------------------------------------------------------------------------------------------
	// TICKS   

	private void Awake()
	{
		// Shows the first page so that the label and pips match the starting index before any tab
		// is pressed.
		ShowDescriptionAtIndex(_pageIndex);
	}

	//---------------------------------------------------------------------------------------------
	// COMMON PUBLIC

	public void RefreshInfo(string timeToAwake, float fractionComplete, int gemCostToWake)
	{
		TimeToAwakeLabel.text = timeToAwake;
		// A fraction of 1 gives a width of 868 and 0.5 gives 434. Nothing clamps the fraction.
		ProgressFill.width = (int)(fractionComplete * 868f);
		WakeNowCostLabel.text = gemCostToWake.ToString();
	}

	public void Init(string bestHomeId, string alarmId, int homeDiscount, int alarmDiscount, bool AreDragonsSleeping)
	{
		WakeNowButton.SetActive(AreDragonsSleeping);
		WakeNowText.SetActive(AreDragonsSleeping);
        ShopButton.SetActive(!AreDragonsSleeping);
		DragonSleepingIcon.SetActive(AreDragonsSleeping);
		DragonAwakeIcon.SetActive(!AreDragonsSleeping);
		// The same best-home prefab is drawn into both the small and the large icon slot.
		DrawnObject.CreateIcon_ForNGUI(PrefabDB.GetPrefab(bestHomeId), SmallBestHome, false, true, RenderQueueModifierID.FRONT);
		DrawnObject.CreateIcon_ForNGUI(PrefabDB.GetPrefab(bestHomeId), LargeBestHome, false, true, RenderQueueModifierID.FRONT);
		DrawnObject.CreateIcon_ForNGUI(PrefabDB.GetPrefab(alarmId), AlarmIcon, false, true, RenderQueueModifierID.FRONT);

		// A discount of 20 renders as "-20%".
		HomeDiscountLabel.text = string.Format("-{0}%", homeDiscount);
		AlarmDiscountLabel.text = string.Format("-{0}%", alarmDiscount);
        HomeLevelLabel.text = MatchObjectDefinition.Definitions[bestHomeId].GetVisibleLevelText();

        // With no alarm discount, the alarm badge is hidden and the home badge moves to x = 46,
        // keeping its y and z.
        if (alarmDiscount <= 0)
		{
			AlarmDiscountcontainer.SetActive(false);
			HomeDiscountcontainer.transform.localPosition = new Vector3(46, HomeDiscountcontainer.transform.localPosition.y, HomeDiscountcontainer.transform.localPosition.z);
		}
	}

	public void OnWakeNowClicked()
	{
		// Hides this modal before opening the confirmation, and passes OnAwakeSpendConfirmed as
		// the confirm callback.
		GetComponent<Component_NGUI_UITransition>().Hide();
		GuiManager.ShowModal_PurchaseConfirmation(I2.Loc.ScriptLocalization.Script.Dialog_WakeAll_Title, I2.Loc.ScriptLocalization.Script.Dialog_WakeAll_Body, CurrencyID.Premium, GGDragonSleepingController.GetAwakeNowCost(),
			true, new Action(this.OnAwakeSpendConfirmed), null, GGDragonSleepingController.GetIdOfBestHome(), false);
	}

	private void OnAwakeSpendConfirmed()
	{
		// The cost is fetched again here and the balance is checked before charging. If the player
		// cannot afford it, the not-enough-premium prompt is shown instead.
		if (Currencies.CanAfford(CurrencyID.Premium, GGDragonSleepingController.GetAwakeNowCost()))
		{
			Currencies.Charge(CurrencyID.Premium, GGDragonSleepingController.GetAwakeNowCost());
			GGDragonSleepingController.AwakeAllDragonsPurchased();
		}
		else
			Currencies.ShowNotEnoughPremiumCurrency(false);
	}

	public void OnShopClicked()
	{
		// Inside a home area the shop opens straight to its build tab; anywhere else the home is
		// loaded. The modal hides in both cases.
		if (Game.InAHomeArea)
		{
            InLevel_UIEventHandler.Instance.ShowUberShop();
			InLevel_UIEventHandler.Instance.UberShop.ShowBuildTab();
		}
		else
		{
			Game.Instance.Request_LoadHome(false);
		}
		GetComponent<Component_NGUI_UITransition>().Hide();
	}

	/// <summary>
	/// Wraps from page 0 round to page 2.
	/// </summary>
	public void OnTabLeft() { if (_pageIndex > 0) _pageIndex--; else _pageIndex = 2; ShowDescriptionAtIndex(_pageIndex); }
	/// <summary>
	/// Wraps from page 2 back to page 0. The count of three pages is fixed here and in
	/// ShowDescriptionAtIndex.
	/// </summary>
	public void OnTabRight() { if (_pageIndex < 2) _pageIndex++; else _pageIndex = 0; ShowDescriptionAtIndex(_pageIndex); }

	private void ShowDescriptionAtIndex(int index)
	{
		if (index == 0)
			DescriptionLabel.text = I2.Loc.ScriptLocalization.Script.Sleeping_Time_Popup_Desc1;
		if (index == 1)
			DescriptionLabel.text = I2.Loc.ScriptLocalization.Script.Sleeping_Time_Popup_Desc2;
		if (index == 2)
			DescriptionLabel.text = I2.Loc.ScriptLocalization.Script.Sleeping_Time_Popup_Desc3;

		// Only the pip at the shown index is full. If there are more than three pips the extras
		// always show empty, and with fewer pips some pages have no pip at all.
		for (int i = 0; i < Pips.Length; i++)
			Pips[i].spriteName = i == index ? "MasteryInfoPipFull" : "MasteryInfoPip";
	}
}
