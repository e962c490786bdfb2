/*
 * Names the prefabs the game instantiates and loads them on demand from Unity Resources folders,
 * caching each prefab found by name in NameToPrefabMap. Most of the class is string constants and
 * name arrays that callers pass to GetPrefab; LootTable, for one, passes
 * kPrefabName_Particles_ShopBuyImpact. GetPrefab checks the cache, then Resources.Load, and
 * reports a missing name through GuiManager before returning null. PrefabExists answers the same
 * question without caching the result or reporting anything.
 */
using UnityEngine;

/// <summary>
/// A manager of prefabs that holds references to various prefabs to instantiate from. 
/// </summary>
public static class PrefabDB
{
	/// <summary>
	/// Cache of loaded prefabs keyed by the exact name passed to GetPrefab. Only successful loads
	/// are stored, so a missing name is loaded and reported again on each request.
	/// </summary>
	public static UberDictionary<string, GameObject> NameToPrefabMap = new UberDictionary<string, GameObject>( "NameToPrefabMap", "PrefabDB.cs" );

	#region Used in ScreenshotBooster
	public const string kPrefabName_ScreenshotSetCapture = "ScreenshotSetCapture";
	#endregion

	#region Specifically used in UI
	/// <summary>
	/// Each constant below is a Resources path as GetPrefab receives it, so it must match the
	/// asset's name exactly, including case, spaces and suffixes.
	/// </summary>
	public const string kPrefabName_SpeechBubbleWithDragon = "Icon_SpeechWithDragon";
	// Punchcard 
	public const string kPrefabName_CategoryMysteryEggs = "Category_MysteryEggs_Root";


	// NGUI Menus 
	public const string kPrefabName_NGUI_BuildMenu_Scroll_Item = "NGUI_BuildMenu_Scroll_Item";
	public const string kPrefabName_NGUI_ShopMenu_Scroll_Item = "NGUI_ShopMenu_Scroll_Item";
	public const string kPrefabName_NGUI_TimedShopMenu_Scroll_Item = "NGUI_TimedShopMenu_Scroll_Item";
	public const string kPrefabName_NGUI_TimedShopMenu_Mystery_Item = "NGUI_TimedShopMenu_Mystery_Item";
	public const string kPrefabName_NGUI_BringHomeMenuItem = "NGUI_BringHomeMenu_Scroll_Item";
	public const string kPrefabName_NGUI_PremiumMenu = "NGUI_PremiumCurrency_Menu";
	public const string kPrefabName_NGUI_PremiumMenuScrollItem = "NGUI_PremiumMenu_Scroll_Item";
	public const string kPrefabName_NGUI_PremiumCauldron = "PremiumPack_Large";
	/// <summary>
	/// Holds the same string as kPrefabName_Currency_Premium and the first entry of
	/// kPrefabNames_Gems, so all three resolve to one cached prefab.
	/// </summary>
	public const string kPrefabName_NGUI_PremiumDrawnIconGem = "Premium_1_Root";
	public const string kPrefabName_NGUI_PremiumLandDrawnIcon = "PremLand1_DialogImg_Root";
	public const string kPrefabName_NGUI_Bundle_StarterPackDrawnIcon = "Bundle_StarterPack_UI_Icon";

	public const string kPrefabName_NGUI_DiscoveryScrollItem = "NGUI_ItemDiscovered_Scroll_Item";
	public const string kPrefabName_NGUI_DragonBookScrollItem = "NGUI_DragonBook_ScrollItem";

	public const string kPrefabName_RewardChest_Free =  "Reward_Chest_Free";
	public const string kPrefabName_RewardChest_Elite = "Reward_Chest_Elite";
	public const string kPrefabName_RewardChest_Exalted = "Reward_Chest_Exalted";
	public const string kPrefabName_NGUI_RewardScrollItem = "NGUI_RewardMenu_Scroll_Item";

	// WorldMap
	public const string kPrefabName_PurpleStar =  "Purple_Star_1";
	public const string kPrefabName_WorldMap_StarSet =  "MapLevel_StarSet";
	public const string kPrefabName_WorldMap_StarPair =  "MapLevel_StarPair";
	public const string kPrefabName_HomeInfo_HealLand =  "HomeInfo_HealLand";


	// LevelInfo
	public const string kPrefabName_Points =  "TriPhase_6_Root";
	public const string kPrefabName_DragonPower =  "LevelInfo_DragonPowerIcon";
	public const string kPrefabName_Time =  "LevelInfo_Time";

