using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using ArabicSupport;
using I2.Loc;

public class Game : MonoBehaviour
{
    public static bool PausedByPlayer = false;

    public delegate void Delegate_VoidNoParams();

    // Spawn Chances
    public const float k_chanceForBonusPointsOnMatch = 0.05f;
    public const float k_chanceIncreasePerChainDepth = 0.25f;
    public const float k_additionalMultiplierPerChainDepthForCreationPoints = 0.8f;

    private const int k_numLevelUnlocksBeforeRatingPrompt = 16;

    //first notification permission dialog
    private const int k_numLevelUnlocksBeforeNotificationsPrompt_1 = 5;
    public bool NotificationPermissionPromptShown_1 = false;

    //second notification permission dialog
    private const int k_numLevelUnlocksBeforeNotificationsPrompt_2 = 40;
    public bool NotificationPermissionPromptShown_2 = false;

    public static Game Instance;

    public static GameStateID GameState;
    public static bool IsChangingScenes;
    public static bool IsShuttingDown = false;
    public SceneID m_currentScene;
    public SceneID m_previousScene;

    public bool m_gameDataLoaded = false;

    public bool m_gameDataStartedLoading = false;
    public float m_loadProgress = 0.0f;
    public const float k_loadProgressInc = (1.0f / 26.0f);
    private string m_nextLevelID = string.Empty;
    public bool DeleteCurrentLevel = false;

    public Level CurrentLevel = null;

    // Simulation State
    public static int NumModalsShowingOnWorldMap = 0;

    // Back button
    public static int NumAndroidBackButtonHandlersShowing;

    // Settings
    public static bool TutorialOn = true;
    public static bool ChildModeOn = false;
    public static bool TapConfirmSettingOn = false;

    //Camp modes
    public static bool CampAutonomyOn = true;
    public static bool CampMergeRequiresOverlapToInitiate = false;
    public static bool CampAllowChainReactions = true;

    public bool ShowingObjectInfoBar = true;

    public string GamePreviouslyExitedOnLevelID = string.Empty;

    public string m_mostRecentHomeID = string.Empty;

	public string m_levelIDJustCompletedForFirstTime = string.Empty;
    public string m_levelJustWon = string.Empty;
    public string m_mostRecentLevelID = string.Empty;

	// In-camp development
	public bool ScrollLock_SavedState = true;
	public bool ScrollLockActive
	{
		get
		{
			return ScrollLock_SavedState || Game.InAnEventArea_Type2_ScorePuzzle ;
		}
		set
		{
			ScrollLock_SavedState = value;
		}
	}

	private bool hasShownUpdateMessage = false;

    public static bool InLevelOrHome
    {
        get
        {
            return InAHomeArea || InAwayLevel;
        }
    }
    public static bool InAwayLevel
    {
        get
        {
            if (Instance.CurrentLevel != null)
                return Instance.CurrentLevel.Data.IsALevel;

            return false;
        }
    }
    public static bool InAHomeArea
    {
        get
        {
            if (Instance.CurrentLevel != null)
                return Instance.CurrentLevel.Data.IsAHomeArea;

            return false;
        }
    }
    public static bool InAnEventArea
    {
        get
        {
            if (Instance.CurrentLevel != null)
                return Instance.CurrentLevel.Data.IsEventLevel;

            return false;
        }
    }
    public static bool InAnEventArea_Type1_ResourceCollection
    {
        get
        {
            if (Instance.CurrentLevel != null)
                return Instance.CurrentLevel.Data.IsEventLevel_Type1_ResourceCollection;

            return false;
        }
    }
	public static bool InAnEventArea_Type2_ScorePuzzle
	{
		get
		{
			if (Instance.CurrentLevel != null)
				return Instance.CurrentLevel.Data.IsEventLevel_Type2_ScorePuzzle;
			
			return false;
		}
	}
    public static bool InAChallengeArea
    {
        get
        {
            if (Instance.CurrentLevel != null)
                return Instance.CurrentLevel.Data.IsChallenge;

            return false;
        }
    }
    public static bool InWorld
    {
        get
        {
            return GameState == GameStateID.WorldMap;
        }
    }
    public static bool ShouldSaveInLevel
    {
        get
        {
            if (InAwayLevel)
                return !Instance.CurrentLevel.RewardsSavedToFile;

            return false;
        }
    }
    public static bool IsModalShowingInLevel
    {
        get
        {
            if (Instance.CurrentLevel != null)
                return Instance.CurrentLevel.ActivePausers.Count > 0;

            return false;
        }
    }

    public Camera UIVFX_Camera;

    // The camp (home) level ids contain this.
    public const string INHOUSE_LEVEL_UMBRELLA = Globals.k_homeLevelID;
    private static int s_sessionIndex = -1;

    /// <summary>
    /// Seconds since the game started this run.
    /// </summary>
    public float GetSessionTime()
    {
        return Time.realtimeSinceStartup;
    }

    /// <summary>
    /// The number of this run of the game, counted in PlayerPrefs the first time it is asked for.
    /// </summary>
    public int GetCurrentSessionIndex()
    {
        if (s_sessionIndex < 0)
        {
            s_sessionIndex = PlayerPrefs.GetInt("SessionIndex", 0) + 1;
            PlayerPrefs.SetInt("SessionIndex", s_sessionIndex);
        }
        return s_sessionIndex;
    }

    public BrataRen.MergeDragons.GGCloudSaveManager CloudSaveManager = null;
    public BrataRen.MergeDragons.GGNotifications Notifications = null;
    public BrataRen.MergeDragons.DailyQuestManager DailyQuestManager = null;

