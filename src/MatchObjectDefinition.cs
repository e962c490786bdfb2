using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using I2.Loc;

/// <summary>
/// What every object on the board is: its prefab, names, size, merge chain, taps, harvests, loot
/// and the rest, one row of the objects sheet each. Dragons and enemies are definitions too:
/// their sheets carry the same base columns plus their own. All definitions are kept in
/// Definitions, keyed by prefab name; the discovery state and the tap-arrow flag are the only
/// parts that change while playing, and they are saved with the player's data.
/// </summary>
public class MatchObjectDefinition
{
	// -----------------------------------------
	private const string k_DataResourceFileName = "_Data_Objects";
	private const string k_DataTabName = "Objects";

	/// <summary>
	/// Rows are read in batches so the sheet's loading spreads over several frames.
	/// </summary>
	private const int k_rowsToLoadPerFrame = 25;

	public static UberDictionary<string, MatchObjectDefinition> Definitions = new UberDictionary<string, MatchObjectDefinition>("Definitions", "MatchObjectDefinition.cs");

	/// <summary>
	/// Prefab names of the objects the player has tapped at least once, so their tap arrows are
	/// not shown again. Saved with the object states.
	/// </summary>
	public static List<string> TapArrow_EverTappedList = new List<string>();

	/// <summary>
	/// The largest starting HP of all definitions; HP meters are sized relative to it.
	/// </summary>
	public static float s_maxStartingHPFound = 1f;

	private static ExcelTextDatabase s_dbForLoad = null;
	private static int s_currentLoadRow = 0;

	// -----------------------------------------
	// IDENTITY AND TEXT
	public MatchObjectDefinitionTypeID Type;
	public string PrefabName;
	public GameObject Prefab;
	public string EnglishName;
	public string EnglishChainName;
	public int ChainID;
	public int ChainPosition;
	public int ItemLevel;
	public int VisibleLevel;
	public int CollectionBookSortOrder;
	public Rarity Rarity;
	public List<CategoryID> Categories;
	public bool IsEgg;
	public bool IsFog;
	public bool IsDecayObject;
	public bool IsUIKindOfObject;

	private string m_locKey_name;
	private string m_locKey_namePlural;
	private string m_locKey_description;
	private string m_locKey_headline;
	private string m_locKey_action;
	private string m_locKey_text2;
	private string m_locKey_chain;

	// PLACEMENT
	public int WidthInTiles = 1;
	public int HeightInTiles = 1;
	public bool RequiresCellPlacement;
	public bool KeepAtBirthPoint;
	public bool CanDropFarOutOfBounds;
	public float ZPush;

	// PLAYER INTERACTION
	public bool Draggable;
	public bool Selectable;
	public bool Matchable;
	public MatchRecipe MatchRecipe;
	public bool Sellable;
	public int SellValue;
	public bool ConfirmSell;
	public CategoryID PreventSellIfLastInThisCategory = CategoryID.NONE;
	public bool ConfirmOnTap;
	public bool HideInfoAndHighlight;
	public string Selected_GameTip = string.Empty;
	public string OnCreatedDialogID = string.Empty;
	public RangeI NumTaps;
	public bool InfiniteTaps;
	public OnTapBehaviorDefinition TapBehavior;
	public bool ShowTapArrowBeforeFirstTap;
	public bool EverTapped;
	public DiscoveryItemStateID m_discoveryState = DiscoveryItemStateID.Undiscovered;

	// HARVEST
	public LootTable HarvestLoot;
	public float HarvestSeconds;
	public float HarvestTimeoutSeconds;
	public int HarvestCharges;
	public int MaxConcurrentHarvesters = 1;
	public bool ShrinkWithHarvest;
	public bool PreventHomeAutonomyHarvest;
	public bool HarvestRequiresDeadLand;

	// SPAWNING
	public SpawnBehaviorDefinition SpawnDefinition;
	public bool SpawnAtSpawnersRoot;
	public bool CanSpawnDirectly;

