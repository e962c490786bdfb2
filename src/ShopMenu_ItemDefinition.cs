/*
 * Builds the shop catalog from a sheet. Each row becomes a definition, and that definition is
 * filed under every one of its tags in Component_NGUI_ShopMenu.MenuItemDefinitionsPerTag. Only the
 * first row for a given Save ID is kept. The constructor reads the costs, unlock stars, optional
 * increments and cap, tags, required discovery and icon scale. GetCurrentCost combines the base
 * cost, a term from the objects already drawn in the level, and a permanent increment, then
 * applies the cap. The unlock accessors compare LevelDataManager.TotalStarsEarned with
 * StarsToUnlock and ShopSaveManager's activation record.
 */
using UnityEngine;
using System.Collections.Generic;
using BrataRen.MergeDragons;
using System;

public class ShopMenu_ItemDefinition
{
	////////////////////////////
	// static

	private const string k_DataResourceFileName = "_Data_Catalog - Shop";
	private const string k_TabName = "Catalog - Shop";

	public static void Init_LoadDefinitions()
	{
      ExcelTextDatabase r_excel = new ExcelTextDatabase( k_DataResourceFileName, k_TabName );

      // Records the Save IDs already taken, so the first row with a given Save ID wins and later
      // duplicates are discarded.
      List<string> r_loadedSaveIDList = new List<string>();

      foreach( ExcelRow r_row in r_excel.Rows )
      {
			if( !r_row[ "Prefab" ].HasValue )
				continue;
            
         ShopMenu_ItemDefinition r_itemDef = new ShopMenu_ItemDefinition( r_row );

         // add this definition only if it has not already been introduced to the menu as another definition (resolve duplicates)
         if( !r_loadedSaveIDList.Contains( r_itemDef.SaveID ) )
         {
				// An item with no tags is still recorded as loaded but appears in no tag list.
				foreach( string r_tag in r_itemDef.Tags )
				{
					// Each tag's list is created the first time that tag is seen.
					if( !Component_NGUI_ShopMenu.MenuItemDefinitionsPerTag.ContainsKey( r_tag ) )
						Component_NGUI_ShopMenu.MenuItemDefinitionsPerTag.Add( r_tag, new List<ShopMenu_ItemDefinition>() );
					
	         	Component_NGUI_ShopMenu.MenuItemDefinitionsPerTag[r_tag].Add( r_itemDef );
				}
            
            r_loadedSaveIDList.Add( r_itemDef.SaveID );
         }         
      }
   }

	////////////////////////////
	// attributes

	public string SaveID;
	public GameObject Prefab;

   public int StarsToUnlock;

	// cost to buy the item
	public CurrencyID CurrencyType;
	public int BaseCost;
	public int CategoryCostIncrement; // by how much the cost increases per object of the increment category in the level
	public int PermaCostIncrement;
	public CategoryID CostIncrementCategory; // refers to a CategoryID list of drawn objects in the level
	public string PermaIncrementTag;
   /// <summary>
   /// The default of -1 means no cap, because GetCurrentCost only caps when the cap is at least
   /// BaseCost.
   /// </summary>
   public int CostCap = -1;

   public MatchObjectDefinition ObjectDef;

	public MatchObjectDefinition RequireDiscoveryOf;

   public float IconScaleFactor = 1f;

	public List<string> Tags;

	public bool ShowInShopMenu_Eggs;
	public bool ShowInShopMenu_Chest;
   
	////////////////////////////
	// accessors

	public bool Unlocked { get { return StarsToUnlock <= 0 || ShopSaveManager.DidPlayerActivateUnlock(SaveID); } }
	/// <summary>
	/// Items without a star requirement are never ready to unlock. The others become ready once
	/// enough stars are earned and the unlock has not yet been activated.
	/// </summary>
	public bool ReadyToUnlock
	{
		get
		{
			if (StarsToUnlock <= 0)
				return false;

			else 
				return LevelDataManager.TotalStarsEarned >= StarsToUnlock && !ShopSaveManager.DidPlayerActivateUnlock( SaveID );
		}
	}

	/// <summary>
	/// This checks stars alone and ignores any activation recorded by ShopSaveManager.
	/// </summary>
	public bool Locked { get { return LevelDataManager.TotalStarsEarned < StarsToUnlock; } }
	/// <summary>
	/// For example, 10 stars needed with 7 earned gives 3, and the result never goes below 0.
	/// </summary>
	public int UnlockIn { get { return Math.Max( 0, StarsToUnlock - LevelDataManager.TotalStarsEarned ); } }
   
	public bool HasCategoryCostIncrement { get { return CategoryCostIncrement > 0; } }
	public bool HasPermaCostIncrement { get { return PermaCostIncrement > 0; } }