    void Awake()
    {
        Instance = this;

        Application.targetFrameRate = 60;

        // Helpshift
        Helpshift.HelpshiftSdk.getInstance().install();

        initializeGramServices();

		BrataRen.MergeDragons.GGSaveDirectory.FixPersistedSaveDirectoryFullPaths();

		Notifications = new BrataRen.MergeDragons.GGNotifications();
        Notifications.ClearAllNotifications(); //just to be safe, also might happen in OnLaunch
        Notifications.OnLaunch();
        
        BrataRen.MergeDragons.GGSaveLoad.localManager = new BrataRen.MergeDragons.GGLocalSaveManager(BrataRen.MergeDragons.GGSaveDirectory.current);
        BrataRen.MergeDragons.GGSaveLoad.cloudManager = new BrataRen.MergeDragons.GGCloudSaveManager();

        CloudSaveManager = BrataRen.MergeDragons.GGSaveLoad.cloudManager;

        CloudSaveManager.Initialize(() =>
        {
            if (m_currentScene == SceneID.Scene_WorldMap)
                Singleton<HUD_Button_CloudSettings>.Instance.RefreshVisualState();
            UpdateCurrentGameVersion();

            if (CloudSaveManager.isReady)
            {
                BrataRen.MergeDragons.GGServices.GetTimerManager().UpdateRemoteTime();

                if (m_gameDataLoaded && !CloudSaveManager.isSyncing)
                    BrataRen.MergeDragons.GGSaveLoad.CloudSavePending();

                if (InWorld && Singleton<WorldMap_UIEventHandler>.Exists)
                {
                    Singleton<WorldMap_UIEventHandler>.Instance.UpdateEventButton();
                }
                else if (InAHomeArea && Singleton<InLevel_UIEventHandler>.Exists)
                {
                    Singleton<InLevel_UIEventHandler>.Instance.UpdateEventButton();
                }
            }
        });

		BrataRen.MergeDragons.GGAds.Init();
		BrataRen.MergeDragons.GGAds.OnRewardedVideoLoaded += delegate(object sender, EventArgs e) {
			if (m_currentScene == SceneID.Scene_WorldMap)
				Singleton<WorldMap_UIEventHandler>.Instance.UpdateUI ();
		};
    }

    private void UpdateCurrentGameVersion()
    {
    }

    private void OnAppCurrentVersionSuccess(BrataRen.Framework.Services.GameBackend.Common.RemoteAppSettings settings)
    {
        BrataRen.MergeDragons.GGServices.GetDB().SetString("liveAppVersion", settings.CurrentVersion);
        BrataRen.MergeDragons.GGServices.GetDB().SetBool(BrataRen.MergeDragons.DBKeys.FORCE_APP_UPDATE, settings.ForceUpdate);
    }

    private void OnAppCurrentVersionError(BrataRen.Framework.Services.GameBackend.GameBackendServiceException exception)
    {
        Debug.LogError("--------------------->>> Game.UpdateCurrentVersion.Error " + exception);
    }

    private bool LiveAppVersionIsGreaterThanCurrentVersion()
    {
        if (BrataRen.MergeDragons.GGServices.GetDB().GetBool(BrataRen.MergeDragons.DBKeys.FORCE_APP_UPDATE))
        {
            string liveAppVersion = BrataRen.MergeDragons.GGServices.GetDB().GetString("liveAppVersion", BrataRen.Framework.Core.App.GGApp.AppVersion);
            int updateRequired = BrataRen.MergeDragons.GGUtils.CompareAppVersions(liveAppVersion, BrataRen.Framework.Core.App.GGApp.AppVersion);
            return updateRequired > 0;
        }

        return false;
    }

    private void OnUpdatePressed()
    {
        BrataRen.MergeDragons.GGUtils.OpenMergeDragonsStorePage();
    }

    void initializeGramServices()
    {
        BrataRen.MergeDragons.GGServices.Init();
        BrataRen.MergeDragons.GGIAPStoreHelper.Init();

        Debug.Log("[BRATAREN] Built with define symbol: NO_GPGS");
    }

    public void ReloadFromSave()
    {
        // Reset all the Tips from the Tome back to their defaults
        TomeTip.ResetAllProgress();

        // Load and Init Data from Player Save

		SaveData_PlayerData loadedData = BrataRen.MergeDragons.GGSaveLoad.LoadPlayerData();
        if (loadedData != null)
            loadedData.InitGameWithLoadedPlayerData();
        else
            Currencies.SetNewGameData(); //Initializes starting currency

        BrataRen.MergeDragons.SaveData_OwnedMonsters loadedSavedMonsters = BrataRen.MergeDragons.GGSaveLoad.LoadMonsters();
        if (loadedSavedMonsters != null)
            OwnedMonsterManager.Init(loadedSavedMonsters);


        SaveData_Tutorial loadedSaveData_Tutorial = BrataRen.MergeDragons.GGSaveLoad.LoadTutorial();
        if (loadedSaveData_Tutorial != null)
            TomeTip.InitFromSaveData(loadedSaveData_Tutorial);


        SaveData_ObjectDefState loadedSaveData_ObjectDefState = BrataRen.MergeDragons.GGSaveLoad.LoadObjectStates();
        if (loadedSaveData_ObjectDefState != null)
            loadedSaveData_ObjectDefState.InitObjectDefStateFromSaveData();

        SaveData_InnerMetrics loadedSaveData_Metrics = BrataRen.MergeDragons.GGSaveLoad.LoadMetrics();
        InnerMetrics.Init(loadedSaveData_Metrics);

        SaveData_Settings loadedSaveData_Settings = BrataRen.MergeDragons.GGSaveLoad.LoadSettings();
        if (loadedSaveData_Settings != null)
            loadedSaveData_Settings.InitSettingsFromSaveData();

        

        // Init Data From XML
        LevelDataManager.ReloadFromSave();
        GoalManager.LoadGoals();
        Singleton<WorldMap_UIEventHandler>.Instance.UpdateUI();

        // Return to the world map
        Request_LoadWorldMap(saveState: false); // Don't overwrite anything with our initial save state
    }