	// Floating Text
	public const string kPrefabName_FogArea =  "FloatingTextPro_Fog_Goal";
	public const string kPrefabName_FogArea_CloudDungeon =  "FloatingTextPro_CloudDungeon_Fog_Goal";
	public const string kPrefabName_PremiumLand_FogArea =  "FloatingTextPro_PremiumLand_Fog_Goal";
	public const string kPrefabName_ObjectLabel1 =  "FloatingTextPro_ObjectLabel1";
	/// <summary>
	/// Ends in an underscore, unlike the other names here. Passed unchanged, GetPrefab looks up
	/// exactly that string.
	/// </summary>
	public const string kPrefabName_TextInfoNormal_Base =  "FloatingTextPro_InfoNormal_";
	public const string kPrefabName_TextDragonPowerUp = "FloatingTextPro_DragonPower_Up";

	// Progress Bar
	public const string kPrefabName_ProgressBar_InWorldHarvest  =  "NGUI_InWorld_ProgressMeter_Harvest";
	public const string kPrefabName_ProgressBar_InWorldBuild  =  "NGUI_InWorld_ProgressMeter_Build";
	public const string kPrefabName_ProgressBar_InWorld_HP_Normal = "NGUI_InWorld_ProgressMeter_HP_Normal";
	public const string kPrefabName_ProgressBar_InWorld_DeadeningTile = "NGUI_InWorld_ProgressMeter_DeadeningTile";
	public const string kPrefabName_ProgressBar_InWorld_HealLand = "NGUI_InWorld_ProgressMeter_HealLand";
	public const string kPrefabName_ProgressBar_InWorldSleep = "NGUI_InWorld_ProgressMeter_Sleep";
	public const string kPrefabName_ProgressBar_InWorldEmit  =  "NGUI_InWorld_ProgressMeter_Emit";
	public const string kPrefabName_ProgressBar_AlarmBonus  =  "NGUI_InWorld_ProgressMeter_AlarmBonus";
	public const string kPrefabName_ProgressBar_Fog = "NGUI_InWorld_ProgressMeter_Fog";
	
	// Particles
	public const string kPrefabName_Particles_HitByLifeParticle = "ParticleRoot_LifeParticleHit";
	public const string kPrefabName_Particles_TileRestored = "ParticleRoot_TileRestored";
	public const string kPrefabName_Particles_MatchLow = "ParticleRoot_MatchLow";
	
	public const string kPrefabName_Particles_GoalCompleteUI = "ParticleRoot_GoalCompleteUI";
	public const string kPrefabName_Particles_GoalProgressUI = "ParticleRoot_GoalProgressUI";

	public const string kPrefabName_Particles_HarvestActivity = "ParticleRoot_HarvestActivity";
	
	public const string kPrefabName_Particles_LevelCompleteHeadline = "ParticleRoot_LevelCompleteHeadline";
	public const string kPrefabName_ParticlesDeadLevel = "Particles_DeadLevel";
	public const string kPrefabName_ParticlesLevelNewlyCompleted = "ParticleRoot_MapLoc_Unlocked";
	
	public const string kPrefabName_ParticlesUnSummon = "ParticleRoot_UnSummon";
	public const string kPrefabName_ParticlesObjectBeingSmashedLooping = "ParticleRoot_ObjectBeingSmashed_Root";
	public const string kPrefabName_ParticlesSmashedWood = "ParticleRoot_Smashed_Wood_Root";
	public const string kPrefabName_ParticlesSmashedRock = "ParticleRoot_Smashed_RockGray_Root";
	
	public const string kPrefabName_ParticlesTileDeadeningInProgress = "ParticleRoot_TileDeadeningInProgress";
	public const string kPrefabName_ParticlesTileDeadened = "ParticleRoot_TileDeadened";
	
	public const string kPrefabName_ParticlesLevelDying = "ParticleRoot_LevelIsDying";
	
	public const string kPrefabName_Particles_HitEnemyWithLifeParticle = "ParticleRoot_LifeParticleHitEnemy";
	
	public const string kPrefabName_Particles_FogCleared = "ParticleRoot_FogCleared";
	public const string kPrefabName_Particles_FogCleared_CloudDungeon = "ParticleRoot_FogCleared_CloudDungeon";
	public const string kPrefabName_Particles_PremiumFogCleared = "ParticleRoot_PremiumFogCleared";

