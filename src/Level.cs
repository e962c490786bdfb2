/*
 * Represents one loaded level: it builds the board from an XML resource plus an optional save
 * file, advances play each frame, and runs the scripted win, defeat and reset sequences before
 * returning to the world map. Load creates the level through the constructor. The constructor
 * publishes itself as the current level, loads any save into SaveData_Level.CurrentLoadedData,
 * builds and possibly migrates map data, fills the board, applies the saved state and then
 * disposes the loaded save. LoadComplete_StartPlaying moves it into Playing. From then on, Update
 * dispatches on m_state, and each top-level state runs its own sub-state machine. Those machines
 * share the single m_stateDelay timer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BrataRen.MergeDragons;
using BrataRen.MergeDragons.BrataRen.Game.EventsKind2;
using I2.Loc;
using BrataRen.MergeDragons.BrataRen.Game;

#region enums
/// <summary>
/// Top-level states that Update dispatches on. Reaching Update with NONE is reported as an error
/// rather than handled.
/// </summary>
public enum LevelStateID
{
    NONE,
    Playing,
    Complete,
    Defeat,

    Resetting,
}
/// <summary>
/// Steps of the win sequence, listed in the order they usually run. SetState skips straight to
/// UnSummon when the board has no dead cells and no decayed objects.
/// </summary>
public enum LevelCompleteStateID
{
    NONE,
    PauseBeforeHealDeadLand,
    HealDeadLand,
    BringDeadThingsToLife,
    CreateLifeOnEmptyTiles,
    UnSummon,
    LevelWinBanner,
    PauseBeforeLevelStatsScreen,
    StarTally,
    TimeTally,
    PointsTally,
    BringHomeMenu,
    ReturnToWorldMap,
}
/// <summary>
/// Which star the tally will reveal next. Each value waits one m_stateDelay gap before its star
/// appears.
/// </summary>
public enum StarTallyStateID
{
    NONE,
    Star1,
    Star2,
    Star3
}
/// <summary>
/// Sub-steps of the time tally. Update_Complete_Time reports NONE as an error.
/// </summary>
public enum TimeTallySateID
{
    NONE,
    PlayerTimeTickUp,
    TimeQualityStamp,
    NewTimeRecord,
    DelayBeforeTransToPoints,
}
/// <summary>
/// Sub-steps of the points tally. The speed-bonus steps are entered only when the time tally found
/// a speed bonus.
/// </summary>
public enum PointsTallyStateID
{
    NONE,
    SpeedBonusTickUp,
    SpeedBonusQualityStamp,
    PlayerScoreTickUp,
    PlayerScoreQualityStamp,
    NewHighScoreRecord,
    WaitForContinueTap,
    HeadlineAndTransToBringHomeMenu,
}
/// <summary>
/// Sub-steps of the defeat sequence. SetState(Defeat) always starts it at SummonOnslaught.
/// </summary>
public enum LevelDefeatedStateID
{
    NONE,
    SummonOnslaught,
    ShowDefeatHeadline,
    CameraFade,
    ReturnToWorldMap,
}
/// <summary>
/// Sub-steps of a reset. SetState(Resetting) starts at StartReset, and Update_Resetting repairs
/// NONE back to StartReset after reporting it.
/// </summary>
public enum ResettingStateID
{
    NONE,
    StartReset,
    PauseBeforeExit,
    ResetAndExit,
}
/// <summary>
/// Extra flag read when a reset begins. ResetIsASuccess makes the reset end the level as SUCCESS
/// instead of RESTART.
/// </summary>
public enum SpecialStateID
{
    NONE,
    ResetIsASuccess,
}
#endregion

/// <summary>
/// Owns the runtime state of the current level. That state covers the state machines, the score,
/// the player timers, the win-sequence work lists and the save/load glue. The constructor sets
/// Game.Instance.CurrentLevel to the new object, so only one Level is meant to be active at a time.
/// </summary>
public class Level
{
    #region fields
    /// <summary>
    /// Shared delay for every sub-state machine. Steps either replace it with a new Timer or call
    /// Set/Reset on it. Update_Complete and Update_Defeat tick it once per frame before
    /// dispatching, whereas Update_Resetting ticks it only inside PauseBeforeExit.
    /// </summary>
    private Timer m_stateDelay                         = new Timer();
    /// <summary>
    /// Accumulates play time only on frames where ShouldSimulateLevel is true. InitWithSaveFileData
    /// replaces it with a timer restored from the save.
    /// </summary>
    private Timer m_playerTime                         = new Timer( 0.0f );
    private Timer m_sessionDuration                    = new Timer(0.0f);
    /// <summary>
    /// Half-second animation timer for the win-screen tick-ups. Its PercentElapsed scales the
    /// displayed value from 0 up to the final number, and it is Reset before each tick-up phase.
    /// </summary>
    private Timer m_uiTickUpTime                       = new Timer( 0.5f );
    private LevelStateID m_state                       = LevelStateID.NONE;
    private LevelCompleteStateID m_completedState      = LevelCompleteStateID.NONE;
    private LevelDefeatedStateID m_defeatedState       = LevelDefeatedStateID.NONE;
    private StarTallyStateID m_starTallyState          = StarTallyStateID.NONE;
    private TimeTallySateID m_timeTallyState           = TimeTallySateID.NONE;
    private PointsTallyStateID m_pointsTallyState      = PointsTallyStateID.NONE;
    /// <summary>
    /// Public so other code can inspect the reset progress. SetState(Resetting) sets it to
    /// StartReset.
    /// </summary>
    public  ResettingStateID m_resettingState           = ResettingStateID.NONE;
    public SpecialStateID m_specialStateID = SpecialStateID.NONE;
    /// <summary>
    /// Factor applied to Points by UpdateScoreBasedOnSpeedBonusMutliplier. At 1.0 no bonus points
    /// are added.
    /// </summary>
    private float m_speedBonusMultiplier               = 1.0f;
    private string m_filePath;
    private const float k_win_preTimeTallyDelay        = 0.25f;
    private const float k_win_qualityStampDelay        = 0.15f;
    private const float k_win_unsummonDelay            = 1.0f;
    private const float k_win_newRecordStampDelay      = 0.2f;
    private const float k_win_pointsPreSpeedBonusDelay = 0.2f;
    private const float k_win_preScoreUIShowDelay      = 0.25f;
    private const float k_win_preScoreTallyDelay       = 0.15f;
    /// <summary>
    /// Passed to InstantHeal for each dead cell that the win sequence heals automatically.
    /// </summary>
    public static float s_winDeadTileRestorePointsMult;
    private const float k_win_pauseBetweenHeals        = 0.2f;
    private const float k_win_displayLevelBannerFor = 1.5f;
    private const float k_win_pauseBeforeHealDeadLand   = 2.0f;
    private const float k_win_pauseBeforeLevelCompleteBanner = 2.5f;
    /// <summary>
    /// Output range for the speed multiplier. Its Max is used at or under the epic time target, and
    /// values between targets are interpolated from it.
    /// </summary>
    public static RangeF s_speedBonusPointsMutliplierRange;
    private const float k_win_delayBeforeEachStar      = 0.6f;
    private const float k_resetDelayAfterUnsummon       = 2.0f;
    private const float k_defeat_pauseBeforeDefeatBanner = 6.0f;
    private const float k_defeat_pauseBeforeCameraFade   = 5.0f;
    private const float k_defeat_cameraFade              = 5.0f;
    public string ID; // similar to filename: e.g. "Level_10"
    public LevelData Data;
    public int Points;
    private Timer m_winPlayerTime;
    private bool m_hasSpeedBonus;
    private WinStampTierID m_speedStamp;
    private WinStampTierID m_scoreStamp;
    /// <summary>
    /// Shuffled copy of the board's dead cells. The win sequence consumes it from the front, one
    /// cell per delay gap.
    /// </summary>
    private List<Cell> m_deadCells;
    /// <summary>
    /// Objects that are killable and marked as decay objects. Each is replaced by a living prefab
    /// during BringDeadThingsToLife. Null means there is nothing to do.
    /// </summary>
    private List<DrawnObject> m_decayedObjects;
    /// <summary>
    /// Monsters with a non-empty home level ID, unsummoned one per delay gap. The list is set to
    /// null when it would be empty.
    /// </summary>
    private List<Monster> m_monstersToUnSummon;
    /// <summary>
    /// Any entry in this list stops ShouldSimulateLevel, which freezes the player time and wind
    /// loot updates.
    /// </summary>
    public List<Component_NGUI_IsModal> ActivePausers = new List<Component_NGUI_IsModal>();
    public bool LoadComplete;
    public bool RewardsSavedToFile;
    public bool LevelComplete;    
    public static bool UnlockedAnyCamps;
    /// <summary>
    /// Static, so it survives between levels. UniversalUpdates ticks it only once it has been
    /// created.
    /// </summary>
    public static Timer TimeUntilCanReplayDiscoverySound;
    private LootTable m_winSpawnTable;
    /// <summary>
    /// Creating life on empty tiles stops at no fewer than this many empty cells. If the board
    /// already has this many or fewer, no life is spawned at all.
    /// </summary>
    private const int k_winSpawn_minEmptyTilesToLeave = 5;
    /// <summary>
    /// Spawning on empty tiles continues while the board's empty-cell count stays above this value.
    /// It is set to int.MaxValue to skip spawning.
    /// </summary>
    private int m_winSpawnLifeOnEmptyTilesUntilThisManyRemain;
    private const int k_soundSkipFrameCount = 20;
    /// <summary>
    /// Starts at the skip count, so the first score tick-up frame plays a sound. Example: 20
    /// increments to 21, which is greater than 20, so the sound plays and the counter drops to 1.
    /// The sound then plays again about every 20 frames.
    /// </summary>
    private int soundSkipper = k_soundSkipFrameCount;
    #endregion

    #region properties
	public LevelStateID State
	{
		get { return m_state; }
	}
    public LevelCompleteStateID CompletedState
    {
        get { return m_completedState; }
    }
    public LevelDefeatedStateID DefeatedState
    {
        get { return m_defeatedState; }
    }
    public bool ReloadIntoLevelAllowed
    {
        // True only while neither the rewards have been saved nor the level has been marked
        // complete. LoadComplete_StartPlaying uses a false value to skip play and go straight to
        // the world-map exit.
        get { return ! RewardsSavedToFile  &&  ! LevelComplete; }
    }
    public UberDictionary<FogGroupID, Goal> FogGoals
    {
        get { return Data.FogGoals; }
    }
    public Timer PlayerTime
    {
        get { return m_playerTime; }
    }
    public Timer SessionDuration
    {
        get { return m_sessionDuration; }
    }
    public Timer WinPlayerTime
    {
        get { return m_winPlayerTime; }
    }
    #endregion


    #region static
    /// <summary>
    /// Builds the named level and hands it to LevelUtils.StartLevel. The constructor does the board
    /// loading. For the home level with retention chests enabled, an extra land resource is then
    /// layered onto the finished board. If anything throws, the error is shown and StartLevel still
    /// receives whatever l holds.
    /// </summary>
    public static Level Load(string levelName)
    {
        string levelId = levelName;

        Game.Instance.DeleteCurrentLevel = false;

        bool levelNeedsPremiumLand = IsHomeLevel(levelName)
                                     && (
                                     ShopSaveManager.DidPurchasePremiumLand 
                                     || MergeDragonsAppConfig.PREMIUM_LAND_ENABLED 
                                     || DoesSaveFileHasPremiumLand(levelId)
           );

	    // The resource name is "Levels/" plus the level name, for example "Levels/Level_10".
	    var xmlPath = GetLevelResourceName(levelName);
	    
        Level l = null;
        try
        {   
        	var loadedXmlData = new LoadedXmlData(xmlPath);
            l                 = new Level(loadedXmlData, xmlPath, levelId);
            // The extra land is added after the constructor has filled the board. Because of that,
            // every cell's directional links must be recomputed to take in the new cells.
            if (IsHomeLevel(levelName) && MergeDragonsAppConfig.RETENTION_CHESTS_ENABLED)
            {
                string retentionLandPath = GetLevelResourceName("Level_Home_PlinthOnly");
                LoadedXmlData retentionLand = new LoadedXmlData(retentionLandPath);
                l.AdditivelyLoadLand(retentionLand);
                // this is super, super expensive, but only happens once per level load.  when you're in a better game, this would be a great
                // place to optimize.
                Singleton<Board>.Instance.SetAllCellDirectionalLinks();
            }
        }
        catch (Exception ex)
        {
            GuiManager.ErrorMessage(ex, "Error trying to load xml Level file: \n" + xmlPath);
        }
        LevelUtils.StartLevel(l);
        return l;
    }

    /// <summary>
    /// Checks the level definitions loaded by LevelDataManager, not whether a save file exists.
    /// LevelSaveFileExists does that.
    /// </summary>
    public static bool Exists(string levelID)
    {
        return LevelDataManager.LevelData.ContainsKey(levelID);
    }

    /// <summary>
    /// Adds only the Ground and Entities layers of the given XML onto the current board. MapData is
    /// built with no extra layer list.
    /// </summary>
    public void AdditivelyLoadLand(LoadedXmlData xmlData)
    {
        MapData map = new MapData(xmlData, null);
        Singleton<Board>.Instance.AdditivelyAddBoardLayerFromData(MapTileLayerID.Ground, map);
        Singleton<Board>.Instance.AdditivelyAddBoardLayerFromData(MapTileLayerID.Entities, map);
    }
    #endregion

    #region set state
    /// <summary>
    /// The order matters. CurrentLevel is set first so that board loading can reach this level. The
    /// save is read into SaveData_Level.CurrentLoadedData before the migration check and before
    /// InitWithSaveFileData, which both read it. It is disposed only after goals are set, and the
    /// bring-home drop happens after that.
    /// </summary>
    public Level(LoadedXmlData xmlData, string path, string id)
    {
        Game.Instance.CurrentLevel = this;

        ID      = id;
        Data    = LevelDataManager.LevelData[ ID ];

        LoadSaveFileIntoMemoryIfExists();

        List<string> premiumLandLayers = null;
        // The home level gets one additional layer resource merged into its map data when
        // PREMIUM_LAND_2_STATE is nonzero.
        if (id == "Level_Home" && MergeDragonsAppConfig.PREMIUM_LAND_2_STATE != 0)
        {
            premiumLandLayers = new List<  string>();
            premiumLandLayers.Add( GetLevelResourceName( "Level_Home - Add PL2" ) ) ;
        }

        MapData data = new MapData( xmlData, premiumLandLayers );
        // Migration rewrites the loaded save's indices and positions. It therefore has to run
        // before LoadNewBoard and InitWithSaveFileData consume that save.
        if ( NeedsMigrationForPremiumLand( id ) ) MigrateCampForPremiumLand( data );

        m_filePath = path;
        Singleton<Board>.Instance.LoadNewBoard( this, data );
        // Applies the saved points, camera, goals, timers and flags on top of the freshly loaded
        // board.
        InitWithSaveFileData();

        GoalManager.SetLevelGoalsTextAndState( Data.ActiveStarGoals, id );
        SaveData_Level.DisposeLoadedData();
        BringHomeItems_CheckForAndDrop();
        AudioBundle.ResetSequentialPlayIndicesForAllBundles();

        LoadComplete = true;
        // Records in a static flag that some home area has been loaded. The flag is never cleared
        // here.
        if ( Data.IsAHomeArea )
            UnlockedAnyCamps = true;

    }
    /// <summary>
    /// Sets Playing directly instead of through SetState, so no tracking fires. Afterwards, one of
    /// two cases may redirect the level. A save that is already complete or rewarded jumps to the
    /// ReturnToWorldMap step. A board with no living cells goes to Defeat through SetState.
    /// </summary>
    public void LoadComplete_StartPlaying()
    {
        m_state = LevelStateID.Playing;

        if ( Data.WindLootData != null )
            Data.WindLootData.InitForNewLevel();

        if ( ! ReloadIntoLevelAllowed )
            JustLoaded_ButRewardsComplete_ExitToWorld();
        else if (Singleton<Board>.Instance.LivingCells.Count == 0)
            SetState(LevelStateID.Defeat);

        Currencies.UpdateShopPips();
        Currencies.UpdateShopBanners();
        GoalManager.LevelLoadedAndGoalsTurnedOn();
        Singleton<InLevel_UIEventHandler>.Instance.ScrollLockButton.Init_LevelLoaded();
    }

    /// <summary>
    /// Only a level-specific tip counts as shown. Challenge game tips leave didShow false, so music
    /// starts at once for those. When a level tip is shown, music waits for TomeTipFinishedShowing.
    /// </summary>
    public bool ShowLevelStartTipAndStartMusic()
    {
        bool didShow = false;
        if ( Data.LevelStartTipID != String.Empty )
            didShow = TomeTip.ShowDialog( Data.LevelStartTipID );
        else if ( Data.IsChallenge )
        {
            if ( Data.GetChallengeV2Data().Difficulty == ChallengeLevelDifficultyID.Level1 )
                TomeTip.ShowGameTip( GameTipTypeID.Tip_Challenge_Stage1 );
            else if ( Data.GetChallengeV2Data().Difficulty == ChallengeLevelDifficultyID.Level2 )
                TomeTip.ShowGameTip( GameTipTypeID.Tip_Challenge_Stage2 );
            else if ( Data.GetChallengeV2Data().Difficulty == ChallengeLevelDifficultyID.Level3 )
                TomeTip.ShowGameTip( GameTipTypeID.Tip_Challenge_Stage3 );
        }
        if ( ! didShow )
            StartMusic();
        return didShow;
    }
    public void TomeTipFinishedShowing() 
    {
        StartMusic();
    }
    
    // Once.... 
    private bool m_startedMusic = false;
    /// <summary>
    /// Guarded by m_startedMusic. Whether it is reached from the tip callback or from
    /// ShowLevelStartTipAndStartMusic, the track starts at most once per Level.
    /// </summary>
    private void StartMusic()
    {
        if ( m_startedMusic )
            return;
        m_startedMusic = true;
        Singleton<MusicManager>.Instance.StartTrack();
    }
    #endregion

    #region help
    /// <summary>
    /// Exact, case-sensitive comparison against the home level ID. The static overload below
    /// applies the same test to a name.
    /// </summary>
    public bool IsHomeLevel()
    {
        return ID.Equals("Level_Home");
    }
    private static bool IsHomeLevel(string name)
    {
        return name.Equals("Level_Home");
    }
	private static string GetLevelResourceName( string levelName)
	{
		return "Levels/" + levelName;
	}
    #endregion

    #region premium land migration
    /// <summary>
    /// True only for the home level when a save is loaded and the saved fog map's first row has
    /// length 25. These are the conditions under which MigrateCampForPremiumLand is applied.
    /// </summary>
    private bool NeedsMigrationForPremiumLand(string levelId)
    {
        bool isHome = levelId.Equals("Level_Home");
        bool hasCurrentLevelLoaded = SaveData_Level.CurrentLoadedData != null;
        bool fogIsCorrectSizeWithoutPremiumLand = hasCurrentLevelLoaded && SaveData_Level.CurrentLoadedData.m_boardData.m_fogMapData.m_fogGroupIDMap[0].Length == 25;

        return isHome && hasCurrentLevelLoaded && fogIsCorrectSizeWithoutPremiumLand;
    }

    /// <summary>
    /// Shifts old home-camp save data along the y index so it lines up with a larger map. Example:
    /// a map ground row of length 30 and a saved fog row of length 25 give a shift of 5. Each new
    /// fog row takes entries 0 to 4 from the map's fog tiles (NONE where a tile is null). The 25
    /// saved entries are copied to indices 5 to 29.
    /// </summary>
    private void MigrateCampForPremiumLand(MapData mapData)
    {
        SaveData_Board savedBoardData = SaveData_Level.CurrentLoadedData.m_boardData;
        SaveData_FogMap savedFogData = savedBoardData.m_fogMapData;
        int outerDimLength = mapData.Ground[0].Length;
        int innerDimLength = savedBoardData.m_fogMapData.m_fogGroupIDMap[0].Length;

        int yIndexShift = outerDimLength - innerDimLength;

        // Migrate Fog maps
        for (int i = 0; i < savedFogData.m_fogGroupIDMap.Length; i++)
        {
            FogGroupID[] originalFogGroupIdMap = savedFogData.m_fogGroupIDMap[i];
            FogGroupID[] newFogGroupIdMap = new FogGroupID[outerDimLength];

            for (int j = 0; j < yIndexShift; j++)
            {
                TiledTile tile = mapData.Fog[i][j];
                newFogGroupIdMap[j] = tile == null ? FogGroupID.NONE : tile.FogGroup;
            }
            Array.Copy(originalFogGroupIdMap, 0, newFogGroupIdMap, yIndexShift, innerDimLength);
            savedFogData.m_fogGroupIDMap[i] = newFogGroupIdMap;
        }

        // Migrate objects

        // 1.) Cells
        foreach (SaveData_Cell cell in savedBoardData.m_cellsData)
        {
            // Saved cells are moved by the same y shift as the fog rows, so each one reloads onto
            // the matching grid position.
            cell.m_yIndex += yIndexShift;
        }

        // 2.) Drawn objects
        List<SaveData_DrawnObject> objectsData = SaveData_Level.CurrentLoadedData.m_drawnObjectsData;
        // The grid must be set up before MapGridToWorld is called. The world offset is then the
        // difference between grid (0, shift) and grid (0, 0), and every saved object position
        // moves by it.
        Singleton<Board>.Instance.SetUpGridCoordinateSystem();
        Vector2 positionFromOrigin = Board.MapGridToWorld(0, 0);
        Vector2 expectedOffset = Board.MapGridToWorld(0, yIndexShift);
        Vector3 offset = expectedOffset - positionFromOrigin;
        foreach (SaveData_DrawnObject objectData in objectsData)
        {
            objectData.m_position += offset;
        }

        Debug.Log("Migrated old camp data for premium land");
    }

    /// <summary>
    /// Reads the home save from disk and compares its first fog row length to 35. It returns false
    /// for other levels and when there is no save.
    /// </summary>
    private static bool DoesSaveFileHasPremiumLand(string levelID)
    {
        if (!IsHomeLevel(levelID)) return false;

        SaveData_Level levelSaveData = LoadSaveFileWithID(levelID);
        if (levelSaveData == null) return false;
        return levelSaveData.m_boardData.m_fogMapData.m_fogGroupIDMap[0].Length == 35;
    }
    #endregion
    

    #region per-frame
    /// <summary>
    /// The top-level per-frame entry point. It runs exactly one state handler and then the updates
    /// that happen in every state.
    /// </summary>
    public void Update()
    {
        if      ( m_state == LevelStateID.Playing )  Update_Playing();
        else if ( m_state == LevelStateID.Complete ) Update_Complete();
        else if ( m_state == LevelStateID.Defeat )   Update_Defeat();
        else if ( m_state == LevelStateID.Resetting )Update_Resetting();
        else if ( m_state == LevelStateID.NONE )     GuiManager.ErrorMessage( "Somehow we have GameState == InLevel, but LevelState == NONE" );
        else                                         GuiManager.ErrorMessage( "Unhandled LevelState in Game.cs: " + m_state );

        UniversalUpdates();
    }
    public void UniversalUpdates()
    {
    	if ( TimeUntilCanReplayDiscoverySound != null )
    		TimeUntilCanReplayDiscoverySound.Update( Time.deltaTime );	
    }
    /// <summary>
    /// The pause flag is pushed to the challenge controller every frame, before the early return.
    /// This way the challenge timer also stops while the level is not simulating.
    /// </summary>
    private void Update_Playing()
    {
        bool shouldSimulate = ShouldSimulateLevel();

        Singleton< GGChallengeLevelController >.Instance.SetPaused( !shouldSimulate );
        if (! shouldSimulate) return;

        m_playerTime.AddTime(Time.deltaTime);

        m_sessionDuration.AddTime(Time.deltaTime);

        if ( Data.WindLootData != null )
            Data.WindLootData.Update();
    }

    /// <summary>
    /// Returns false in any of these cases: the win sequence has reached the bring-home menu or
    /// exit; a score puzzle is not in its playing state; an ad is playing; any modal pauser is
    /// active; a challenge shop tutorial or shop is showing; or a tome tip window is showing.
    /// </summary>
    public bool ShouldSimulateLevel()
    {
        if ( m_state == LevelStateID.Complete  &&  (m_completedState == LevelCompleteStateID.BringHomeMenu  ||  m_completedState == LevelCompleteStateID.ReturnToWorldMap) )
            return false;
        if (Game.InAnEventArea_Type2_ScorePuzzle && !Singleton<GGScorePuzzleLevelController>.Instance.InPlayingState())
            return false;
        if ( AdManager.AdIsPlaying ) return false;
        if ( ActivePausers.Count > 0 ) return false;
        if ( MergeDragonsAppConfig.CHALLENGE_LEVELS_ENABLED )
        {
            if ( Singleton< GGChallengeLevelController >.Instance.ShopTutorialState != GGChallengeLevelController.TutorialState.Disabled
              || Singleton<InLevel_UIEventHandler>.Instance.IsAnyShopShowing )
                return false;
        }
        if ( Singleton<InLevel_UIEventHandler>.Instance.TomeTipWindowComponent != null  &&  Singleton<InLevel_UIEventHandler>.Instance.TomeTipWindowComponent.IsShowing )
            return false;
        return true;
    }
    #endregion

    #region public methods----------------------------------------------
    /// <summary>
    /// The score never drops below zero. Example: with 30 points, a delta of -50 leaves 0. Goal
    /// progress is re-evaluated after every change.
    /// </summary>
    public void UpdatePointsCount(int delta, bool isBonusPoints)
    {
    	Points += delta;

    	if (Points < 0) Points = 0;

        if ( isBonusPoints )
            Singleton<GuiManager>.Instance.SwapToBonusPointSoundAndVFX();

        GoalManager.ScoreUpdated();
    }

    public void UpdatePointsCount(int delta)
    {
        UpdatePointsCount(delta, false);
    }

    #region major level state changes
    public void SetSpecialState(SpecialStateID newSpecialState)
    {
        m_specialStateID = newSpecialState;
    }
    /// <summary>
    /// Same-state requests are ignored. Complete is accepted only from Playing, so a defeat or
    /// reset cannot be turned into a win. Play time is reported in whole minutes by integer
    /// division: 125 seconds reports 2.
    /// </summary>
    public void SetState(LevelStateID newState)
    {
        if (m_state == newState)
            return;
        if (newState == LevelStateID.Complete && m_state != LevelStateID.Playing)
            return;

        m_state = newState;

        if (m_state == LevelStateID.Complete)
        {
            LevelComplete = true;
            AdjustEvents.OnLevelComplete(ID);
            Singleton<GGChallengeLevelController>.Instance.Deactivate();
            Singleton<InLevel_UIEventHandler>.Instance.HideNonLevelWinUI();
            Singleton<InLevel_UIEventHandler>.Instance.ToWinGoalStar_GlowRays.SetActive(true);
            MusicManager.AudioPlayer.FadeOut(5.0f, 0, false);
            SetValidDecayedObjects();
            Track.LevelWin_Time(Data, (int)(m_playerTime.Time / 60));
            if (! Data.EverCompleted)
                Track.LevelWin_FirstTime(Data);
            // The heal-and-revive steps are skipped only when there are no dead cells and no
            // decayed objects. Otherwise the decayed list is cleared here, and HealDeadLand
            // rebuilds it after the healing is finished.
            if ( Singleton<Board>.Instance.DeadCells.Count == 0 )
                if (m_decayedObjects == null  ||  m_decayedObjects.Count == 0)
                {
                    SetToUnsummonDelayState();
                    return;
                }
            ClearValidDecayedObjects();
            m_completedState = LevelCompleteStateID.PauseBeforeHealDeadLand;
            // The first win step waits this long before starting to heal dead land.
            m_stateDelay = new Timer(k_win_pauseBeforeHealDeadLand);
        }
        else if (m_state == LevelStateID.Defeat)
        {
            
            m_defeatedState = LevelDefeatedStateID.SummonOnslaught;
            // A default Timer, so SummonOnslaught can run on the next update without waiting.
            m_stateDelay = new Timer();
            Track.LevelLose(Data, (int)(m_playerTime.Time / 60));
        }
        else if (m_state == LevelStateID.Resetting)
        {
            m_resettingState = ResettingStateID.StartReset;
            Track.LevelReset(Data, (int)(m_playerTime.Time / 60));
        }
    }
    #endregion
    #endregion

    #region level complete
    /// <summary>
    /// Raises MaxStarsAchieved only when this run completed more goals. A weaker replay never
    /// lowers the stored best.
    /// </summary>
    public void LevelComplete_LockInAccomplishedGoals()
    {
        if ((Data.GoalsCompleteTotal > Data.MaxStarsAchieved) == false ) return;

        Data.MaxStarsAchieved = Data.GoalsCompleteTotal;
    }
    /// <summary>
    /// A BestTime of zero or less is treated as unset. Example: BestTime 0 and a run of 300 seconds
    /// stores 300. A later run of 250 replaces it, while a run of 310 does not.
    /// </summary>
    public void LevelComplete_LockInLevelStats()
    {
        LevelComplete_LockInAnyProgressRewards();
        
        Data.TimesWon++;
        if (Points > Data.HighScore) Data.HighScore = Points;
        if ( m_playerTime.Time < Data.BestTime  ||  Data.BestTime <= 0 )
            Data.BestTime = m_playerTime.Time;
    }

    /// <summary>
    /// Used by puzzle challenges, which count both wins and losses and keep the higher score.
    /// </summary>
    public void PuzzleChallengeLevelComplete_LockInLevelStats(bool won)
    {
        if ( won )
            Data.TimesWon++;
        else
            Data.TimesLost++;
        if ( Points > Data.HighScore )
            Data.HighScore = Points;
    }

    /// <summary>
    /// A reward is earned only when exactly one more win is needed. Otherwise this win simply adds
    /// to TimesWonSinceLastReward. When a reward is earned, its prefab is queued as a saved
    /// bring-home reward and the counter restarts at zero.
    /// </summary>
    private void LevelComplete_LockInAnyProgressRewards()
    {
        if ( ! Data.HasProgressRewards )
            return; // nothing to do here, so return early, but not an error

        if ( Data.GetWinsNeededForNextReward() != 1 )
        { // it's currently locked
            Data.TimesWonSinceLastReward++;
            return;
        }

        Data.RewardPrefabNameEarned = Data.GetProgressRewardPrefabName();
        SaveLoad.AddItemToSavedBringHomeRewards( Data.RewardPrefabNameEarned );

        Data.TimesWonSinceLastReward = 0;
        Data.NumProgressRewardsCollected++;
    }

    #endregion

    #region resetting
    /// <summary>
    /// StartReset does its work in a single frame. It unsummons owned monsters, chooses a 2-second
    /// pause if any were unsummoned and no pause otherwise, and reports the level end. ResetAndExit
    /// does not advance the state, so its requests repeat on each frame this level is still
    /// updated.
    /// </summary>
    private void Update_Resetting()
    {
        if ( m_resettingState == ResettingStateID.StartReset )
        {
            if ( Update_Instant_UnSummonAll() )
            {
                m_resettingState = ResettingStateID.PauseBeforeExit;
                m_stateDelay = new Timer( Level.k_resetDelayAfterUnsummon );
            }
            else
                m_resettingState = ResettingStateID.ResetAndExit;

            if ( m_specialStateID == SpecialStateID.ResetIsASuccess )
                LevelUtils.EndLevel( this, EnumLevelEndStatus.SUCCESS );
            else
                LevelUtils.EndLevel( this, EnumLevelEndStatus.RESTART );
        }
        else if ( m_resettingState == ResettingStateID.PauseBeforeExit )
        {
            m_stateDelay.Update( Time.deltaTime );
            if ( m_stateDelay.Done )
                m_resettingState = ResettingStateID.ResetAndExit;
        }
        else if ( m_resettingState == ResettingStateID.ResetAndExit )
        {
            Game.Instance.DeleteCurrentLevel = true;
            Game.Instance.Request_LoadWorldMap();
        }
        else if ( m_resettingState == ResettingStateID.NONE )
        {
            GuiManager.ErrorMessage( "Somehow in the Resetting state without the resetting substate set to anything but NONE." );
            m_resettingState = ResettingStateID.StartReset;
        }
    }
    #endregion

    #region complete
    /// <summary>
    /// The shared delay is ticked once here for every win step, so the step handlers only test
    /// Going. BringHomeMenu does nothing until BringHomeMenuDone moves the sequence on.
    /// </summary>
    private void Update_Complete()
    {
        m_stateDelay.Update( Time.deltaTime );
             if ( m_completedState == LevelCompleteStateID.NONE )                     GuiManager.ErrorMessage( "Should not be in Level::Update_Complete() when m_completedState is set to NONE." );
        else if ( m_completedState == LevelCompleteStateID.PauseBeforeHealDeadLand )  Update_Complete_PauseBeforeHealDeadLand();
        else if ( m_completedState == LevelCompleteStateID.HealDeadLand )             Update_Complete_HealDeadLand();
        else if ( m_completedState == LevelCompleteStateID.BringDeadThingsToLife )    Update_Complete_BringDeadThingsToLife();
        else if ( m_completedState == LevelCompleteStateID.CreateLifeOnEmptyTiles )   Update_Complete_CreateLifeOnEmptyTiles();
        else if ( m_completedState == LevelCompleteStateID.UnSummon )                 Update_Complete_UnSummon();
        else if ( m_completedState == LevelCompleteStateID.LevelWinBanner )           Update_Complete_LevelWinBanner();
        else if ( m_completedState == LevelCompleteStateID.PauseBeforeLevelStatsScreen ) Update_Complete_PauseAfterLevelCompleteText();
        else if ( m_completedState == LevelCompleteStateID.StarTally )                Update_Complete_StarTally();
        else if ( m_completedState == LevelCompleteStateID.TimeTally )                Update_Complete_Time();
        else if ( m_completedState == LevelCompleteStateID.PointsTally )              Update_Complete_Points();
        else if (m_completedState == LevelCompleteStateID.BringHomeMenu)              {return;}
        else if ( m_completedState == LevelCompleteStateID.ReturnToWorldMap )
        {
            // Goals and stats are locked in before saving, so the saved level stats include this
            // win's stars, best time and high score.
            LevelComplete_LockInAccomplishedGoals();
            LevelComplete_LockInLevelStats();
            Data.TimesExitedWithoutEnd = 0;
            GGSaveLoad.SaveLevelStats( Data.GetSaveDataObject(), ID );
            Game.Instance.DeleteCurrentLevel = true;
            AndroidBackPathItem.LevelJustWonOrLost( Data.LevelID );
            Game.Instance.Request_LoadWorldMap();
        }
        else
            GuiManager.ErrorMessage( "Unhandled Level Complete State: " + m_completedState );
    }

    #region level cleanup before complete banner
    /// <summary>
    /// Dead cells are healed in random order from a shuffled copy. The stats record how many cells
    /// are healed automatically.
    /// </summary>
    private void Update_Complete_PauseBeforeHealDeadLand()
    {
        if ( m_stateDelay.Going )
            return;

        if ( Singleton<Board>.Instance.DeadCells.Count != 0 )
        {
            m_deadCells = Globals.RandomizedListCopy( Singleton<Board>.Instance.DeadCells );
            LevelUtils.Stats.noOfTilesHealedByAutomaticallyAtEnd = Singleton<Board>.Instance.DeadCells.Count;
        }

        m_completedState = LevelCompleteStateID.HealDeadLand;
        m_stateDelay.Set( k_win_pauseBetweenHeals );
    }
    /// <summary>
    /// Heals one dead cell per delay gap. Example: 10 dead cells at 0.2 seconds apart take about 2
    /// seconds. When the list runs out, the decayed objects are collected for the next step.
    /// </summary>
    private void Update_Complete_HealDeadLand()
    {
        if ( m_deadCells == null  ||  m_deadCells.Count == 0 )
        {
            m_stateDelay.Reset();
            m_completedState = LevelCompleteStateID.BringDeadThingsToLife;
            SetValidDecayedObjects();
        }
        if ( m_stateDelay.Going )
            return;

        m_stateDelay.Reset();
        Cell deadCell = m_deadCells[ 0 ];
        m_deadCells.RemoveAt( 0 );
        if ( deadCell != null  &&  deadCell.DeathComponent != null )
            deadCell.DeathComponent.InstantHeal( s_winDeadTileRestorePointsMult );
    }
    /// <summary>
    /// Keeps only drawn objects that are in a killable state and marked as decay objects. If no
    /// drawn objects exist at all, m_decayedObjects is left as it was.
    /// </summary>
    private void SetValidDecayedObjects()
    {
        List<DrawnObject> all = DrawnObject.GetAllDrawnObjects();
        if ( all.Count == 0 )
            return;
        m_decayedObjects = new List<DrawnObject>();
        foreach ( DrawnObject obj in all )
            if ( obj.IsInAKillableState()  &&  obj.Definition.IsDecayObject ) m_decayedObjects.Add( obj );
    }
    private void ClearValidDecayedObjects()
    {
        m_decayedObjects.Clear();
        m_decayedObjects = null;
    }
    /// <summary>
    /// Arms the unsummon delay and builds the monster list before switching the step, so that
    /// Update_Complete_UnSummon finds both ready.
    /// </summary>
    private void SetToUnsummonDelayState()
    {
        m_stateDelay.Set( k_win_unsummonDelay );
        SetUnSummonMonsterList();
        m_completedState = LevelCompleteStateID.UnSummon;
    }
    /// <summary>
    /// Replaces one decayed object per gap with a prefab picked from its win loot table. Objects
    /// that were destroyed, are no longer killable, or are selected by the player are skipped.
    /// </summary>
    private void Update_Complete_BringDeadThingsToLife()
    {
        if ( m_decayedObjects == null  ||  m_decayedObjects.Count == 0 )
        {
            SetToSpawnLifeOnEmptyTilesState();
            return;
        }

        if ( m_stateDelay.Going )
            return;
        m_stateDelay.Reset();

        DrawnObject decayed = m_decayedObjects[ 0 ];
        m_decayedObjects.RemoveAt(0);

        if ( decayed != null  &&  decayed.gameObject != null  &&  decayed.IsInAKillableState()  &&  ! decayed.Selected )
        {
            string prefabName = decayed.Definition.TransformOnLevelWinLootTable.DropPrefab().name;
            decayed.DestroyAndReplaceWith( MatchObjectDefinition.Definitions[prefabName] );
        }
    }
    /// <summary>
    /// With 5 or fewer empty cells, the threshold becomes int.MaxValue, so the next update moves
    /// straight to unsummoning. Otherwise a random threshold is picked between 5 and the empty
    /// count. Example: 20 empty cells and a roll of 12 mean life spawns until 12 cells remain
    /// empty.
    /// </summary>
    private void SetToSpawnLifeOnEmptyTilesState()
    {
        m_stateDelay.Reset();
        m_completedState = LevelCompleteStateID.CreateLifeOnEmptyTiles;
        if ( Singleton<Board>.Instance.EmptyCells.Count  <=  k_winSpawn_minEmptyTilesToLeave )
            m_winSpawnLifeOnEmptyTilesUntilThisManyRemain = int.MaxValue;
        else
        {
            m_winSpawnLifeOnEmptyTilesUntilThisManyRemain = Globals.RandomInt( k_winSpawn_minEmptyTilesToLeave, Singleton<Board>.Instance.EmptyCells.Count ); 
            m_winSpawnTable = LootTable.LootTables[ Globals.RandomElement( PrefabDB.kPrefabNames_DeathToLife ) ];
        }
    }
    /// <summary>
    /// Spawning stops as soon as the empty count reaches the threshold, or when no spawn table was
    /// chosen.
    /// </summary>
    private void Update_Complete_CreateLifeOnEmptyTiles()
    {
        if ( m_winSpawnTable == null   ||   Singleton<Board>.Instance.EmptyCells.Count <= m_winSpawnLifeOnEmptyTilesUntilThisManyRemain )
        {
            SetToUnsummonDelayState();
            return;
        }

        if ( m_stateDelay.Going )
            return;
        m_stateDelay.Reset();

        // A null result means no free cell was taken. The step simply tries again after the next
        // delay.
        DrawnObject a = DrawnObject.CreateInFreeCell( m_winSpawnTable.DropPrefab(), PrefabDB.GetPrefab( "ParticleRoot_SpawnLife" ), false );
        if ( a == null )
            return;
        a.PlayMatchCreatedSound();
    }
    /// <summary>
    /// Only monsters with a home level ID are collected. A null list tells the unsummon step that
    /// there is nothing to do.
    /// </summary>
    private void SetUnSummonMonsterList()
    {
        m_monstersToUnSummon = new List<Monster>();
        foreach ( Monster m in Monster.Monsters )
            if ( m.m_homeLevelID != String.Empty )
                m_monstersToUnSummon.Add( m );
        if ( m_monstersToUnSummon.Count == 0 )
            m_monstersToUnSummon = null;
    }
    /// <summary>
    /// Unsummons one monster per gap. When the list is gone, it arms the longer pause before the
    /// level-complete banner.
    /// </summary>
    private void Update_Complete_UnSummon()
    {
        if ( m_monstersToUnSummon == null  ||  m_monstersToUnSummon.Count == 0 )
        {
            m_stateDelay.Set( Level.k_win_pauseBeforeLevelCompleteBanner );
            m_completedState = LevelCompleteStateID.LevelWinBanner;
        }

        if ( m_stateDelay.Going )
            return;
        m_stateDelay.Reset();

        Monster m = m_monstersToUnSummon[ 0 ];
        m_monstersToUnSummon.RemoveAt( 0 );
        if ( m != null  &&  m.gameObject != null )
            OwnedMonsterManager.UnSummon( m );
    }
    #endregion
    

    #region level complete banner, then slide star tally on
    /// <summary>
    /// Shows the banner once the pause ends. It also records the level as just won, and as
    /// completed for the first time if it never was before, for later use by the game.
    /// </summary>
    private void Update_Complete_LevelWinBanner()
    {
        if ( m_stateDelay.Going ) return;

        Singleton<InLevel_UIEventHandler>.Instance.Headline_LevelCompleteBanner.SetActive( true );
        Data.PlayLevelCompleteSound();
        Globals.CreateUIParticles( "ParticleRoot_LevelCompleteHeadline", Singleton<InLevel_UIEventHandler>.Instance.Headline_LevelCompleteBanner );
        if ( ! Data.EverCompleted )
            Game.Instance.m_levelIDJustCompletedForFirstTime = Data.LevelID;

        Game.Instance.m_levelJustWon = Data.LevelID;

        m_stateDelay.Set( Level.k_win_displayLevelBannerFor );

        m_completedState = LevelCompleteStateID.PauseBeforeLevelStatsScreen;
    }
    /// <summary>
    /// Hides all six star images so StarSlam can reveal one of each pair per star. The star
    /// container is shown only when the level has active star goals.
    /// </summary>
    private void Update_Complete_PauseAfterLevelCompleteText()
    {
        if ( m_stateDelay.Going ) return;

        m_completedState = LevelCompleteStateID.StarTally;
        m_starTallyState = StarTallyStateID.Star1;
        m_stateDelay = new Timer( Level.k_win_delayBeforeEachStar );

        Singleton<InLevel_UIEventHandler>.Instance.Win_Star1_Empty.SetActive(false);
        Singleton<InLevel_UIEventHandler>.Instance.Win_Star2_Empty.SetActive(false);
        Singleton<InLevel_UIEventHandler>.Instance.Win_Star3_Empty.SetActive(false);
        Singleton<InLevel_UIEventHandler>.Instance.Win_Star1_Full.SetActive(false );
        Singleton<InLevel_UIEventHandler>.Instance.Win_Star2_Full.SetActive(false );
        Singleton<InLevel_UIEventHandler>.Instance.Win_Star3_Full.SetActive(false );
        Singleton<InLevel_UIEventHandler>.Instance.Win_Star_Container.SetActive( Data.ActiveStarGoals.Count > 0 );

        Singleton<InLevel_UIEventHandler>.Instance.ToWinGoalStar.SetActive( false );
        Singleton<InLevel_UIEventHandler>.Instance.ToWinPanel.Hide();
    }
    #endregion

    #region star tally
    /// <summary>
    /// Reveals one star per delay gap. Stars beyond MaxStars are skipped but still take a step.
    /// Example: MaxStars 2 with one goal complete shows star 1 full, then star 2 empty, then moves
    /// on to the score tally. The tally then starts at PlayerScoreTickUp.
    /// </summary>
    private void Update_Complete_StarTally()
    {
        if ( m_stateDelay.Going ) return;

        bool earnedTheStar;

        if ( m_starTallyState == StarTallyStateID.Star1 )
        { 
            if (Data.MaxStars > 0)
            {
                earnedTheStar = Data.GetNumStarGoalsComplete() > 0;
                StarSlam(Singleton<InLevel_UIEventHandler>.Instance.Win_Star1_Empty,
                         Singleton<InLevel_UIEventHandler>.Instance.Win_Star1_Full, earnedTheStar,
                         Singleton<AudioManager>.Instance.SFX_StarAppearsOnWinScreen_Star1, 1);
            }
            m_starTallyState = StarTallyStateID.Star2;
            m_stateDelay.Reset();
            return;
        }
        else if ( m_starTallyState == StarTallyStateID.Star2 )
        {
            if (Data.MaxStars > 1)
            {
                earnedTheStar = Data.GetNumStarGoalsComplete() > 1;
                StarSlam(Singleton<InLevel_UIEventHandler>.Instance.Win_Star2_Empty, 
                         Singleton<InLevel_UIEventHandler>.Instance.Win_Star2_Full, earnedTheStar, 
                         Singleton<AudioManager>.Instance.SFX_StarAppearsOnWinScreen_Star2, 2);
            }
            m_starTallyState = StarTallyStateID.Star3;
            m_stateDelay.Reset();
            return;
        }
        else if (m_starTallyState == StarTallyStateID.Star3 
              && Data.MaxStars > 2)
        {
            earnedTheStar = Data.GetNumStarGoalsComplete() > 2;
            StarSlam(Singleton<InLevel_UIEventHandler>.Instance.Win_Star3_Empty,
                     Singleton<InLevel_UIEventHandler>.Instance.Win_Star3_Full, earnedTheStar,
                     Singleton<AudioManager>.Instance.SFX_StarAppearsOnWinScreen_Star3, 3);
        }

        m_completedState = LevelCompleteStateID.PointsTally;
        m_pointsTallyState = PointsTallyStateID.PlayerScoreTickUp;
        m_stateDelay = new Timer( Level.k_win_pointsPreSpeedBonusDelay );
        m_uiTickUpTime.Reset();
        Win_ShowScoreUIChunk();
    }
    /// <summary>
    /// An earned star shows the full image with camera shake, particles and two sounds. An extra
    /// sound plays when this star is the last one the level allows. An unearned star shows the
    /// empty image with its own sound.
    /// </summary>
    private void StarSlam(GameObject emptyStar, GameObject fullStar, bool earnedTheStar, AudioClip soundIfFullStar, int starNum)
    {
        if ( earnedTheStar )
        {
            fullStar.SetActive( true );
            Tween.ShakeCamera( 2.0f );

            Globals.CreateParticlesOverUI( "ParticleRoot_StarSlam", fullStar.GetComponent<UIWidget>(), fullStar );
            Singleton<AudioManager>.Instance.Play( soundIfFullStar, 1.0f );
            Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_StarAppearsOnWinScreen_SupplementImpact, 1.0f );

            if ( starNum == Data.MaxStars )
                Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_GotAllStarsOnWinScreen, 1.0f );
        }
        else
        {
            emptyStar.SetActive( true );
            Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_EmptyStarAppearsOnWinScreen, 1.0f );
        }
    }
    #endregion

    #region time tally
    /// <summary>
    /// Bypasses SetState, so none of the completion side effects run. The next Complete update
    /// locks in stats and leaves for the world map.
    /// </summary>
    private void JustLoaded_ButRewardsComplete_ExitToWorld()
    {
        m_state          = LevelStateID.Complete;
        m_completedState = LevelCompleteStateID.ReturnToWorldMap;
    }
    private void Update_Complete_Time()
    {
             if ( m_timeTallyState == TimeTallySateID.PlayerTimeTickUp )          Update_Complete_Time_TimeTally();
        else if ( m_timeTallyState == TimeTallySateID.TimeQualityStamp )          Update_Complete_Time_QualityStamp();
        else if ( m_timeTallyState == TimeTallySateID.NewTimeRecord )             Update_Complete_Time_RecordStamp();
        else if ( m_timeTallyState == TimeTallySateID.DelayBeforeTransToPoints )  Update_Complete_Time_DelayBeforeTransToPoints();
        else if ( m_timeTallyState == TimeTallySateID.NONE )                      GuiManager.ErrorMessage( "In Level::Update_Complete_Time() when m_timeTallyState is NONE. This should not happen." );
        else                                                                      GuiManager.ErrorMessage( "In Level::Update_Complete_Time() -- unhandled state: " + m_timeTallyState );
    }
    /// <summary>
    /// Called when the bring-home menu closes. The next Complete update then saves and leaves.
    /// </summary>
    public void BringHomeMenuDone()
    {
        m_completedState = LevelCompleteStateID.ReturnToWorldMap;
    }

    #region player time tick up
    /// <summary>
    /// While the tick-up timer runs, the displayed time counts up. Afterwards it shows the speed
    /// stamp if one was earned, and otherwise goes directly to the record check.
    /// </summary>
    private void Update_Complete_Time_TimeTally()
    {
        if ( m_stateDelay.Going ) return;

        if ( m_uiTickUpTime.Going )
        {
            m_uiTickUpTime.Update( Time.deltaTime );
            m_winPlayerTime.ResetToPercent( m_uiTickUpTime.PercentElapsed );
            Singleton<InLevel_UIEventHandler>.Instance.Win_Label_YourTime.text = m_winPlayerTime.GetDisplayString();
            Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_WinScreenTickUps, 1.0f );
        }
        else if ( m_speedStamp != WinStampTierID.None )
        {
            m_timeTallyState = TimeTallySateID.TimeQualityStamp;
            m_stateDelay = new Timer( Level.k_win_qualityStampDelay );
        }
        else 
            Update_Complete_Time_CheckForRecordState();
    }
    private void Update_Complete_Time_QualityStamp()
    {
        if ( m_stateDelay.Going ) return;

        AttachQualityStampTo( m_speedStamp, Singleton<InLevel_UIEventHandler>.Instance.Win_PlayerTimeQualityStampLocator );
        Update_Complete_Time_CheckForRecordState();
    }
    /// <summary>
    /// Only Good, Great and Epic have stamp prefabs. For None, nothing is attached and no sound
    /// plays.
    /// </summary>
    private void AttachQualityStampTo( WinStampTierID stampQuality, UIWidget attachTo )
    {
        GameObject prefab = null;
        if      ( stampQuality == WinStampTierID.Good )  prefab = NGUITools.AddChild( attachTo.gameObject, PrefabDB.GetPrefab( "NGUI Container - Quality Stamp - Good" ) );
        else if ( stampQuality == WinStampTierID.Great ) prefab = NGUITools.AddChild( attachTo.gameObject, PrefabDB.GetPrefab( "NGUI Container - Quality Stamp - Great" ) );
        else if ( stampQuality == WinStampTierID.Epic )  prefab = NGUITools.AddChild( attachTo.gameObject, PrefabDB.GetPrefab( "NGUI Container - Quality Stamp - Epic" ) );

        if ( prefab == null ) return;
        Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_Bundle_WinQualityStamps, BundlePlayTypeID.Sequential );
    }
    /// <summary>
    /// A new time record needs a time strictly under the stored BestTime. An unset BestTime of 0
    /// never triggers it.
    /// </summary>
    private void Update_Complete_Time_CheckForRecordState()
    {
        if ( m_playerTime.Time < Data.BestTime )
        {
            m_timeTallyState = TimeTallySateID.NewTimeRecord;
            m_stateDelay = new Timer( Level.k_win_newRecordStampDelay );
        }
        else
            Update_Complete_Time_TransitionToScores();
    }
    private void Update_Complete_Time_RecordStamp()
    {
        if ( m_stateDelay.Going ) return;

        Singleton<InLevel_UIEventHandler>.Instance.Win_NewTimeRecordStamp.alpha = 1.0f;
        Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_WinNewFastTime, 1.0f );

        Update_Complete_Time_TransitionToScores();
    }
    private void Update_Complete_Time_TransitionToScores()
    {
        m_timeTallyState  = TimeTallySateID.DelayBeforeTransToPoints;
        m_stateDelay      = new Timer( Level.k_win_preTimeTallyDelay );
    }
    /// <summary>
    /// Goes to the speed bonus tick-up only when a bonus was found. Otherwise the multiplier label
    /// shows "-" and the score tick-up starts directly.
    /// </summary>
    private void Update_Complete_Time_DelayBeforeTransToPoints()
    {
        if ( m_stateDelay.Going )
            return;

        m_completedState  = LevelCompleteStateID.PointsTally;
        m_timeTallyState = TimeTallySateID.NONE;

        if ( m_hasSpeedBonus )
            m_pointsTallyState = PointsTallyStateID.SpeedBonusTickUp;
        else
        {
            Singleton<InLevel_UIEventHandler>.Instance.Win_Label_SpeedBonusMultiplier.text = "-";
            m_pointsTallyState = PointsTallyStateID.PlayerScoreTickUp;
        }

        m_stateDelay = new Timer( Level.k_win_pointsPreSpeedBonusDelay );
        m_uiTickUpTime.Reset();

        Win_ShowScoreUIChunk();
    }
    #endregion
    #endregion

    #region points tally
    /// <summary>
    /// Resets every score label to its starting text and hides the high-score stamp before the
    /// score panel slides in.
    /// </summary>
    private void Win_ShowScoreUIChunk()
    {
        Singleton<InLevel_UIEventHandler>.Instance.Win_Label_HighScore.text            = Data.HighScore.ToString();
        Singleton<InLevel_UIEventHandler>.Instance.Win_Label_SpeedBonusMultiplier.text = "-";
        Singleton<InLevel_UIEventHandler>.Instance.Win_Label_YourScore.text            = "0";
        Singleton<InLevel_UIEventHandler>.Instance.Win_NewHighScoreStamp.alpha         = 0.0f;

        Singleton<InLevel_UIEventHandler>.Instance.Win_AllScoreContainer.GetComponent<Component_NGUI_UITransition>().Show();
    }
    #region speed stamping, and time/score conversion
    /// <summary>
    /// Example: with an epic target of 60, a good target of 180 and a time of 90, the fraction is
    /// (90 − 60) / 120 = 0.25. Inverting it gives 0.75, and the multiplier is the range value at
    /// 75%. At or above the good target there is no bonus. A time slower than Good leaves
    /// m_speedStamp unchanged.
    /// </summary>
    private void CalculateSpeedMultiplierBonusAndStamp()
    {
        m_hasSpeedBonus = true;
             if ( m_playerTime.Time >= Data.TimeTarget_Good )  { m_speedBonusMultiplier = 1.0f; m_hasSpeedBonus = false; }
        else if ( m_playerTime.Time <= Data.TimeTarget_Epic )  m_speedBonusMultiplier = Level.s_speedBonusPointsMutliplierRange.Max;
        else
        {
            float result = ( m_playerTime.Time - Data.TimeTarget_Epic ) / ( Data.TimeTarget_Good - Data.TimeTarget_Epic ); // 0 at target_Epic, and 1.0 at target_Good
            result = 1.0f - result;
            m_speedBonusMultiplier = Level.s_speedBonusPointsMutliplierRange.GetValueAtPercentOfRange( result );
        }

             if ( m_playerTime.Time <= Data.TimeTarget_Epic )  m_speedStamp = WinStampTierID.Epic;
        else if ( m_playerTime.Time <= Data.TimeTarget_Great ) m_speedStamp = WinStampTierID.Great;
        else if ( m_playerTime.Time <= Data.TimeTarget_Good )  m_speedStamp = WinStampTierID.Good;
    }
    #endregion

    #region due state machine
    private void Update_Complete_Points()
    {
             if ( m_pointsTallyState == PointsTallyStateID.SpeedBonusTickUp )      Update_Complete_Points_SpeedBonusTickUp();
        else if ( m_pointsTallyState == PointsTallyStateID.SpeedBonusQualityStamp ) Update_Complete_Points_SpeedBonusQualityStamp();
        else if ( m_pointsTallyState == PointsTallyStateID.PlayerScoreTickUp )      Update_Complete_Points_PlayerScoreTickUp();
        else if ( m_pointsTallyState == PointsTallyStateID.PlayerScoreQualityStamp )Update_Complete_Points_PlayerScoreQualityStamp();
        else if ( m_pointsTallyState == PointsTallyStateID.NewHighScoreRecord )     Update_Complete_Points_NewHighScoreRecord();
        else if ( m_pointsTallyState == PointsTallyStateID.WaitForContinueTap )     Update_Complete_Points_WaitForContinueTap();
        else if ( m_pointsTallyState == PointsTallyStateID.NONE )                   GuiManager.ErrorMessage( "In Level::Update_Complete_Points() when m_pointsTallyState is NONE. This should not happen.");
        else                                                                        GuiManager.ErrorMessage( "In Level::Update_Complete_Points() -- unhandled state: " + m_pointsTallyState );
    }
    #region speed bonus points tick up
    /// <summary>
    /// Shows the multiplier as a percentage, plus one "!" for each 50% above 50. Example: 1.5 ×
    /// full progress = 150, giving "150%!!". A value of 120 gives "120%!". At or below 100, no "!"
    /// is added.
    /// </summary>
    private void Update_Complete_Points_SpeedBonusTickUp()
    {
        if ( m_stateDelay.Going ) return;

        if ( m_uiTickUpTime.Going )
        {
            m_uiTickUpTime.Update( Time.deltaTime, true );
 
            float displayValue  = m_speedBonusMultiplier * m_uiTickUpTime.PercentElapsed; displayValue *= 100f;
            string displayString = ((int)displayValue).ToString();
            displayString += "%";
            if ( displayValue > 100 ) displayString += Globals.GetRepeatedCharacterString( '!', (int) (displayValue/50.0f-1.0f) );
            Singleton<InLevel_UIEventHandler>.Instance.Win_Label_SpeedBonusMultiplier.text = displayString;
            Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_WinScreenTickUps, 1.0f );
        }

        else
        {
            m_stateDelay = new Timer( Level.k_win_qualityStampDelay );
            m_pointsTallyState = PointsTallyStateID.SpeedBonusQualityStamp;
        }
    }
    private void Update_Complete_Points_SpeedBonusQualityStamp()
    {
        if ( m_stateDelay.Going ) return;

        AttachQualityStampTo( m_speedStamp, Singleton<InLevel_UIEventHandler>.Instance.Win_SpeedBonusQualityStampLocator );
        UpdateScoreBasedOnSpeedBonusMutliplier();

        m_stateDelay = new Timer( Level.k_win_qualityStampDelay );
        m_pointsTallyState = PointsTallyStateID.PlayerScoreTickUp;
        m_uiTickUpTime.Reset();        
    }
    /// <summary>
    /// Adds only the difference, truncated to int. Example: 1000 points × 1.25 gives 1250, so 250
    /// bonus points are added through UpdatePointsCount, which also updates goals.
    /// </summary>
    private void UpdateScoreBasedOnSpeedBonusMutliplier()
    {
        int finalPoints       = (int)( (float) Points * m_speedBonusMultiplier );
        int bonusPoints       = finalPoints - Points;
        UpdatePointsCount( bonusPoints );
    }
    #endregion

    #region player score tick up
    /// <summary>
    /// The displayed score counts up from 0 to Points in proportion to the tick-up progress. The
    /// tick sound is throttled by soundSkipper.
    /// </summary>
    private void Update_Complete_Points_PlayerScoreTickUp()
    {
        if ( m_stateDelay.Going ) return;

        if ( m_uiTickUpTime.Going )
        {
            m_uiTickUpTime.Update( Time.deltaTime , true);
            int displayPoints = (int) ( Points * m_uiTickUpTime.PercentElapsed );
            Singleton<InLevel_UIEventHandler>.Instance.Win_Label_YourScore.text           = displayPoints.ToString();
            soundSkipper++;
            if ( soundSkipper > k_soundSkipFrameCount )
            {
                soundSkipper -= k_soundSkipFrameCount;
                Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_WinScreenTickUps, 1.0f );
            }
        }
        else
        {
            Update_Complete_Points_LockInScoreStamp();
            if ( m_scoreStamp != WinStampTierID.None )
            {
                m_stateDelay = new Timer( Level.k_win_qualityStampDelay );
                m_pointsTallyState = PointsTallyStateID.PlayerScoreQualityStamp;
            }
            else
                Update_Complete_Score_CheckForHighScoreState();

        }
    }
    /// <summary>
    /// Picks the highest score target reached. It also reports the level end as SUCCESS, so that
    /// report happens when the score tick-up finishes.
    /// </summary>
    private void Update_Complete_Points_LockInScoreStamp()
    {
             if ( Points >= Data.ScoreTarget_Epic )  m_scoreStamp = WinStampTierID.Epic;
        else if ( Points >= Data.ScoreTarget_Great ) m_scoreStamp = WinStampTierID.Great;
        else if ( Points >= Data.ScoreTarget_Good )  m_scoreStamp = WinStampTierID.Good;


        LevelUtils.EndLevel( this, EnumLevelEndStatus.SUCCESS );
    }
    /// <summary>
    /// Compares against the stored HighScore, which LevelComplete_LockInLevelStats updates only
    /// later at ReturnToWorldMap. The stamp therefore reflects a beaten earlier record.
    /// </summary>
    private void Update_Complete_Score_CheckForHighScoreState()
    {
        if ( Points > Data.HighScore )
        {
            m_stateDelay = new Timer( Level.k_win_newRecordStampDelay );
            m_pointsTallyState = PointsTallyStateID.NewHighScoreRecord;
        }
        else
            m_pointsTallyState = PointsTallyStateID.WaitForContinueTap;
    }
    #endregion

    #region high score 
    /// <summary>
    /// The points tracking call sits in this step, so it runs only for runs that earned a score
    /// stamp.
    /// </summary>
    private void Update_Complete_Points_PlayerScoreQualityStamp()
    {
        if ( m_stateDelay.Going ) return;

        AttachQualityStampTo( m_scoreStamp, Singleton<InLevel_UIEventHandler>.Instance.Win_PlayerScoreQualityStampLocator );

        Track.LevelWin_Points(Data, Points);
        Update_Complete_Score_CheckForHighScoreState();
    }
    private void Update_Complete_Points_NewHighScoreRecord()
    {
        if ( m_stateDelay.Going ) return;

        Singleton<InLevel_UIEventHandler>.Instance.Win_NewHighScoreStamp.alpha = 1.0f;
        Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_WinNewHighScore, 1.0f );

        m_pointsTallyState = PointsTallyStateID.WaitForContinueTap;
    }
    /// <summary>
    /// Waits for the main input action. It then hides the tally panels and hands control to the
    /// bring-home menu.
    /// </summary>
    private void Update_Complete_Points_WaitForContinueTap()
    {
        if ( InputManager.MainActionDown )
        {
            m_pointsTallyState = PointsTallyStateID.NONE;
            Singleton<InLevel_UIEventHandler>.Instance.Win_AllTimeContainer.GetComponent<Component_NGUI_UITransition>().Hide();
            Singleton<InLevel_UIEventHandler>.Instance.Win_AllScoreContainer.GetComponent<Component_NGUI_UITransition>().Hide();

            Singleton<InLevel_UIEventHandler>.Instance.Win_Star_Container.SetActive( false );
            m_completedState = LevelCompleteStateID.BringHomeMenu;
            InLevel_UIEventHandler.SetUpBringHomeMenuState();
        }
    }
    #endregion
    #endregion

    #region bring home items
    /// <summary>
    /// Only home areas receive items. The saved bring-home data is deleted before the drop, so the
    /// same items are not dropped again on the next load.
    /// </summary>
    private void BringHomeItems_CheckForAndDrop()
    {
        if ( ! Data.IsAHomeArea )
            return;
        Component_NGUI_LevelLootWorldButton.ClearLevelLootCount();

        SaveData_BringHome homeData = GGSaveLoad.LoadBringHomeData();
        if ( homeData == null )
            return;
        GGSaveLoad.DeleteBringHomeData();
        BringHomeItems_Drop( homeData.m_drawnObjectsData );
    }
    /// <summary>
    /// Wraps all the saved items in one loot orb that cannot die on creation. It drops the orb at
    /// the meta cell closest to the screen center, or at any free meta cell when none is found.
    /// </summary>
    private void BringHomeItems_Drop( List< SaveData_DrawnObject > loadedObjs )
    {
        DrawnObject orb           = LootOrb.Create( loadedObjs );
        orb.ScaleRestingScale( Level.k_win_displayLevelBannerFor );
        orb.RestoreLocalScale();
        orb.MakeImmuneToDeathOnCreation = true;
        orb.SetLabel( ScriptLocalization.Script.Level_OrbRewardsLable );
        GameObject loot_particleRoot = Globals.CreateFromPrefab( "ParticleRoot_LevelLootOrb" );
        loot_particleRoot.transform.parent = orb.transform;
        loot_particleRoot.transform.localPosition = new Vector3( 0, 0.3f, 0.2f );
        MetaCell cellForOrb = Singleton< Board >.Instance.GetClosestMetaCellToScreenCenter();
        if ( cellForOrb != null )
            Globals.SwoopDropToMetaCell( orb, cellForOrb, orb.Position2D );
        else
            Globals.SwoopDropToFreeMetaCell( orb );
    }
    #endregion
    #endregion

    #region defeat
    /// <summary>
    /// The shared delay is ticked once here, so each defeat step only checks Going.
    /// </summary>
    private void Update_Defeat()
    {
        m_stateDelay.Update( Time.deltaTime );
             if ( m_defeatedState == LevelDefeatedStateID.NONE )                GuiManager.ErrorMessage( "Should not be in Level::Update_Defeat() when m_defeatedState is set to NONE." );
        else if ( m_defeatedState == LevelDefeatedStateID.SummonOnslaught )     Update_Defeat_SummonOnslaught();
        else if ( m_defeatedState == LevelDefeatedStateID.ShowDefeatHeadline )  Update_Defeat_ShowDefeatHeadline();
        else if ( m_defeatedState == LevelDefeatedStateID.CameraFade )          Update_Defeat_CameraFade();
        else if ( m_defeatedState == LevelDefeatedStateID.ReturnToWorldMap )    Update_Defeat_ReturnToWorldMap();
        else                                                                    GuiManager.ErrorMessage( "Unhandled Level Defeat State: " + m_defeatedState );
    }
    /// <summary>
    /// Runs in one frame. Example: 30 outer-ring cells and 4 enemies give 26 / 2 = 13, which is
    /// capped to 12 forced enemies. With 5 cells and 4 enemies the result is 0, which is raised to
    /// 2. Levels without an enemy scenario only fade the music.
    /// </summary>
    private void Update_Defeat_SummonOnslaught()
    {
        m_stateDelay.Set( Level.k_defeat_pauseBeforeDefeatBanner );
        m_defeatedState = LevelDefeatedStateID.ShowDefeatHeadline;
        MusicManager.AudioPlayer.FadeOut( 1.0f, 0.0f, false );

        if ( ! Data.HasEnemyScenario )
            return;
        int howManyToShow = Singleton<Board>.Instance.OutterRingCells.Count - Enemy.Enemies.Count;
        howManyToShow /= 2;
        if ( howManyToShow > 12 )
            howManyToShow = 12;
        else if ( howManyToShow <= 1 )
            howManyToShow = 2;
        
        for ( int i = 0; i < howManyToShow; ++i )
            Singleton<EnemyDirector>.Instance.ForceAnEnemy();

        Tween.ShakeCamera_Defeated();
        Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_Defeated_CameraRumble, 1.0f );
    }
    /// <summary>
    /// Shows the defeat banner after the pause and unsummons owned monsters at the same moment.
    /// </summary>
    private void Update_Defeat_ShowDefeatHeadline()
    {
        if ( m_stateDelay.Going ) return;

        Singleton<InLevel_UIEventHandler>.Instance.Headline_Defeat.SetActive( true );
        UIWidget widget = Singleton<InLevel_UIEventHandler>.Instance.Headline_Defeat.GetComponent< UIWidget >();
        widget.GetComponent<Component_NGUI_UITransition>().Show();
        Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_Defeated_BannerAppears, 1.0f );

        m_stateDelay.Set( Level.k_defeat_pauseBeforeCameraFade );
        m_defeatedState = LevelDefeatedStateID.CameraFade;

        Update_Instant_UnSummonAll();
    }
    /// <summary>
    /// Unsummons every valid monster with a home level ID. Returns whether at least one was
    /// unsummoned, which the reset uses to decide whether to pause.
    /// </summary>
    private bool Update_Instant_UnSummonAll()
    {
        bool hasAtLeastOneMon = false;
        foreach ( Monster m in Monster.Monsters )
            if ( m != null  &&  m.Verify()  &&  m.m_homeLevelID != String.Empty )
            {
                OwnedMonsterManager.UnSummon( m );
                hasAtLeastOneMon = true;
            }

        return hasAtLeastOneMon;
    }
    /// <summary>
    /// Starts the camera fade and waits the same duration before exiting, so the exit happens once
    /// the screen is dark.
    /// </summary>
    private void Update_Defeat_CameraFade()
    {
        if ( m_stateDelay.Going ) return;

        Tween.FadeCameraOut( Level.k_defeat_cameraFade );

        m_stateDelay.Set( Level.k_defeat_cameraFade );
        m_defeatedState = LevelDefeatedStateID.ReturnToWorldMap;
    }
    /// <summary>
    /// Counts the loss, reports LOSE, saves the stats and requests the world map.
    /// </summary>
    private void Update_Defeat_ReturnToWorldMap()
    {
        if ( m_stateDelay.Going ) return;

        Data.TimesLost++;
        LevelUtils.EndLevel( this, EnumLevelEndStatus.LOSE );
        Data.TimesExitedWithoutEnd = 0;
        GGSaveLoad.SaveLevelStats( Data.GetSaveDataObject(), ID );
        Game.Instance.DeleteCurrentLevel = true;
        AndroidBackPathItem.LevelJustWonOrLost( Data.LevelID );
        Game.Instance.Request_LoadWorldMap();
    }
    #endregion
    #endregion

    #region save files
    public static bool LevelSaveFileExists(string levelID)
    {
        return GGSaveLoad.HasLevelData(levelID);
    }
	/// <summary>
	/// Save names are the level ID plus ".txt", for example "Level_10.txt".
	/// </summary>
	public static string GetSaveFileName( string levelID )
	{
		return levelID + ".txt";
    }
	public static string GetBackupSaveFileName( string levelID )
	{
        return levelID + "_BACKUP.txt";
    }
    public static void DeleteSaveFileAndBackup( string levelID )
    {
        GGSaveLoad.DeleteLevelData( levelID );
    }
    public string SaveFileName
    {
        get { return GetSaveFileName( ID ); }
    }
    public bool HasSaveFile
    {
        get { return LevelSaveFileExists( ID ); }
    }
    public string TempSaveFileName
    {
        get { return ID + "_TEMP.txt"; }
    }
    public string BackupSaveFileName
    {
        get { return ID + "_BACKUP.txt"; }
    }
    public string BackupID
    {
        get { return ID + "_BACKUP"; }
    }

    /// <summary>
    /// A missing save returns -1, which does not match a real map version, so the check returns
    /// false.
    /// </summary>
    public static bool IsSaveFileMapVersionCurrent(string levelID)
    {
        int mapVer = GetSaveFileMapVersion_IfSaveExists(levelID);
        if (mapVer != LevelDataManager.LevelData[levelID].MapVersion )
            return false;
        return true;
    }
    public static int GetMostCurrentMapVersionNumber( string levelID )
    {
        return LevelDataManager.LevelData[ levelID ].MapVersion;
    }
    /// <summary>
    /// Fills and returns the shared HomeStats object from live board, monster and score data.
    /// Outside home areas it reports an error and returns null.
    /// </summary>
    public SaveData_HomeStats GetHomeStatsSaveDataObject()
    {
        if ( ! Data.IsAHomeArea )
        {
            GuiManager.ErrorMessage( "Trying to save Home Stats, but this isn't a home level." );
            return null;
        }

        if ( Data.HomeStats == null )
            Data.HomeStats = new SaveData_HomeStats();

        Data.HomeStats.m_dragonPower = Monster.TotalDragonPower;
        Singleton<Board>.Instance.SetLandHealthStats( out Data.HomeStats.m_unhealedLand, out Data.HomeStats.m_healedLand, out Data.HomeStats.m_fogTilesLeft );
        Data.HomeStats.m_runningScore = Points;
        Monster.SetBestDragons( out Data.HomeStats.m_bestDragon1, out Data.HomeStats.m_bestDragon2, out Data.HomeStats.m_bestDragon3 );

        Data.HomeStats.m_starsEarned = Data.GoalsCompleteInAllChains;

        return Data.HomeStats;
    }
    /// <summary>
    /// Levels that do not save only trigger an error report; the object is still built. It captures
    /// points, board, objects, camera, goals, play time, the optional enemy director, completion
    /// flags and challenge timer data.
    /// </summary>
    public SaveData_Level GetSaveDataObject()
    {
        if ( ! Data.Saves )
            GuiManager.ErrorMessage("Requesting Save Data Object for level that does not save: " + Data.LevelID);
        SaveData_Level s = new SaveData_Level();

        s.m_mapVersion      = Data.MapVersion;
        s.m_currentPoints   = Points;
        s.m_boardData       = Singleton<Board>.Instance.GetSaveDataObject();
        s.m_drawnObjectsData = DrawnObject.GetSaveDataForAllDrawnObjects();
        s.m_cameraData      = CameraManager.Instance.GetSaveDataObject();
        
        s.m_goals = new List< SaveData_Goal >();
        foreach (Goal g in Data.AllStarGoals)
            s.m_goals.Add( g.GetSaveDataObject() );

        s.m_playTimeData = m_playerTime.GetSaveDataObject();

        s.m_enemyDirector_exists = Data.HasEnemyScenario;
        if ( s.m_enemyDirector_exists )
            s.m_enemyDirector = Singleton<EnemyDirector>.Instance.GetSaveDataObject();

        s.m_rewardsSavedToFile = RewardsSavedToFile;
        s.m_levelComplete      = LevelComplete;

	    s.m_timeRemaining = Singleton<GGChallengeLevelController>.Instance.TimeLeftInSeconds;
	    s.m_numTimePurchases = Singleton<GGChallengeLevelController>.Instance.NumPurchasesMade;

       return s;
    }
    private void LoadSaveFileIntoMemoryIfExists()
    {
        SaveData_Level.CurrentLoadedData = LoadSaveFileWithID( ID );
    }
    public static SaveData_Level LoadSaveFileWithID( string id )
    {
        return GGSaveLoad.LoadLevelData( id );
    }
    public static int GetSaveFileMapVersion_IfSaveExists( string levelID )
    {
        SaveData_LevelVersion ld = GGSaveLoad.LoadLevelVersion( levelID );
        if ( ld == null ) 
            return -1;
        else
            return ld.version;
    }
    /// <summary>
    /// Does nothing without a loaded save. Goals are restored before
    /// TryUpdateActiveGoalSetIfChainsExist, so the active set is chosen from the restored progress.
    /// </summary>
    private void InitWithSaveFileData()
    {
        if ( SaveData_Level.CurrentLoadedData == null )
            return;

	    Singleton< GGChallengeLevelController >.Instance.SetSavedData( SaveData_Level.CurrentLoadedData.m_timeRemaining, SaveData_Level.CurrentLoadedData.m_numTimePurchases );
        Points                   = SaveData_Level.CurrentLoadedData.m_currentPoints;

        if ( SaveData_Level.CurrentLoadedData.m_cameraData != null )
            CameraManager.Instance.InitFromSaveData( SaveData_Level.CurrentLoadedData.m_cameraData );

        foreach ( SaveData_Goal g in SaveData_Level.CurrentLoadedData.m_goals )
            TryInitLevelGoal( g );

        Data.TryUpdateActiveGoalSetIfChainsExist();

        m_playerTime              = new Timer( SaveData_Level.CurrentLoadedData.m_playTimeData );

        if ( SaveData_Level.CurrentLoadedData.m_enemyDirector_exists )
            Singleton<EnemyDirector>.Instance.InitFromSaveData( SaveData_Level.CurrentLoadedData.m_enemyDirector );

        RewardsSavedToFile       = SaveData_Level.CurrentLoadedData.m_rewardsSavedToFile;
        LevelComplete            = SaveData_Level.CurrentLoadedData.m_levelComplete;
    }

    /// <summary>
    /// Saved goals whose ID is missing from the current level definition are ignored.
    /// </summary>
    private void TryInitLevelGoal( SaveData_Goal goalData )
    {
        if ( Data.AllGoalsIDMap != null  &&  Data.AllGoalsIDMap.ContainsKey( goalData.m_localID ) )
            Data.AllGoalsIDMap[ goalData.m_localID ].InitFromSaveData( goalData );
    }
    #endregion    
}