    void Start()
    {
		UniRate.Instance.OnUniRateFaild += Event_UniRateFailDetected;
    }

    void Update()
    {

        // If we're supposed to be loading the game, but we haven't started yet, start loading game data
        // NOTE: We put it here because having trouble loading stuff in Awake()
        if (!m_gameDataStartedLoading)
        {
            m_gameDataStartedLoading = true;
            StartCoroutine(Coroutine_LoadGameData());
        }


        if (!m_gameDataLoaded) return;

        if (GameState == GameStateID.LoadingLevel)
        {
            Update_FinishLevelLoad();
        }
        else if (GameState == GameStateID.LoadingWorldMap)
        {
            Update_FinishLoadingWorldMap();
        }
        else if (GameState == GameStateID.InLevel)
        {
            CurrentLevel.Update();
        }

        Update_AndroidBackButtonPress();
    }



    void Update_AndroidBackButtonPress()
    {
        if (GameState != GameStateID.InLevel && GameState != GameStateID.WorldMap)
            return;

        if (AndroidBackButtonOrESCPressed())
        {
            AndroidBackPathItem.AndroidBackButtonPressed();
        }
    }

    /// <summary>
    /// Loads a list of data scripts, 1 every Update() so there's no hang when we start the game
    /// Data scripts are things we need to define at run-time so we can use functions/delegates and other stuff
    /// This also handles Server communication for things we need to start loading from the server early on
    /// </summary>
    IEnumerator Coroutine_LoadGameData()
    {
		GameLoader.Instance.ShowSplashAndProgressBar();

        LoadScript.IncLoadProgress(LoadScriptID.ABTest, 1);
        while (BrataRen.MergeDragons.GGServices.GetABTestService().IsABTestLoading())
            yield return null;

        int scriptCount = 1; // start at 1 to skip game loader
        bool loadedAllScripts = false;
        while (!loadedAllScripts)
        {
            loadedAllScripts = InitializeNextScript(ref scriptCount);
            yield return null;
        }

		Billing.Initialize();
        LoadScript.IncLoadProgress(LoadScriptID.Billing);
        yield return null;

        SaveData_PlayerData loadedData;
        {
            loadedData = BrataRen.MergeDragons.GGSaveLoad.LoadPlayerData();
            if (loadedData != null)
                loadedData.InitGameWithLoadedPlayerData();
            else
                Currencies.SetNewGameData(); //Initializes starting currency
            LoadScript.IncLoadProgress(LoadScriptID.LoadPlayerData);
            yield return null;
        }

        {
			BrataRen.MergeDragons.SaveData_OwnedMonsters loadedSavedMonsters = BrataRen.MergeDragons.GGSaveLoad.LoadMonsters();
            if (loadedSavedMonsters != null)
                OwnedMonsterManager.Init(loadedSavedMonsters);
            
            LoadScript.IncLoadProgress(LoadScriptID.LoadAllOwnedMonsters);
            yield return null;
        }

        {
			SaveData_Tutorial loadedSaveData_Tutorial = BrataRen.MergeDragons.GGSaveLoad.LoadTutorial();
            if (loadedSaveData_Tutorial != null)
                TomeTip.InitFromSaveData(loadedSaveData_Tutorial);
            
            LoadScript.IncLoadProgress(LoadScriptID.LoadTutorial);
            yield return null;
        }

        {
			SaveData_ObjectDefState loadedSaveData_ObjectDefState = BrataRen.MergeDragons.GGSaveLoad.LoadObjectStates();
            if (loadedSaveData_ObjectDefState != null)
                loadedSaveData_ObjectDefState.InitObjectDefStateFromSaveData();
            
            LoadScript.IncLoadProgress(LoadScriptID.LoadObjectDefState);
            yield return null;
        }

        {
			SaveData_InnerMetrics loadedSaveData_Metrics = BrataRen.MergeDragons.GGSaveLoad.LoadMetrics();
            InnerMetrics.Init(loadedSaveData_Metrics);
            
            LoadScript.IncLoadProgress(LoadScriptID.LoadInnerMetrics);
            yield return null;
        }

        {
			SaveData_Settings loadedSaveData_Settings = BrataRen.MergeDragons.GGSaveLoad.LoadSettings();
            if (loadedSaveData_Settings != null)
                loadedSaveData_Settings.InitSettingsFromSaveData();
            
            LoadScript.IncLoadProgress(LoadScriptID.LoadSettings);
            yield return null;
        }

        //Event loading
        {
            var event_save_data = loadedData;
            if (event_save_data != null && event_save_data.m_dailyQuestData != null)
                DailyQuestManager = new BrataRen.MergeDragons.DailyQuestManager(new ExcelTextDatabase("_Data_DailyQuests", "DailyQuests"), event_save_data.m_dailyQuestData);
            else
                DailyQuestManager = new BrataRen.MergeDragons.DailyQuestManager(new ExcelTextDatabase("_Data_DailyQuests", "DailyQuests"));

            LoadScript.IncLoadProgress(LoadScriptID.Events);
            Singleton<BrataRen.MergeDragons.GGEventManager>.Instance.Init();
            while (!Singleton<BrataRen.MergeDragons.GGEventManager>.Instance.IsEventLoaded())
                yield return null;

        }

        // Clean-Up
        LoadScript.CleanUpAfterLoad();
        MatchObjectDefinition.CleanUpAfterLoad();
        m_gameDataLoaded = true;

        BrataRen.MergeDragons.AdjustEvents.OnLaunch ();
    
        if (CloudSaveManager.isReady && !CloudSaveManager.isSyncing)
            BrataRen.MergeDragons.GGSaveLoad.CloudSavePending();
    }