	// LIFE AND DEATH
	public RangeF LifetimeRange;
	public int StartingHP;
	public bool InstaDeathOnDie;
	public bool ImmuneToDeathComponent;
	public string DieVFXPrefabName = string.Empty;
	public AudioClip SFX_Destroyed;
	public AudioClip[] SFX_Bundle_Destroyed;
	public AudioClip SFX_UniqueAppearByMatchingSound;
	public LootTable DeathLootTable;
	public LootTable BreaksInto;
	public RangeI BreakIntoCountRange;
	public LootTable OnDefeated_Loot1;
	public LootTable OnDefeated_Loot2;
	public RangeI OnDefeated_Loot2CountRange;

	// ENEMIES AND FIGHTS
	public bool Stealable;
	public bool EnemyBreakable;
	public bool DragonBreakable;
	public float AttackInitiationRange;
	public RangeF AttackDistanceRange;
	public ProjectileDefinition ProjectileDef_BasicAttack;
	private string m_projectileID_BasicAttack = string.Empty;

	// LOOT, REWARDS AND SHOPS
	public LootTable ChainBonusLootTable;
	public LootTable TransformOnLevelWinLootTable;
	public GameObject WinProxyPrefab;
	public int CreationScore;
	public int TakeHomeCost;
	public bool CanTakeHome;
	public bool ForceIntoTakeHomeList;
	public int TimedUnlockSeconds = -1;
	public float DupeChance;
	public int DupeCostGems;
	public bool DisallowAsPrefabLoot;
	public string LEVEL_EGG_HomeProxy = string.Empty;
	public string LEVEL_EGG_HomeProxy_Tier2 = string.Empty;
	public int LEVEL_EGG_Proxy_MinDragonPower;

	// STRENGTH, STORAGE AND REGISTERS
	public bool UsesDynamicStrength;
	public CurrencyID CurrencyTypeStored = CurrencyID.NONE;
	public float FloatRegister2;
	public float FloatRegister3;
	public bool Saves;
	public bool TrackCreationInHomeLevels;
	private float m_strength;

	// CUSTOM CALLS (static methods of CustomCalls)
	public MethodInfo Event_CreatedFunction;
	public MethodInfo Event_DestroyedFunction;
	public MethodInfo Event_AdjacentTileRestored;

	public MatchObjectDefinition()
	{
	}

	#region loading