   //////////////////////////////
   // methods

   public ShopMenu_ItemDefinition( ExcelRow i_row )
	{
		SaveID = (string)i_row[ "Save ID" ];
		Prefab = PrefabDB.GetPrefab( (string)i_row[ "Prefab" ] );

		CurrencyType = i_row[ "Currency" ].Enum<CurrencyID>();
		BaseCost = (int)i_row[ "Cost" ];
		CategoryCostIncrement = (int)i_row[ "Cost Increment" ];
		PermaCostIncrement = (int)i_row[ "Perma-Increment" ];
      StarsToUnlock = (int)i_row["Stars to Unlock"];
		// If the category is missing, an error is shown and CostIncrementCategory keeps its enum
		// default.
		if( CategoryCostIncrement > 0 )
		{
			if( i_row[ "Cost Increment Category" ].HasValue )
				CostIncrementCategory = i_row[ "Cost Increment Category" ].Enum<CategoryID>();
		
			else
				GuiManager.ErrorMessage( "Expected shop definition "+Prefab+" to have a Cost Increment Category because it has a Cost Increment." );
		}

		if( PermaCostIncrement > 0 )
		{
			if( i_row[ "Perma-Increment Tag" ].HasValue )
				PermaIncrementTag = (string)i_row[ "Perma-Increment Tag" ];
		
			else
				GuiManager.ErrorMessage( "Expected shop definition "+Prefab+" to have a Perma-Increment Tag because it has a Perma-Increment." );
		}

		if( i_row[ "Cost Cap" ].HasValue )
			CostCap = (int)i_row[ "Cost Cap" ];

		// The prefab's name must be a key in MatchObjectDefinition.Definitions.
		ObjectDef = MatchObjectDefinition.Definitions[ Prefab.name ];
		ShowInShopMenu_Eggs = (bool)i_row[ "Show in: Egg Button" ];
		ShowInShopMenu_Chest = (bool)i_row["Show in: Chest Button"];

		// Tags is always created, even when there is no Tag column, so the loader can loop over it
		// safely.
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
			// An unknown ID is reported and RequireDiscoveryOf stays null, which makes
			// CanShowInShop always return true.
			if( !MatchObjectDefinition.Definitions.ContainsKey( forDiscoveryID ) )
				GuiManager.ErrorMessage( "Shop data has a bad entry in _Required Discovery_ of: "+forDiscoveryID );

			else
				RequireDiscoveryOf = MatchObjectDefinition.Definitions[ forDiscoveryID ];
		}

		if( i_row[ "Icon Scale Factor" ].HasValue )
			IconScaleFactor = (float)i_row[ "Icon Scale Factor" ];
   }

	/// <summary>
	/// Example: BaseCost 100 and CategoryCostIncrement 10, with two drawn objects at item levels 1
	/// and 3. Those count as 3^0 + 3^2 = 10, giving 100 + 100 = 200. A cap of 150 would then lower
	/// this to 150.
	/// </summary>
	public int GetCurrentCost()
	{
		int l_cost = BaseCost;

		if( HasCategoryCostIncrement )
		{
			// yes, category increments
			if (DrawnObject.CategoryObjects.ContainsKey( CostIncrementCategory ))
			{
                // get list of objects
                List<DrawnObject> l_list = DrawnObject.CategoryObjects[ CostIncrementCategory ];

                // cost increment
                int incrementMultiplier = 0;
                foreach (DrawnObject l_obj in l_list)
                {
                    int l_itemLevel = l_obj.Definition.ItemLevel;
                    // Item levels 0 and 1 both count as 3^0 = 1, and each further level triples
                    // the weight.
                    if (l_itemLevel > 0)
                        l_itemLevel--;

                    incrementMultiplier += (int)Math.Pow( 3, l_itemLevel );
                }

                l_cost += incrementMultiplier * CategoryCostIncrement;
			}
		}

		if( HasPermaCostIncrement )
			l_cost += PermaCostIncManager.GetIncrementValue( PermaIncrementTag );

      // The cap is ignored unless it is at least BaseCost, so the default of -1 never applies.
      if( CostCap >= BaseCost && l_cost > CostCap )
         l_cost = CostCap;

		return l_cost;
	}


   internal bool CanShowInShop()
   {
		if( RequireDiscoveryOf == null )
			return true;

		// The item is shown only when the required object is either Discovered or
		// JustDiscoveredAndUnlockable.
		return RequireDiscoveryOf.m_discoveryState == DiscoveryItemStateID.Discovered || RequireDiscoveryOf.m_discoveryState == DiscoveryItemStateID.JustDiscoveredAndUnlockable;
   }
}
