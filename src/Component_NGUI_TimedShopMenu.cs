/*
 * Manages a timed shop with four rolled slots: three regular ones and a mystery slot at index 3
 * that appears only after the first three reach their sale limits. GenerateItemsForSmartTimedShop
 * picks a weighted random definition per slot, records it in ShopSaveManager.SmartTimedShopEntries
 * and saves. LoadItemsForSmartTimedShopFromSave rebuilds the chosen definitions from those
 * entries, generating new ones if none exist. The code reads smartTimedShopIds and the save
 * entries as index-aligned, so position i in one is read as slot i in the other. The menu builds
 * its scroll items on first opening and afterwards only updates them, swapping the unlock panel
 * for the mystery item once it unlocks.
 */
using UnityEngine;

using BrataRen.MergeDragons.Saving;
using System.Collections.Generic;

public class Component_NGUI_TimedShopMenu
{
	/// <summary>
	/// Candidate pools for slots one to three and the mystery slot; GetRandomlyChosenItem draws
	/// from these, and LoadItemFromSave looks saved ids up in them.
	/// </summary>
	public static List<TimedShopMenu_ItemDefinition> Slot1MenuItemDefinitions = new List<TimedShopMenu_ItemDefinition>();
	public static List<TimedShopMenu_ItemDefinition> Slot2MenuItemDefinitions = new List<TimedShopMenu_ItemDefinition>();
	public static List<TimedShopMenu_ItemDefinition> Slot3MenuItemDefinitions = new List<TimedShopMenu_ItemDefinition>();
	public static List<TimedShopMenu_ItemDefinition> SlotMysteryMenuItemDefinitions = new List<TimedShopMenu_ItemDefinition>();

	public static Component_NGUI_TimedShopMenu_Mystery_Item NGUI_MysteryItemUnlockPanel;
	public static List<Component_NGUI_TimedShopMenu_Scroll_Item> NGUI_MenuItems = new List<Component_NGUI_TimedShopMenu_Scroll_Item>();
	/// <summary>
	/// Definitions currently chosen for the slots, in slot order; index 3 is the mystery slot.
	/// </summary>
	public static List<TimedShopMenu_ItemDefinition> smartTimedShopIds= new List<TimedShopMenu_ItemDefinition>();

	/// <summary>
	/// Number of slots the player could buy right now, set by RefreshCountButtonAndPips just before
	/// the shop UI is refreshed.
	/// </summary>
	public static int TimedShopCount = 0;

	public static void SceneChangeCleanup()
	{
		if( NGUI_MenuItems.Count > 0 )
		{
			NGUI_MenuItems.Clear();

			NGUI_MenuItems = new List<Component_NGUI_TimedShopMenu_Scroll_Item>();

			// The unlock panel reference is dropped along with the items so the next opening can
			// create a new one.
			NGUI_MysteryItemUnlockPanel = null;
		}
	}

    public static void RefreshCountButtonAndPips()
    {
        // Counting only happens in home areas; elsewhere TimedShopCount keeps its last value.
        if (!Game.InAHomeArea)
            return;

        int count = 0;

        // A slot counts when its current premium cost is affordable and its saved purchases are
        // below the sale limit; the mystery slot at index 3 is skipped while still locked.
        // Example: slots 0 and 1 affordable, slot 1 with 2 of 2 bought, gives a count of 1.
        for (int i = 0; i < smartTimedShopIds.Count; i++)
        {
            if (i == 3 && !IsMysteryItemUnlocked())
            {
                continue;
            }

            var smartTimedShopItemDefinition = smartTimedShopIds[i];
            if (Currencies.CanAfford(CurrencyID.Premium, smartTimedShopItemDefinition.GetCurrentCost()))
            {
                var smartTimedSaveData = ShopSaveManager.GetSaveDataForTimedShopDefinition(smartTimedShopItemDefinition);
                if (smartTimedSaveData.m_timesPurchased < smartTimedSaveData.m_saleLimit)
                    count++;
            }
        }

        TimedShopCount = count;
        Singleton<InLevel_UIEventHandler>.Instance.RefreshUberShop();
    }

	public static void MenuButtonPressed()
	{
        TriggerTimedShopMenu();
	}
	public static void TriggerTimedShopMenu()
	{
		GameObject timedShopMenuGO = Singleton<InLevel_UIEventHandler>.Instance.TimedShopMenu_Container.gameObject;

		// Items are created on the first opening after a scene load and only refreshed after that.
		if( NGUI_MenuItems.Count == 0 )
			AddAllMenuItems();
		else
			UpdateAllMenuItems();

		Component_NGUI_UITransition timedShopMenuScript = timedShopMenuGO.GetComponent<Component_NGUI_UITransition>();

		timedShopMenuScript.Show();
	}

	public static void HideTimedShopMenu()
	{
		GameObject timedShopMenuGO = Singleton<InLevel_UIEventHandler>.Instance.TimedShopMenu_Container.gameObject;
		Component_NGUI_UITransition timedShopMenuScript = timedShopMenuGO.GetComponent<Component_NGUI_UITransition>();

		timedShopMenuScript.Hide();
	}