    /// <summary>
    /// Loads different scripts each Update while the screen is loading
    /// </summary>
    /// <param name="scriptCount">Script count.</param>
    bool InitializeNextScript(ref int scriptCount)
    {
        DataLoadStateID dataLoadState = DataLoadStateID.AllDataLoaded;
        float progressIncAmount = 1.0f;
        if (scriptCount == 1)
        {
            GameLoader.Instance.TryShowDebugLoadText("Globals");
            Globals.Init();
            LoadScript.IncLoadProgress(LoadScriptID.Globals, progressIncAmount);
        }
        else if (scriptCount == 2)
        {
            GameLoader.Instance.TryShowDebugLoadText("Tome Tips");
            TomeTip.LoadTips(ref dataLoadState, ref progressIncAmount);
            LoadScript.IncLoadProgress(LoadScriptID.TomeTips, progressIncAmount);
        }
        else if (scriptCount == 3)
        {
            GameLoader.Instance.TryShowDebugLoadText("Land Tileset");
            //Prime the tileset manager, now the Land Tileset will be loaded ahead of time instead of on demand, to load things properly to show transition screen
            TilesetManager.Instance.GetTileset("Land");
            LoadScript.IncLoadProgress(LoadScriptID.PrimeTilesets, progressIncAmount);

        }
        else if (scriptCount == 4)
        {
            GameLoader.Instance.TryShowDebugLoadText("Currencies");
            Currencies.Init();
            LoadScript.IncLoadProgress(LoadScriptID.Currencies, progressIncAmount);
        }
        else if (scriptCount == 5)
        {
            GameLoader.Instance.TryShowDebugLoadText("Loot Tables");
            LootTable.LoadLootTables();
            LootListDefinition.LoadPredefinedBundles();
            LoadScript.IncLoadProgress(LoadScriptID.LootTables, progressIncAmount);
        }
        else if (scriptCount == 6)
        {
            GameLoader.Instance.TryShowDebugLoadText("Match Recipes");
            MatchRecipe.LoadRecipes();
            LoadScript.IncLoadProgress(LoadScriptID.MatchRecipes, progressIncAmount);
        }
        else if (scriptCount == 7)
        {
            GameLoader.Instance.TryShowDebugLoadText("Object Definitions");
            MatchObjectDefinition.LoadMatchObjectDefs(ref dataLoadState, ref progressIncAmount);
            LoadScript.IncLoadProgress(LoadScriptID.MatchObjectDefinitions, progressIncAmount);
        }
        else if (scriptCount == 8)
        {
            GameLoader.Instance.TryShowDebugLoadText("Projectiles");
            ProjectileDefinition.LoadProjectileDefinitions();
            LoadScript.IncLoadProgress(LoadScriptID.ProjectileDefinitions, progressIncAmount);
        }
        else if (scriptCount == 9)
        {
            GameLoader.Instance.TryShowDebugLoadText("Dragon Definitions");
            MonsterDefinition.LoadMonsterDefs();
            LoadScript.IncLoadProgress(LoadScriptID.MonsterDefinitions, progressIncAmount);
        }
        else if (scriptCount == 10)
        {
            GameLoader.Instance.TryShowDebugLoadText("Enemy Definitions");
            EnemyDefinition.LoadEnemyDefs();
            LoadScript.IncLoadProgress(LoadScriptID.EnemyDefinitions, progressIncAmount);
        }
        else if (scriptCount == 11)
        {
            GameLoader.Instance.TryShowDebugLoadText("Enemy Scenarios");
            EnemyScenarioDefinition.LoadEnemyScenarioDefs();
            LoadScript.IncLoadProgress(LoadScriptID.EnemyScenarioDefinitions, progressIncAmount);
        }
        else if (scriptCount == 12)
        {
            GameLoader.Instance.TryShowDebugLoadText("Level Data");
            LevelDataManager.LoadLevelData();
            LoadScript.IncLoadProgress(LoadScriptID.LevelData, progressIncAmount);
        }
        else if (scriptCount == 13)
        {
            GameLoader.Instance.TryShowDebugLoadText("Build Menu Data");
            BuildMenu_ItemDefinition.Init_LoadDefinitions();
            LoadScript.IncLoadProgress(LoadScriptID.BuildMenu_ItemDefinitions, progressIncAmount);
        }
        else if (scriptCount == 14)
        {
            GameLoader.Instance.TryShowDebugLoadText("Shop Menu Data");
            ShopMenu_ItemDefinition.Init_LoadDefinitions();
            LoadScript.IncLoadProgress(LoadScriptID.ShopMenu_ItemDefinitions, progressIncAmount);
        }
        else if (scriptCount == 15)
        {
            GameLoader.Instance.TryShowDebugLoadText("Goals");
            GoalManager.LoadGoals();
            LoadScript.IncLoadProgress(LoadScriptID.Goals, progressIncAmount);
        }
        else if (scriptCount == 16)
        {
            GameLoader.Instance.TryShowDebugLoadText("Shouts");
            Shouts.LoadShouts();
            LoadScript.IncLoadProgress(LoadScriptID.Shouts, progressIncAmount);
        }
        else if (scriptCount == 17)
        {
            GameLoader.Instance.TryShowDebugLoadText("Egg Nest Chest Map");
            EggNestChestMap.Load();    // Not in the Shop Menu
            LoadScript.IncLoadProgress(LoadScriptID.EggNestChestMap, progressIncAmount);
        }
        else if (scriptCount == 18)
        {
            GameLoader.Instance.TryShowDebugLoadText("Retention Chests");
            DailyChestDefinition.LoadDailyChestDefinitions();    // Not in the Shop Menu
            LoadScript.IncLoadProgress(LoadScriptID.RetentionChests, progressIncAmount);
        }
        else if (scriptCount == 19)
        {
            GameLoader.Instance.TryShowDebugLoadText("Match Recipe Cleanup");
            MatchRecipe.CleanUp(); // Needs to go after Loot Tables, Projectile Definitions, and Monster Definitions
            LoadScript.IncLoadProgress(LoadScriptID.MatchRecipeCleanup, progressIncAmount);
        }
        else if (scriptCount == 20)
        {
            GameLoader.Instance.TryShowDebugLoadText("Timed Shop Menu Data");
            TimedShopMenu_ItemDefinition.Init_LoadDefinitions();
            LoadScript.IncLoadProgress(LoadScriptID.TimedShopMenu_ItemDefinitions, progressIncAmount);
        }
        else if (scriptCount == 21)
        {
            GameLoader.Instance.TryShowDebugLoadText("Sleeping Time Data");
            SleepingTimeData.LoadData();
            LoadScript.IncLoadProgress(LoadScriptID.SleepingTimeData, progressIncAmount);
        }
        else
        {
            GameLoader.Instance.TryShowDebugLoadText("ALL SCRIPTS INITIALIZED");

            // We're done initializing all the scripts we need
            return true;
        }

        if (dataLoadState == DataLoadStateID.AllDataLoaded)
        {
            scriptCount++;
        }

        return false;
    }

    