	/// <summary>
	/// Reads the objects sheet, file "_Data_Objects", tab "Objects", k_rowsToLoadPerFrame rows a
	/// call, and sets loadState to AllDataLoaded once every row is read. Rows with an empty
	/// "Prefab" are spacers. loadPercent gets the share of the rows read so far.
	///
	/// Columns read for every definition (LoadRowBaseData; the dragon and enemy sheets carry them
	/// too). Flags are true for "x", "true", "t" or "1"; ranges are "n" or "min,max"; loot cells
	/// hold a loot table name or a prefab name; an empty cell gives the default in brackets.
	///   Prefab                     prefab name, the key of Definitions
	///   Name                       English name [the prefab name]
	///   Key - Name                 localisation term of the name [the English name is shown]
	///   Key - Name Plural          term of the plural name [the name]
	///   Key - Description          term of the short description [none]
	///   Key - Headline             term of the info panel headline [the name]
	///   Key - Action               term of the info bar's action button [none]
	///   Key - Text 2               term of a second text, e.g. a storage's "+ storage" text [none]
	///   Chain                      English name of the merge chain [no chain]
	///   Key - Chain                term of the chain name [the English chain name]
	///   Chain ID                   number of the chain (analytics)
	///   Chain Position             1-based place in the chain
	///   Item Level                 level used by effects, sounds and enemies
	///   Visible Level              level shown to the player [0: none shown]
	///   Collection Book Sort Order number
	///   Rarity                     RarityID name [Common]
	///   Categories                 CategoryID names, comma separated [none]
	///   Is Egg, Is Decay Object, Is UI Kind of Object                    flags
	///   Width, Height              size in tiles [1]
	///   Requires Cell Placement, Keep at Birth Point, Can Drop Far Out of Bounds   flags
	///   Z Push                     number
	///   Draggable, Selectable, Matchable, Sellable, Confirm Sell         flags
	///   Sell Value                 coins
	///   Prevent Sell if Last in Category   CategoryID name [NONE]
	///   Confirm on Tap, Hide Info and Highlight, Show Tap Arrow Before First Tap, Infinite Taps   flags
	///   Selected Game Tip          tip ID shown when selected [none]
	///   On Created Dialog          dialog ID shown when created [none]
	///   Num Taps                   range [0]
	///   (the On Tap columns that OnTapBehaviorDefinition reads)
	///   Harvest Loot               loot [none: not harvestable]
	///   Harvest Seconds, Harvest Timeout Seconds   numbers
	///   Harvest Charges            harvests before exhausted [0: never exhausted]
	///   Max Concurrent Harvesters  number [1]
	///   Shrink with Harvest, Prevent Home Autonomy Harvest, Harvest Requires Dead Land   flags
	///   Loot Spawn Nearby          loot spawned nearby [none]; when set, the other "Loot Spawn"
	///                              columns that SpawnBehaviorDefinition reads
	///   Spawn at Spawners Root, Can Spawn Directly   flags
	///   Lifetime Seconds           range [lives for ever]
	///   Starting HP                number
	///   Insta Death on Die, Immune to Death   flags
	///   Die VFX Prefab             prefab name [none]
	///   SFX - Destroyed            audio variable, a bundle if its name has "Bundle" [none]
	///   SFX - Unique Appear by Matching   audio variable [none]
	///   Death Loot, Breaks Into    loot [none]
	///   Breaks Into Count          range [1]
	///   On Defeated: Loot 1, On Defeated: Loot 2   loot [none]
	///   On Defeated: Loot 2 Count  range [1]
	///   Stealable, Enemy Breakable, Dragon Breakable   flags
	///   Attack Initiation Range    number
	///   Attack Distance Range      range [none]
	///   Projectile: Basic Attack   projectile ID [none: does not shoot]
	///   Chain Bonus Loot, Transform on Level Win Loot   loot [none]
	///   Win Proxy                  prefab that replaces this one once the level is won [none]
	///   Creation Score, Take Home Cost   numbers
	///   Can Take Home, Force Into Take Home List, Disallow as Prefab Loot   flags
	///   Timed Unlock Seconds       [-1: no timed unlock]
	///   Dupe Chance                chance of a progression dupe
	///   Dupe Cost Gems             number
	///   LEVEL_EGG Home Proxy, LEVEL_EGG Home Proxy Tier 2   prefab names [none]
	///   LEVEL_EGG Proxy Min Dragon Power   number
	///   Strength                   number (coins given, storage size...)
	///   Uses Dynamic Strength, Don't Save, Track Creation in Home Levels   flags
	///   Currency Stored            CurrencyID name [NONE]
	///   Float Register 2, Float Register 3   numbers
	///   Event: Created, Event: Destroyed, Event: Adjacent Tile Restored   CustomCalls method names [none]
	/// </summary>
	public static void LoadMatchObjectDefs(ref DataLoadStateID loadState, ref float loadPercent)
	{
		if (s_dbForLoad == null)
		{
			s_dbForLoad = new ExcelTextDatabase(k_DataResourceFileName, k_DataTabName);
			s_currentLoadRow = 0;
		}

		loadState = DataLoadStateID.AllDataLoaded;
		for (int i = 0; i < k_rowsToLoadPerFrame; i++)
		{
			loadState = LoadRow(s_currentLoadRow);
			if (loadState == DataLoadStateID.AllDataLoaded)
				break;
		}

		loadPercent = s_dbForLoad.Rows.Count == 0 ? 1f : (float)s_currentLoadRow / (float)s_dbForLoad.Rows.Count;
	}

	private static DataLoadStateID LoadRow(int index)
	{
		if (index >= s_dbForLoad.Rows.Count)
			return DataLoadStateID.AllDataLoaded;

		ExcelRow row = s_dbForLoad.Rows[index];
		s_currentLoadRow++;
		if ((string)row["Prefab"] != string.Empty)
		{
			MatchObjectDefinition def = new MatchObjectDefinition();
			def.LoadRowBaseData(row);
			AddDefinitionToDictionary(def);
		}
		return DataLoadStateID.MoreDataToLoad;
	}