	public const string kPrefabName_Particles_SpeedUp = "ParticleRoot_SpeedUp";
	public const string kPrefabName_Particles_SellOrTrash = "ParticleRoot_SellOrTrash";
	public const string kPrefabName_Particles_EarthImpact = "ParticleRoot_EarthImpact";
	public const string kPrefabName_Particles_Zzz = "ParticleRoot_Zzz";
	public const string kPrefabName_Particles_ChimneySmoke = "ParticleRoot_ChimneySmoke";
	
	public const string kPrefabName_Particles_OpenChest1 = "ParticleRoot_OpenChest1";
	public const string kPrefabName_Particles_UserDirectedMonster = "ParticleRoot_UserDirectedAction";

	public const string kPrefabName_Particles_ChestUnlock = "ParticleRoot_ChestUnlock";
	public const string kPrefabName_Particles_NeighborHealBurst = "ParticleRoot_NeighborHealPulse";
	public const string kPrefabName_Particles_WinObjectParticles = "ParticleRoot_WinObject";

	public const string kPrefabName_Particles_LevelLootOrb = "ParticleRoot_LevelLootOrb";

	public const string kPrefabName_Particles_UIStarSlam = "ParticleRoot_StarSlam";
		
	public const string kPrefabName_Particles_BuildActivity = "ParticleRoot_BuildActivity";
	
	public const string kPrefabName_Particles_SpawnLife = "ParticleRoot_SpawnLife";
	/// <summary>
	/// LootTable.TryDrop_CheckFreeCells loads this when an egg or nest drops from a treasure chest
	/// or loot orb.
	/// </summary>
	public const string kPrefabName_Particles_ShopBuyImpact = "ParticleRoot_ShopBuyImpact";
	public const string kPrefabName_Particles_GemExplosion = "ParticleRoot_GemPurchase";
	public const string kPrefabName_Particles_ChaliceExplosion = "ParticleRoot_ChalicePurchase";
	
	public const string kPrefabName_Particles_AdRewardImpact = "ParticleRoot_AdRewardImpact";
	
	// Alarms, Bonus
	public const string kPrefabName_AlarmBonus_0 = "Alarm_Bonus_0";
	public const string kPrefabName_AlarmBonus_1 = "Alarm_Bonus_1";
	public const string kPrefabName_AlarmBonus_2 = "Alarm_Bonus_2";

	public const string kPrefabName_Particles_KeyholeUnlock = "ParticleRoot_KeyholeUnlock_CloudDungeon";
	public const string kPrefabName_Particles_KeyholePendingMatch = "ParticleRoot_KeyholePendingMatch";
	
	// Currency
	public const string kPrefabName_Currency_Emblems = "Magic_Coin_1_Root";
	public const string kPrefabName_Currency_Stone = "Stone_1_Root";
	public const string kPrefabName_Currency_Premium = "Premium_1_Root";
	public const string kPrefabName_Currency_Energy = "Energy_1";
	public const string kPrefabName_Currency_StoneOverflow = "Stone_Overflow";
	public const string kPrefabName_Currency_CoinsOverflow = "Magic_Coin_Overflow";
	public const string kPrefabName_Currency_Life = "Icon_Currency_Life";
	
	// Quality Stamp (for Wins)
	public const string kPrefabName_Win_QualityStamp_Good = "NGUI Container - Quality Stamp - Good";
	public const string kPrefabName_Win_QualityStamp_Great = "NGUI Container - Quality Stamp - Great";
	public const string kPrefabName_Win_QualityStamp_Epic = "NGUI Container - Quality Stamp - Epic";

	// TNS
	public const string kPrefabName_TNS = "NGUI_TNS";


	#endregion

	#region Monsters & Enemies
	// Zomblins
	public const string kPrefabName_EnemyNexus0 = "Enemy_Spawn_Nexus_0_Root";

	public const string kPrefabName_Enemy_Zomblin_1_Root = "Zomblin_1_Root";
	public const string kPrefabName_Enemy_Zomblin_2_Root = "Zomblin_2_Root";
	public const string kPrefabName_Enemy_Zomblin_3_Root = "Zomblin_3_Root";
	public const string kPrefabName_Enemy_Zomblin_4_Root = "Zomblin_4_Root";
	#endregion