    #region SCENE CHANGE FUNCTIONS

    public void LoadLevel(string levelID)
    {
        PreSceneChange();

        // Make sure goals don't get updated while levels are loading
		GoalManager.DisableGoalProgression();

        GameState = GameStateID.LoadingLevel;
        Globals.LogUnityMessage("Load Level from XML Started: " + levelID);

        string loadingText = !LevelDataManager.LevelData[levelID].IsAHomeArea ? ScriptLocalization.Script.Load_EnteringLevel : ScriptLocalization.Script.Load_EnteringCamp;
        LoadUnityScene(SceneID.Scene_Level, loadingText);
        m_nextLevelID = levelID;
    }

    // Defaults to saving the state of the current level, if there is one
    public void Request_LoadWorldMap()
    {
        if (Instance.CurrentLevel != null)
        {
            if (Instance.CurrentLevel.Data.IsAHomeArea) // If we're leaving a Home Area
            {
                BrataRen.MergeDragons.LevelUtils.EndLevel(Instance.CurrentLevel, BrataRen.MergeDragons.EnumLevelEndStatus.CAMP);
            }
            else if (CurrentLevel.State == LevelStateID.Playing) // If we're leaving mid-fight
            {
                BrataRen.MergeDragons.LevelUtils.EndLevel(Instance.CurrentLevel, BrataRen.MergeDragons.EnumLevelEndStatus.LEAVE);
            }
        }

        Request_LoadWorldMap(saveState: true);
    }

    // Default behavior is to save the state of the level we're leaving.  Pass in `false` to not do this.
    public void Request_LoadWorldMap(bool saveState)
    {
        PreSceneChange(saveState);

        GameState = GameStateID.LoadingWorldMap;
        LoadUnityScene(SceneID.Scene_WorldMap, ScriptLocalization.Script.Load_FlyingToWorldMap);
    }

    public void Request_LoadHome(bool fallbackToWorld = false)
    {
        if (m_mostRecentHomeID != string.Empty)
        {
            LoadLevel(m_mostRecentHomeID);
        }
        else
        {
            if (fallbackToWorld)
            {
                Debug.Log("Cannot load camp, defaulting to world map");
                Request_LoadWorldMap();
            }
            else
            {
                GuiManager.ErrorMessage("Requested to load recent Home level, but m_mostRecentHomeID is an empty string.");
            }
        }
    }

    public bool IsCampUnlocked()
    {
        return m_mostRecentHomeID != string.Empty;
    }

    void PreSceneChange()
    {
        PreSceneChange(saveState: true);
    }

    void PreSceneChange(bool saveState)
    {
        IsChangingScenes = true;
		if (saveState) SaveCurrentSceneAndPlayerData (syncRemote: true);
    }