	/// <summary>
	/// Runs once all data has loaded: drops the sheet and links each definition to its projectile,
	/// as the projectiles load after the objects.
	/// </summary>
	public static void CleanUpAfterLoad()
	{
		s_dbForLoad = null;
		s_currentLoadRow = 0;

		foreach (MatchObjectDefinition def in Definitions.Values)
			def.ProjectileDef_BasicAttack = ProjectileDefinition.TryGetDef(def.m_projectileID_BasicAttack);
	}

	/// <summary>
	/// A second definition with a prefab name already kept is reported and left out.
	/// </summary>
	public static void AddDefinitionToDictionary(MatchObjectDefinition def)
	{
		if (Definitions.ContainsKey(def.PrefabName))
		{
			GuiManager.ErrorMessage("Found two object definitions with the same Prefab: " + def.PrefabName);
			return;
		}
		Definitions.Add(def.PrefabName, def);
		// Rows come in sheet order, so a chain's first item registers the chain before the rest join it.
		DiscoveryChain.AddToChain(def);

		if (def.StartingHP > s_maxStartingHPFound)
			s_maxStartingHPFound = def.StartingHP;
	}

	/// <summary>
	/// Reads the columns shared by all definitions (listed at LoadMatchObjectDefs). Dragon and
	/// enemy definitions call this first and then overwrite what their own sheets decide.
	/// </summary>
	public void LoadRowBaseData(ExcelRow row)
	{
		Type = MatchObjectDefinitionTypeID.Object;

		// IDENTITY AND TEXT
		PrefabName = (string)row["Prefab"];
		Prefab = PrefabDB.GetPrefab(PrefabName);
		EnglishName = row["Name"].HasValue ? (string)row["Name"] : PrefabName;
		m_locKey_name = (string)row["Key - Name"];
		m_locKey_namePlural = (string)row["Key - Name Plural"];
		m_locKey_description = (string)row["Key - Description"];
		m_locKey_headline = (string)row["Key - Headline"];
		m_locKey_action = (string)row["Key - Action"];
		m_locKey_text2 = (string)row["Key - Text 2"];
		EnglishChainName = (string)row["Chain"];
		m_locKey_chain = (string)row["Key - Chain"];
		ChainID = (int)row["Chain ID"];
		ChainPosition = (int)row["Chain Position"];
		ItemLevel = (int)row["Item Level"];
		VisibleLevel = (int)row["Visible Level"];
		CollectionBookSortOrder = (int)row["Collection Book Sort Order"];
		RarityID rarityID = row["Rarity"].HasValue ? row["Rarity"].Enum<RarityID>() : RarityID.Common;
		Rarity = Rarity.Rarities.ContainsKey(rarityID) ? Rarity.Rarities[rarityID] : Rarity.Rarities[RarityID.Common];
		Categories = ReadCategories(row["Categories"]);
		IsEgg = (bool)row["Is Egg"];
		IsDecayObject = (bool)row["Is Decay Object"];
		IsUIKindOfObject = (bool)row["Is UI Kind of Object"];

		// PLACEMENT
		WidthInTiles = row["Width"].HasValue ? (int)row["Width"] : 1;
		HeightInTiles = row["Height"].HasValue ? (int)row["Height"] : 1;
		RequiresCellPlacement = (bool)row["Requires Cell Placement"];
		KeepAtBirthPoint = (bool)row["Keep at Birth Point"];
		CanDropFarOutOfBounds = (bool)row["Can Drop Far Out of Bounds"];
		ZPush = (float)row["Z Push"];

		// PLAYER INTERACTION
		Draggable = (bool)row["Draggable"];
		Selectable = (bool)row["Selectable"];
		Matchable = (bool)row["Matchable"];
		if (Prefab != null && MatchRecipe.MatchRecipes != null && MatchRecipe.MatchRecipes.ContainsKey(Prefab))
			MatchRecipe = MatchRecipe.MatchRecipes[Prefab];
		Sellable = (bool)row["Sellable"];
		SellValue = (int)row["Sell Value"];
		ConfirmSell = (bool)row["Confirm Sell"];
		if (row["Prevent Sell if Last in Category"].HasValue)
			PreventSellIfLastInThisCategory = row["Prevent Sell if Last in Category"].Enum<CategoryID>();
		ConfirmOnTap = (bool)row["Confirm on Tap"];
		HideInfoAndHighlight = (bool)row["Hide Info and Highlight"];
		Selected_GameTip = (string)row["Selected Game Tip"];
		OnCreatedDialogID = (string)row["On Created Dialog"];
		NumTaps = row["Num Taps"].HasValue ? (RangeI)row["Num Taps"] : new RangeI(0, 0);
		InfiniteTaps = (bool)row["Infinite Taps"];
		TapBehavior = new OnTapBehaviorDefinition(row).NullIfNoBehaviors();
		ShowTapArrowBeforeFirstTap = (bool)row["Show Tap Arrow Before First Tap"];

		// HARVEST
		HarvestLoot = Globals.TryGetLoot((string)row["Harvest Loot"]);
		HarvestSeconds = (float)row["Harvest Seconds"];
		HarvestTimeoutSeconds = (float)row["Harvest Timeout Seconds"];
		HarvestCharges = (int)row["Harvest Charges"];
		MaxConcurrentHarvesters = row["Max Concurrent Harvesters"].HasValue ? (int)row["Max Concurrent Harvesters"] : 1;
		ShrinkWithHarvest = (bool)row["Shrink with Harvest"];
		PreventHomeAutonomyHarvest = (bool)row["Prevent Home Autonomy Harvest"];
		HarvestRequiresDeadLand = (bool)row["Harvest Requires Dead Land"];

		// SPAWNING
		if (row["Loot Spawn Nearby"].HasValue)
			SpawnDefinition = new SpawnBehaviorDefinition(row);
		SpawnAtSpawnersRoot = (bool)row["Spawn at Spawners Root"];
		CanSpawnDirectly = (bool)row["Can Spawn Directly"];

		// LIFE AND DEATH
		LifetimeRange = (RangeF)row["Lifetime Seconds"];
		StartingHP = (int)row["Starting HP"];
		InstaDeathOnDie = (bool)row["Insta Death on Die"];
		ImmuneToDeathComponent = (bool)row["Immune to Death"];
		DieVFXPrefabName = (string)row["Die VFX Prefab"];
		if (row["SFX - Destroyed"].HasValue)
		{
			string varName = (string)row["SFX - Destroyed"];
			if (varName.Contains("Bundle"))
				SFX_Bundle_Destroyed = Singleton<AudioManager>.Instance.GetBundleByVariableName(varName);
			else
				SFX_Destroyed = Singleton<AudioManager>.Instance.GetClipByVariableName(varName);
		}
		if (row["SFX - Unique Appear by Matching"].HasValue)
			SFX_UniqueAppearByMatchingSound = Singleton<AudioManager>.Instance.GetClipByVariableName((string)row["SFX - Unique Appear by Matching"]);
		DeathLootTable = Globals.TryGetLoot((string)row["Death Loot"]);
		BreaksInto = Globals.TryGetLoot((string)row["Breaks Into"]);
		BreakIntoCountRange = row["Breaks Into Count"].HasValue ? (RangeI)row["Breaks Into Count"] : new RangeI(1, 1);
		OnDefeated_Loot1 = Globals.TryGetLoot((string)row["On Defeated: Loot 1"]);
		OnDefeated_Loot2 = Globals.TryGetLoot((string)row["On Defeated: Loot 2"]);
		OnDefeated_Loot2CountRange = row["On Defeated: Loot 2 Count"].HasValue ? (RangeI)row["On Defeated: Loot 2 Count"] : new RangeI(1, 1);

		// ENEMIES AND FIGHTS
		Stealable = (bool)row["Stealable"];
		EnemyBreakable = (bool)row["Enemy Breakable"];
		DragonBreakable = (bool)row["Dragon Breakable"];
		AttackInitiationRange = (float)row["Attack Initiation Range"];
		AttackDistanceRange = (RangeF)row["Attack Distance Range"];
		m_projectileID_BasicAttack = (string)row["Projectile: Basic Attack"];

		// LOOT, REWARDS AND SHOPS
		ChainBonusLootTable = Globals.TryGetLoot((string)row["Chain Bonus Loot"]);
		TransformOnLevelWinLootTable = Globals.TryGetLoot((string)row["Transform on Level Win Loot"]);
		if (row["Win Proxy"].HasValue)
			WinProxyPrefab = PrefabDB.GetPrefab((string)row["Win Proxy"]);
		CreationScore = (int)row["Creation Score"];
		TakeHomeCost = (int)row["Take Home Cost"];
		CanTakeHome = (bool)row["Can Take Home"];
		ForceIntoTakeHomeList = (bool)row["Force Into Take Home List"];
		TimedUnlockSeconds = row["Timed Unlock Seconds"].HasValue ? (int)row["Timed Unlock Seconds"] : -1;
		DupeChance = (float)row["Dupe Chance"];
		DupeCostGems = (int)row["Dupe Cost Gems"];
		DisallowAsPrefabLoot = (bool)row["Disallow as Prefab Loot"];
		LEVEL_EGG_HomeProxy = (string)row["LEVEL_EGG Home Proxy"];
		LEVEL_EGG_HomeProxy_Tier2 = (string)row["LEVEL_EGG Home Proxy Tier 2"];
		LEVEL_EGG_Proxy_MinDragonPower = (int)row["LEVEL_EGG Proxy Min Dragon Power"];

		// STRENGTH, STORAGE AND REGISTERS
		m_strength = (float)row["Strength"];
		UsesDynamicStrength = (bool)row["Uses Dynamic Strength"];
		if (row["Currency Stored"].HasValue)
			CurrencyTypeStored = row["Currency Stored"].Enum<CurrencyID>();
		FloatRegister2 = (float)row["Float Register 2"];
		FloatRegister3 = (float)row["Float Register 3"];
		Saves = !(bool)row["Don't Save"];
		TrackCreationInHomeLevels = (bool)row["Track Creation in Home Levels"];

		// CUSTOM CALLS
		Event_CreatedFunction = ReadCustomCall(row["Event: Created"]);
		Event_DestroyedFunction = ReadCustomCall(row["Event: Destroyed"]);
		Event_AdjacentTileRestored = ReadCustomCall(row["Event: Adjacent Tile Restored"]);
	}

