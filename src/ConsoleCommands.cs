/*
 * Debug cheat commands that change live game state: spawning and destroying board objects, setting
 * currencies and their caps, healing or killing land cells, driving enemies, editing timers,
 * saves, tutorials and quest progress, plus an Update that polls a few input buttons. Most
 * commands first check that a level or home area is loaded and return silently if not. A few only
 * flip the static TEST_ fields here or flags on DEBUG, Monster and Currencies, which other code
 * reads. The spawn-everything commands work in two steps: a two-button modal asks first, and the
 * private _Confirmed callback does the spawning.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ConsoleCommands : Singleton<ConsoleCommands>
{
	private bool m_keyPauseDownLastFrame;

	private const bool K_DEBUG_ENABLE_PAUSING = false;

	/// <summary>
	/// Set to true by SimulateAndroidBackButtonPress; nothing in this class clears it again.
	/// </summary>
	public static bool TEST_SimulateAndroidBackButtonPress;

	/// <summary>
	/// Flipped by ToggleChallengesTestMode; this class only toggles it and never reads it.
	/// </summary>
	public static bool TEST_CHALLENGES_MODE_ENABLED;

	/// <summary>
	/// Flipped by ToggleAlwaysProgressionDupe; this class only toggles it.
	/// </summary>
	public static bool TEST_ALWAYS_PROGRESSION_DUPE;

	/// <summary>
	/// Key the parameterless TestPurchase passes on; it must exist in
	/// PremiumCurrencyPackDefinition.DefinitionMap, or that overload shows an error instead of
	/// buying.
	/// </summary>
	private const string k_testUnityIAPPurchaseID = "tiny";

	/// <summary>
	/// Only the first matching branch runs in a call, so pressing ToggleUI in the same frame as
	/// CaptureScreenshots skips the screenshot.
	/// </summary>
	private void Update()
	{
		if (Input.GetButtonDown("ToggleUI"))
		{
			this.ToggleUI();
		}
		else if (Input.GetButtonDown("CaptureScreenshots"))
		{
			// The screenshot capture prefab is only created in debug builds; elsewhere the button
			// does nothing.
			if (Debug.isDebugBuild)
			{
				Globals.CreateFromPrefab(PrefabDB.GetPrefab("ScreenshotSetCapture"));
			}
		}
		else if (Input.GetButton("Delete") && MasterObjectMover.Instance.m_activeObject != null)
		{
			MasterObjectMover.Instance.m_activeObject.TrySell(true, true);
		}
	}

	public void SpawnAllObjects()
	{
		if (!Game.InLevelOrHome)
		{
			return;
		}
		// Nothing spawns here; the work happens only when the confirm button runs
		// SpawnAllObjects_Confirmed.
		GuiManager.ShowModal_2Button("Spawn All?", "Do you really want to spawn ALL OBJECTS?", "Do it!", true, new Action(this.SpawnAllObjects_Confirmed));
	}

	private void SpawnAllObjects_Confirmed()
	{
		// One object is spawned per definition key that can spawn directly. Each one appears at
		// the board centre and swoops to a free cell.
		foreach (string text in MatchObjectDefinition.Definitions.Keys)
		{
			MatchObjectDefinition matchObjectDefinition = MatchObjectDefinition.Definitions[text];
			if (!matchObjectDefinition.CanSpawnDirectly)
			{
				continue;
			}
			DrawnObject.CreateAtPointAndSwoopToFreeCell(text, new Vector2(Singleton<Board>.Instance.CenterX, Singleton<Board>.Instance.CenterY));
		}
	}

	public void SpawnAllDragons()
	{
		if (!Game.InLevelOrHome)
		{
			return;
		}
		GuiManager.ShowModal_2Button("Spawn All Dragons?", "Do you really want to spawn ALL DRAGONS?", "Do it!", true, new Action(this.SpawnAllDragons_Confirmed));
	}

	private void SpawnAllDragons_Confirmed()
	{
		foreach (string text in MatchObjectDefinition.Definitions.Keys)
		{
			MatchObjectDefinition matchObjectDefinition = MatchObjectDefinition.Definitions[text];
			if (!matchObjectDefinition.CanSpawnDirectly)
			{
				continue;
			}
			// Only monsters and eggs pass; every other spawnable definition is skipped.
			if (matchObjectDefinition.Type == MatchObjectDefinitionTypeID.Monster || matchObjectDefinition.IsEgg)
			{
				DrawnObject.CreateAtPointAndSwoopToFreeCell(text, new Vector2(Singleton<Board>.Instance.CenterX, Singleton<Board>.Instance.CenterY));
			}
		}
	}

	public void SpawnObjectType(string prefabSubstring)
	{
		if (!Game.InLevelOrHome)
		{
			return;
		}
		foreach (string text in MatchObjectDefinition.Definitions.Keys)
		{
			MatchObjectDefinition matchObjectDefinition = MatchObjectDefinition.Definitions[text];
			if (!matchObjectDefinition.CanSpawnDirectly)
			{
				continue;
			}
			// Plain substring match, so "Elder_Tree_7" also matches a key such as
			// "Sp_Elder_Tree_7", and several keys can spawn from one call.
			if (text.Contains(prefabSubstring))
			{
				DrawnObject.CreateAtPointAndSwoopToFreeCell(text, new Vector2(Singleton<Board>.Instance.CenterX, Singleton<Board>.Instance.CenterY));
			}
		}
	}

	/// <summary>
	/// Spawns numToSpawn copies for every matching key: two matching keys with numToSpawn 3 give 6
	/// objects, and zero or a negative count gives none.
	/// </summary>
	public void SpawnObjectType(string prefabSubstring, int numToSpawn)
	{
		if (!Game.InLevelOrHome)
		{
			return;
		}
		foreach (string text in MatchObjectDefinition.Definitions.Keys)
		{
			MatchObjectDefinition matchObjectDefinition = MatchObjectDefinition.Definitions[text];
			if (!matchObjectDefinition.CanSpawnDirectly)
			{
				continue;
			}
			if (text.Contains(prefabSubstring))
			{
				for (int i = 0; i < numToSpawn; i++)
				{
					DrawnObject.CreateAtPointAndSwoopToFreeCell(text, new Vector2(Singleton<Board>.Instance.CenterX, Singleton<Board>.Instance.CenterY));
				}
			}
		}
	}

	public void SpawnFromList(string ids, string counts)
	{
		// Both lists are comma-separated and paired by position: ids "A,B" with counts "2,5" spawn
		// two A and five B. An empty or non-numeric count entry throws from Convert.ToInt32 before
		// anything spawns.
		string[] idList = ids.Split(new char[]
		{
			','
		});
		string[] countTexts = counts.Split(new char[]
		{
			','
		});
		int[] countValues = null;
		// Split always returns at least one element, so this branch always runs and countValues is
		// never null when it reaches SpawnFromList_Ex.
		if (countTexts.Length > 0)
		{
			countValues = new int[countTexts.Length];
			for (int i = 0; i < countValues.Length; i++)
			{
				countValues[i] = Convert.ToInt32(countTexts[i]);
			}
		}
		this.SpawnFromList_Ex(idList, countValues);
	}

	private void SpawnFromList_Ex(string[] ids, int[] counts)
	{
		// The null checks only matter for other callers, because SpawnFromList always passes
		// arrays.
		if (ids == null || counts == null)
		{
			GuiManager.ErrorMessage("Either the IDs string array or Counts int array were null.");
			return;
		}
		// On mismatched lengths nothing spawns: "A,B" with "3" reports the error.
		if (ids.Length != counts.Length)
		{
			GuiManager.ErrorMessage("Expected 2 arrays: string array of IDs, and int array of counts. They need to match in length. Lengths were not matching.");
			return;
		}
		for (int i = 0; i < ids.Length; i++)
		{
			for (int j = 0; j < counts[i]; j++)
			{
				// Unlike the other spawn commands, there is no level check here, and objects start
				// at Vector2.zero instead of the board centre.
				DrawnObject.CreateAtPointAndSwoopToFreeCell(ids[i], Vector2.zero);
			}
		}
	}

	public void SpawnFlowers()
	{
		// Each substring spawns three copies of every key that contains it, through the counted
		// SpawnObjectType overload.
		this.SpawnObjectType("Dreamflower_5", 3);
		this.SpawnObjectType("LifeTree_7", 3);
		this.SpawnObjectType("Elder_Tree_9", 3);
		this.SpawnObjectType("Elder_Tree_10", 3);
		this.SpawnObjectType("Sp_Elder_Tree_7", 3);
		this.SpawnObjectType("Green_Treen_9", 3);
		this.SpawnObjectType("Green_Treen_4", 3);
		this.SpawnObjectType("Green_Treen_5", 3);
	}

	public void DestroyAllObjects()
	{
		List<DrawnObject> allDrawnObjects = DrawnObject.GetAllDrawnObjects();
		// Icons are skipped; every other drawn object is asked to die with the CheatUsed reason
		// instead of being removed directly.
		foreach (DrawnObject drawnObject in allDrawnObjects)
		{
			if (drawnObject.IsIcon)
			{
				continue;
			}
			drawnObject.TrySetToSetToDying(DeathReasonID.CheatUsed);
		}
	}

	public void SetPremium(int amount)
	{
		// The cap is raised to at least the amount before the amount is set. The other Set
		// currency commands follow the same order.
		Currencies.MakeSureCapIsAtLeast(CurrencyID.Premium, amount);
		Currencies.SetCurrencyAmount(CurrencyID.Premium, amount, true);
	}

	public void SetStone(int amount)
	{
		Currencies.MakeSureCapIsAtLeast(CurrencyID.Stone, amount);
		Currencies.SetCurrencyAmount(CurrencyID.Stone, amount, true);
	}

	public void SetCoins(int amount)
	{
		// Coins here are the Emblems currency, and SetCapCoins below also targets Emblems.
		Currencies.MakeSureCapIsAtLeast(CurrencyID.Emblems, amount);
		Currencies.SetCurrencyAmount(CurrencyID.Emblems, amount, true);
	}

	public void SetEnergy(int amount)
	{
		Currencies.MakeSureCapIsAtLeast(CurrencyID.Energy, amount);
		Currencies.SetCurrencyAmount(CurrencyID.Energy, amount, true);
	}

	public void SetCapCoins(int amount)
	{
		Currencies.DEBUG_CheatCapTo(CurrencyID.Emblems, amount);
	}

	public void SetCapStone(int amount)
	{
		Currencies.DEBUG_CheatCapTo(CurrencyID.Stone, amount);
	}

	public void SetDragonPower(int power)
	{
		Monster.CheatDragonPowerTo(power);
	}

	public void ShakeCamera(float amount, float seconds)
	{
		Tween.ShakeCamera(amount, seconds);
	}

	public void HealAllLand()
	{
		// Needs a loaded level; each dead cell is then healed by a full 1f.
		if (Game.Instance.CurrentLevel == null)
		{
			return;
		}
		foreach (Cell cell in Singleton<Board>.Instance.DeadCells)
		{
			cell.DeathComponent.InstantHeal(1f);
		}
	}

	public void HealTiles(int numToHeal)
	{
		// Count is read again on each pass, so the loop stops once i reaches it: with 3 dead cells
		// and numToHeal 10, it stops at i = 3.
		for (int i = 0; i < numToHeal; i++)
		{
			if (Singleton<Board>.Instance.DeadCells.Count <= i)
			{
				break;
			}
			Cell cell = Singleton<Board>.Instance.DeadCells[i];
			cell.DeathComponent.InstantHeal(1f);
		}
	}

	public void KillTiles(int numToKill)
	{
		// Always takes the first living cell and checks again on each pass, so it stops early when
		// no living cells remain.
		for (int i = 0; i < numToKill; i++)
		{
			if (Singleton<Board>.Instance.LivingCells.Count == 0)
			{
				break;
			}
			Cell cell = Singleton<Board>.Instance.LivingCells[0];
			cell.MakeDead(1);
		}
	}

	public void Win()
	{
		// Home areas can't be won; the land is healed before the level is reported complete.
		if (Game.Instance.CurrentLevel == null || Game.Instance.CurrentLevel.Data.IsAHomeArea)
		{
			return;
		}
		this.HealAllLand();
		Game.Instance.LevelCompleted();
	}

	public void SpawnNextEnemy()
	{
		if (Game.Instance.CurrentLevel == null)
		{
			return;
		}
		// The enemy commands share these guards: no level returns silently, and a level without an
		// enemy scenario logs a message and does nothing.
		if (Game.Instance.CurrentLevel.Data.EnemyScenario == null)
		{
			Globals.LogUnityMessage("This level has no Enemy Scenario Director!");
			return;
		}
		Singleton<EnemyDirector>.Instance.Cheat_SpawnNextEnemy();
	}

	public void NextOnslaught()
	{
		if (Game.Instance.CurrentLevel == null)
		{
			return;
		}
		if (Game.Instance.CurrentLevel.Data.EnemyScenario == null)
		{
			Globals.LogUnityMessage("This level has no Enemy Scenario Director!");
			return;
		}
		Singleton<EnemyDirector>.Instance.ForceNextOnslaught();
	}

	public void ForceAnEnemy()
	{
		if (Game.Instance.CurrentLevel == null)
		{
			return;
		}
		if (Game.Instance.CurrentLevel.Data.EnemyScenario == null)
		{
			Globals.LogUnityMessage("This level has no Enemy Scenario Director!");
			return;
		}
		Singleton<EnemyDirector>.Instance.ForceAnEnemy();
	}

	public void EnemiesOff()
	{
		if (Game.Instance.CurrentLevel == null)
		{
			return;
		}
		if (Game.Instance.CurrentLevel.Data.EnemyScenario == null)
		{
			Globals.LogUnityMessage("This level has no Enemy Scenario Director!");
			return;
		}
		// The flag is set before existing enemies are killed. EnemiesOn only clears the flag and
		// brings back none of the killed enemies.
		DEBUG.EnemiesOff = true;
		Globals.LogUnityMessage("Enemies are OFF.");
		foreach (Enemy enemy in Enemy.Enemies)
		{
			enemy.TrySetToSetToDying(DeathReasonID.CheatUsed);
		}
	}

	public void EnemiesOn()
	{
		if (Game.Instance.CurrentLevel == null)
		{
			return;
		}
		if (Game.Instance.CurrentLevel.Data.EnemyScenario == null)
		{
			Globals.LogUnityMessage("This level has no Enemy Scenario Director!");
			return;
		}
		DEBUG.EnemiesOff = false;
		Globals.LogUnityMessage("Enemies are back ON again.");
	}

	public void TestPurchase()
	{
		if (!Billing.Ready)
		{
		}
		if (PremiumCurrencyPackDefinition.Definitions.Count == 0)
		{
		}
		// Hands the fixed "tiny" key to the item overload below.
		this.TestPurchase(k_testUnityIAPPurchaseID);
	}

	/// <summary>
	/// The lookup uses the map key. The purchase goes through the store like any other, so it is
	/// credited only when the store reports it paid.
	/// </summary>
	public void TestPurchase(string itemID)
	{
		if (!PremiumCurrencyPackDefinition.DefinitionMap.ContainsKey(itemID))
		{
			GuiManager.ErrorMessage("Could not find purchasable item definition with Unity IAP ID: " + itemID);
			return;
		}
		Billing.Instance.TryMakePurchase(PremiumCurrencyPackDefinition.DefinitionMap[itemID]);
		UnityEngine.Debug.Log("222成功支付！！！");
	}

	public void ShowRatingDialog()
	{
		// Goes straight to the UniRate prompt; unlike TryShowRatingDialog, it skips the game's own
		// requirements.
		UniRate.Instance.PromptIfNetworkAvailable();
	}

	public void TryShowRatingDialog()
	{
		// The error is shown only when the game declines to show the prompt.
		if (!Game.Instance.TryShowRatingDialog())
		{
			GuiManager.ErrorMessage("The requirements for showing the Rating prompt have not been met yet.");
		}
	}

	public void ResetRatingDialog()
	{
		UniRate.Instance.Reset();
	}

	public void SetEnergySecsLeft(int secondsLeft)
	{
		// The next energy time is replaced first. Then the first Component_EnergyAppointment found
		// is told about the change; if none exists, only the stored time changes.
		Currencies.s_nextEnergyTime = new TimeStamp(secondsLeft);
		Component_EnergyAppointment component_EnergyAppointment = UnityEngine.Object.FindObjectOfType<Component_EnergyAppointment>();
		if (component_EnergyAppointment == null)
		{
			return;
		}
		component_EnergyAppointment.Cheat_ApptChanged();
	}

	public void RelaxAll(bool relax)
	{
		DEBUG.ForceAllMonstersToRelax = relax;
	}

	public void SleepAll(bool sleep)
	{
		DEBUG.ForceAllMonstersToSleep = sleep;
	}

	public void WakeAll()
	{
		// Both force flags are cleared even when there is no monster house. Houses are handled
		// only if that category has an entry.
		DEBUG.ForceAllMonstersToSleep = false;
		DEBUG.ForceAllMonstersToRelax = false;
		if (!DrawnObject.CategoryObjects.ContainsKey(CategoryID.MonsterHouse))
		{
			return;
		}
		List<DrawnObject> list = DrawnObject.CategoryObjects[CategoryID.MonsterHouse];
		foreach (DrawnObject drawnObject in list)
		{
			// Each house first wakes its dragons, then ejects all its monsters without rest.
			drawnObject.Home.SpedUp_WakeAllDragons();
			drawnObject.Home.EjectAllMonstersWithoutRest();
		}
	}

	public void SetTimesWonSinceLastReward(int timesWon)
	{
		if (Game.Instance.CurrentLevel == null)
		{
			return;
		}
		// Changes only the loaded level's counter; with no level, nothing happens.
		Game.Instance.CurrentLevel.Data.TimesWonSinceLastReward = timesWon;
	}

	public void DiscoverAll()
	{
		foreach (MatchObjectDefinition matchObjectDefinition in MatchObjectDefinition.Definitions.Values)
		{
			// Marks every definition as discovered, whatever its state was before.
			matchObjectDefinition.m_discoveryState = DiscoveryItemStateID.Discovered;
		}
	}

	public void UnfogAll()
	{
		foreach (Component_FogArea component_FogArea in Singleton<Board>.Instance.m_fogMap.FogAreas.Values)
		{
			component_FogArea.DEBUG_UnfogInstantly();
		}
	}

	public void ToggleCameraDebug()
	{
		// The state flag is copied from the coords flag, so both debug labels switch on and off
		// together.
		DEBUG.CameraDebugCoordsEnabled = !DEBUG.CameraDebugCoordsEnabled;
		DEBUG.CameraDebugStateEnabled = DEBUG.CameraDebugCoordsEnabled;
		// Labels are updated only in a level, home area or the world map; elsewhere just the flags
		// change.
		if (Game.InLevelOrHome)
		{
			Singleton<InLevel_UIEventHandler>.Instance.Label_Debug_CameraText.gameObject.SetActive(DEBUG.CameraDebugCoordsEnabled);
			Singleton<InLevel_UIEventHandler>.Instance.Label_Debug_CameraState.gameObject.SetActive(DEBUG.CameraDebugStateEnabled);
		}
		else if (Game.InWorld)
		{
			Singleton<WorldMap_UIEventHandler>.Instance.Label_Debug_CameraText.gameObject.SetActive(DEBUG.CameraDebugCoordsEnabled);
			Singleton<WorldMap_UIEventHandler>.Instance.Label_Debug_CameraState.gameObject.SetActive(DEBUG.CameraDebugStateEnabled);
		}
	}

	public void ToggleLevelUnlocks()
	{
		if (!Game.InWorld)
		{
			return;
		}
		// Only works on the world map, where it does the same as the unlock-all-levels button.
		Singleton<WorldMap_UIEventHandler>.Instance.UnlockAllLevelsButtonClicked();
	}

	public void ShowPreRateDialog()
	{
		Game.Instance.ShowPreRateDialog();
	}

	public void Shop_ResetOneTimePurchases()
	{
		ShopSaveManager.Debug_ResetOneTimePurchases();
	}

	public void Shop_ResetUnlocks()
	{
		ShopSaveManager.Debug_ResetShopUnlocks();
	}

	public void DailyPass_Clear()
	{
		DailyPass.Debug_ClearDailyPass();
	}

	public void DailyPass_ClearToday()
	{
		DailyPass.Debug_SetTodayAsNotCollected();
	}

	public void DailyPass_SetDaysLeft(int numDaysLeft)
	{
		DailyPass.Debug_SetDaysLeft(numDaysLeft);
	}

	public void DeleteAllSaves()
	{
		SaveLoad.DELETE_ALL_SAVES();
	}

	public void SetStars(int numStars)
	{
		// Overwrites the total instead of adding to it.
		LevelDataManager.TotalLevelStarsEarned = numStars;
	}

	public void AddCampStars(int numStars)
	{
		if (!Game.InAHomeArea)
		{
			UnityEngine.Debug.Log("NOTICE: Add Camp Stars must be called while in Camp.");
			return;
		}
		foreach (Goal goal in GoalManager.AllGoals)
		{
			// Counts only unfinished home goals that aren't fog goals.
			if (goal.Complete || goal.LevelID != "Level_Home" || goal.IsFogGoal)
			{
				continue;
			}
			goal.ForceComplete();
			goal.Debug_TryCompleteGoalInUI();
			// The count is checked after decrementing, so 2 completes two goals, and 0 or a
			// negative number still completes the first eligible goal before the loop breaks.
			numStars--;
			if (numStars <= 0)
			{
				break;
			}
		}
		// The home star tally is refreshed even when no goal was completed.
		Singleton<InLevel_UIEventHandler>.Instance.ForceUpdateHomeStarTally(true);
	}

	public void AddCampStars_ForChain(string chainID, int numStars)
	{
		if (!Game.InAHomeArea)
		{
			UnityEngine.Debug.Log("NOTICE: Cheating camp quest stars must be called while in Camp.");
			return;
		}
		GoalChainID goalChainID = GoalChainID.NONE;
		try
		{
			// Any exception from parsing the chain name shows the usage message and stops before
			// any goal changes.
			goalChainID = Globals.GetEnumValue<GoalChainID>(chainID);
		}
		catch
		{
			GuiManager.ErrorMessage("The first argument should be A or B or C to specify a chain, the second argument is the number of quests to complete.");
			return;
		}
		foreach (Goal goal in GoalManager.AllGoals)
		{
			if (!goal.Complete)
			{
				if (!(goal.LevelID != "Level_Home"))
				{
					if (!goal.IsFogGoal)
					{
						// Same filters as AddCampStars, plus the goal must belong to the given
						// chain; the count works the same way.
						if (goal.ChainID == goalChainID)
						{
							goal.ForceComplete();
							goal.Debug_TryCompleteGoalInUI();
							numStars--;
							if (numStars <= 0)
							{
								break;
							}
						}
					}
				}
			}
		}
		Singleton<InLevel_UIEventHandler>.Instance.ForceUpdateHomeStarTally(true);
	}

	public void WorldMapFreePan()
	{
		DEBUG.CameraBoundsUnlocked = !DEBUG.CameraBoundsUnlocked;
	}

	public void TimeScale(float timeScale)
	{
		// Sets Unity's global time scale: 0 freezes scaled time and 2 runs it twice as fast.
		Time.timeScale = timeScale;
	}

	public void DisableGoalProgress()
	{
		GoalManager.DisableGoalProgression();
	}

	public void EnableGoalProgress()
	{
		GoalManager.EnableGoalProgression();
	}

	public void ToggleUI()
	{
		// Hides or shows the whole UI root by flipping its active state.
		GuiManager.UIRoot.SetActive(!GuiManager.UIRoot.activeSelf);
	}

	public void ToggleAutonomy()
	{
		Monster.Cheat_AllAutonomyOn = !Monster.Cheat_AllAutonomyOn;
	}

	public void ToggleMatching()
	{
		DEBUG.DisableMatching = !DEBUG.DisableMatching;
	}

	public void SimulateAndroidBackButtonPress()
	{
		ConsoleCommands.TEST_SimulateAndroidBackButtonPress = true;
	}

	public void DeleteSavedVictoryChests()
	{
		// Clears the victory chest inventory, then saves the player data object at once.
		BrataRen.MergeDragons.BrataRen.Game.RetentionChests.Victory.VictoryChestManager.DeleteChestsInventory();
		BrataRen.MergeDragons.GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());
	}

	public void ResetTutorial()
	{
		// Tutorial progress is reset in three places: tome tips, the saved tutorial data and
		// Track.
		TomeTip.ResetAllProgress();
		BrataRen.MergeDragons.GGSaveLoad.DeleteTutorial();
		Track.ResetTutorial();
	}

	public void ToggleChallengesTestMode()
	{
		ConsoleCommands.TEST_CHALLENGES_MODE_ENABLED = !ConsoleCommands.TEST_CHALLENGES_MODE_ENABLED;
	}

	public void ToggleAlwaysProgressionDupe()
	{
		ConsoleCommands.TEST_ALWAYS_PROGRESSION_DUPE = !ConsoleCommands.TEST_ALWAYS_PROGRESSION_DUPE;
	}

	public void DumpTimerData()
	{
		// Reads the stored timer manager string, defaulting to empty; an absent or empty entry
		// logs "NULL".
		string timerData = BrataRen.MergeDragons.GGServices.GetDB().GetString("md__timermanager", string.Empty);
		if (!string.IsNullOrEmpty(timerData))
		{
			UnityEngine.Debug.Log("DumpTimerData:\n" + timerData);
		}
		else
		{
			UnityEngine.Debug.Log("DumpTimerData: NULL");
		}
	}

	public void RemoveTimersFromDisk()
	{
		// The ID list is fetched once; a null or empty list removes nothing, and each listed timer
		// is removed by its ID.
		List<string> timerIDList = BrataRen.MergeDragons.GGServices.GetTimerManager().GetTimerIDList();
		if (timerIDList != null && timerIDList.Count > 0)
		{
			for (int i = 0; i < timerIDList.Count; i++)
			{
				BrataRen.MergeDragons.GGServices.GetTimerManager().RemoveTimer(timerIDList[i]);
			}
		}
	}

	public void SetLifeSecsLeft(int secondsLeft)
	{
		// Works like SetEnergySecsLeft, but for the life timer and Component_LifeAppointment.
		Currencies.s_nextLifeTime = new TimeStamp(secondsLeft);
		BrataRen.MergeDragons.Components.Component_LifeAppointment component_LifeAppointment = UnityEngine.Object.FindObjectOfType<BrataRen.MergeDragons.Components.Component_LifeAppointment>();
		if (component_LifeAppointment == null)
		{
			return;
		}
		component_LifeAppointment.Cheat_ApptChanged();
	}
}
