/*
 * Runs the dragon sleep cycle and its on-screen bar. GGDragonSleepingController holds the state in
 * static fields: the wake-up timestamp, the awake/sleeping flag and the count of actions left,
 * which TryUseAction spends. Its coroutine calls RefreshDragonSleepStatus every 0.2 s in a level
 * or on the world map. When awake dragons run out of actions, that call puts them to sleep for a
 * discounted duration, and it wakes them once that time has passed; it then redraws
 * Component_NGUI_DragonSleepTimer. OnSave and OnLoad persist the timestamp and the action count.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using BrataRen.MergeDragons;

public class Component_NGUI_DragonSleepTimer : MonoBehaviour
{
	public Color SleepingBarColor;
	public Color AwakeBarColor;

	public GameObject AwakeIcon;
	public GameObject SleepingIcon;
	public GameObject AwakeNowIndicator;
	public UISprite ProgressFill;
	public UILabel SliderLabel_Stamina;
	public UILabel SliderLabel_Sleep;
	public UISlider Slider;

	public Component_NGUI_ModalDragonSleeping Component_NGUI_ModalDragonSleeping;

	public void OnProgressBarClicked()
	{
		// The details modal gets the best home, a fixed bonus key, both discounts and the sleep
		// flag; UpdateStatus then fills its timer fields before the modal is shown.
		Component_NGUI_ModalDragonSleeping.Init(	GGDragonSleepingController.GetIdOfBestHome(),
													"Alarm_Bonus_1",
													GGDragonSleepingController.GetHomeDiscount(), 
													GGAlarmClockManager.GetSleepReduction(),
													GGDragonSleepingController.AreDragonsSleeping());
		UpdateStatus();
		Component_NGUI_ModalDragonSleeping.GetComponent<Component_NGUI_UITransition>().Show();
	}

	public void UpdateStatus()
	{
		ProgressFill.color = GGDragonSleepingController.AreDragonsSleeping() ? SleepingBarColor : AwakeBarColor;
		AwakeIcon.SetActive(!GGDragonSleepingController.AreDragonsSleeping());
		SleepingIcon.SetActive(GGDragonSleepingController.AreDragonsSleeping());
		AwakeNowIndicator.SetActive(GGDragonSleepingController.AreDragonsSleeping());
		if (GGDragonSleepingController.AreDragonsSleeping())
		{
			string timeString = GGDragonSleepingController.GetFormattedTimeUntilDragonWakening();
			// While asleep, the slider shows the fraction of the countdown still left and drains
			// toward 0.
			float fractionLeft = GGDragonSleepingController.GetFractionOfCountdownLeft();
			SliderLabel_Stamina.text = string.Empty;
			SliderLabel_Sleep.text = timeString;
			Slider.value = fractionLeft;
			Component_NGUI_ModalDragonSleeping.RefreshInfo(timeString, fractionLeft, GGDragonSleepingController.GetAwakeNowCost());
		}
		else
		{
			int actionsLeft = GGDragonSleepingController.GetActionsLeft();
			// While awake, the slider shows actions left out of the full capacity for the current
			// star count; for example, 30 of 120 gives 0.25.
			int totalActions = SleepingTimeData.GetBaseWorkCapacityAtStarCount(LevelDataManager.TotalStarsEarned, MergeDragonsAppConfig.GetWorkCapacityVariant());
			SliderLabel_Sleep.text = string.Empty;
			SliderLabel_Stamina.text = string.Format("{0}/{1}", actionsLeft, totalActions);
			Slider.value = Mathf.Clamp01((float)actionsLeft / (float)totalActions);
			// While awake, the modal shows the discounted sleep length the dragons would face
			// next, with the fraction fixed at 1.
			Component_NGUI_ModalDragonSleeping.RefreshInfo(GGEventDefinition.FormatTimeSpanWithUnits(TimeSpan.FromSeconds(GGDragonSleepingController.GetCountdownDiscountMultiplier() * GGDragonSleepingController.GetTotalSecondsToWakeDragons())), 
			                                               1, 
			                                               GGDragonSleepingController.GetAwakeNowCost());
		}
	}
}

public class GGDragonSleepingController : MonoBehaviour
{
	private static TimeStamp _timestampDragonWaking = new TimeStamp();
	private static DragonSleepingEnum _dragonSleepingState = DragonSleepingEnum.AWAKE;
	/// <summary>
	/// -1 means no count has been loaded or set yet; OnLoad treats a negative count as invalid.
	/// </summary>
	private static int _totalActionsLeft = -1;
	private enum DragonSleepingEnum {
		AWAKE,
		SLEEPING
	}

    public Component_NGUI_DragonSleepTimer DragonSleepTimer;

	public void Init(bool isHome)
	{
		// Dragons are woken on entering a home only if the static state already says they are
		// awake.
		if (isHome && _dragonSleepingState == DragonSleepingEnum.AWAKE)
		{
			Component_MonsterHome.AwakeAllDragons();
		}
		StartCoroutine(StatusRefreshCoroutine());
	}

	/// <summary>
	/// Recomputes the best home and its discount from the current level's homes, then writes the
	/// home stats and flags the save as updated.
	/// </summary>
	public static void RefreshBestHomeSaveData()
	{
		SaveData_HomeStats homeStats = Game.Instance.CurrentLevel.GetHomeStatsSaveDataObject();
		homeStats.m_bestHomeId = CalculateIdOfBestHome();
		homeStats.m_homeSleepDiscount = CalculateHomeDiscountFromLevel();
		GGSaveLoad.SaveHomeStats(Game.Instance.CurrentLevel.ID, Game.Instance.CurrentLevel.GetHomeStatsSaveDataObject());
		Track.TrackCurrencies();
		LevelDataManager.SaveFileJustUpdated();
	}

	private IEnumerator StatusRefreshCoroutine()
	{
		while (true)
		{
			if (Game.GameState == GameStateID.InLevel || Game.GameState == GameStateID.WorldMap)
			{
				RefreshDragonSleepStatus();
				DragonSleepTimer.UpdateStatus();
			}
			// The loop runs for the object's lifetime but only acts in the in-level and world-map
			// states.
			yield return new WaitForSeconds(0.2f);
		}
	}

	public static void OnSave(SaveData_PlayerData data)
	{
		data.m_dragonWakingTimestamp = _timestampDragonWaking.GetSaveDataObject();
		data.m_totalDragonActions = _totalActionsLeft;
	}

	public static void OnLoad(SaveData_PlayerData data)
	{
		// No saved wake time means the dragons start awake with full actions.
		if (data.m_dragonWakingTimestamp == null)
		{
			AwakeAllDragons();
			return;
		}

		_timestampDragonWaking = new TimeStamp(data.m_dragonWakingTimestamp);
		// A saved wake time still in the future means sleep resumes: every active monster is
		// forced asleep.
		if (_timestampDragonWaking.Appointment_SecondsUntil() > 0)
		{
			foreach (Monster monster in Monster.ActiveMonsters)
			{
				monster.ForceSleep();
			}
			_dragonSleepingState = DragonSleepingEnum.SLEEPING;
		}
		else
		{
			_dragonSleepingState = DragonSleepingEnum.AWAKE;
		}
		_totalActionsLeft = data.m_totalDragonActions;

		// this is here to catch incorrect values saved at the beginning of the rewrite
		if (_totalActionsLeft < 0 && MergeDragonsAppConfig.IS_NEW_DRAGON_SLEEPING_ACTIVE)
		{
			// The action count is reset through AwakeAllDragons only when the new sleeping system
			// flag is on.
			AwakeAllDragons();
		}
	}

	public static bool AreDragonsSleeping()
	{
		return (_dragonSleepingState == DragonSleepingEnum.SLEEPING);
	}
	
	public static int GetActionsLeft()
	{
		return _totalActionsLeft;
	}

	public static bool AreAnyActionsLeft()
	{
		return (_totalActionsLeft > 0);
	}

	/// <summary>
	/// With no actions left, the method returns false and the count stays unchanged.
	/// </summary>
	public static bool TryUseAction()
	{
		if (!AreAnyActionsLeft())
			return false;

		_totalActionsLeft --;
		return true;
	}

	public static void RefreshDragonSleepStatus()
	{
		if (_dragonSleepingState == DragonSleepingEnum.AWAKE && !AreAnyActionsLeft())
		{
			foreach (Monster monster in Monster.ActiveMonsters)
			{
				monster.ForceSleep();
			}

			// The base sleep time is scaled by the discount multiplier and rounded up; for
			// example, 3600 s at 0.75 gives 2700 s.
			int totalSeconds = Mathf.CeilToInt(GetTotalSecondsToWakeDragons() * GetCountdownDiscountMultiplier());

            _timestampDragonWaking = new TimeStamp(totalSeconds);
            // Actions are refilled before saving, so the saved count is not negative and OnLoad
            // does not reset it.
            _totalActionsLeft = SleepingTimeData.GetBaseWorkCapacityAtStarCount(LevelDataManager.TotalStarsEarned, MergeDragonsAppConfig.GetWorkCapacityVariant());

			// will save edits to static vars above
			GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());

			// The sleep flag is not saved; OnLoad rebuilds it from whether the stored wake time is
			// still in the future.
			_dragonSleepingState = DragonSleepingEnum.SLEEPING;
        }
		else if (_dragonSleepingState == DragonSleepingEnum.SLEEPING && GetTimeUntilDragonWakening() < TimeSpan.Zero)
		{
			AwakeAllDragons();
		}
	}

	public static void AwakeAllDragons()
	{
		Component_MonsterHome.AwakeAllDragons();
		_totalActionsLeft = SleepingTimeData.GetBaseWorkCapacityAtStarCount(LevelDataManager.TotalStarsEarned, MergeDragonsAppConfig.GetWorkCapacityVariant());
		_dragonSleepingState = DragonSleepingEnum.AWAKE;
	}

	public static void AwakeAllDragonsPurchased()
	{
		AwakeAllDragons();
	}

	public static int GetAwakeNowCost()
	{
		int fullCost = SleepingTimeData.GetGemSkipCost(LevelDataManager.GetTotalDragonPowerInAllCamps(), MergeDragonsAppConfig.GetWorkCapacityVariant());
		// The cost scales from 1 gem up to the full cost with the share of time left; for example,
		// a full cost of 100 at 0.5 gives 50.5, truncated to 50.
		return (int) Mathf.Lerp(1, fullCost, GetFractionOfCountdownLeft());
	}

	public static float GetFractionOfCountdownLeft()
	{
		// The fraction is measured against the undiscounted total, so a 25% discount starts it at
		// 2700/3600 = 0.75 rather than 1.
		return Mathf.Clamp01((float)GetTimeUntilDragonWakening().TotalSeconds / GetTotalSecondsToWakeDragons());
	}

	public static int GetTotalSecondsToWakeDragons()
	{
		return SleepingTimeData.GetSleepingTimeAtStarCount(LevelDataManager.TotalStarsEarned, MergeDragonsAppConfig.GetSleepingTimeVariant());
	}
	
	public static float GetCountdownDiscountMultiplier()
	{
		int totalDiscount = GetHomeDiscount() + GGAlarmClockManager.GetSleepReduction();
		// For example, a home discount of 10 and an alarm reduction of 15 give a multiplier of
		// 0.75.
		return (100-totalDiscount) * .01f;
	}
	
	public static int GetHomeDiscount()
	{
		return LevelDataManager.GetBestHomeDiscount();
	}
	
	private static int CalculateHomeDiscountFromLevel()
	{
		List<Component_MonsterHome> homes = Component_MonsterHome.GetAllMonsterHomes();
		// A null list gives 1, while an empty list gives 0.
		if (homes == null)
			return 1;
		
		int bestDiscountFromCitadel = 0;
		// Only a strictly larger discount replaces the best, so on a tie the earlier home wins.
		foreach (Component_MonsterHome home in homes)
		{
			if (home.GetSleepDiscount() > bestDiscountFromCitadel)
			{
				bestDiscountFromCitadel = home.GetSleepDiscount();
			}
		}
		return bestDiscountFromCitadel;
	}

	public static string GetIdOfBestHome()
	{
		return LevelDataManager.GetIdOfBestHome();
	}

	public static string CalculateIdOfBestHome()
	{
		List<Component_MonsterHome> homes = Component_MonsterHome.GetAllMonsterHomes();
        if (homes == null)
            return "MonsterHouse_1";
        
        Component_MonsterHome bestHome = null;
		int bestDiscountFromCitadel = 0;
		foreach (Component_MonsterHome home in homes)
		{
			if (home.GetSleepDiscount() > bestDiscountFromCitadel)
			{
				bestDiscountFromCitadel = home.GetSleepDiscount();
				bestHome = home;
			}
		}
		// If no home has a positive discount, the same default id as for a null list is returned.
		if (bestHome == null)
			return "MonsterHouse_1";
		return bestHome.m_drawnObject.Definition.PrefabName;
	}

	private static TimeSpan GetTimeUntilDragonWakening()
	{	
		return TimeSpan.FromSeconds(_timestampDragonWaking.Appointment_SecondsUntil());
	}
	
	public static string GetFormattedTimeUntilDragonWakening()
	{
		string formattedStr = GGEventDefinition.FormatTimeSpanWithUnits(GetTimeUntilDragonWakening());
		return formattedStr;
	}


}