	/// <summary>
	/// Null for an empty cell, so that HasCategory and the null checks of the callers agree.
	/// </summary>
	private static List<CategoryID> ReadCategories(ExcelCell cell)
	{
		string[] names = cell.StringArray();
		if (names == null)
			return null;
		List<CategoryID> result = new List<CategoryID>();
		foreach (string name in names)
			if (name != string.Empty)
				result.Add(Globals.GetEnumValue<CategoryID>(name));
		return result;
	}

	/// <summary>
	/// A named public static method of CustomCalls; an unknown name is reported and gives null.
	/// </summary>
	private MethodInfo ReadCustomCall(ExcelCell cell)
	{
		if (!cell.HasValue)
			return null;
		MethodInfo method = typeof(CustomCalls).GetMethod((string)cell);
		if (method == null)
			GuiManager.ErrorMessage("Object " + PrefabName + " names a custom call that CustomCalls does not have: " + (string)cell);
		return method;
	}

	#endregion

	#region text

	/// <summary>
	/// The term's translation, or the fallback when there is no term or no translation.
	/// </summary>
	private static string Localized(string locKey, string fallback)
	{
		if (string.IsNullOrEmpty(locKey))
			return fallback;
		string text = ScriptLocalization.Get(locKey);
		return string.IsNullOrEmpty(text) ? fallback : text;
	}

