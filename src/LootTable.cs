/*
 * Loads named drop tables from a spreadsheet tab into the shared LootTables dictionary, picks
 * which prefab an object drops, and spawns it on the board. Each table has a default drop plus an
 * optional ordered list of chance entries; DropPrefab tries the entries in order and falls back to
 * the default. Tables can also be made on demand: either a single-prefab table named after a
 * prefab, or a level table that copies in the table registered for the current level.
 * LoadLootTables should run before GetLoot_CreateIfNecessary. Otherwise a spreadsheet name may
 * already be registered as a prefab table, and loading then reports a duplicate.
 */
using UnityEngine;
using System.Collections.Generic;

public class LootTable
{
	/// <summary>
	/// Resource file and tab that LoadLootTables passes to ExcelTextDatabase.
	/// </summary>
	const string k_DataResourceFileName = "_Data_Loot Tables";
	const string k_LootTabName = "Loot Tables";
	public const string k_Loot_COINS_1 = "Loot_COINS_1";
	/// <summary>
	/// Names that start with this prefix become level tables in GetLoot_CreateIfNecessary; the rest
	/// of the name is kept as the level suffix.
	/// </summary>
	public const string k_LEVEL_LOOT_PREFIX = "#LevelLoot_";
	public const string k_LOOT_FOR_HOME_EGG_PROXY_BELOW_MIN_DP = "Loot_HomeEggProxyBelowMinDP";

	string m_name;
	
	/// <summary>
	/// Returned when no list entry drops. It stays null for a level table until TryCacheLevelLoot
	/// finds a table for the current level.
	/// </summary>
	LootItemChancePair m_defaultDrop = null;
	/// <summary>
	/// Ordered chance entries. Null means the table holds only the default drop, which is what
	/// IsSingetonLoot reports.
	/// </summary>
	List<LootItemChancePair> m_lootTable = null;

	bool m_isLevelLoot = false;

	/// <summary>
	/// ID of the level whose table was last copied in, so the lookup runs once per level rather
	/// than on every drop.
	/// </summary>
	string m_valuesCachedForLevelID = string.Empty;
	string m_levelLootSuffix = string.Empty;
	
	public LootTable()
	{
	}

	public LootTable( GameObject defaultDrop, string lootName )
	{
		// Reads defaultDrop.name, so the prefab passed in must be non-null.
		m_defaultDrop = LootItemChancePair.CreateGuaranteedDrop( defaultDrop.name );
		m_name = lootName;
	}

	/// <summary>
	/// Level table: entries and default stay empty until a drop or ToString copies them from the
	/// current level's table.
	/// </summary>
	public LootTable( string levelLootSuffix )
	{
		m_isLevelLoot = true;
		m_levelLootSuffix = levelLootSuffix;
	}

	bool IsSingetonLoot
	{
		get
		{
			return ( m_lootTable == null );
		}
	}
	
	/// <summary>
	/// Builds one table per spreadsheet row with a non-empty name and registers it in LootTables
	/// under that name.
	/// </summary>
	public static void LoadLootTables()
	{
		ExcelTextDatabase db = new ExcelTextDatabase( k_DataResourceFileName, k_LootTabName );
		LootTable loot = null;

		string lootTableName;
		foreach ( var row in db.Rows )
		{
			lootTableName = row[ "Loot Table Name" ].String();
			if ( lootTableName == string.Empty )
				continue;
			
			loot = new LootTable();
			loot.m_name = lootTableName;

			loot.m_defaultDrop = LootItemChancePair.CreateGuaranteedDrop( (string)row[ "Default Item" ] );

			// Item columns are read in order and reading stops at the first empty one. With Item 1
			// and Item 3 filled but Item 2 empty, only Item 1 is kept. With Item 1 empty the list
			// stays null and the table drops only its default.
			if ( row[ "Item 1" ].String() != string.Empty )
			{
				loot.m_lootTable = new List<LootItemChancePair>();
				loot.m_lootTable.Add( LootItemChancePair.Create( (string)row[ "Item 1" ], (float)row[ "Chance 1" ] ) );
				
				if ( row[ "Item 2" ].String() != string.Empty )
				{
					loot.m_lootTable.Add( LootItemChancePair.Create( (string)row[ "Item 2" ], (float)row[ "Chance 2" ] ) );
	
					if ( row[ "Item 3" ].String() != string.Empty )
					{
						loot.m_lootTable.Add( LootItemChancePair.Create( (string)row[ "Item 3" ], (float)row[ "Chance 3" ] ) );
	
						if ( row[ "Item 4" ].String() != string.Empty )
						{
							loot.m_lootTable.Add( LootItemChancePair.Create( (string)row[ "Item 4" ], (float)row[ "Chance 4" ] ) );
	
							if ( row[ "Item 5" ].String() != string.Empty )
								loot.m_lootTable.Add( LootItemChancePair.Create( (string)row[ "Item 5" ], (float)row[ "Chance 5" ] ) );
						}
					}
				}
			}

			// On a duplicate name the first table is kept; the later row is reported but still
			// built and logged.
			if ( LootTables.ContainsKey( lootTableName ) )
				GuiManager.ErrorMessage( "ERROR: Found two Loot Tables with the same Name! --> [" + lootTableName + "]" );
			else
				LootTables.Add( lootTableName, loot );
			
			if ( DEBUG.PrintLootTables )
				Globals.LogUnityMessage( "Created Loot: " + loot.ToString() );
		}
	}

