/*
 * Builds the take-home reward menu shown at the end of a level, tracks which rows the player
 * selects, and turns that selection into save data. TriggerBringHomeMenu fills the grid through
 * AddAllMenuItems, which makes chance rolls against the current level's data and adds each reward
 * row through one of the AddMenuItem helpers. Every row lands in the static NGUI_MenuItems list,
 * which the selected-count label, affordability refresh, purchase tracking and save export all
 * read. SceneChangeCleanup resets that list and the counter between scenes.
 */
using UnityEngine;
using System.Collections.Generic;
using BrataRen.MergeDragons.BrataRen.Game.RetentionChests.Victory;

/// <summary>
/// Handles displaying takehome items and tracking numSelected.
/// All takehome items are available at all times.
/// </summary>
public class Component_NGUI_BringHomeMenu : MonoBehaviour {
	//list of active grid items
	public static List<Component_NGUI_BringHomeMenuItem> NGUI_MenuItems = new List<Component_NGUI_BringHomeMenuItem>();
	/// <summary>
	/// Changed only by UpdateNumSelected deltas and zeroed by SceneChangeCleanup; it is not clamped
	/// against the number of rows.
	/// </summary>
	private static int s_numSelected = 0;
	/// <summary>
	/// Each frame, a back-button or ESC press is sent to the same handler as the menu's done
	/// button, after the test flag for a simulated back press is reset.
	/// </summary>
	void Update() {
		if (Game.AndroidBackButtonOrESCPressed()) {
			ConsoleCommands.TEST_SimulateAndroidBackButtonPress = false;
			Singleton<InLevel_UIEventHandler>.Instance.DoneWithBringHomeMenuClicked();
		}
	}

	/// <summary>
	/// Only the counter and the row list are reset; the row GameObjects under the grid are not
	/// destroyed here.
	/// </summary>
	public static void SceneChangeCleanup() {
		//number selected
		s_numSelected = 0;

		//grid items
		if(NGUI_MenuItems.Count > 0) {
			NGUI_MenuItems.Clear();
			NGUI_MenuItems = new List<Component_NGUI_BringHomeMenuItem>();
		}
	}

	//Shows selected count in upper left of menu.
	public static void UpdateNumSelected(int delta) {
		s_numSelected += delta;
		// The label reads selected/total, where total counts every row in NGUI_MenuItems, free or
		// paid; e.g. 2 selected out of 5 rows shows "2/5".
		Singleton<InLevel_UIEventHandler>.Instance.BringHomeMenu_SelectedObjectCount.text = s_numSelected.ToString() + "/" + NGUI_MenuItems.Count;
	}

	//Show and refresh, if necessary, bring home menu.
	public static void TriggerBringHomeMenu() {
		GameObject go = Singleton<InLevel_UIEventHandler>.Instance.BringHomeMenu_Container.gameObject;
		// AddAllMenuItems appends to NGUI_MenuItems without clearing it first, so the list starts
		// empty again only after SceneChangeCleanup.
		AddAllMenuItems();

		// If no rows exist, for example after the maxItems < 1 path inside AddAllMenuItems, the
		// container is never shown.
		if (NGUI_MenuItems.Count == 0)
			return;

		Component_NGUI_UITransition scaler = go.GetComponent<Component_NGUI_UITransition>();
		scaler.Show(false); // We don't want to do Show(true), because that will pop up interstitial. 

		// A zero delta only redraws the count label so it shows the new row total.
		UpdateNumSelected (0);
	}

	//Hide bring home menu.
	public static void HideMenu() {
		GameObject go = Singleton<InLevel_UIEventHandler>.Instance.BringHomeMenu_Container.gameObject;
		Component_NGUI_UITransition scaler = go.GetComponent<Component_NGUI_UITransition>();
		scaler.HideWithParams(false); // We don't want to do Hide(true), because that will pop up interstitial.
	}

