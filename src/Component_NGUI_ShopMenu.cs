/*
 * Builds and refreshes the in-level shop menus opened by the chest and egg buttons. Candidate
 * definitions come from MenuItemDefinitionsPerTag, taking the tutorial tag and the level's shop
 * tags, and are then filtered by each definition's per-shop flags. Rows are created once per shop,
 * in the order unlocked, then ready to unlock, then locked; later opens only update the existing
 * rows until ClearGrid destroys them and empties the lists. A separate count pass sets the active
 * flags and affordable counts and asks the UI handler to refresh the shop buttons.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;
using BrataRen.MergeDragons;

public class Component_NGUI_ShopMenu {

	//All ItemDefinitions
	public static Dictionary<string, List<ShopMenu_ItemDefinition>> MenuItemDefinitionsPerTag = new Dictionary<string, List<ShopMenu_ItemDefinition>>();

	//List containing all active scroll items.
	public static List<Component_NGUI_ShopMenu_Scroll_Item> NGUI_ChestButton_ShopItems = new List<Component_NGUI_ShopMenu_Scroll_Item>();
    public static List<Component_NGUI_ShopMenu_Scroll_Item> NGUI_EggButton_ShopItems = new List<Component_NGUI_ShopMenu_Scroll_Item>();

	//Used when refreshing menu.
	public static ShopButtonID s_mostRecentShopButton = ShopButtonID.NONE;

	//WaveCount and ShopCount are used in InLevel_UI.
	public static bool IsShopActive = false;
    /// <summary>
    /// IsShopActive and IsEggShopActive are true when the matching shop has at least one unlocked
    /// candidate; event levels force the egg flag off.
    /// </summary>
    public static bool IsEggShopActive = false;

    /// <summary>
    /// ShopCount and EggShopCount hold how many unlocked candidates the player can afford,
    /// recomputed by RefreshShopCountButtonAndPips.
    /// </summary>
    public static int ShopCount = 0;
    public static int EggShopCount = 0;

	/// <summary>
	/// Only empties the row lists. The row GameObjects under the grids are left in place, so
	/// ClearGrid destroys them first for the chest and egg grids.
	/// </summary>
	public static void SceneChangeCleanup() {
		if (NGUI_ChestButton_ShopItems.Count > 0) {
			NGUI_ChestButton_ShopItems.Clear();
			NGUI_ChestButton_ShopItems = new List<Component_NGUI_ShopMenu_Scroll_Item>();
		}
        if (NGUI_EggButton_ShopItems.Count > 0) {
            NGUI_EggButton_ShopItems.Clear();
            NGUI_EggButton_ShopItems = new List<Component_NGUI_ShopMenu_Scroll_Item>();
        }
    }

	/// <summary>
	/// Opens the shop first, then asks the game to save the level or reset a completed one.
	/// </summary>
	public static void ShopMenuButtonPressed(ShopButtonID shopButton) {
		TriggerShopMenu(shopButton);
		Game.Instance.TrySaveLevel_OrResetCompletedLevel();
	}


	public static void TriggerShopMenu(ShopButtonID shopButton) {
		// Remembered so RefreshCurrentlyShowingMenuItems updates the same shop later.
		s_mostRecentShopButton = shopButton;
		
		// Any button other than ChestShop opens the egg container.
		GameObject gameObject = (shopButton != ShopButtonID.ChestShop) ? Singleton<InLevel_UIEventHandler>.Instance.EggMenu_Container.gameObject : Singleton<InLevel_UIEventHandler>.Instance.ShopMenu_Container.gameObject;
		
		// Rows are built only while that shop's list is empty. Later opens just refresh the
		// existing rows, so new candidates appear only after ClearGrid empties the lists.
		if ((shopButton == ShopButtonID.ChestShop && NGUI_ChestButton_ShopItems.Count == 0) || (shopButton == ShopButtonID.EggShop && NGUI_EggButton_ShopItems.Count == 0))
			AddAllMenuItems(shopButton);
		else
			UpdateAllMenuItems(shopButton);
		gameObject.GetComponent<Component_NGUI_UITransition>().Show();

        // The egg shop hides its spend banner at once, without a transition.
        if (shopButton == ShopButtonID.EggShop)
            Singleton<InLevel_UIEventHandler>.Instance.Obj_EggButtonSpendBannerTransitioner.HideImmediate();

		// During the challenge-level shop tutorial, opening the shop moves the state from
		// ShowShopButton to ShopIsOpen; other states are left alone.
		if (MergeDragonsAppConfig.CHALLENGE_LEVELS_ENABLED) {
			if (Singleton<GGChallengeLevelController>.Instance.ShopTutorialState == GGChallengeLevelController.TutorialState.ShowShopButton)
				Singleton<GGChallengeLevelController>.Instance.ShopTutorialState = GGChallengeLevelController.TutorialState.ShopIsOpen;
		}        
	}


	public static void Hide() {
		// If the chest container is not active, the egg container is hidden instead.
		GameObject go = !Singleton<InLevel_UIEventHandler>.Instance.ShopMenu_Container.gameObject.activeSelf ? Singleton<InLevel_UIEventHandler>.Instance.EggMenu_Container.gameObject : Singleton<InLevel_UIEventHandler>.Instance.ShopMenu_Container.gameObject;
		Component_NGUI_UITransition transitioner = go.GetComponent<Component_NGUI_UITransition>();
		transitioner.Hide();
		Debug.Log("MergeDragon Component_NGUI_UITransition hide");
    }


	/// <summary>
	/// Chest rows go to the shop grid and chest list; any other button uses the egg grid and egg
	/// list.
	/// </summary>
	private static void AddAllMenuItems(ShopButtonID shopFilter) {
		if (shopFilter == ShopButtonID.ChestShop) {
			AddAllMenuItems_FilterAndAdd(Singleton<InLevel_UIEventHandler>.Instance.ShopMenu_Grid, NGUI_ChestButton_ShopItems, shopFilter);
		} else {
			AddAllMenuItems_FilterAndAdd(Singleton<InLevel_UIEventHandler>.Instance.EggMenu_Grid, NGUI_EggButton_ShopItems, shopFilter);
		}
	}


	/// <summary>
	/// Three passes over the same candidates set the grid order: unlocked, then ready to unlock,
	/// then locked, and each pass also requires CanShowInShop. Within a pass the order follows the
	/// candidate list, which is copied from a HashSet and so has no guaranteed order.
	/// </summary>
	private static void AddAllMenuItems_FilterAndAdd(UIGrid grid, List<Component_NGUI_ShopMenu_Scroll_Item> scrollItems, ShopButtonID shopFilter) {
		List<ShopMenu_ItemDefinition> shopItems = GetCandidateShopItemDefinitions(shopFilter);

		//Show available first
		for (int i = 0; i < shopItems.Count; i++) {
			ShopMenu_ItemDefinition def = shopItems[i];
			if (def.Unlocked && def.CanShowInShop()) {
				GameObject go = NGUITools.AddChild(grid.gameObject, PrefabDB.GetPrefab("NGUI_ShopMenu_Scroll_Item"));
				Component_NGUI_ShopMenu_Scroll_Item script = go.GetComponent<Component_NGUI_ShopMenu_Scroll_Item>();
				script.SetInfo(def, shopFilter);
				scrollItems.Add(script);
			}
		}
		// Show ready to unlock items after the usable ones
		for (int i = 0; i < shopItems.Count; i++) {
			ShopMenu_ItemDefinition def = shopItems [i];
			if (def.ReadyToUnlock && def.CanShowInShop()) {
				GameObject go = NGUITools.AddChild (grid.gameObject, PrefabDB.GetPrefab ("NGUI_ShopMenu_Scroll_Item"));
				Component_NGUI_ShopMenu_Scroll_Item script = go.GetComponent<Component_NGUI_ShopMenu_Scroll_Item> ();
				script.SetInfo(def, shopFilter);
				scrollItems.Add (script);
			}
		}

		//Then any locked items
		for (int i = 0; i < shopItems.Count; i++) {
			ShopMenu_ItemDefinition def = shopItems[i];
			if (def.Locked && def.CanShowInShop()) {
				GameObject go = NGUITools.AddChild(grid.gameObject, PrefabDB.GetPrefab("NGUI_ShopMenu_Scroll_Item"));
				Component_NGUI_ShopMenu_Scroll_Item script = go.GetComponent<Component_NGUI_ShopMenu_Scroll_Item>();
				script.SetInfo(def, shopFilter);
				scrollItems.Add(script);
			}
		}
	}


	/// <summary>
	/// Candidates are the union of the shop_tutorial tag, taken while the tutorial state is not
	/// Disabled, and each of the level's ShopTags found in the dictionary; the HashSet drops
	/// definitions listed under several tags. Unknown level tags are skipped, but the shop_tutorial
	/// key is read with the indexer, so it must exist whenever the tutorial is active.
	/// </summary>
	private static List<ShopMenu_ItemDefinition> GetCandidateShopItemDefinitions(ShopButtonID shopButton) {
		//get our default definitions
		HashSet<ShopMenu_ItemDefinition> candidates = new HashSet<ShopMenu_ItemDefinition>();
		//First, add any items for the tutorial if in the tutorial
		if (Singleton<GGChallengeLevelController>.Instance.ShopTutorialState != GGChallengeLevelController.TutorialState.Disabled)
			candidates.UnionWith(MenuItemDefinitionsPerTag["shop_tutorial"]);
		//next add any tagged for this level
		if (Game.Instance.CurrentLevel.Data.ShopTags != null) {
			foreach (string tag in Game.Instance.CurrentLevel.Data.ShopTags) {
				if (MenuItemDefinitionsPerTag.ContainsKey(tag))
					candidates.UnionWith(MenuItemDefinitionsPerTag[tag]);
			}
		}

		//convert the tag group into a list for sorting
		List<ShopMenu_ItemDefinition> candidatesList = new List<ShopMenu_ItemDefinition>(candidates);

		//now remove anything that has restictions on where it will appear
		if(candidatesList.Count > 0) {
			// Walks backwards so removals do not skip entries. The egg-only and chest-only flags
			// are checked against the requested shop; for any other button, such as NONE, nothing
			// is removed.
			for (int i = candidatesList.Count - 1; i >= 0; i--) {
				if(candidatesList[i].ShowInShopMenu_Eggs == false && shopButton == ShopButtonID.EggShop) {
					candidatesList.RemoveAt(i);
				}
				else if(candidatesList[i].ShowInShopMenu_Chest == false && shopButton == ShopButtonID.ChestShop) {
					candidatesList.RemoveAt(i);
				}
			}
		}

		return candidatesList;
	}


	/// <summary>
	/// Returns the definition with the smallest UnlockIn among those not Unlocked. On ties the
	/// first one met wins, and it returns null for an empty list or when every candidate is
	/// unlocked.
	/// </summary>
	private static ShopMenu_ItemDefinition GetNextUnlockableItemFromCandidateList(List<ShopMenu_ItemDefinition> candidates) {
		ShopMenu_ItemDefinition soonestUnlocking = null;
		foreach(ShopMenu_ItemDefinition def in candidates) {
			if(!def.Unlocked) {
				if(soonestUnlocking == null || def.UnlockIn < soonestUnlocking.UnlockIn)
					soonestUnlocking = def;
			}
		}
		return soonestUnlocking;
	}


	public static void RefreshCurrentlyShowingMenuItems() {
		// Before any shop has opened, s_mostRecentShopButton is NONE, which falls to the egg
		// branch of UpdateAllMenuItems.
		UpdateAllMenuItems(s_mostRecentShopButton);
	}

    /// <summary>
    /// Only refreshes rows already built and never adds or removes rows; any button other than
    /// ChestShop updates the egg rows.
    /// </summary>
    public static void UpdateAllMenuItems(ShopButtonID shopButton) {
        //Updates info on all active scroll items.
        if (shopButton == ShopButtonID.ChestShop) {
            for (int i = 0; i < NGUI_ChestButton_ShopItems.Count; i++)
                NGUI_ChestButton_ShopItems[i].UpdateInfo();
        }
        else {
            for (int i = 0; i < NGUI_EggButton_ShopItems.Count; i++)
                NGUI_EggButton_ShopItems[i].UpdateInfo();
        }
    }


    public static void RefreshShopCountButtonAndPips() {
        // Outside a level or home nothing is recomputed, and the flags and counts keep their last
        // values.
        if (!Game.InLevelOrHome)
            return;

        if (!Game.Instance.CurrentLevel.Data.IsEventLevel) {
            RefreshShopCountButtonAndPips_ChestButtonFilter();
            RefreshShopCountButtonAndPips_EggButtonFilter();
        }
        else { //turn off egg shop for event levels
            // Event levels switch the egg shop off and leave EggShopCount at its previous value.
            IsEggShopActive = false;
            RefreshShopCountButtonAndPips_ChestButtonFilter();
        }
    }


    /// <summary>
    /// Counts every candidate that is not Locked, and how many of those the player can afford at
    /// the current cost. E.g. 5 candidates with 3 not locked, 2 of them affordable, give
    /// IsShopActive true and ShopCount 2. Unlike the egg count, CanShowInShop is not checked here.
    /// </summary>
    private static void RefreshShopCountButtonAndPips_ChestButtonFilter() {
        int totalCount = 0;
        int totalAffordable = 0;
        List<ShopMenu_ItemDefinition> shopItems = GetCandidateShopItemDefinitions(ShopButtonID.ChestShop);
        for (int i = 0; i < shopItems.Count; i++) {
            ShopMenu_ItemDefinition def = shopItems[i];
            if (!def.Locked) {
                totalCount++;
                if (Currencies.CanAfford(def.CurrencyType, def.GetCurrentCost()))
                    totalAffordable++;
            }
        }

        IsShopActive = totalCount > 0;
        ShopCount = totalAffordable;
        Singleton<InLevel_UIEventHandler>.Instance.RefreshUberShop();
    }

    /// <summary>
    /// Egg counterpart of the chest count, which also requires CanShowInShop. Each filter triggers
    /// its own RefreshUberShop, so a normal level refreshes it twice.
    /// </summary>
    private static void RefreshShopCountButtonAndPips_EggButtonFilter() {
        int totalCount = 0;
        int totalAffordable = 0;
        List<ShopMenu_ItemDefinition> shopItems = GetCandidateShopItemDefinitions(ShopButtonID.EggShop);
        for (int i = 0; i < shopItems.Count; i++) {
            ShopMenu_ItemDefinition def = shopItems[i];
            if (!def.Locked && def.CanShowInShop()) {
                totalCount++;
                if (Currencies.CanAfford(def.CurrencyType, def.GetCurrentCost()))
                    totalAffordable++;
            }
        }

        IsEggShopActive = totalCount > 0;
        EggShopCount = totalAffordable;
        Singleton<InLevel_UIEventHandler>.Instance.RefreshUberShop();
    }

    public static void ClearGrid()
    {
        // Very important to destroy grid childs, else the items will be duplicate.
        Transform gridTransform = Singleton<InLevel_UIEventHandler>.Instance.ShopMenu_Grid.transform;
        // The loop ends only when childCount falls, so it relies on each destroy taking the child
        // off the grid at once.
        while (gridTransform.childCount > 0) {
            NGUITools.Destroy(gridTransform.GetChild(0).gameObject);
        }
        // repositionNow asks the grid to lay out again now that it is empty.
        Singleton<InLevel_UIEventHandler>.Instance.ShopMenu_Grid.repositionNow = true;
        Transform eggGridTransform = Singleton<InLevel_UIEventHandler>.Instance.EggMenu_Grid.transform;
        while (eggGridTransform.childCount > 0) {
            NGUITools.Destroy(eggGridTransform.GetChild(0).gameObject);
        }
        Singleton<InLevel_UIEventHandler>.Instance.EggMenu_Grid.repositionNow = true;
        // Runs after the chest and egg rows are destroyed so that the next open rebuilds them.
        SceneChangeCleanup();
    }
}