	public string Name { get { return Localized(m_locKey_name, EnglishName); } }
	public string NamePlural { get { return Localized(m_locKey_namePlural, Name); } }
	public string DescriptionShort_Base { get { return Localized(m_locKey_description, string.Empty); } }
	public string InfoPanelHeadlineText { get { return Localized(m_locKey_headline, Name); } }
	public string ActionText { get { return Localized(m_locKey_action, string.Empty); } }
	public string Text2 { get { return Localized(m_locKey_text2, string.Empty); } }
	public string ChainName { get { return Localized(m_locKey_chain, EnglishChainName); } }

	public bool HasChain { get { return !string.IsNullOrEmpty(EnglishChainName); } }
	public bool HasVisibleLevel { get { return VisibleLevel > 0; } }

	/// <summary>
	/// For example "Level 3", from the ObjectLevelLabel_WithNumber term with {0} for the level.
	/// </summary>
	public string GetVisibleLevelText()
	{
		return ScriptLocalization.Script.ObjectLevelLabel_WithNumber.Replace("{0}", VisibleLevel.ToString());
	}

	/// <summary>
	/// The short level text in brackets, for example "(Lv. 3)"; empty when no level is shown.
	/// </summary>
	public string GetVisibleLevelTextShortParenthetical()
	{
		if (!HasVisibleLevel)
			return string.Empty;
		return "(" + ScriptLocalization.Script.ObjectLevelLabel_WithNumber_Short.Replace("{0}", VisibleLevel.ToString()) + ")";
	}