	public GameObject GetDefaultLootPrefab()
	{
		if ( m_defaultDrop != null )
			return m_defaultDrop.GetDefaultPrefab();
		
		// else
		return null;
	}

	/// <summary>
	/// The default prefab comes first, then each entry's prefab in table order. A level table that
	/// has not been cached yet returns an empty list.
	/// </summary>
	public List<GameObject> GetAllLoots()
	{
		List<GameObject> retVal = new List<GameObject>();
		GameObject go = GetDefaultLootPrefab();
		
		if ( go != null )
			retVal.Add( go );
		
		if ( m_lootTable != null )
		{
			foreach( LootItemChancePair pair in m_lootTable )
				retVal.Add( pair.GetPrefab() );
		}
		
		return retVal;
	}

	public DrawnObject Drop()
	{
		GameObject prefab = DropPrefab();
		return DrawnObject.Create( prefab, null, -0.5f );
	}

	/// <summary>
	/// Returns null without spawning when the board has no room for the chosen item. That item has
	/// already been picked, so the roll is not repeated.
	/// </summary>
	public DrawnObject TryDrop_CheckFreeCells( DrawnObject droppedFrom )
	{
		GameObject prefab = DropPrefab();
		MatchObjectDefinition mod = MatchObjectDefinition.Definitions[prefab.name];
		if ( Singleton<Board>.Instance.BoardTooFullFor( mod ) )
			return null;

		GameObject pPrefab = null;

		// So that we use Shop impact if this drop is an egg/nest coming from a shop
		if ( mod.Categories != null && droppedFrom != null )
			if ( ( droppedFrom.HasCategory( CategoryID.TreasureChests ) || droppedFrom.HasCategory( CategoryID.LootOrbs ) ) )
				if ( mod.Categories.Contains( CategoryID.Eggs ) || mod.Categories.Contains( CategoryID.Nests ) )
					pPrefab = PrefabDB.GetPrefab( PrefabDB.kPrefabName_Particles_ShopBuyImpact );
		
		return DrawnObject.Create( prefab, pPrefab, 1.5f );
	}

	/// <summary>
	/// Entries are tried in list order and the first whose TryDrop returns true wins, so earlier
	/// rows take precedence. For entries A then B, if A returns false and B true, B's prefab is
	/// returned; if both return false, the default's.
	/// </summary>
	public GameObject DropPrefab()
	{
		if ( m_isLevelLoot )
			TryCacheLevelLoot();

		if ( !IsSingetonLoot )
		{
			foreach ( LootItemChancePair pair in m_lootTable )
				if ( pair.TryDrop() )
					return pair.GetPrefab();
			
		}
		// else
		return m_defaultDrop.GetPrefab();
	}

	/// <summary>
	/// Copies the current level's table into this one. The list is a reference type, so m_lootTable
	/// afterwards refers to the same list object as the source table.
	/// </summary>
	void TryCacheLevelLoot()
	{
		if ( !m_isLevelLoot )
			return;

		if ( m_valuesCachedForLevelID == Game.Instance.CurrentLevel.ID )
			return;

		// The lookup returns null when no table exists for the level; the level is then left
		// uncached so a later drop looks it up again.
		LootTable lt = LookUpCurrentLevelLootTable();
		if ( lt == null )
			return;

		m_valuesCachedForLevelID = Game.Instance.CurrentLevel.ID;
		m_lootTable = lt.m_lootTable;
		m_defaultDrop = lt.m_defaultDrop;
		m_name = lt.m_name;
	}

	LootTable LookUpCurrentLevelLootTable()
	{
		// Table ID is the level's LevelLootPrefix followed by this table's suffix, e.g. prefix "A"
		// and suffix "B" give "AB".
		string id = Game.Instance.CurrentLevel.Data.LevelLootPrefix + m_levelLootSuffix;
		if ( !LootTables.ContainsKey( id ) )
		{
			GuiManager.ErrorMessage( "Could not find level loot table with ID: " + id );
			return null;
		}

		return LootTables[id];
	}
	