    void SaveCurrentSceneAndPlayerData(bool syncRemote)
    {
        if (SaveLoad.SAVE_DISABLED) return;

        if (m_currentScene == SceneID.SCENE_NONE) return;

        if (m_currentScene == SceneID.Scene_Level)
        {
            TrySaveLevel_OrResetCompletedLevel();
        }
        else if (m_currentScene == SceneID.Scene_WorldMap)
        {
            BrataRen.MergeDragons.GGSaveLoad.SaveWorldMap(WorldMapManager.GetSaveDataObject());
            BrataRen.MergeDragons.GGSaveLoad.SaveEssentials();
        }
        else
        {
			BrataRen.MergeDragons.GGSaveLoad.SaveEssentials ();
        }

    }

    void ShowScreenTransition(SceneID scene, string loadingText)
    {
        if (m_currentScene == SceneID.Scene_WorldMap)
        {
            Singleton<WorldMap_UIEventHandler>.Instance.LoadTransitionScreen.SetActive(true);
            Singleton<WorldMap_UIEventHandler>.Instance.LoadTransitionLabel.text = loadingText;
        }
        else if (m_currentScene == SceneID.Scene_Level)
        {
            Singleton<InLevel_UIEventHandler>.Instance.LoadTransitionScreen.SetActive(true);
            Singleton<InLevel_UIEventHandler>.Instance.LoadTransitionLabel.text = loadingText;
        }
    }

    void LoadUnityScene(SceneID scene, string loadText)
    {
        ShowScreenTransition(scene, loadText);
        m_previousScene = m_currentScene;
        m_currentScene = SceneID.SCENE_SWITCH;

        SceneExitCleanup();

        Application.LoadLevel(scene.ToString());
   }

    public void LevelCompleted()
    {
        if (CurrentLevel.State == LevelStateID.Complete || CurrentLevel.State == LevelStateID.Defeat)
            return;

        CurrentLevel.SetState(LevelStateID.Complete);
    }

    public void Defeated()
    {
        if (CurrentLevel.State == LevelStateID.Complete || CurrentLevel.State == LevelStateID.Defeat)
            return;

        CurrentLevel.SetState(LevelStateID.Defeat);
    }
    #endregion



    #region LOAD FINISHED FUNCTIONS

    void Update_FinishLevelLoad()
    {
        if (m_currentScene == SceneID.SCENE_SWITCH)
            return;

        SceneChangeCleanup();

        Level loadedLevel = Level.Load(m_nextLevelID);
        bool levelLoadedSuccessfully = (loadedLevel != null);
        m_mostRecentLevelID = m_nextLevelID;

        Globals.LogUnityMessage("Load Level Complete.");
        GameState = GameStateID.InLevel;

        if (levelLoadedSuccessfully)
        {
            Track.LevelLoadSuccessful(m_nextLevelID);

            Singleton<InLevel_UIEventHandler>.Instance.CurrentLevelReady();
            CurrentLevel.LoadComplete_StartPlaying();

            // Re-enable goals
			GoalManager.EnableGoalProgression();

            if (CurrentLevel.Data.IsAHomeArea)
            {
                m_mostRecentHomeID = CurrentLevel.Data.LevelID;
                GoalManager.HomeLoaded_RefreshHaveObjectGoals();

                BrataRen.MergeDragons.GGAlarmClockManager.OnEnterHome();
                DailyQuestManager.OnEnterCamp();
            }

            Monster.LevelLoadComplete();

			BrataRen.MergeDragons.GGAds.PrepareRewardedVideo();

        }
        else // there was an error loading the level
        {
            // Level is messed up
            CurrentLevel = null;
            BrataRen.MergeDragons.GGAnalyticsHelper.SendLoadFailedEvent(m_nextLevelID);
            Track.ErrorLoadingLevel(m_nextLevelID);
            GuiManager.ErrorMessage("Error when loading level: " + m_nextLevelID + ". Returning to world map. If it isn't a camp level, its save will also be deleted.");

            // Go to world map, get us out of trouble
            GoalManager.EnableGoalProgression();
            Request_LoadWorldMap(saveState: false);

            // Delete its save file - looks like we messed it up
            if (LevelDataManager.LevelData[m_nextLevelID].IsAHomeArea == false)
            {
                Level.DeleteSaveFileAndBackup(m_nextLevelID);
            }
        }
    }

    void SceneChangeCleanup()
    {
        if (m_previousScene == SceneID.Scene_Level)
        {
            Component_NGUI_BuildMenu.SceneChangeCleanup();
            Component_NGUI_ShopMenu.SceneChangeCleanup();
            Component_NGUI_BringHomeMenu.SceneChangeCleanup();
            Component_NGUI_TimedShopMenu.SceneChangeCleanup();
        }
        Component_NGUI_PremiumCurrencyMenu.SceneChangeCleanup();

        DrawnObject.SceneChangeCleanup();
        Monster.Monster_SceneChangeCleanup();
        Enemy.Enemy_SceneChangeCleanup();
        Globals.GarbageCollect();
        ParticleManager.SceneChangeCleanup();
        Singleton<GuiManager>.Instance.SceneChangeCleanup();
        MasterObjectMover.Instance.SceneChangeCleanup();
        CriticalMassRemoval.SceneChangeCleanup();
        NumModalsShowingOnWorldMap = 0;
		BrataRen.MergeDragons.LevelUtils.Stats.Reset ();

        IsChangingScenes = false;
    }

    void SceneExitCleanup()
    {
        BouncingArrow.SceneExitCleanup();
    }