	/// <summary>
	/// Rolls each reward category in a fixed order and adds rows to the grid. itemCount is checked
	/// against the level's pick limit maxItems, and freeLootCount against MaxFreeLoot, where a
	/// negative MaxFreeLoot means no free-loot cap. Only the basic egg, FreeCoin1, the two nest
	/// rolls and the two FreeReward rolls raise itemCount; the victory chest, premium reward, free
	/// chest or vault and forced level objects add rows without counting.
	/// </summary>
	private static void AddAllMenuItems() {
		//Create on demand and reuse items.

		UIGrid grid = Singleton<InLevel_UIEventHandler>.Instance.BringHomeMenu_Grid;
		LevelData levelData = Game.Instance.CurrentLevel.Data;
		
		int itemCount = 0;
		int maxItems = LevelDataManager.GetNumPickAndChooseRewardsAllowed();
		int freeLootCount = 0;
		int maxFreeLoot = levelData.MaxFreeLoot;
		if (maxFreeLoot < 0)
			maxFreeLoot = int.MaxValue;
		if (maxItems < 1)
		{
			// With no picks allowed, the level is told the menu is done and no rows are added.
			GuiManager.ErrorMessage(string.Concat(new object[]{"Trying to add rewards to Take Home menu, but the level says it has a max of: ", maxItems, ". We shouldn't have gotten here."}));
			Game.Instance.CurrentLevel.BringHomeMenuDone();
			return;
		}

		///////********
		//Victory Chest
		///////********
		if (VictoryChestManager.FeatureIsActive() && levelData.HasTimedChests)
		{
			int currentTier = VictoryChestManager.GetCurrentTierIndex();
			// The current tier index selects from both size arrays; a passing rare-egg roll picks
			// the big chest, otherwise the basic one.
			string chestObjectId = (!Globals.Chance(Globals.k_rareEggChance)) ?
				levelData.TimedChests_BasicSize[currentTier] :
					levelData.TimedChests_BigSize[currentTier];

			AddVictoryChestMenuItem(grid, MatchObjectDefinition.Definitions[chestObjectId]);
		}

		//********
		//Pick and Choose and Free loot
		//********
		float pickAndChooseChance = BrataRen.MergeDragons.MergeDragonsAppConfig.RETENTION_CHESTS_ENABLED ? Globals.k_pickAndChoose_BasicEggIsFreeChance_VictoryChest : Globals.k_pickAndChoose_BasicEggIsFreeChance;
		// The egg is free only if the free-chance roll passes and the level allows at least one
		// free item. When it is not free, a second roll can still add it as a paid row.
		bool isItemFree = Globals.Chance(pickAndChooseChance) && maxFreeLoot > 0;
		if (isItemFree || Globals.Chance(Globals.k_pickAndChoose_ChanceOfBasicEggIfNotFree))
		{
			if (Globals.Chance(Globals.k_rareEggChance))
				AddMenuItem(grid, levelData.RareRewardEgg, isItemFree);
			else
				AddMenuItem(grid, levelData.FreeRewardEgg, isItemFree);
			// itemCount counts the egg whether it is free or paid; freeLootCount counts it only
			// when it is free.
			itemCount++;
			if (isItemFree) freeLootCount++;
		}

		if (levelData.PremiumReward != null && Globals.Chance(levelData.PremiumRewardChance))
			AddMenuItem(grid, levelData.PremiumReward, false);

		// Try to award a free chest
		if (Globals.Chance(LevelData.k_chanceOfFreeEggChest))
		{
			// The egg type is rolled again, independently of the egg above. A chest or vault is
			// offered only when the camp dragon power reaches that egg's minimum, and a null
			// mapping adds nothing.
			int campDragonPower = Monster.TryGetCampDragonPower();
			MatchObjectDefinition eggDef = (!Globals.Chance(Globals.k_rareEggChance) ? levelData.FreeRewardEgg : levelData.RareRewardEgg);
			if (eggDef != null && campDragonPower >= eggDef.LEVEL_EGG_Proxy_MinDragonPower)
			{
				MatchObjectDefinition chestOrVaultToAward = null;
				if (Globals.Chance(LevelData.k_chanceOfFreeEggVaultInsteadOfChest))
					chestOrVaultToAward = EggNestChestMap.TryGetVaultDefinition(eggDef.PrefabName);
				else
					chestOrVaultToAward = EggNestChestMap.TryGetChestDefinition(eggDef.PrefabName);

				if (chestOrVaultToAward != null)
					AddMenuItem(grid, chestOrVaultToAward, true);
			}
		}

		// Add level objects
		List<DrawnObject> allObjectsToBringHome = DrawnObject.GetCanBringHomeList();
		List<DrawnObject> forceIntoTakeHomeList = new List<DrawnObject>();

		// Walks backwards so RemoveAt does not shift entries not yet visited. Forced objects leave
		// allObjectsToBringHome so the random loot step further down cannot pick them a second
		// time.
		for (int i = allObjectsToBringHome.Count - 1; i >= 0; i--)
		{
			if (allObjectsToBringHome[i].Definition.ForceIntoTakeHomeList)
			{
				forceIntoTakeHomeList.Add(allObjectsToBringHome[i]);
				allObjectsToBringHome.RemoveAt(i);
			}
		}

		// A forced object is free only when its take-home cost is exactly zero.
		foreach (DrawnObject drawn in forceIntoTakeHomeList)
			AddMenuItem(grid, drawn, drawn.Definition.TakeHomeCost == 0);

		// Add free items, these are weighted to the beginning of the list
		if (freeLootCount < maxFreeLoot && itemCount < maxItems && levelData.FreeCoin1 != null)
		{
			// The coin row carries a count drawn from the level's coin range instead of 1.
			AddMenuItem(grid, levelData.FreeCoin1, true, levelData.FreeCoin_CountRange.Random());
			itemCount++;
			freeLootCount++;
		}

		// Nest rewards claim their slots in itemCount now, before the free rewards are checked,
		// but their rows are added only after the free rewards, further down.
		List<MatchObjectDefinition> firstFreeRewards = new List<MatchObjectDefinition>();
		if (itemCount < maxItems && levelData.ExaltedReward_Nest != null && Globals.Chance(Globals.k_pickAndChoose_ExaltedNestChance))
		{
			firstFreeRewards.Add(levelData.ExaltedReward_Nest);
			itemCount++;
		}
		
		if (itemCount < maxItems && levelData.EliteReward_Nest != null && Globals.Chance(Globals.k_pickAndChoose_EliteNestChance))
		{
			firstFreeRewards.Add(levelData.EliteReward_Nest);
			itemCount++;
		}

		// extraFreeRewards gates how many of the two FreeReward rows may be tried: above 0 allows
		// the first, and above 1 allows the second.
		int extraFreeRewards = Globals.RandomInt(1, 2);
		// itemCount < maxItems - 1 keeps at least one slot open; e.g. with maxItems 4 and
		// itemCount 3 the check fails and no free reward is added.
		if (freeLootCount < maxFreeLoot && itemCount < maxItems - 1 && extraFreeRewards > 0 && levelData.FreeReward_Chance1 != null)
		{
			int regularFreeRewardCount = LevelData.k_countRangePerNormalFreeItem.Random();
			// A count of 3 or more is cut to 2 on a coin flip; e.g. a rolled 4 either stays 4 or
			// becomes 2.
			if (regularFreeRewardCount >= 3 && Globals.CoinFlip())
			{
				regularFreeRewardCount = 2;
			}
			AddMenuItem(grid, levelData.FreeReward_Chance1, true, regularFreeRewardCount);
			itemCount++;
			freeLootCount++;
		}

		// Same rules as the first free reward, with its own count roll.
		if (freeLootCount < maxFreeLoot && itemCount < maxItems - 1 && extraFreeRewards > 1 && levelData.FreeReward_Chance2 != null)
		{
			int regularFreeRewardCount = LevelData.k_countRangePerNormalFreeItem.Random();
			if (regularFreeRewardCount >= 3 && Globals.CoinFlip())
			{
				regularFreeRewardCount = 2;
			}

			AddMenuItem(grid, levelData.FreeReward_Chance2, true, regularFreeRewardCount);
			itemCount++;
			freeLootCount++;
		}

		foreach (MatchObjectDefinition matchObjDef in firstFreeRewards)
		{
			AddMenuItem(grid, matchObjDef, false);
		}
		GoalManager.InitActiveGoalsWithSaveFileData("Level_Home");
		// Past this point only random level objects are added, and only into the slots left under
		// maxItems.
		if (itemCount >= maxItems)
			return;

		// Add random object
		if (levelData.CreationLootDisabled)
			return;

		List<DrawnObject> monsters = new List<DrawnObject>();
		DrawnObject drawnLoot = null;
		// Random objects are removed until exactly numItemsToAdd remain, and any monsters among
		// the removed ones are set aside. E.g. maxItems 5 and itemCount 2 give 3 slots, so a list
		// of 6 loses 3 random objects. If the list already fits, nothing is removed.
		int numItemsToAdd = maxItems - itemCount;
		while (allObjectsToBringHome.Count > numItemsToAdd)
		{
			drawnLoot = Globals.RemoveRandomElement(allObjectsToBringHome);
			if (drawnLoot.IsAMonster)
				monsters.Add(drawnLoot);
		}

		// One removed monster is offered back on top of the remaining objects, so up to
		// numItemsToAdd + 1 object rows can be added.
		if (monsters.Count > 0)
			AddMenuItem(grid, Globals.RandomElement(monsters),false);

		foreach (DrawnObject obj in allObjectsToBringHome)
			AddMenuItem(grid, obj, false);
	}