	/// <summary>
	/// Picks the drop, then places it near originator. Cell-placed items need an empty meta cell
	/// and return null when none is found or the board is too full. Other items always spawn,
	/// either swooping from the originator or at the nearest empty world point.
	/// </summary>
	public DrawnObject TryDropWithinRadius( DrawnObject originator, int cellRadius, bool useSwoop )
	{
		GameObject prefab = DropPrefab();
		
		MatchObjectDefinition mod = MatchObjectDefinition.Definitions[prefab.name];

		if ( mod.RequiresCellPlacement )
		{
			if ( Singleton<Board>.Instance.BoardTooFullFor( mod ) )
				return null;

			// we only want to search metacells the same size as our origin if our cell radius is 0. 
			// Otherwise, we want to search all the world where the correct apron (multiple cells of space) will be.
			bool exactSize = cellRadius <= 0;

			Vector2 center = new Vector2( originator.Root.transform.position.x, originator.Root.transform.position.y );
			MetaCell mc = Singleton<Board>.Instance.GetEmptyMetaCellNear( center,
												  		   				  originator.Definition.WidthInTiles,
                                                         				  originator.Definition.HeightInTiles, 
                                                         				  exactSize,
                                                         				  cellRadius, 
                                                         				  mod.WidthInTiles,
                                                         				  mod.HeightInTiles,
                                                         				  CellProximitySearchTypeID.PreferCloser,
                                                         				  CellAdjacencySearchTypeID.AllowAll,
                                                                          false,
			                                          					  true );
			if ( mc == null )
				return null;

			if ( useSwoop )
				return MatchObjectDefinition.Definitions[prefab.name].CreateInMetaCell_SwoopFrom( mc, originator.Position2D );

			// else
			return MatchObjectDefinition.Definitions[prefab.name].CreateInMetaCell( mc );
		}
		// else
		DrawnObject dropped = DrawnObject.Create( prefab, null, -0.5f );
		if ( useSwoop )
		{
			dropped.SetRootPosition( originator.X, originator.Y );
			Globals.SwoopDropToFreeMetaCell( dropped );
		}
		else
		{
			Vector2 pos = Singleton<Board>.Instance.GetEmptyWorldPointNear( originator.Position2D, -1, CellProximitySearchTypeID.PreferCloser, false );
			dropped.SetRootPosition( pos.x, pos.y );
		}

		return dropped;
	}

	/// <summary>
	/// For a level table this may run the level lookup, so it can show the missing-table error as a
	/// side effect.
	/// </summary>
	public override string ToString()
	{
		string str = "[Loot: ";

		if ( m_isLevelLoot )
		{
			// Make sure we're setting the local variables before outputting
			TryCacheLevelLoot();
			str = "[LEVEL Loot: ";
		}

		string retVal = str + m_name + "] Default: " + m_defaultDrop.ToString();
		if ( m_lootTable != null )
		{
			foreach( LootItemChancePair pair in m_lootTable )
				retVal += " " + pair.ToString();
		}
		
		return retVal;
	}

	/// <summary>
	/// Returns the registered table for the name, or builds and registers one so later calls get
	/// the same instance. "#LevelLoot_Forest" becomes a level table with suffix "Forest"; any other
	/// name is loaded as a prefab and used as the default drop.
	/// </summary>
	public static LootTable GetLoot_CreateIfNecessary( string lootOrPrefabName )
	{
		if ( LootTables.ContainsKey( lootOrPrefabName ) )
			return LootTables[lootOrPrefabName];
		
		LootTable lt;

		if ( lootOrPrefabName.StartsWith( k_LEVEL_LOOT_PREFIX ) )
		{
			string strippedLootOrPrefabName = lootOrPrefabName.Substring( k_LEVEL_LOOT_PREFIX.Length );
			lt = new LootTable( strippedLootOrPrefabName );
		}
		else
		{
			GameObject go = PrefabDB.GetPrefab( lootOrPrefabName );
			lt = new LootTable( go, lootOrPrefabName );
		}
		
		LootTables.Add( lootOrPrefabName, lt );
		
		if ( DEBUG.PrintLootTables )
			Globals.LogUnityMessage( "Created Loot: " + lt.ToString() );
		
		return lt;
	}

	/// <summary>
	/// Shared registry of every table, filled by LoadLootTables and GetLoot_CreateIfNecessary and
	/// read by level tables when they cache.
	/// </summary>
	public static UberDictionary<string, LootTable> LootTables = new UberDictionary<string, LootTable>( "LootTables", "LootTable.cs" );
}
