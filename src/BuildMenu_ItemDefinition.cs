using UnityEngine;
using System.Collections.Generic;
using BrataRen.MergeDragons;
using System.Xml.Schema;
using System;

/// <summary>
/// One menu entry of the build catalogue, read from a spreadsheet row, with its unlock rules and a
/// cost that grows with matching objects already drawn in the level.
/// </summary>
public class BuildMenu_ItemDefinition
{
	////////////////////////////
	// static

	private const string k_DataResourceFileName = "_Data_Catalog - Build";
	private const string k_TabName = "Catalog - Build";

	/// <summary>
	/// Rows without a prefab are skipped, and only the first row per Save ID is kept, so a later
	/// duplicate never overrides an earlier one.
	/// </summary>
	public static void Init_LoadDefinitions()
	{
      ExcelTextDatabase r_excel = new ExcelTextDatabase( k_DataResourceFileName, k_TabName );

      List<string> r_loadedSaveIDList = new List<string>();

      foreach( ExcelRow r_row in r_excel.Rows )
      {
         if( !r_row[ "Prefab" ].HasValue )
            continue;
         
         BuildMenu_ItemDefinition r_itemDef = new BuildMenu_ItemDefinition( r_row );

         // add this definition only if it has not already been introduced to the menu as another definition (resolve duplicates)
         if( !r_loadedSaveIDList.Contains( r_itemDef.SaveID ) &&
			BrataRen.MergeDragons.GGIAPStoreHelper.IsValidTag(r_itemDef.Tags))
         {
	         Component_NGUI_BuildMenu.MenuItemDefinitions.Add( r_itemDef );
            
            r_loadedSaveIDList.Add( r_itemDef.SaveID );
         }         
      }   
	}

	////////////////////////////
	// attributes

	public string SaveID;
	public GameObject Prefab;
	public GameObject BuildSitePrefab; // what shows while the building is still under construction

	public int BuildTime_Hours;
	public int BuildTime_Mins;
	public int BuildTime_Seconds;
   
   public int StarsToUnlock;

	// cost to buy the item
	public CurrencyID CurrencyType;
	public int SpeedUpCost;

	public int BaseCost;
	public int CostIncrement; // by how much the cost increases per object of the increment category in the level
	public CategoryID CostIncrementCategory; // refers to a CategoryID list of drawn objects in the level

   public bool ShowInHomeMenu;
   public bool ShowInLevelMenu;

   public MatchObjectDefinition ObjectDef;

   public List<string> Tags;

	////////////////////////////
	// accessors

	public bool Unlocked { get { return StarsToUnlock <= 0 || ShopSaveManager.DidPlayerActivateUnlock(SaveID); } }
	public bool ReadyToUnlock
	{
		get
		{
			// Items with no star requirement are never shown as ready to unlock, since they count
			// as unlocked already.
			if (StarsToUnlock <= 0)
				return false;

			else 
				return LevelDataManager.TotalStarsEarned >= StarsToUnlock && !ShopSaveManager.DidPlayerActivateUnlock( SaveID );
		}
	}

	/// <summary>
	/// Locked depends on stars alone, so an item can be unlocked by the player and still not
	/// locked, or vice versa, only through this star check.
	/// </summary>
	public bool Locked { get { return LevelDataManager.TotalStarsEarned < StarsToUnlock; } }
	public int UnlockIn { get { return Math.Max( 0, StarsToUnlock - LevelDataManager.TotalStarsEarned ); } }
   
	public bool HasCostIncrement { get { return CostIncrement > 0; } }


	////////////////////////////
	// methods

	public BuildMenu_ItemDefinition( ExcelRow i_row )
	{
		SaveID = (string)i_row[ "Save ID" ];
		Prefab = PrefabDB.GetPrefab( (string)i_row[ "Prefab" ] );

		CurrencyType = i_row[ "Currency" ].Enum<CurrencyID>();
		BaseCost = (int)i_row[ "Cost" ];
		CostIncrement = (int)i_row[ "Cost Increment" ];
      StarsToUnlock = (int)i_row["Stars to Unlock"];
		// The category is read only when an increment is set; if it is missing, the category keeps
		// its enum default and only an error is shown.
		if( CostIncrement > 0 )
		{
			if( i_row[ "Cost Increment Category" ].HasValue )
				CostIncrementCategory = i_row[ "Cost Increment Category" ].Enum<CategoryID>();
		
			else
				GuiManager.ErrorMessage( "Expected build definition "+Prefab+" to have a Cost Increment Category because it has a Cost Increment." );
		}

		BuildTime_Hours = (int)i_row[ "Build Hrs" ];
		BuildTime_Mins = (int)i_row[ "Build Mins" ];
		BuildTime_Seconds = (int)i_row[ "Build Secs" ];

		BuildSitePrefab = PrefabDB.GetPrefab( (string)i_row[ "Build Site Prefab" ] );

      ShowInHomeMenu = (bool)i_row[ "Show in Home Menu" ];
      ShowInLevelMenu = (bool)i_row[ "Show in Level Menu" ];

		SpeedUpCost = (int)i_row[ "Speed Up Cost" ];

      // This lookup uses the prefab name, so the prefab must exist and have a match object
      // definition with the same name.
      ObjectDef = MatchObjectDefinition.Definitions[ Prefab.name ];

		// Without a Tag column the Tags list stays null, unlike the shop definitions, which always
		// create it.
		if (i_row.HasColumn("Tag"))
		{
			Tags = new List<string>();
			string[] tags = i_row["Tag"].StringArray();
			if (tags != null)
				Tags.AddRange(tags);
		}
   }

	// the cost grows with the item levels of the objects of the increment category in the level
	public int GetCurrentCost()
	{
		// Each object adds 3^(level-1), with levels 0 and 1 both giving 1. Example: base 100,
		// increment 10, objects of levels 1, 2 and 3 give 1+3+9 = 13, so the cost is 230.
		int l_cost = BaseCost;
		if( HasCostIncrement )
		{
			// yes, category increments
			if( DrawnObject.CategoryObjects.ContainsKey( CostIncrementCategory ) )
			{
				// get list of objects
				List<DrawnObject> l_list = DrawnObject.CategoryObjects[ CostIncrementCategory ];

				// cost increment
				int l_sum = 0;
				foreach( DrawnObject l_obj in l_list )
				{
					int l_itemLevel = l_obj.Definition.ItemLevel;
					if( l_itemLevel > 0 )
						l_itemLevel--;
					
					// Math.Pow returns a double; high item levels make the cast to int and the sum
					// grow fast and can overflow.
					l_sum += (int)Math.Pow( 3, l_itemLevel );
				}

				l_cost += l_sum * CostIncrement;
			}
		}

		return l_cost;
	}

}