    void Update_FinishLoadingWorldMap()
    {
        if (m_currentScene == SceneID.SCENE_SWITCH)
            return;

        CurrentLevel = null;
        SceneChangeCleanup();

        Globals.LogUnityMessage("*World Map Load Complete.*");
        GameState = GameStateID.WorldMap;

        var savedWorld = BrataRen.MergeDragons.GGSaveLoad.LoadWorldMap();
        if (savedWorld != null)
            WorldMapManager.InitFromSaveData(savedWorld);

        Singleton<WorldMapManager>.Instance.WorldFinishedLoading();

		BrataRen.MergeDragons.GGAds.PrepareRewardedVideo();
    }

    void OnLevelWasLoaded(int scene)
    {
        m_currentScene = Globals.GetEnumValue<SceneID>(Application.loadedLevelName);

        Globals.LogUnityMessage("Scene finished loading: " + m_currentScene + " with ID: " + scene);

        if (LiveAppVersionIsGreaterThanCurrentVersion())
        {
            if (!hasShownUpdateMessage)
            {
                string body = I2.Loc.ScriptLocalization.Script.Dialog_Update_NewVersion_Text;
                string update = I2.Loc.ScriptLocalization.Script.Dialog_Update_NewVersion_Button;

                body = body.Replace("{0}", I2.Loc.ScriptLocalization.Script.Dialog_Update_NewVersion_GoogleStore);

                hasShownUpdateMessage = true;
                GuiManager.ShowModal_1Button(I2.Loc.ScriptLocalization.Script.Dialog_Update_NewVersion_Title, body, update, true, OnUpdatePressed);
            }
        }
    }

    #endregion

    void LateUpdate()
    {
        if (GameState == GameStateID.GameLoad || GameState == GameStateID.LoadingLevel || GameState == GameStateID.LoadingWorldMap)
            return;

        InputManager.LateUpdate_Custom();
        CameraManager.Instance.LateUpdate_Custom();
        FinalUpdates();
    }

    void FinalUpdates()
    {
        InputManager.FinalUpdate();
    }

    public static bool IsSimulationPaused()
    {
        if (Instance.CurrentLevel != null && !Instance.CurrentLevel.ShouldSimulateLevel())
            return true;

        return PausedByPlayer;
    }

    #region NOTIFICATION RATING STUFF

    public void TryAskForNotificationPermission()
    {
        if (Notifications.isLocalNotificationsOn)
            return;

        if (NotificationPermissionPromptShown_1 && NotificationPermissionPromptShown_2)
            return;

        if (LevelDataManager.GetNumLevelsWon() >= k_numLevelUnlocksBeforeNotificationsPrompt_1 && !NotificationPermissionPromptShown_1)
        {
            NotificationPermissionPromptShown_1 = true;
            GuiManager.ShowModal_2Button(
                ScriptLocalization.Script.Notifications_AskPermission_Header,
                ScriptLocalization.Script.Notifications_AskPermission_Body_1,
                ScriptLocalization.Script.Notifications_AskPermission_ButtonYes,
                ScriptLocalization.Script.Notifications_AskPermission_ButtonNo,
                TryAskForNotificationPermission_PreRequestDialog_CONFIRMED,
                TryAskForNotificationPermission_PreRequestDialog_DENIED,
                closedCallback: null,
                closeWithExternalTap: false,
                obscureScreen: true
                );
        }
        else if (LevelDataManager.GetNumLevelsWon() >= k_numLevelUnlocksBeforeNotificationsPrompt_2 && !NotificationPermissionPromptShown_2)
        {
            NotificationPermissionPromptShown_2 = true;
            GuiManager.ShowModal_2Button(
                ScriptLocalization.Script.Notifications_AskPermission_Header,
                ScriptLocalization.Script.Notifications_AskPermission_Body_2,
                ScriptLocalization.Script.Notifications_AskPermission_ButtonYes,
                ScriptLocalization.Script.Notifications_AskPermission_ButtonNo,
                TryAskForNotificationPermission_PreRequestDialog_CONFIRMED,
                TryAskForNotificationPermission_PreRequestDialog_DENIED,
                closedCallback: null,
                closeWithExternalTap: false,
                obscureScreen: true
                );
        }
    }

    void TryAskForNotificationPermission_PreRequestDialog_CONFIRMED()
    {
        GuiManager.ShowModal_1Button(
            ScriptLocalization.Script.Notifications_Ask_Confirmed_Header,
            ScriptLocalization.Script.Notifications_Ask_Confirmed_Body,
            ScriptLocalization.Script.Button_OkayExclaim,
            true,
            TryAskForNotificationPermission_PreRequestDialog_CONFIRMED_AndClosed
            );
    }

    void TryAskForNotificationPermission_PreRequestDialog_CONFIRMED_AndClosed()
    {
        Notifications.ToggleLocalNotifications();
    }

    void TryAskForNotificationPermission_PreRequestDialog_DENIED()
    {
        GuiManager.ShowModal_1Button(
            ScriptLocalization.Script.Notifications_Ask_Denied_Header,
            ScriptLocalization.Script.Notifications_Ask_Denied_Body
            );
    }

    public bool TryShowRatingDialog()
    {
        return false;
    }

    void ShowSimpleAppRateFlowiOS()
    {
        if (BrataRen.MergeDragons.GGAppRateUtils.SupportsInsideAppReview())
        {
            UniRate.Instance.OpenRatePage();
        }
        else
        {
            ShowPreRateDialog();
        }
    }

    public void ShowPreRateDialog()
    {
        GuiManager.ShowModal_2Button(ScriptLocalization.Script.Dialog_PreRate_Title, ScriptLocalization.Script.Dialog_PreRate_Body, ScriptLocalization.Script.Dialog_PreRate_Lots + " :)", ScriptLocalization.Script.Dialog_PreRate_Meh + " :|", Event_PreRatingDialog_Response_YES, Event_PreRatingDialog_Response_NO, Event_PreRatingDialog_Response_NO);
    }