	/// <summary>
	/// Instantiates a row from the shared prefab under the grid, fills it from the definition with
	/// the given free flag and count, and registers it in NGUI_MenuItems so the count label,
	/// tracking and export see it.
	/// </summary>
	private static void AddMenuItem(UIGrid grid, MatchObjectDefinition def, bool isFreeItem, int count = 1)
	{
		GameObject go = NGUITools.AddChild(grid.gameObject, PrefabDB.GetPrefab("NGUI_BringHomeMenu_Scroll_Item"));
		Component_NGUI_BringHomeMenuItem script = go.GetComponent<Component_NGUI_BringHomeMenuItem>();
		script.SetInfo(def, isFreeItem, count);
		NGUI_MenuItems.Add(script);
	}

	/// <summary>
	/// Row for a live level object; its count is always 1.
	/// </summary>
	private static void AddMenuItem(UIGrid grid, DrawnObject obj, bool isFreeItem)
	{
		GameObject go = NGUITools.AddChild(grid.gameObject, PrefabDB.GetPrefab("NGUI_BringHomeMenu_Scroll_Item"));
		Component_NGUI_BringHomeMenuItem script = go.GetComponent<Component_NGUI_BringHomeMenuItem>();
		script.SetInfo(obj, isFreeItem, 1);
		NGUI_MenuItems.Add(script);
	}