	#region 2DWorld
	// Dailies
	public const string kPrefabName_DailyQuest_Ship = "Kala_Ship";
	public const string kPrefabName_DailyQuest_ProgressOverlay = "NGUI_InWorld_DailyQuest_Progress";
	public const string kPrefabName_DailyQuest_Rucksack = "QuestGiver_Rucksack";
	public const string kPrefabName_DailyQuest_Rucksack_Bonus = "QuestGiver_Rucksack_Bonus";
	public const string kPrefabName_DailyQuest_ItemTrail_FX = "ItemTrailFX";
	public const string kPrefabName_DailyQuest_ItemHit_FX = "ItemHitFX";

	// World Objects
	public const string kPrefabName_LifeFlower2 = "Dreamflower_2";
	public const string kPrefabName_LifeFlower3 = "Dreamflower_3";

	public const string kPrefabName_DragonCrimson1 = "Dragon_Crimson_1_Root";

	#endregion

	#region 2DLevels
	// 2DLevels
	public const string kPrefabName_ChallengeTrophy_NoWins = "ChallengeTrophy_0";
	public const string kPrefabName_ChallengeTrophy_1_Win = "ChallengeTrophy_1";
	public const string kPrefabName_ChallengeTrophy_2_Wins = "ChallengeTrophy_2";
	public const string kPrefabName_ChallengeTrophy_ChallengeMastered = "ChallengeTrophy_Complete";
	
	// Bundles
	public const string kPrefabName_BundleTimeDownMeter = "NGUI_InWorld_TimedownMeter";
	public const string kPrefabName_BundleTimeDownMeter_Dupe = "NGUI_InWorld_TimedownMeter_Dupe";
	public const string kPrefabName_ProgressionDupeCase = "ProgressionDupe_Case";

	public const string kPrefabName_ProgressionDupeCase_1x1 = "ProgressionDupe_Case_1x1";
	public const string kPrefabName_ProgressionDupeCase_1x2 = "ProgressionDupe_Case_1x2";
	public const string kPrefabName_ProgressionDupeCase_2x2 = "ProgressionDupe_Case_2x2";
	public const string kPrefabName_ProgressionDupeCase_2x1 = "ProgressionDupe_Case_2x1";
	public const string kPrefabName_ProgressionDupeCase_3x2 = "ProgressionDupe_Case_3x2";
	public const string kPrefabName_ProgressionDupeCase_3x3 = "ProgressionDupe_Case_3x3";
	#endregion

	#region GameSparks
	// Leaderboards
	public const string kPrefabName_Leaderboard_PlayerItem = "GGLeaderboard_PlayerItem";
	public const string kPrefabName_Leaderboard_RewardDiamondItem = "GGLeaderboard_RewardDiamondItem";
	public const string kPrefabName_Leaderboard_RewardPlatinumItem = "GGLeaderboard_RewardPlatinumItem";
	public const string kPrefabName_Leaderboard_RewardGoldItem = "GGLeaderboard_RewardGoldItem";
	public const string kPrefabName_Leaderboard_RewardSilverItem = "GGLeaderboard_RewardSilverItem";
	public const string kPrefabName_Leaderboard_RewardBronzeItem = "GGLeaderboard_RewardBronzeItem";
	#endregion

	#region Tutorial
	public const string kPrefabName_TomeTipWindow = "TomeTipContainer";


	// Goals
	public const string kPrefabName_Tutorial_GoalStar = "Tutorial_GoalStar";
	public const string kPrefabName_GoToCampIcon = "Tutorial_GoToCamp";
	// Tutorials
	public const string kPrefabName_TapArrow =  "TapArrow_Root";
	public const string kPrefabName_DoubleTapArrow =  "DoubleTapArrow_Root";
	
	public const string kPrefabName_ImmuneLand = "NGUI_InWorld_ImmuneLand" ;
	
	public const string kPrefabName_ImmuneLand_Popup = "NGUI_InWorld_ImmuneLand_Popup" ;
	public const string kPrefabName_KeyObject_Popup = "NGUI_InWorld_KeyObject_Popup" ;
	
	#endregion

	#region GlowHighlights
	public const string kPrefabName_GreenHighlight_Iso = "Highlight_SelectedObject";
	public const string kPrefabName_HighlightCircle_Iso = "Highlight Circle";

	public const string kPrefabName_HighlightRed_Iso = "Highlight_Red1x1";

