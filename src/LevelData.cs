/*
 * Holds one level's fixed definition, read from an imported data row, together with the player's
 * saved stats for it, and derives star, goal, challenge and progress-reward values from both. The
 * constructor fills the definition fields column by column. It then loads saved stats (or
 * defaults) and, for home areas, home stats, so save loading sees the time targets already set.
 * Home areas keep goals in up to three ordered chains A, B and C built through AddChainGoal, and
 * TryUpdateActiveGoalSetIfChainsExist exposes the first unfinished goal of each chain as the
 * active star goals. Static k_ values are shared by every level and set progress-reward thresholds
 * and names.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using BrataRen.MergeDragons;

public class LevelData
{
  /// <summary>
  /// Placeholder replaced by LevelChainNumber in localized banner and map names; see
  /// DoLevelNameAndBannerSubstitutions.
  /// </summary>
  const string k_NUMBER_SIGN = "{#}";
  /// <summary>
  /// Read during construction by NoSaveFile_SetDefaults, so it must hold its value before levels
  /// are built; at its default of 0 a level without a save file gets BestTime 0.
  /// </summary>
  public static float k_goodTimeMultForDefaultBestTime;
  /// <summary>
  /// Suffix joined to LevelID to name the level stats save files.
  /// </summary>
  const string k_levelDataTagSuffix = "_stats";
  /// <summary>
  /// Suffix joined to LevelID to name the home-area stats save files.
  /// </summary>
  const string k_homeStatsFileSuffix = "_homeStats";

  #region Loot Constants
  /// <summary>
  /// Base wins needed for progress rewards 1, 2 and 3; GetTotalWinsNeededForThisProgressReward adds
  /// k_winRequirementIncrement once for every full cycle of three rewards collected.
  /// </summary>
  public static int k_baseWinsToReward1;
  public static int k_baseWinsToReward2;
  public static int k_baseWinsToReward3;
  public static int k_winRequirementIncrement;

  public static RangeI k_countRangePerNormalFreeItem;

  // These values shouldn't be reset on loading progress, as they're a one-time server fix
  public static float k_chanceOfFreeEggChest = 0f;
  public static float k_chanceOfFreeEggVaultInsteadOfChest = 0f;

  /// <summary>
  /// Prefab names of progress rewards 2 and 3 are shared by every level, while reward 1 comes from
  /// each level's own LevelProgressReward1.
  /// </summary>
  public static string k_levelProgressReward2 = string.Empty;
  public static string k_levelProgressReward3 = string.Empty;

  #endregion

  #region Loot Members

  /// <summary>
  /// This and the other counters copied in GetSaveDataObject and InitWithSaveFileData are the
  /// persisted part of the object; a new persisted field must be added to both.
  /// </summary>
  public int MaxStarsAchieved = 0;
  public int HighScore = 0;
  public int TimesWon = 0;
  /// <summary>
  /// Wins since the last progress reward was granted; compared against
  /// GetTotalWinsNeededForThisProgressReward.
  /// </summary>
  public int TimesWonSinceLastReward = 0;
  /// <summary>
  /// Total progress rewards ever collected; modulo 3 picks which reward is next, and divided by 3
  /// it counts completed cycles.
  /// </summary>
  public int NumProgressRewardsCollected = 0;
  public int TimesLost = 0;
  public bool IsSecret = false;
  public bool IsTest = false;
  /// <summary>
  /// Loaded only for home areas, and stays null if no home stats are found.
  /// </summary>
  public SaveData_HomeStats HomeStats = null;
  public int TimesExitedWithoutEnd = 0;
  /// <summary>
  /// The -1 is replaced during construction by the saved value or by the default from
  /// NoSaveFile_SetDefaults.
  /// </summary>
  public float BestTime = -1;
  public List<Goal> ActiveStarGoals = new List<Goal>(); // only Home Areas still use chain goals as star goals, this list is only updated for home areas
  public UberDictionary<FogGroupID,Goal> FogGoals = new UberDictionary<FogGroupID, Goal>("FogGoals", "LevelData.cs"); // only Home Areas have goals that remove fog
  /// <summary>
  /// Null until the first TryVerifyUniqueLocalID_AndAddToGoalIDMap call creates it.
  /// </summary>
  public UberDictionary<string,Goal> AllGoalsIDMap = null; // this is mostly used to check for name collisions for local nameIDs
  /// <summary>
  /// Null until the first chain goal is added; each list keeps goals in the order AddChainGoal
  /// received them, which is the order PutNextChainGoalIntoStarSlot walks.
  /// </summary>
  public UberDictionary<GoalChainID,List<Goal>> ChainGoals = null;
  public int MapVersion = -1;

  public string LevelID = null;
  public string LevelCompletion_PrefabName = null;
  public int LevelCompletion_PrefabAmount;
  public EnemyScenarioDefinition EnemyScenario = null;
  public WindLoot WindLootData = null;
  public GameObject GoalRewardPrefab = null;
  /// <summary>
  /// The constructor overwrites this default and forces any row value outside 1 to 5 to 1.
  /// </summary>
  public int LevelCompleteSoundIndex = 3;
  public string[] TimedChests_BasicSize = null; // prefab names, Count == 3
  public string[] TimedChests_BigSize = null;
  public string TomeTipID = string.Empty;
  public string LevelStartTipID = string.Empty;
  public string LevelProgressReward1 = string.Empty;
  public string LevelLootPrefix = string.Empty;
  public bool IsAHomeArea = false;
  public int MusicTrackIndex = -1;

  public EventTypeID EventType = EventTypeID.NONE; // EventTypeID
  public bool Saves = false;
  public bool StartsVisible = false;
  /// <summary>
  /// Number substituted for "{#}" in names; empty when the row has no chain number, in which case
  /// names are left as they are.
  /// </summary>
  string LevelChainNumber = string.Empty;
  /// <summary>
  /// Localization keys, not display text; LevelBanner and NameOnMap look them up and substitute the
  /// chain number.
  /// </summary>
  string m_locKey_levelBanner = string.Empty;
  string m_locKey_nameOnMapOverride = string.Empty;

  public float TimeTarget_Good = 0;                 // Home Areas use this for Gravy amount
  public float TimeTarget_Great = 0;                // Home Areas use this for Whisper amount
  public float TimeTarget_Epic = 0;                 // Home Areas use this for Ore amount

  public int ScoreTarget_Good = 0;           // Home Areas default will use this as Coin amount
  public int ScoreTarget_Great = 0;          // unused for Home Areas
  public int ScoreTarget_Epic = 0;           // unused for Home Areas

  public int EnergyCost = 0;

  public MatchObjectDefinition FreeRewardEgg = null;
  public MatchObjectDefinition RareRewardEgg = null;

  public MatchObjectDefinition FreeReward_Chance1 = null;     // Free Egg Chest // Only Home losot
  public MatchObjectDefinition FreeReward_Chance2 = null;     // Free cosmetics

  public MatchObjectDefinition PremiumReward = null;          // Loot
  public float PremiumRewardChance = 0;                       // Loot

  public MatchObjectDefinition FreeCoin1 = null;              // Loot
  public RangeI FreeCoin_CountRange = new RangeI();            // Loot

  public bool CreationLootDisabled = false;              // Loot

  // Progress reward
  public MatchObjectDefinition EliteReward_Nest = null;
  public MatchObjectDefinition ExaltedReward_Nest = null;
  public int MaxFreeLoot = 1;

  public bool ShowArrowOnTomeTip = false;

  /// <summary>
  /// x and y of the start camera, with the 16:9 zoom in z; meaningful only when HasStartCameraVars
  /// is true.
  /// </summary>
  public Vector3 StartCameraVars;

  public float StartZoom4x3Override = 0;
  public const float StartZoomMultiplierIf4x3 = 1.267f;

  public bool HasStartCameraVars = false;

  public bool IsChallenge = false;
  /// <summary>
  /// Both challenge fields are built only when the row marks the level as a challenge, and stay
  /// null otherwise.
  /// </summary>
  public ChallengeLevelData ChallengeData_Version1 = null;
  public ChallengeLevelData[] ChallengeData = null; // length must be 3. one for each star.
  public List<string> ShopTags = null;
  /// <summary>
  /// Used unless the row sets COL_CHALLENGE_SECONDS_INCREMENT, which is read for every level,
  /// challenge or not.
  /// </summary>
  public float ChallengeTimeLimitSecondsPurchase = 60f;
  public string RewardPrefabNameEarned = string.Empty;
  #endregion

  #region Constructor

  // NOTE!!! Order of operations matters for these function calls. You cannot set Enemy Scenario prior to creation complete, etc.

  // this section makes a new data object, and verifies that "required" info is specified on that row
  public LevelData( ExcelRow row )
  {
    // Columns cast directly must exist with the expected type; optional columns are guarded by
    // HasValue, and absent ones keep the field defaults above. The chain number and banner key are
    // read before the sound-index check below, which may read LevelBanner.
    LevelID = (string)row[Globals.TXT_LEVEL_ID];
    MapVersion = (int)row[Globals.TXT_LEVEL_VERSION];
    if( row[Globals.TXT_CHAIN_NUMBER].HasValue ) LevelChainNumber = (string)row[Globals.TXT_CHAIN_NUMBER];
    LevelCompletion_PrefabName = (string)row[Globals.COL_LEVEL_COMPLETION_NAME];
    LevelCompletion_PrefabAmount = (int)row[Globals.COL_LEVEL_COMPLETE_PREFAB_COUNT];
    MusicTrackIndex = (int)row[Globals.TXT_MUSIC];
    m_locKey_levelBanner = (string)row[Globals.COL_LEVEL_BANNER];
    m_locKey_nameOnMapOverride = (string)row[Globals.COL_NAME_ON_MAP_OVERRIDE];
    IsAHomeArea = (bool)row[Globals.TXT_IS_A_HOME_AREA];
    IsChallenge = (bool)row[Globals.COL_IS_CHALLENGE];
    IsSecret = (bool)row[Globals.COL_IS_SECRET];
    IsTest = (bool)row[Globals.COL_IS_TEST];
    // Stored inverted, because the row flags levels that don't save.
    Saves = !(bool)row[Globals.COL_DONT_SAVE];
    StartsVisible = (bool)row[Globals.COL_STARTS_VISIBLE];
    LevelLootPrefix = (string)row[Globals.COL_LEVEL_LOOT_PREFIX];
    //// For the time being, I'm making a freak exception to only modify production energy costs via ChalliceTestManager.
    EnergyCost = BrataRen.MergeDragons.ChaliceTestManager.GetChaliceCostForLevel( LevelID, (int)row[Globals.TXT_ENERGY_COST] );

    TomeTipID = (string)row[Globals.TXT_TOME_TIP];
    ShowArrowOnTomeTip = (bool)row[Globals.COL_ARROW_POINTS_AT_TOME_TIP];
    LevelStartTipID = (string)row[Globals.TXT_LEVEL_START_TIP];
    // Without the column, EventType stays NONE, so IsEventLevel is false.
    if( row[Globals.TXT_EVENT_TYPE].HasValue )
    {
      int eventType = (int)row[Globals.TXT_EVENT_TYPE];
      EventType = (EventTypeID)eventType;
    }

    LevelCompleteSoundIndex = (int)row[Globals.COL_LEVEL_COMPLETE_SOUND_INDEX];
    // Only indices 1 to 5 map to sounds in PlayLevelCompleteSound; for example 0 or 7 becomes 1,
    // with an error shown only for regular levels, not home areas.
    if( LevelCompleteSoundIndex < 1 || LevelCompleteSoundIndex > 5 )
    {
      if (IsALevel) // Temp: only want to warn about this for regular levels
        GuiManager.ErrorMessage( "Unsupported Level Complete Music Index: " + LevelCompleteSoundIndex + ", in level titled: " + LevelBanner );
      
      LevelCompleteSoundIndex = 1;
    }

    if( row[Globals.COL_GOAL_REWARD_PREFAB].HasValue )          GoalRewardPrefab = PrefabDB.GetPrefab(   (string)row[Globals.COL_GOAL_REWARD_PREFAB] );

    if( row[Globals.COL_SHOP_TAGS].HasValue )
    {
      // ShopTags stays null when the column is missing or holds null, so readers must null-check
      // it.
      string[] shopTags = (string[])row[Globals.COL_SHOP_TAGS];

      if (shopTags != null)
      {
        ShopTags = new List<string>();
        ShopTags.AddRange(shopTags);
      }
    }

    // Home areas skip time and score targets, so all six stay 0 for them.
    if( !IsAHomeArea )
    {
      // Each target combines its minutes and seconds columns into one value in seconds.
      TimeTarget_Good = Timer.GetSeconds( 0f, (float)row[Globals.COL_GOOD_MINS], (float)row[Globals.COL_GOOD_SECS] );
      TimeTarget_Great = Timer.GetSeconds( 0f, (float)row[Globals.COL_GREAT_MINS], (float)row[Globals.COL_GREAT_SECS] );
      TimeTarget_Epic = Timer.GetSeconds( 0f, (float)row[Globals.COL_EPIC_MINS], (float)row[Globals.COL_EPIC_SECS] );

      ScoreTarget_Good = (int)row[Globals.COL_GOOD_SCORE];
      ScoreTarget_Great = (int)row[Globals.COL_GREAT_SCORE];
      ScoreTarget_Epic = (int)row[Globals.COL_EPIC_SCORE];
    }
    // Must follow the time targets, because the three difficulties take the good, great and epic
    // targets as input; a home-area challenge would pass zeros. The version 1 entry uses the v1
    // time for both time arguments.
    if( IsChallenge )
    {
      float v1_seconds = Timer.GetSeconds( 0f, (float)row[Globals.COL_CHALLENGE_v1_MINS], (float)row[Globals.COL_CHALLENGE_v1_SECS] );
      ChallengeData = new ChallengeLevelData[3];
      ChallengeData[0] = new ChallengeLevelData( row, "1", TimeTarget_Good, ChallengeLevelDifficultyID.Level1, v1_seconds );
      ChallengeData[1] = new ChallengeLevelData( row, "2", TimeTarget_Great, ChallengeLevelDifficultyID.Level2, v1_seconds );
      ChallengeData[2] = new ChallengeLevelData( row, "3", TimeTarget_Epic, ChallengeLevelDifficultyID.Level3, v1_seconds );

      ChallengeData_Version1 = new ChallengeLevelData();
      ChallengeData_Version1.Init( v1_seconds, (string)row[Globals.COL_CHALLENGE_v1_REWARD], (int)row[Globals.COL_CHALLENGE_v1_COST], ChallengeLevelDifficultyID.Level1, v1_seconds );
    }
    if( row[Globals.COL_CHALLENGE_SECONDS_INCREMENT].HasValue )
    {
      ChallengeTimeLimitSecondsPurchase = (float)row[Globals.COL_CHALLENGE_SECONDS_INCREMENT];
    }

    // Camera Bounds
    if( row[Globals.COL_START_CAM_X].HasValue && row[Globals.COL_START_CAM_Y].HasValue && row[Globals.COL_START_CAM_ZOOM_16x9].HasValue )
    {
      StartCameraVars = new Vector3(     (float)row[Globals.COL_START_CAM_X],    (float)row[Globals.COL_START_CAM_Y],    (float)row[Globals.COL_START_CAM_ZOOM_16x9] );
      StartZoom4x3Override = (float)row[Globals.COL_START_CAM_ZOOM_4x3];
      
      HasStartCameraVars = true;
    }
    
    if( row[Globals.COL_ENEMY_SCENARIO_TEMPLATE].HasValue )
    {
      string v = (string)row[Globals.COL_ENEMY_SCENARIO_TEMPLATE];
      // Looked up in the static Scenarios table by the row's template name, so that table must be
      // filled before levels are constructed.
      EnemyScenario = EnemyScenarioDefinition.Scenarios[ v ]; // making scenarios is MANUAL, we don't have excel-based scenarios yet.
    }

    if( row[Globals.COL_WIND_LOOT].HasValue ) 
      WindLootData = new WindLoot( row );

    if( row[Globals.COL_TIMED_CHEST_PREFIX].HasValue )
    {
      string prefix = (string)row[Globals.COL_TIMED_CHEST_PREFIX];
      // For prefix "P", the basic names are "PT1" to "PT3" and the big ones "PT1_Big" to
      // "PT3_Big".
      TimedChests_BasicSize = new string[]{ prefix + "T1", prefix + "T2", prefix + "T3" };
      TimedChests_BigSize = new string[]{ prefix + "T1_Big", prefix + "T2_Big", prefix + "T3_Big" };
    }

    // Item names are resolved through MatchObjectDefinition.Definitions here, so definitions must
    // be loaded before level data.
    if( row[Globals.COL_BASIC_REWARD_EGG].HasValue )     FreeRewardEgg = MatchObjectDefinition.Definitions[ (string)row[Globals.COL_BASIC_REWARD_EGG] ];
    if( row[Globals.COL_RARE_REWARD_EGG].HasValue )      RareRewardEgg = MatchObjectDefinition.Definitions[ (string)row[Globals.COL_RARE_REWARD_EGG] ];

    if( row[Globals.COL_FREE_COIN_1].HasValue )          FreeCoin1 = MatchObjectDefinition.Definitions[   (string)row[Globals.COL_FREE_COIN_1] ];
    if( row[Globals.COL_FREE_COIN_COUNT_RANGE].HasValue )  FreeCoin_CountRange = (RangeI)row[Globals.COL_FREE_COIN_COUNT_RANGE];

    if( row[Globals.COL_FREE_REWARD_CHANCE_1].HasValue ) FreeReward_Chance1 = MatchObjectDefinition.Definitions[ (string)row[Globals.COL_FREE_REWARD_CHANCE_1] ];
    if( row[Globals.COL_FREE_REWARD_CHANCE_2].HasValue ) FreeReward_Chance2 = MatchObjectDefinition.Definitions[ (string)row[Globals.COL_FREE_REWARD_CHANCE_2] ];

    if( row[Globals.COL_PREMIUM_REWARD].HasValue )              
    { // this is intentionally nested inside the if, so we don't have orphaned data floating around in post-import LevelData.
      PremiumReward =       MatchObjectDefinition.Definitions[( string)row[Globals.COL_PREMIUM_REWARD] ];
      PremiumRewardChance = (float)row[Globals.COL_PREMIUM_REWARD_CHANCE];
    }

    if( row[Globals.COL_LOOT_DISABLED].HasValue )              CreationLootDisabled = (bool)row[Globals.COL_LOOT_DISABLED];
    
    if( row[Globals.COL_ELITE_EGG_NEST].HasValue )              EliteReward_Nest =     MatchObjectDefinition.Definitions[ (string)row[Globals.COL_ELITE_EGG_NEST] ];
    if( row[Globals.COL_EXALTED_EGG_NEST].HasValue )            ExaltedReward_Nest =     MatchObjectDefinition.Definitions[ (string)row[Globals.COL_EXALTED_EGG_NEST] ];
    
    MaxFreeLoot = (int)row[Globals.COL_MAX_FREE_LOOT];
    
    // Runs after both nest fields are read; a level with a basic reward egg but a missing elite or
    // exalted nest only reports an error and is still built.
    if( HasFreeRewards )
      if( EliteReward_Nest == null || ExaltedReward_Nest == null )
        GuiManager.ErrorMessage( "Level " + LevelID + " Has rewards, but not all the Elite / Exalted Egg Nest Rewards are set."); // hard-coded because of a very specific piece of information, and the level data object isn't initialized at this point.

    
    LevelProgressReward1 = (string)row[Globals.COL_PROGRESS_REWARD_1];

    // Saved stats come last because NoSaveFile_SetDefaults derives BestTime from TimeTarget_Good,
    // and TryLoadHomeStats needs IsAHomeArea and LevelID.
    LoadSaveFileData();
    TryLoadHomeStats();
  } // ctor
  
  #endregion

  #region Derived Totals/Status...

  /// <summary>
  /// Challenge levels add ChallengeStars to regular stars, e.g. 2 stars and 3 challenge wins give
  /// 5; with version 2 inactive ChallengeStars is 0.
  /// </summary>
  public int CombinedStarTotal
  {
    get		
    {
      if( IsChallenge )
        return MaxStarsAchieved + ChallengeStars;
      return MaxStarsAchieved;
    }
  }

  /// <summary>
  /// Under challenge version 2, shows challenge progress until all three challenge stars are
  /// earned, then switches back to regular stars; e.g. TimesWon 2 shows 2, and TimesWon 5 shows
  /// MaxStarsAchieved.
  /// </summary>
  public int DisplayStars
  {
    get
    {
      if ( IsChallenge )
      {
        if (MergeDragonsAppConfig.CHALLENGE_LEVELS_ENABLED && MergeDragonsAppConfig.CHALLENGE_LEVEL_VERSION_2_ACTIVE)
        {
          if (ChallengeStars > 2)
            return MaxStarsAchieved;
          else
            return ChallengeStars;
        }
      }
      return MaxStarsAchieved;
    }
  }

  /// <summary>
  /// One star per win, capped at 3, and 0 whenever version 2 is off.
  /// </summary>
  public int ChallengeStars
  {
    get
    {
      if (!MergeDragonsAppConfig.CHALLENGE_LEVEL_VERSION_2_ACTIVE )
      {
        return 0;
      }

      return Mathf.Min( TimesWon, 3 );
    }
  }
  public bool EverCompleted
  {
    get  
    {
      return TimesWon > 0;
    }
  }

  public int TimesPlayed
  {
    get  
    {
      return TimesWon + TimesLost;
    }
  }

  /// <summary>
  /// Home areas count every goal in chains A to C; other levels count the current active star
  /// goals.
  /// </summary>
  public int MaxStars
  {
    get  
    {
      if( IsAHomeArea )
        return GoalChainTotalCount;

      return ActiveStarGoals.Count;
    }
  }
  
  /// <summary>
  /// Home areas get a new list assembled on each call in chain order A, B, C. Other levels get the
  /// live ActiveStarGoals list itself, so changing the returned list changes the level's goals.
  /// </summary>
  public List<Goal> AllStarGoals
  {
    get 
    {
      if( IsAHomeArea )
      {
        List<Goal> goals = new List<Goal>();
        if( HasGoalChainA )
          goals.AddRange( GoalChainA ); // turned out tweaking the list really messed with the goals and their actual state
        if( HasGoalChainB )
          goals.AddRange( GoalChainB );
        if( HasGoalChainC )
          goals.AddRange( GoalChainC );
        return goals;
      }
      return ActiveStarGoals;
    }
  }
  public int GoalsCompleteInCurrentStarSet
  {
    get 
    {
      return CountCompleteGoalsInList( ActiveStarGoals );
    }
  }

  /// <summary>
  /// Home areas count completed goals across all chains, others only in ActiveStarGoals.
  /// </summary>
  public int GoalsCompleteTotal
  {
    get 
    {
      if( !IsAHomeArea )
        return GoalsCompleteInCurrentStarSet;
      
      return GoalsCompleteInAllChains;
    }
  }

  // Only Home Areas use Goal Chains. Currently, there are at most 3 Goal Chains per Home
  public List<Goal> GoalChainA
  {
    // Null rather than empty when no chain goals exist or this chain was never added;
    // HasGoalChainA and GoalChainCountA handle that null.
    get 
    { 
      if( ChainGoals == null || !ChainGoals.ContainsKey( GoalChainID.A ) )
        return null;
      return ChainGoals[ GoalChainID.A ]; 
    }
  }
  
  public List<Goal> GoalChainB
  {
    get 
    {
      if( ChainGoals == null || !ChainGoals.ContainsKey( GoalChainID.B ) )
        return null;
      
      return ChainGoals[ GoalChainID.B ];
    }
  }
  
  public List<Goal> GoalChainC
  {
    get 
    {
      if( ChainGoals == null || !ChainGoals.ContainsKey( GoalChainID.C ) )
        return null;
      return ChainGoals[ GoalChainID.C ];
    }
  }
  
  public bool HasGoalChainA
  {
    get { return GoalChainA != null && GoalChainA.Count > 0;  }
  }
  
  public bool HasGoalChainB
    { get { return GoalChainB != null && GoalChainB.Count > 0;  } }
  
  public bool HasGoalChainC
    { get { return GoalChainC != null && GoalChainC.Count > 0;  } }

  public bool HasAnyGoalChains
  {
    get
    {
      return HasGoalChainA || HasGoalChainB || HasGoalChainC;
    }
  }

  public int GoalChainCountA
  {
    get { return GoalChainA != null ? GoalChainA.Count : 0; }
  }
  public int GoalChainCountB
  {
    get { return GoalChainB != null ? GoalChainB.Count : 0; }
  }
  public int GoalChainCountC
  {
    get { return GoalChainC != null ? GoalChainC.Count : 0; }
  }
  public int GoalChainTotalCount
  {
    get { return GoalChainCountA + GoalChainCountB + GoalChainCountC; }
  }
  public int GoalsCompleteInChainA
  {
    get { return CountCompleteGoalsInList( GoalChainA ); }
  }
  public int GoalsCompleteInChainB
  {
    get { return CountCompleteGoalsInList( GoalChainB ); }
  }
  public int GoalsCompleteInChainC
  {
    get { return CountCompleteGoalsInList( GoalChainC ); }
  }
  public int GoalsCompleteInAllChains
  {
    get { return GoalsCompleteInChainA + GoalsCompleteInChainB + GoalsCompleteInChainC; }
  }

  public string LevelChainNumberString
  {
    get { return LevelChainNumber; }
  }

  /// <summary>
  /// An empty key gives empty text without a lookup; otherwise the localized text has "{#}"
  /// replaced by the chain number.
  /// </summary>
  public string LevelBanner // could be empty, but shouldn't be empty for normal levels.
  {
    get 
    {
      if( m_locKey_levelBanner == string.Empty )
        return string.Empty;
      
      return DoLevelNameAndBannerSubstitutions( I2.Loc.ScriptLocalization.Get( m_locKey_levelBanner ) );
    }
  }
  string NameOnMapOverride
  {
    get 
    {
      if( m_locKey_nameOnMapOverride == string.Empty )
        return string.Empty;
      
      return DoLevelNameAndBannerSubstitutions( I2.Loc.ScriptLocalization.Get( m_locKey_nameOnMapOverride ) );
    }
  }

  /// <summary>
  /// Returns a raw key: the override key when set, otherwise the banner key.
  /// </summary>
  public string M_LocKey_OnMap // no localization
  {
    get 
    {
      if( m_locKey_nameOnMapOverride == string.Empty )    return m_locKey_levelBanner;
      return m_locKey_nameOnMapOverride;
    }
  }
  
  /// <summary>
  /// Falls back to LevelBanner when the override key is empty or its localized text comes out
  /// empty.
  /// </summary>
  public string NameOnMap
  {
    get 
    {
      if( NameOnMapOverride == string.Empty )    return LevelBanner;
      return NameOnMapOverride;
    }
  }
  public bool HasWinCondition
  {
    get { return LevelCompletion_PrefabName != string.Empty; }
  }
  
  public bool HasEnemyScenario
  {
    get { return EnemyScenario != null; }
  }
  
  public bool HasTimedChests
  {
    get { return TimedChests_BasicSize != null && TimedChests_BigSize != null; }
  }
  
  public bool IsALevel
  {
    get { return !IsAHomeArea; }
  }

  public bool IsEventLevel
  {
    get { return EventType != EventTypeID.NONE; }
  }

  public bool IsEventLevel_Type1_ResourceCollection
  {
    get { return EventType == EventTypeID.Type1_ResourceCollection; }
  }

  public bool IsEventLevel_Type2_ScorePuzzle
  {
    get { return EventType == EventTypeID.Type2_ScorePuzzle; }
  }
  
  public bool HasFreeRewards
  {
    get { return FreeRewardEgg != null; }
  }
  
  /// <summary>
  /// Requires both the first chance reward and a basic reward egg.
  /// </summary>
  public bool HasPickAndChooseRewards
  {
    get { return FreeReward_Chance1 != null && HasFreeRewards; }
  }
  
  public bool HasTomeTip
  {
    get { return TomeTipID != string.Empty; }
  }
  /// <summary>
  /// Home areas never have progress rewards, whatever LevelProgressReward1 holds.
  /// </summary>
  public bool HasProgressRewards
  {
    get { return IsALevel && LevelProgressReward1 != string.Empty; }
  }

  /// <summary>
  /// With version 2, TimesWon selects the next difficulty: 0 wins gives ChallengeData[0], 2 wins
  /// gives ChallengeData[2], and 3 or more gives null. With version 2 off, the single version 1
  /// entry is returned regardless of wins.
  /// </summary>
  public ChallengeLevelData GetChallengeV2Data()
  {
    if( MergeDragonsAppConfig.CHALLENGE_LEVEL_VERSION_2_ACTIVE )
    {
      if( this.TimesWon < 3 )
        return ChallengeData[ TimesWon ];

      return null; // all stars are earned, no daily data is legal
    }
    return ChallengeData_Version1;
  }

  /// <summary>
  /// When the data is missing or the index is out of range, IsValidChallengeIndex has already
  /// reported it and callers get 600 seconds.
  /// </summary>
  public float GetChallengeTimeLimit( int challengeIndex )
  {
    if( IsValidChallengeIndex( challengeIndex ) )
      return ChallengeData[ challengeIndex ].TimeLimit;
    
    return 600f; // technically should never happen now
  }

  public MatchObjectDefinition GetChallengeReward( int challengeIndex )
  {
    if( IsValidChallengeIndex( challengeIndex ) )
      return ChallengeData[ challengeIndex ].Reward;
    
    return null;
  }

  public int GetChallengeRewardDupeCost( int challengeIndex )
  {
    if( IsValidChallengeIndex( challengeIndex ) )
      return ChallengeData[ challengeIndex ].RewardDupeCostGems;
    
    return 0;
  }

  /// <summary>
  /// Reports the reason through GuiManager.ErrorMessage before returning false; valid indices run
  /// from 0 to ChallengeData.Length - 1.
  /// </summary>
  bool IsValidChallengeIndex( int challengeIndex )
  {
    if( ChallengeData == null )
      GuiManager.ErrorMessage( "Requesting data about a challenge, but ChallengeData is null." );
    else if( challengeIndex < 0 || challengeIndex >= ChallengeData.Length )
      GuiManager.ErrorMessage( "Challenge Index " + challengeIndex + " is out of bounds. Indices of 0, 1, or 2 should be valid, where 0 is the first challenge, 1 is second, 2 is the 3rd and last." );
    else
      return true;
    
    return false;
  }
  
  /// <summary>
  /// Maps progress onto the number of entries in Component_FilledWithDeath.LowToHighDeadLevels,
  /// where 0 means fully done and the count means untouched. Levels with no star goals use only
  /// EverCompleted.
  /// </summary>
  public int GetMapLocationDeadLevel()
  {
    int maxLevel = Component_FilledWithDeath.LowToHighDeadLevels.Count;
    
    if( MaxStars <= 0 )
    {
      if( EverCompleted )
        return 0;// Max Level
      else
        return maxLevel; // Min
    }

    float winUpgrade = EverCompleted ? 1.00f : 0;

    // A first win counts like one extra star: with 10 dead levels, MaxStars 3, 2 stars achieved
    // and a win, (2 + 1) / (3 + 1) = 0.75, then 1 - 0.75 = 0.25, and 2.5 truncates to 2. No win
    // and no stars gives 10.
    float dec = ( (float)MaxStarsAchieved + winUpgrade ) / ( (float)MaxStars + 1.00f );
    dec = 1 - dec;

    return (int)( dec * maxLevel );
  }

  /// <summary>
  /// Index 5 and any value outside 1 to 4 play the fifth sound; the constructor already limits the
  /// index to 1 to 5.
  /// </summary>
  public void PlayLevelCompleteSound()
  {
    float volume = 1f;
    if( LevelCompleteSoundIndex == 1)
      Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_LevelComplete_1, volume );
    else if( LevelCompleteSoundIndex == 2)
      Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_LevelComplete_2, volume );
    else if( LevelCompleteSoundIndex == 3)
      Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_LevelComplete_3, volume );
    else if( LevelCompleteSoundIndex == 4)
      Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_LevelComplete_4, volume );
    else
      Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_LevelComplete_5, volume );
  }
  
  public GameObject GetRandomEggReward()
  {
    MatchObjectDefinition mo = GetRandomEggRewardDef();
    
    if( mo != null )
      return mo.Prefab;
    return null;
  }
  
  /// <summary>
  /// With both eggs set, Globals.CoinFlip chooses between them; with one set, that one is returned;
  /// with none, null, so GetRandomEggReward also returns null.
  /// </summary>
  public MatchObjectDefinition GetRandomEggRewardDef()
  {
    if( FreeRewardEgg != null && RareRewardEgg != null )
      return Globals.CoinFlip() ? FreeRewardEgg : RareRewardEgg;
    else if( FreeRewardEgg != null )
      return FreeRewardEgg;
    else if( RareRewardEgg != null )
      return RareRewardEgg;
    return null;
  }
  
  /// <summary>
  /// On a duplicate LocalID the first goal stays mapped, and the new one is reported but not added.
  /// </summary>
  public void TryVerifyUniqueLocalID_AndAddToGoalIDMap( Goal goal )
  {
    if( AllGoalsIDMap == null )
      AllGoalsIDMap = new UberDictionary<string, Goal>( "ChainGoalIDMap", "LevelData.cs" );
    
    if( AllGoalsIDMap.ContainsKey( goal.LocalID ) ) // this is a human error. these goals must be named differently.
    {
      GuiManager.ErrorMessage( "HUMAN ERROR: 2+ goals in level " + LevelID + " have the same local ID of " + goal.LocalID );
    }
    else
    {
      AllGoalsIDMap.Add( goal.LocalID, goal );
    }
  }
  
  /// <summary>
  /// Rejected goals are reported and not stored. Accepted goals go into their chain's list, created
  /// on first use, and get a 1-based position; the third goal added to chain B gets
  /// ChainQuestNumber 3. The order of calls therefore defines the order of each chain.
  /// </summary>
  public void AddChainGoal( Goal goal )
  {
    if( goal.ChainID == GoalChainID.NONE ) // chainID is a defined parameter on each goal, they all have it.
    {
      GuiManager.ErrorMessage( "Trying to add a Chain Goal, but the goal does not have a chain set: " + goal.ToString() );
      return;
    }
    
    if( !IsAHomeArea ) // chain goals are exclusively for level 1 of each area.
    {
      GuiManager.ErrorMessage( "Trying to add a Chain Goal to a non-home level: " + goal.ToString() );
      return;
    }
    
    if( ChainGoals == null )
      ChainGoals = new UberDictionary<GoalChainID, List<Goal>>( "ChainGoals", "LevelData.cs" );
    
    if( !ChainGoals.ContainsKey( goal.ChainID ) )
      ChainGoals.Add( goal.ChainID, new List<Goal>() );
    
    ChainGoals[ goal.ChainID ].Add( goal );
    goal.ChainQuestNumber = ChainGoals[ goal.ChainID ].Count; // this is a count in lieu of an index, the goals themselves don't need to know they're 1, 2, 3
  }
  
  /// <summary>
  /// Gives the same result as GoalsCompleteTotal.
  /// </summary>
  public int GetNumStarGoalsComplete()
  {
    if( IsAHomeArea )
    {
      return GoalsCompleteInChainA + GoalsCompleteInChainB + GoalsCompleteInChainC; // Home Chaps only have star goals
    }
    return GoalsCompleteInCurrentStarSet;
  }
  
  /// <summary>
  /// A null list counts as zero, which lets the chain getters pass chains that don't exist.
  /// </summary>
  int CountCompleteGoalsInList( List<Goal> goalList )
  {
    int num = 0;
    if( goalList == null )
      return 0;

    foreach( Goal goal in goalList )
    {
      if( goal.Complete )
        num++;
    }
    
    return num;
  }
  
  /// <summary>
  /// Rebuilds ActiveStarGoals from scratch on each call, so it must run again after a chain goal
  /// completes for the star slots to advance. Non-home levels keep their list untouched.
  /// </summary>
  public void TryUpdateActiveGoalSetIfChainsExist()
  {
    if( !IsAHomeArea ) // There Should Be No Goal Chains for levels
      return;
    
    ActiveStarGoals.Clear(); // home areas only
    
    if( HasGoalChainA )
      PutNextChainGoalIntoStarSlot( GoalChainA );
    if( HasGoalChainB )
      PutNextChainGoalIntoStarSlot( GoalChainB );
    if( HasGoalChainC )
      PutNextChainGoalIntoStarSlot( GoalChainC );
  }
  // this is hard coded to assume there are at most 3 chains
  void PutNextChainGoalIntoStarSlot( List<Goal> orderedChainGoals )
  {
    foreach( Goal goal in orderedChainGoals )
    {
      if( goal.Complete ) // we queued all the goals already complete, because they're not supposed to be shown...
      {
        continue;
      }
      
      ActiveStarGoals.Add( goal );
      return; // out of the foreach loop
    } // if found, returned, so we don't add more than 1 goal for a chain.
  }
  
  /// <summary>
  /// Without a chain number the text is returned unchanged, and debug builds report a leftover
  /// "{#}" or any brace. With a chain number every "{#}" is replaced, and debug builds then report
  /// any brace still left.
  /// </summary>
  string DoLevelNameAndBannerSubstitutions( string targetString ) // turns name "4-{#}: Pipe and Sword" to "4-5: Pipe and Sword"
  {
    if( LevelChainNumber == string.Empty )
    {
      if (Debug.isDebugBuild)
      {
        if ( targetString.Contains( k_NUMBER_SIGN ) )
          GuiManager.ErrorMessage("Level contains replacement string, but has no Level Chain Number set: " + targetString + " in level ID " + LevelID);
        else if ( targetString.Contains("{") || targetString.Contains("}") )
          GuiManager.ErrorMessage("Level contains malformed string, with odd brace: " + targetString + " in level ID " + LevelID);
      }
      return targetString;
    }
    
    targetString = targetString.Replace( k_NUMBER_SIGN, LevelChainNumber );
    
    if( Debug.isDebugBuild )
      if( targetString.Contains("{") || targetString.Contains("}") )
        GuiManager.ErrorMessage("Level contains malformed string, with odd brace: " + targetString + " in level ID " + LevelID);
    
    return targetString;
  }
  
  /// <summary>
  /// Each stats kind has a main, a _TEMP and a _BACKUP name; e.g. LevelID "L1" gives
  /// "L1_stats.txt", "L1_stats_TEMP.txt" and "L1_stats_BACKUP.txt", and "L1_homeStats.txt" for home
  /// stats.
  /// </summary>
  public string SaveFileName
  {
    get { return LevelID + k_levelDataTagSuffix + ".txt"; }
  }
  public string TempSaveFileName
  {
    get { return LevelID + k_levelDataTagSuffix + "_TEMP.txt"; }
  }
  public string BackupSaveFileName
  {
    get { return LevelID + k_levelDataTagSuffix + "_BACKUP.txt"; }
  }
  public string HomeStatsSaveFileName
  {
    get { return LevelID + k_homeStatsFileSuffix + ".txt"; }
  }
  public string TempHomeStatsSaveFileName
  {
    get { return LevelID + k_homeStatsFileSuffix + "_TEMP.txt"; }
  }
  public string BackupHomeStatsSaveFileName
  {
    get { return LevelID + k_homeStatsFileSuffix + "_BACKUP.txt"; }
  }
  
  /// <summary>
  /// Copies exactly the fields InitWithSaveFileData reads back, so the two must list the same
  /// fields for a save to round-trip.
  /// </summary>
  public SaveData_LevelStats GetSaveDataObject()
  {
    SaveData_LevelStats data = new SaveData_LevelStats();
    
    data.m_timesWon = this.TimesWon;
    data.m_timesLost = this.TimesLost;
    data.m_maxStarsAchieved = this.MaxStarsAchieved;
    data.m_highScore = this.HighScore;
    data.m_bestTime = this.BestTime;
    data.m_timesWonSinceLastReward = this.TimesWonSinceLastReward;
    data.m_numProgressRewardsCollected = this.NumProgressRewardsCollected;
    data.m_timesExitedWithoutEnd = this.TimesExitedWithoutEnd;
    
    return data;
  }
  
  public void LoadSaveFileData()
  {
    /// We could, more or less, jump straight to loading the data. However, I want to centralize the code for Init and for NoSaveFile_SetDefaults
    /// If we ever get crunched for speed of startup, it might be worth it to break this connection
    SaveData_LevelStats data = BrataRen.MergeDragons.GGSaveLoad.LoadLevelStats( this.LevelID );
    // A null result means no saved stats for this LevelID, which gives defaults; otherwise the
    // saved counters replace the current ones.
    if( data == null )
      NoSaveFile_SetDefaults();
    else
      InitWithSaveFileData( data );
  }

  /// <summary>
  /// HomeStats is replaced only when data loads; a null result leaves any earlier value in place.
  /// </summary>
  public void TryLoadHomeStats()
  {
    if( !IsAHomeArea )
      return;

    // only some data is populated, mostly dealing with chest loot, nothing level-specific or proprietary from the other homes.
    SaveData_HomeStats data = BrataRen.MergeDragons.GGSaveLoad.LoadHomeStats( this.LevelID );
    if( data != null )
      HomeStats = data;
  }

  void InitWithSaveFileData( SaveData_LevelStats data )
  {
    TimesWon = data.m_timesWon;
    TimesLost = data.m_timesLost;
    MaxStarsAchieved = data.m_maxStarsAchieved;
    HighScore = data.m_highScore;
    BestTime = data.m_bestTime;
    TimesWonSinceLastReward = data.m_timesWonSinceLastReward;
    NumProgressRewardsCollected = data.m_numProgressRewardsCollected;
    TimesExitedWithoutEnd = data.m_timesExitedWithoutEnd;
  }
  
  void NoSaveFile_SetDefaults() // no file to ready to populate
  {
    // A fresh SaveData_LevelStats resets every counter, including BestTime.
    InitWithSaveFileData( new SaveData_LevelStats() );

    // E.g. a multiplier of 1.5 and a good target of 120 seconds give a default BestTime of 180;
    // home areas, whose good target is 0, get 0.
    BestTime = k_goodTimeMultForDefaultBestTime * this.TimeTarget_Good;
  }
  
  /// <summary>
  /// Cycles through rewards 1, 2, 3 by NumProgressRewardsCollected; 3 and 2 use the shared static
  /// names, and 1 uses the level's own name. Empty when the level has no progress rewards.
  /// </summary>
  public string GetProgressRewardPrefabName()
  {
    if( !HasProgressRewards ) return string.Empty;

    int num = GetCurrentProgressRewardNumber();

    if( num == 3 )    return k_levelProgressReward3;
    if( num == 2 )    return k_levelProgressReward2;

    return LevelProgressReward1;
  }

  public GameObject GetProgressRewardPrefab()
  {
    string name = GetProgressRewardPrefabName();

    if( name == string.Empty ) return null;

    return PrefabDB.GetPrefab( name );
  }

  /// <summary>
  /// Gives 1, 2 or 3 for a non-negative count: 0 collected gives 1, 4 gives 2, and 5 gives 3.
  /// </summary>
  public int GetCurrentProgressRewardNumber()
  {
    
    return ( NumProgressRewardsCollected % 3 ) + 1;
  }
  
  public int GetProgressToProgressReward()
  {
    return TimesWonSinceLastReward;
  }
  
  /// <summary>
  /// With no progress rewards the divisor is int.MaxValue, so the result is near 0.
  /// </summary>
  public float GetProgressPercentToProgressReward()
  {
    return (float)TimesWonSinceLastReward / (float)GetTotalWinsNeededForThisProgressReward(); 
  }

  /// <summary>
  /// With no progress rewards this is int.MaxValue minus the wins since the last reward.
  /// </summary>
  public int GetWinsNeededForNextReward() 
  {
    return GetTotalWinsNeededForThisProgressReward() - TimesWonSinceLastReward;
  }

  /// <summary>
  /// E.g. with 4 collected, the next reward is 2 and one cycle is complete (4 / 3 = 1), so with a
  /// base of 5 and an increment of 2 the threshold is 5 + 1 × 2 = 7.
  /// </summary>
  public int GetTotalWinsNeededForThisProgressReward()
  {
    if( !HasProgressRewards )
      return int.MaxValue;
    
    int num = GetCurrentProgressRewardNumber();
    int i_progressReqedForLastLevel = NumProgressRewardsCollected / 3;
    int progressTierRequirementIncreaseToApplyToBaseWins = i_progressReqedForLastLevel * k_winRequirementIncrement;
    if (num == 1) return k_baseWinsToReward1 + progressTierRequirementIncreaseToApplyToBaseWins;
    if (num == 2) return k_baseWinsToReward2 + progressTierRequirementIncreaseToApplyToBaseWins;
    return k_baseWinsToReward3 + progressTierRequirementIncreaseToApplyToBaseWins; // reward 3 is final, after which the level cycles.
  }
  #endregion Derived Totals/Status
}