	/// <summary>
	/// Victory chest rows are never free and always hold a count of 1.
	/// </summary>
	private static void AddVictoryChestMenuItem(UIGrid grid, MatchObjectDefinition def)
	{
		GameObject go = NGUITools.AddChild(grid.gameObject, PrefabDB.GetPrefab("NGUI_BringHomeMenu_Scroll_Item"));
		Component_NGUI_BringHomeMenuItem script = go.GetComponent<Component_NGUI_BringHomeMenuItem>();
		script.SetInfo(def, false, 1);
		NGUI_MenuItems.Add(script);
	}

	//Called externally to update affordibility of all bring home items.
	public static void UpdateAffordabilityOfAllItems() {
		foreach(Component_NGUI_BringHomeMenuItem menuItem in NGUI_MenuItems) {
			menuItem.UpdateAffordability();
		}
	}

	/// <summary>
	/// Returns a new list of the rows whose m_selected flag is set, in menu order; when nothing is
	/// selected it is empty, not null.
	/// </summary>
	public static List<Component_NGUI_BringHomeMenuItem> GetSelectedItems() {
		List<Component_NGUI_BringHomeMenuItem> retList = new List<Component_NGUI_BringHomeMenuItem> ();
		foreach(Component_NGUI_BringHomeMenuItem item in NGUI_MenuItems) {
			if(item.m_selected)
				retList.Add(item);
		}
		return retList;
	}