	static void AddAllMenuItems()
	{
		var timedShopDefinitionsToShow = new List<TimedShopMenu_ItemDefinition>();

		// Outside home areas no slot items are added, though the mystery panel still can be.
		if( Game.Instance.CurrentLevel.Data.IsAHomeArea )
		{

			// Add all items from the Smart Timed Shop Item Definitions
			for( int i = 0; i < smartTimedShopIds.Count; i++ )
			{
				var timedShopMenuItemDef = smartTimedShopIds[i];

				bool isMysterySlot = ( i == 3 );
				// Don't add Mystery Item until unlocked
				if( isMysterySlot && ! IsMysteryItemUnlocked() )
				{
					continue;
				}

				// The mystery item is passed as locked until it has been bought at least once;
				// regular slots are never passed as locked.
				bool isItemLocked = ( isMysterySlot &&
					ShopSaveManager.SmartTimedShopEntries[ i ].m_timesPurchased == 0 );

				AddItem( timedShopMenuItemDef, isItemLocked );
			}
		}

		// Add Mystery Item Panel once not yet unlocked
		if( ! IsMysteryItemUnlocked() )
			AddMysteryPanel();
	}

	/// <summary>
	/// Instantiates one scroll item prefab under the timed shop grid, configures it and tracks it
	/// so later openings update rather than rebuild.
	/// </summary>
	static void AddItem( TimedShopMenu_ItemDefinition def, bool isItemLocked )
	{
		UIGrid grid = Singleton<InLevel_UIEventHandler>.Instance.TimedShopMenu_Grid;
		Component_NGUI_TimedShopMenu_Scroll_Item newObjComponent = null;
		GameObject newObj = null;

		newObj = NGUITools.AddChild( grid.gameObject, PrefabDB.GetPrefab( "NGUI_TimedShopMenu_Scroll_Item" ) );
		newObjComponent = newObj.GetComponent<Component_NGUI_TimedShopMenu_Scroll_Item>();

		newObjComponent.SetInfo( def, isItemLocked );

		NGUI_MenuItems.Add( newObjComponent );
	}

	static void AddMysteryPanel()
	{
		UIGrid grid = Singleton<InLevel_UIEventHandler>.Instance.TimedShopMenu_Grid;
		GameObject newObj = null;

		newObj = NGUITools.AddChild( grid.gameObject, PrefabDB.GetPrefab( "NGUI_TimedShopMenu_Mystery_Item" ) );
		NGUI_MysteryItemUnlockPanel = newObj.GetComponent<Component_NGUI_TimedShopMenu_Mystery_Item>();

		// The panel refreshes its ticks as soon as it is created; UpdateAllMenuItems refreshes
		// them again on each reopening.
		NGUI_MysteryItemUnlockPanel.RefreshTicks();
	}