	public const string kPrefabName_HighlightBlue_1x1 = "Highlight_Blue1x1";
	public const string kPrefabName_HighlightBlue_1x2 = "Highlight_Blue1x2";
	public const string kPrefabName_HighlightBlue_2x1 = "Highlight_Blue2x1";
	public const string kPrefabName_HighlightBlue_2x2 = "Highlight_Blue2x2";
	public const string kPrefabName_HighlightBlue_3x2 = "Highlight_Blue3x2";
	public const string kPrefabName_HighlightBlue_3x3 = "Highlight_Blue3x3";
	
	public const string kPrefabName_HighlightBlueCircle_1x1 = "Highlight Circle_Blue1x1";

	public const string kPrefabName_HighlightBrown_1x1 = "Highlight_Brown1x1";
	public const string kPrefabName_HighlightBrown_1x2 = "Highlight_Brown1x2";
	public const string kPrefabName_HighlightBrown_2x1 = "Highlight_Brown2x1";
	public const string kPrefabName_HighlightBrown_2x2 = "Highlight_Brown2x2";
	public const string kPrefabName_HighlightBrown_3x2 = "Highlight_Brown3x2";
	public const string kPrefabName_HighlightBrown_3x3 = "Highlight_Brown3x3";
	public const string kPrefabName_HighlightBrownCircle_1x1 = "Highlight Circle_Brown1x1";

	public const string kPrefabName_HighlightYellow_1x1 = "Highlight_Yellow1x1";
	public const string kPrefabName_HighlightYellow_1x2 = "Highlight_Yellow1x2";
	public const string kPrefabName_HighlightYellow_2x1 = "Highlight_Yellow2x1";
	public const string kPrefabName_HighlightYellow_2x2 = "Highlight_Yellow2x2";
	public const string kPrefabName_HighlightYellow_3x2 = "Highlight_Yellow3x2";
	public const string kPrefabName_HighlightYellow_3x3 = "Highlight_Yellow3x3";
	public const string kPrefabName_HighlightYellowCircle_1x1 = "Highlight Circle_Yellow1x1";
	#endregion

	#region NGUI
	public const string kPrefabName_Modal_1Button = "ModalDialogGeneric1Button";
	public const string kPrefabName_Modal_1ButtonFocalObject = "ModalDialogGeneric1ButtonFocalObj";
	public const string kPrefabName_Modal_2Button = "ModalDialogGeneric2Button";
	public const string kPrefabName_Modal_ConfirmPurchase = "ModalDialogConfirmPurchase";
	public const string kPrefabName_Modal_ConfirmStarterPackPurchase = "ModalDialogConfirmStarterPackPurchase";

	public const string kPrefabName_InWorld_Confirmation = "NGUI_InWorld_Confirmation";
	public const string kPrefabName_BlueUseArrow = "BlueUseArrow_Root" ;
	public const string kPrefabName_GreenArrowDown = "GreenDownArrow_Root" ;
	public const string kPrefabName_DropTargetInfo = "DropTarget_Root" ;
	public const string kPrefabName_Lock = "Lock" ;

	public const string kPrefabName_CloudDungeon_Key = "Key_Cloud_Dungeon" ;
	public const string kPrefabName_CloudDungeon_LockAndClouds = "MysticCloud_LockAndCloudsImage" ;
	public const string kPrefabName_CloudDungeon_HowToUnlock = "MysticCloud_HowToUnlock" ;
	
	#endregion
	#region 3D
	public const string kPrefabName_FogPurple = "Fog_Purple" ;
	public const string kPrefabName_FogGold = "Fog_Gold" ;
	public const string kPrefabName_Fog_CloudDungeon = "Fog_Cloud_Dungeon" ; 
	
	
	/// <summary>
	/// Same string as the first entry of kPrefabNames_LootOrbs, so either route loads the same
	/// cached prefab.
	/// </summary>
	public const string kPrefabName_LootOrb1 = "Loot_Orb_1_Root";

	/// <summary>
	/// Public static arrays, not constants, so their elements can be changed at run time by any
	/// caller.
	/// </summary>
	public static string[] kPrefabNames_DeathToLife =
	{
		"Loot_DeathToLife_Flowers1_1x1",
		"Loot_DeathToLife_Trees1_1x1",
		"Loot_DeathToLife_Stones1_1x1",
		"Loot_DeathToLife_Misc1_1x1"
	};