	#endregion

	#region derived data

	public int AreaInTiles { get { return WidthInTiles * HeightInTiles; } }

	public bool HasCategory(CategoryID category)
	{
		return Categories != null && Categories.Contains(category);
	}

	public bool IsAMonsterDef { get { return this is MonsterDefinition; } }
	public MonsterDefinition AsMonsterDef { get { return this as MonsterDefinition; } }

	public bool SpawnsObjects { get { return SpawnDefinition != null; } }
	public bool Shoots { get { return ProjectileDef_BasicAttack != null; } }
	public bool DiesAfterTimeout { get { return LifetimeRange != null; } }
	public bool HarvestIsExhaustible { get { return HarvestCharges > 0; } }
	public bool HasDupeChance { get { return DupeChance > 0f; } }

	/// <summary>
	/// The gem price of the first tap; 0 for objects without one.
	/// </summary>
	public int OnTapGemCost { get { return TapBehavior != null ? TapBehavior.OnTapGemCost : 0; } }

	/// <summary>
	/// The sheet's Strength: coins given, storage room and the like. Objects that use dynamic
	/// strength start from it and keep their own value.
	/// </summary>
	public float GetStrength()
	{
		return m_strength;
	}

	/// <summary>
	/// The outputs of one merge of three of these, rolled from the recipe: the default output
	/// and/or chance drops. Empty for an object with no recipe.
	/// </summary>
	public List<GameObject> GetMatchOutputList()
	{
		if (MatchRecipe == null)
		{
			if (DEBUG.PrintNoMatchRecipeWarning)
				Globals.LogUnityMessage("No match recipe for " + PrefabName);
			return new List<GameObject>();
		}
		return MatchRecipe.GetPrefabsOfOutputs();
	}

	#endregion

	#region creation

	public DrawnObject CreateInstance()
	{
		return DrawnObject.Create(Prefab);
	}

	/// <summary>
	/// Creates the object at the meta cell's centre and, for a cell-placed object, puts it in the
	/// cell. While a level is loading the object counts as made by the map, and on small boards it
	/// plays its appear animation.
	/// </summary>
	public DrawnObject CreateInMetaCell(MetaCell metaCell)
	{
		DrawnObject obj = CreateInstance();
		obj.SetRootPosition(metaCell.Center);
		if (obj.Definition.RequiresCellPlacement)
			obj.OccupyMetaCell(metaCell);

		if (Game.Instance.CurrentLevel != null && !Game.Instance.CurrentLevel.LoadComplete)
		{
			obj.CreatedDuringFreshMapLoad = true;
			if (Singleton<Board>.Instance.PlayObjectAppearAnimsOnLoad)
				ObjectAnim.PlayNewObjectAppear(obj);
		}
		return obj;
	}

	/// <summary>
	/// Creates the object at a point and swoops it into the meta cell.
	/// </summary>
	public DrawnObject CreateInMetaCell_SwoopFrom(MetaCell metaCell, Vector2 swoopFrom)
	{
		DrawnObject obj = CreateInstance();
		Globals.SwoopDropToMetaCell(obj, metaCell, swoopFrom);
		return obj;
	}

	#endregion

	public override string ToString()
	{
		return "[Definition: " + PrefabName + "]";
	}
}