	public static void GenerateItemsForSmartTimedShop()
	{
		// Replaces both lists, so earlier rolls and purchase counts are discarded before four new
		// slots are rolled in order.
		ShopSaveManager.SmartTimedShopEntries = new List<SaveData_TimedShopEntry>();
		smartTimedShopIds = new List<TimedShopMenu_ItemDefinition>();

		AddEntryForSlot( 1 );
		AddEntryForSlot( 2 );
		AddEntryForSlot( 3 );
		AddEntryForSlot( 4 );

        RefreshCountButtonAndPips();
        // Saved at once so the new rolls persist.
        BrataRen.MergeDragons.GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());
	}

	// Return true if the first three slots of cycled items have all been purchased
	static bool IsMysteryItemUnlocked()
	{
		// With fewer than three entries nothing can be unlocked yet.
		if( ShopSaveManager.SmartTimedShopEntries.Count < 3 )
			return false;

		for( int i = 0; i < 3; i++ )
		{
			SaveData_TimedShopEntry entry = ShopSaveManager.SmartTimedShopEntries[i];
			if( entry.m_timesPurchased < entry.m_saleLimit )
				return false;
		}

		return true;
	}

	static void AddEntryForSlot( int slotNumber )
	{
		var randomItem = GetRandomlyChosenItem( slotNumber );
		// The sale limit is rolled on each generation and written to the shared definition as well
		// as to the save entry.
		randomItem.SaleLimit = randomItem.SaleLimitRange.Random();

		smartTimedShopIds.Add( randomItem );

		SaveData_TimedShopEntry entry = new SaveData_TimedShopEntry();
		entry.m_timedShopId = randomItem.TimedShopId;
		entry.m_prefabId = randomItem.ObjectDef.PrefabName;
		entry.m_saleLimit = randomItem.SaleLimit;
		entry.m_timesPurchased = 0;

		ShopSaveManager.SmartTimedShopEntries.Add( entry );
	}

	// Read from saved data and populate list of Items
	public static void LoadItemsForSmartTimedShopFromSave()
	{
		smartTimedShopIds = new List<TimedShopMenu_ItemDefinition>();

		// An empty save means no shop has been rolled yet, so a new set is generated and saved.
		if( ShopSaveManager.SmartTimedShopEntries.Count <= 0 )
			GenerateItemsForSmartTimedShop();
		else
		{
			LoadItemFromSave( 0, Slot1MenuItemDefinitions );
			LoadItemFromSave( 1, Slot2MenuItemDefinitions );
			LoadItemFromSave( 2, Slot3MenuItemDefinitions );

			// The mystery entry is loaded only when the save holds a fourth slot.
			if( ShopSaveManager.SmartTimedShopEntries.Count >= 4 )
				LoadItemFromSave( 3, SlotMysteryMenuItemDefinitions );
		}

        RefreshCountButtonAndPips();
	}

	static void LoadItemFromSave( int index, List<TimedShopMenu_ItemDefinition> definitions )
	{
		SaveData_TimedShopEntry entry = ShopSaveManager.SmartTimedShopEntries[ index ];

		// Every definition in the pool whose id matches the saved id is restored with the saved
		// prefab and sale limit and appended; when none matches, nothing is appended for that
		// slot.
		foreach( TimedShopMenu_ItemDefinition def in definitions )
			if( def.TimedShopId == entry.m_timedShopId )
		{
			def.ObjectDef = MatchObjectDefinition.Definitions[ entry.m_prefabId ];
			def.PrefabId = entry.m_prefabId;
			def.SaleLimit = entry.m_saleLimit;
			def.Prefab = PrefabDB.GetPrefab( def.ObjectDef.PrefabName );

			smartTimedShopIds.Add( def );
		}
	}

	static TimedShopMenu_ItemDefinition GetRandomlyChosenItem( int slotNumber )
	{
		List<TimedShopMenu_ItemDefinition> possibleItemsToGenerate = new List<TimedShopMenu_ItemDefinition>();
		List<TimedShopMenu_ItemDefinition> definitions;
	
		TimedShopMenu_ItemDefinition ret = null;

		float totalItemWeights = 0;

		// Slot numbers outside 1 to 4 fall back to the slot one pool.
		switch( slotNumber )
		{
		case 1:
			definitions = Slot1MenuItemDefinitions;
			break;
		case 2:
			definitions = Slot2MenuItemDefinitions;
			break;
		case 3:
			definitions = Slot3MenuItemDefinitions;
			break;
		case 4:
			definitions = SlotMysteryMenuItemDefinitions;
			break;
		default:
			definitions = Slot1MenuItemDefinitions;
			break;
		}

		// Only definitions with no discovery requirement, or whose required item is no longer
		// undiscovered, take part and add their weight to the total.
		foreach( TimedShopMenu_ItemDefinition def in definitions )
		{
			if( def.RequireDiscoveryOf == null || def.RequireDiscoveryOf.m_discoveryState != DiscoveryItemStateID.Undiscovered )
			{
				totalItemWeights += def.Weight;
				possibleItemsToGenerate.Add( def );
			}
		}

		// Weighted pick: draw a value between 0 and the total, then walk the candidates summing
		// weights until the sum exceeds it. Example: weights 1, 3, 1 give a total of 5; a draw of
		// 2.5 passes the first item at 1 and picks the second when the sum reaches 4.
		float cumulative = Random.Range( 0, totalItemWeights );
		totalItemWeights = 0;

		string loot_ID = string.Empty;

		// find which item is randomly selected
		foreach( TimedShopMenu_ItemDefinition def in possibleItemsToGenerate )
		{
			totalItemWeights += def.Weight;

			if( totalItemWeights > cumulative )
			{
				ret = def;
				break;
			}
		}

		// A definition with a loot id swaps its object for a random entry from that loot table,
		// looked up by the game object's name.
		if( ret.LootId !=  null )
		{
			LootTable loot = Globals.TryGetLoot( ret.LootId );
			List<GameObject> allItems = loot.GetAllLoots();
			string objName = allItems[ Random.Range( 0, allItems.Count ) ].name;
			ret.ObjectDef = MatchObjectDefinition.Definitions[ objName ];
		}

		// The prefab is resolved after any loot swap so it matches the final object.
		ret.Prefab = PrefabDB.GetPrefab( ret.ObjectDef.PrefabName );

		return ret;
	}


	public static void UpdateAllMenuItems()
	{
		// Existing items and the unlock panel are refreshed first, then the code checks whether
		// the mystery slot has unlocked.
		foreach( Component_NGUI_TimedShopMenu_Scroll_Item item in NGUI_MenuItems )
			item.UpdateInfo();

		if( NGUI_MysteryItemUnlockPanel != null )
			NGUI_MysteryItemUnlockPanel.RefreshTicks();

		// Check for unlocked mystery item
		if( IsMysteryItemUnlocked() && NGUI_MysteryItemUnlockPanel != null )
		{
			// The unlock panel is destroyed and replaced by the mystery item, added as locked, and
			// the grid component is enabled again.
			Object.Destroy( NGUI_MysteryItemUnlockPanel.gameObject );

			// Create final slot
			AddItem( smartTimedShopIds[ 3 ], true );

			Singleton<InLevel_UIEventHandler>.Instance.TimedShopMenu_Grid.enabled = true;
		}
	}
}