	/// <summary>
	/// The last entry is "Fallen_Star_0", so an element's index does not equal its name's number;
	/// index 0 gives "Fallen_Star_1".
	/// </summary>
	public static string[] kPrefabNames_FallenStars = 
	{
		"Fallen_Star_1",
		"Fallen_Star_2",
		"Fallen_Star_3",
		"Fallen_Star_4",
		"Fallen_Star_5",
		"Fallen_Star_0"
	};

	public static string[] kPrefabNames_LootOrbs = 
	{
		"Loot_Orb_1_Root",
		"Loot_Orb_2_Root",
		"Loot_Orb_3_Root",
		"Loot_Orb_4_Root",
		"Loot_Orb_5_Root",
		"Loot_Orb_6_Root"
	};
	
	public static string[] kPrefabNames_LifeParticles = 
	{
		"Life_Particle_1_Root",
		"Life_Particle_2_Root",
		"Life_Particle_3_Root",
		"Life_Particle_4_Root",
		"Life_Particle_5_Root"
	};
	/// <summary>
	/// Declared static rather than const, unlike its neighbours, so it can be reassigned at run
	/// time.
	/// </summary>
	public static string kPrefabName_DynamicLifeParticle = "Life_Particle_Dynamic_Root";
	
	public const string kPrefabName_GroundGrid = "SkewedGrid";
	public const string kPrefabName_Root = "Root";
	public const string kPrefabName_LifeEssence = "Life_Essence_Root";
	public const string kPrefabName_CellSide_BrownRock = "CellSide_BrownRock";
	
	public static string[] kPrefabNames_Gems = 
	{
		"Premium_1_Root",
		"Premium_2_Root",
		"Premium_3_Root",
	};
	#endregion

	/// <summary>
	/// Only these four currencies have an entry here; code that looks up another CurrencyID gets
	/// whatever UberDictionary does for a missing key.
	/// </summary>
	public static UberDictionary<CurrencyID, string> s_currencyHitUIParticles = 
		new UberDictionary<CurrencyID, string>( "s_currencyHitUIParticles", "PrefabDB")
	{
		{CurrencyID.Emblems,"ParticleRoot_EmblemHitUI"},
		{CurrencyID.Stone,"ParticleRoot_StoneHitUI"},
		{CurrencyID.Premium,"ParticleRoot_PremiumHitUI"},
		{CurrencyID.Energy,"ParticleRoot_EnergyHitUI"}
	};

	public const string kPrefabName_GameObject_RedTarget = "RedTarget";

	/// <summary>
	/// Only writes a fixed message to the log and touches no prefab state.
	/// </summary>
	public static void DOG()
	{
		Globals.LogUnityMessage( "WOOF" );
	}

	/// <summary>
	/// Cache first, then Resources.Load. A found prefab is stored under the same name before
	/// returning, so later calls skip the load. On a miss the error is shown and null returned, and
	/// the cache is left unchanged. The explicit cast throws if the asset under that name is not a
	/// GameObject.
	/// </summary>
	public static GameObject GetPrefab( string prefabName )
	{
		if ( !NameToPrefabMap.ContainsKey( prefabName ) )
		{
			GameObject go = (GameObject)Resources.Load( prefabName );
			
			if ( go == null )
			{
				GuiManager.ErrorMessage( "Could not find a prefab to load with the name [" + prefabName + "] in a 'Resources' folder." );
				return null;
			}
			
			NameToPrefabMap[prefabName] = go;
			return go;
		}

		return NameToPrefabMap[prefabName];
	}
	
	/// <summary>
	/// A hit in the cache answers true at once. Otherwise the asset is loaded just to test for
	/// null, and the result is neither cached nor reported, so a later GetPrefab loads it again.
	/// </summary>
	public static bool PrefabExists( string prefabName )
	{
		if ( NameToPrefabMap.ContainsKey( prefabName ) )
			return true;

		GameObject go = (GameObject)Resources.Load( prefabName );
		return ( go != null );
	}
	
	/// <summary>
	/// Builds a temporary in-world icon from the prefab to read its SpriteRenderer, then destroys
	/// that icon immediately before returning the component reference.
	/// </summary>
	public static SpriteRenderer GetSpriteRendererFromPrefab( GameObject prefab )
	{
		DrawnObject tempDO = DrawnObject.CreateIcon_ForInWorld( prefab );
		SpriteRenderer sp = tempDO.GetComponent<SpriteRenderer>();
		tempDO.DestroyDrawnObject_Immediate();
		
		return sp;
	}
}
