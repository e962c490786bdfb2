/*
 * Builds the timed shop catalog from a sheet. Each row with a Timed Shop ID becomes a definition,
 * which is filed into one of the slot lists in Component_NGUI_TimedShopMenu by its Slot text ("1",
 * "2", "3" or "Mystery"). Later rows that repeat a loot or prefab ID are dropped. The constructor
 * treats the ID as a loot table when LootTable.LootTables knows it, and as a prefab otherwise. The
 * cost grows with the purchase count stored by ShopSaveManager. These items have no star gating.
 */
using UnityEngine;
using System.Collections.Generic;
using BrataRen.MergeDragons;
using System;
using BrataRen.MergeDragons.Saving;

public class TimedShopMenu_ItemDefinition
{
	////////////////////////////
	// static

	private const string k_DataResourceFileName = "_Data_TimedShop";
	private const string k_TabName = "TimedShop";

	public static void Init_LoadDefinitions()
	{
      ExcelTextDatabase r_excel = new ExcelTextDatabase( k_DataResourceFileName, k_TabName );

		// This is used to track whether we've added the same Loot/Prefab ID more than once.
      List<string> r_loadedPrefabList = new List<string>();

      foreach( ExcelRow r_row in r_excel.Rows )
      {
		  if( !r_row[ "Timed Shop ID" ].HasValue )
		      continue;
            
          TimedShopMenu_ItemDefinition r_itemDef = new TimedShopMenu_ItemDefinition( r_row );

         // add this definition only if it has not already been introduced to the menu as another definition (resolve duplicates)
         if( !r_loadedPrefabList.Contains( r_itemDef.LootOrPrefabId ) )
         {
            // A Slot value other than these four matches no list, but the ID is still recorded
            // below.
            if( r_itemDef.Slot == "1" )
               Component_NGUI_TimedShopMenu.Slot1MenuItemDefinitions.Add( r_itemDef );
            else if( r_itemDef.Slot == "2" )
               Component_NGUI_TimedShopMenu.Slot2MenuItemDefinitions.Add( r_itemDef );
            else if( r_itemDef.Slot == "3" )
               Component_NGUI_TimedShopMenu.Slot3MenuItemDefinitions.Add( r_itemDef );
            else if( r_itemDef.Slot == "Mystery" )
               Component_NGUI_TimedShopMenu.SlotMysteryMenuItemDefinitions.Add( r_itemDef );
            
            // The ID is recorded even when no slot matched, so any later row with the same ID is
            // skipped.
            r_loadedPrefabList.Add( r_itemDef.LootOrPrefabId );
         }         
      }
	}

	////////////////////////////
	// attributes

	public string TimedShopId;
	public string LootOrPrefabId;
	public string Slot;
	public int Weight;
	public CurrencyID CurrencyType;
	public int BaseCost;
	public int CostIncrement;
	public int CostCap = -1;
	public RangeI SaleLimitRange;
	public int SaleLimit;

	// If the ID is a prefab PrefabId is filled, otherwise LootId
	public GameObject Prefab;
	public string PrefabId = null;
	public string LootId = null;

	public MatchObjectDefinition ObjectDef;

	public MatchObjectDefinition RequireDiscoveryOf;

	public List<string> Tags;

	////////////////////////////
	// accessors

	public bool Unlocked { get { return true; } }
	/// <summary>
	/// These values are fixed, so timed shop items are always treated as unlocked.
	/// </summary>
	public bool ReadyToUnlock { get { return false; } }

	public bool Locked { get { return false; } }

	//////////////////////////////
	// methods

	public TimedShopMenu_ItemDefinition( ExcelRow i_row )
	{
		TimedShopId = (string)i_row[ "Timed Shop ID" ];
		LootOrPrefabId = (string)i_row[ "Loot or Prefab ID" ];
		Slot = (string)i_row[ "Slot" ];
		Weight = (int)i_row[ "Weight" ];
		SaleLimitRange = (RangeI)i_row["Sale Limit Range"];
		CurrencyType = i_row[ "Currency" ].Enum<CurrencyID>();
		BaseCost = (int)i_row[ "Base Cost" ];
		CostIncrement = (int)i_row[ "Cost Increment" ];

		// Populate whether the ID is Loot or Prefab
		if (LootTable.LootTables.ContainsKey(LootOrPrefabId))
		{
			LootId = LootOrPrefabId;
		}
		else
		{
			// Any ID that is not a loot table key is treated as a prefab and must exist in
			// MatchObjectDefinition.Definitions.
			PrefabId = LootOrPrefabId;
			ObjectDef = MatchObjectDefinition.Definitions[ PrefabId ];
		}

		// Tags is always created, so callers never receive null.
		Tags = new List<string>();
      	if (i_row.HasColumn("Tag"))
      	{
			string[] tags = i_row["Tag"].StringArray();
			if(tags != null)
				Tags.AddRange(tags);
      	}

		if( i_row[ "Required Discovery" ].HasValue )
		{
			string forDiscoveryID = (string)i_row[ "Required Discovery" ];
			// An unknown ID is reported and RequireDiscoveryOf stays null, so CanShowInShop
			// returns true.
			if( !MatchObjectDefinition.Definitions.ContainsKey( forDiscoveryID ) )
				GuiManager.ErrorMessage( "Shop data has a bad entry in _Required Discovery_ of: "+forDiscoveryID );

			else
				RequireDiscoveryOf = MatchObjectDefinition.Definitions[ forDiscoveryID ];
		}
   }

	public int GetCurrentCost()
	{
		int l_cost = BaseCost;
      
      if( CostCap >= BaseCost && l_cost > CostCap )
         l_cost = CostCap;

		// Each purchase of the item raises its cost by the cost increment.
		SaveData_TimedShopEntry l_dataEntry = ShopSaveManager.GetSaveDataForTimedShopDefinition( this );
		int l_costIncrementor = 0;
		// Without a save entry the purchase count is treated as 0. For example, base 50 with
		// increment 20 after 3 purchases gives 50 + 60 = 110.
		if( l_dataEntry != null )
			l_costIncrementor = l_dataEntry.m_timesPurchased * CostIncrement;

		return l_cost + l_costIncrementor;
	}


   internal bool CanShowInShop()
   {
		if( RequireDiscoveryOf == null )
			return true;

		// The item is shown only when the required object is Discovered or
		// JustDiscoveredAndUnlockable.
		return RequireDiscoveryOf.m_discoveryState == DiscoveryItemStateID.Discovered || RequireDiscoveryOf.m_discoveryState == DiscoveryItemStateID.JustDiscoveredAndUnlockable;
   }
}