	/// <summary>
	/// This should ONLY be called just before the level is complete.
	/// Tracking the gems must be done just before they are actually spent
	/// because we throw them away if they exit without taking the goodies.
	/// </summary>
	public static void TrackSelectedPurchases() {
		int cost = 0;
		foreach (Component_NGUI_BringHomeMenuItem item in NGUI_MenuItems) {
			// Gem spending is tracked only for selected rows that are not free and have a positive
			// take-home cost; victory chest rows also send a purchased chest event.
			if (item.m_selected && !item.m_free) {
				if (item.m_drawnObjectDef.TakeHomeCost > 0) {
					Track.SpendGems (Game.Instance.CurrentLevel.Data.LevelID,
					                 item.m_drawnObjectDef.TakeHomeCost, "Take Home: " + Track.GetDrawnObjDisplayName (item.m_drawnObjectDef));
					cost += item.m_drawnObjectDef.TakeHomeCost;

					BrataRen.MergeDragons.GGAnalyticsHelper.SendEconSpendEvent(CurrencyID.Premium, BrataRen.MergeDragons.EnumEconSpendType.LEVEL_REWARD, Game.Instance.CurrentLevel.Data.LevelID, item.m_drawnObjectDef, -1, item.m_drawnObjectDef.TakeHomeCost );
					if(item.m_isVictoryChest)
						BrataRen.MergeDragons.GGAnalyticsHelper.SendRewardChestEvent("victory", "purchased", item.m_drawnObjectDef.PrefabName, VictoryChestManager.NumberOfOccupiedSlots(), -1);
				}
			}
			
			// The level reward event is sent for every row, selected or not, with its selection
			// flag and take-home cost.
			BrataRen.MergeDragons.GGAnalyticsHelper.SendLevelRewardEvent(Game.Instance.CurrentLevel.Data.LevelID, item.m_drawnObjectDef, -1, item.m_selected, CurrencyID.Premium, item.m_drawnObjectDef.TakeHomeCost);
		}
		return;
	}

	/// <summary>
	/// Bring home menu is shown, reward is won.  This wraps the game so 
	/// take home menu can be optional, then start the transfer.
	/// Takehome Victory chests are handled here.
	/// </summary>
	public static SaveData_BringHome GetSaveDataObject() {
		List<Component_NGUI_BringHomeMenuItem> itemsToTakeHome = GetSelectedItems();
		// With nothing selected the caller gets null rather than an empty data object.
		if(itemsToTakeHome == null || itemsToTakeHome.Count == 0)
			return null;

		SaveData_BringHome takeHomeData = new SaveData_BringHome ();

		// Earlier take-home data is loaded and the new records are appended to its list, so
		// records from a previous save are kept alongside this level's picks.
		SaveData_BringHome previousData = BrataRen.MergeDragons.GGSaveLoad.LoadBringHomeData();
		if (previousData != null)
			takeHomeData.m_drawnObjectsData = previousData.m_drawnObjectsData;
		else
			takeHomeData.m_drawnObjectsData = new List<SaveData_DrawnObject>();

		foreach (Component_NGUI_BringHomeMenuItem item in itemsToTakeHome) {
			// A row backed by a level object saves that object's own data as one record.
			if (item.m_drawnObjectInstance != null) {
				SaveLoad.ProcessRewardObjectForSave( item.m_drawnObjectInstance );
				takeHomeData.m_drawnObjectsData.Add (item.m_drawnObjectInstance.GetSaveDataObject ());
			}
			else {
				// A definition-only row expands into m_count fresh records, each marked with its
				// tap cost already paid; e.g. a row with count 3 adds 3 records.
				for (int i = 0; i < item.m_count; i++) {
					SaveData_DrawnObject data = DrawnObject.Create_SaveData (item.m_drawnObjectDef);
					data.m_onTapCostPaid = true;
					takeHomeData.m_drawnObjectsData.Add (data);
				}
			}
		}

		return takeHomeData;
	}
}