    public void Event_PreRatingDialog_Response_YES()
    {
		BrataRen.MergeDragons.GGAnalyticsHelper.SendUIEvent("PreRatingDialog", "Yes");
		Track.PreRatingPopup_LoveIt();
        UniRate.Instance.PromptIfNetworkAvailable();
    }

    public void Event_PreRatingDialog_Response_NO()
    {
		BrataRen.MergeDragons.GGAnalyticsHelper.SendUIEvent("PreRatingDialog", "No");
		UniRate.Instance.SendMessage("UniRateUserDeclinedPrompt"); // Manually tell UniRate not to pester the player
		Track.PreRatingPopup_Meh();

		GuiManager.ShowModal_1Button(ScriptLocalization.Script.Dialog_SendFeedback_Title, ScriptLocalization.Script.Dialog_SendFeedback_Body);
    }

    public void Event_EmailNegativeFeedbackRequested()
    {
        Globals.SendFeedbackEmail_Negative();
    }

    #endregion

    public void Event_UniRateFailDetected(UniRate.Error error)
    {
        // Track any unirate error messages for future reference
        if (error == UniRate.Error.AppNotFoundOnAppStore)
            Track.UnirateError("AppNotFoundOnAppStore");
        else if (error == UniRate.Error.BundleIdDoesNotMatchAppStore)
            Track.UnirateError("BundleIdDoesNotMatchAppStore");
        else if (error == UniRate.Error.NetworkError)
            Track.UnirateError("Network");
        else if (error == UniRate.Error.NotTheLatestVersion)
            Track.UnirateError("NotTheLatestVersion");
        else if (error == UniRate.Error.AppStoreIDNotFound)
            Track.UnirateError("AppStoreIDNotFound");
        else
            Track.UnirateError("Other: " + error.ToString());

        GuiManager.ErrorMessage("UniRate Error: " + error.ToString());
    }

    public static bool AndroidBackButtonOrESCPressed()
    {
#if UNITY_ANDROID || UNITY_EDITOR
        return ConsoleCommands.TEST_SimulateAndroidBackButtonPress || Input.GetKeyUp(KeyCode.Escape);
#else
		return false;
#endif
    }

    #region APPLICATION PAUSE/QUIT

    void OnApplicationPause(bool pauseStatus)
    {
        if (Application.isEditor && DEBUG.SkipApplicationPauseEventInEditor) return;

        if (pauseStatus)
        {
            // Just pausing
            SaveCurrentSceneAndPlayerData(syncRemote: false);
            Notifications.ScheduleNotifications();
			CloudSaveManager.OnApplicationPause();
        }
        else
        {
            // Unpausing
            Notifications.ClearAllNotifications();
            Component_MonsterHome.Application_UnSuspended();
            UnityCustomEventSender.Application_UnSuspended();
            AndroidBackPathItem.ResetAndInitStack();
        }
    }

    void OnApplicationQuit()
    {
        RunShutdownTasks();
    }

	public void Quit()
	{
		AndroidQuitConfirmed ();
	}

	private void AndroidQuitConfirmed()
	{
		YcoolSDKManager.instance.OnExit();
	}	

    void RunShutdownTasks()
    {
        IsShuttingDown = true;
        Globals.LogUnityMessage("Shutting Down...");
		SaveCurrentSceneAndPlayerData (syncRemote: false);
        CloudSaveManager.OnApplicationPause();
    }

    #endregion

    #region LEVEL SAVING
    public void TrySaveLevel_OrResetCompletedLevel()
    {
        if (CurrentLevel == null)
            return;

        // Most levels don't save
        if (CurrentLevel.Data.Saves == false)
        {
            if (DeleteCurrentLevel)
                DeleteCurrentLevelNow();
            return;
        }


        // Save monster data because we had to have clicked back button from level
        OwnedMonsterManager.UpdateAllOwnedMonsterDataFromCurrentLevel();

        if (DeleteCurrentLevel)
        {
            DeleteCurrentLevelNow();
        }
        else
        {
            Level level = Instance.CurrentLevel;
            level.Data.TimesExitedWithoutEnd++; // Mark that we quit before ending

            if (InAHomeArea)
            {
				BrataRen.MergeDragons.GGSaveLoad.SaveCamp(level);
                LevelDataManager.SaveFileJustUpdated();
            }
            else
            {
				BrataRen.MergeDragons.GGSaveLoad.SaveLevel(level);
            }
        }
    }

    void DeleteCurrentLevelNow()
    {
        if (DeleteCurrentLevel == false)
        {
            GuiManager.ErrorMessage("Trying to delete the current level's save data (" + CurrentLevel.Data.LevelID + ") but the variable DeleteCurrentLevel is false");
            return;
        }

        if (CurrentLevel.Data.IsAHomeArea)
        {
            GuiManager.ErrorMessage("Trying to call DeleteCurrentLevelNow() on a Camp area. This is currently prevented right here so we don't ever delete a camp. If this is what you really intend, please update this code.");
            DeleteCurrentLevel = false;
        }
        else
        {
            CurrentLevel.Data.TimesExitedWithoutEnd = 0; // because we're deleting
			BrataRen.MergeDragons.GGSaveLoad.DeleteLevelData(CurrentLevel.ID);
            GoalManager.ResetCurrentGoals();
            DeleteCurrentLevel = false;
        }
    }
    #endregion
}
