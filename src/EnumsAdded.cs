// Game-layer enums and IDs that the code uses and Enums.cs lacks. Enums read from the data sheets,
// the map files or prefab names are parsed by member name, so the names are the data's names.

    public enum CategoryID : int
    {
        /// <summary>
        /// NONE is 0, so a field that is never assigned reads NONE. ANY is a separate member that
        /// data can name, not a default.
        /// </summary>
        NONE = 0,
        ANY = 1,
        AlreadyHasWinParticles = 2,
        CoinStorage = 3,
        Coins = 4,
        EggChests = 5,
        Eggs = 6,
        LootOrbs = 7,
        MonsterHouse = 8,
        NestVaults = 9,
        Nests = 10,
        NormalFallenStars = 11,
        NotInEvents = 12,
        StarterBundle_1 = 13,
        StoneStorage = 14,
        TreasureChests = 15,
        ZomblinSpawner = 16,
    }
    public enum GameTipTypeID : int
    {
        /// <summary>
        /// NONE at 0 is the default, and the tips take the values 1 to 18.
        /// </summary>
        NONE = 0,
        Tip_AllAsleep = 1,
        Tip_Challenge_Levels_Shop = 2,
        Tip_Challenge_Stage1 = 3,
        Tip_Challenge_Stage2 = 4,
        Tip_Challenge_Stage3 = 5,
        Tip_CoinsFull = 6,
        Tip_DoubleTap = 7,
        Tip_DragonsChill = 8,
        Tip_FirstUnfog = 9,
        Tip_ImmovableObjects = 10,
        Tip_InfoBar = 11,
        Tip_LandFull = 12,
        Tip_ManySleep = 13,
        Tip_NonMatchingObjects = 14,
        Tip_QuestGiver = 15,
        Tip_ScreenDragLock = 16,
        Tip_StoneCollected = 17,
        Tip_StoneFull = 18,
    }
    public enum GoalChainID : int
    {
        /// <summary>
        /// NONE is the default chain; A, B and C take the values 1 to 3.
        /// </summary>
        NONE = 0,
        A = 1,
        B = 2,
        C = 3,
    }
    public enum GoalTypeID : int
    {
        /// <summary>
        /// No member stands for none. Create is 0, so a default or zero-valued GoalTypeID reads as
        /// Create.
        /// </summary>
        Create = 0,
        Have = 1,
        Match = 2,
        Match5Plus = 3,
        MatchOnDeadLand = 4,
        Activate = 5,
        HarvestFrom = 6,
        DropDragonOn = 7,
        DieFromTimeout = 8,
        DestroyFromNoHP = 9,
        HealLandCell = 10,
        HealAllLand = 11,
        HealDeadLandWithMatch = 12,
        HaveHealedLand = 13,
        KillZomblins = 14,
        DragonPower = 15,
        Score = 16,
        PremiumLand = 17,
        PremiumLand2 = 18,
        CloudDungeon = 19,
    }
    public enum HUDButtonSharedSpotIDs : int
    {
        /// <summary>
        /// The default NONE is distinct from the three spots, which take the values 1 to 3.
        /// </summary>
        NONE = 0,
        DailyGems = 1,
        Ad = 2,
        Discovery = 3,
    }
    public enum HelpArrowTypeID : int
    {
        None = 0,
        ExitLevel = 1,
        LevelWinGoal = 2,
        QuestStar = 3,
        ScrollLock = 4,
        TomeTipPointer = 5,
    }
    public enum HomeEnterReasonID : int
    {
        /// <summary>
        /// Sleep is 0, so it is the reason read when none has been set.
        /// </summary>
        Sleep = 0,
        Relax = 1,
    }
    public enum InfoTextColorID : int
    {
        /// <summary>
        /// Green is 0, so it is the default colour.
        /// </summary>
        Green = 0,
        Red = 1,
        Blue = 2,
    }
    public enum KeyInputID : int
    {
        MainAction = 0,
    }
    public enum LoadScriptID : int
    {
        /// <summary>
        /// Thirty-one members take the values 0 to 30 with no gaps, so a cast of 30 gives
        /// SleepingTimeData. Any int outside that range casts to a value with no name instead of
        /// failing.
        /// </summary>
        ABTest = 0,
        Events = 1,
        Billing = 2,
        Globals = 3,
        LocText = 4,
        TomeTips = 5,
        PrimeTilesets = 6,
        Currencies = 7,
        LootTables = 8,
        MatchRecipes = 9,
        MatchObjectDefinitions = 10,
        ProjectileDefinitions = 11,
        MonsterDefinitions = 12,
        EnemyDefinitions = 13,
        EnemyScenarioDefinitions = 14,
        LevelData = 15,
        BuildMenu_ItemDefinitions = 16,
        ShopMenu_ItemDefinitions = 17,
        Goals = 18,
        Shouts = 19,
        RetentionChests = 20,
        EggNestChestMap = 21,
        MatchRecipeCleanup = 22,
        LoadPlayerData = 23,
        LoadAllOwnedMonsters = 24,
        LoadTutorial = 25,
        LoadObjectDefState = 26,
        LoadInnerMetrics = 27,
        LoadSettings = 28,
        TimedShopMenu_ItemDefinitions = 29,
        SleepingTimeData = 30,
    }
    public enum MapTileLayerID : int
    {
        /// <summary>
        /// Ground is 0 and the default layer, and Keys at 4 is the highest value.
        /// </summary>
        Ground = 0,
        Death = 1,
        Entities = 2,
        Fog = 3,
        Keys = 4,
    }
    public enum MassRemovalTypeID : int
    {
        None = 0,
        ChestParticles = 1,
        OrbFloatingAnim = 2,
        MiscParticles = 3,
    }
    public enum MatchObjectDefinitionTypeID : int
    {
        Monster = 0,
        Enemy = 1,
        Object = 2,
    }
    public enum MatchStateID : int
    {
        /// <summary>
        /// Idle is 0, so an unassigned state reads Idle; Death at 14 is the highest value.
        /// </summary>
        Idle = 0,
        DrawOnly = 1,
        Icon = 2,
        Keyhole = 3,
        BeingCarried = 4,
        PostSwoopStillSelected = 5,
        SwoopingToCell = 6,
        SwoopingToOffGridLocation = 7,
        ReservedForMatch = 8,
        ReservedForMatchRecheck = 9,
        ReservedByEnemy = 10,
        Matching = 11,
        FlyingToUI = 12,
        Dying = 13,
        Death = 14,
    }
    public enum MaterialTypeID : int
    {
        /// <summary>
        /// SharedMaterial is 0 and therefore the default.
        /// </summary>
        SharedMaterial = 0,
        InstancedMaterial = 1,
    }
    public enum ModalDialogTypeID : int
    {
        Simple_1Button = 0,
        Simple_2Button = 1,
        PurchaseConfirmation = 2,
        StarterPackPurchaseConfirmation = 3,
    }
    public enum MonsterStateID : int
    {
        /// <summary>
        /// Idle is 0 here too, so an unassigned monster state reads Idle.
        /// </summary>
        Idle = 0,
        Wander = 1,
        Harvest = 2,
        Build = 3,
        WorkOn = 4,
        DropItem = 5,
        Attack = 6,
        Relax = 7,
        Sleep = 8,
    }
    public enum MonsterTypeID : int
    {
        /// <summary>
        /// NONE and RANDOM take 0 and 1, so the concrete types start at Normal = 2. A cast of 2 to
        /// 6 gives a concrete type.
        /// </summary>
        NONE = 0,
        RANDOM = 1,
        Normal = 2,
        Harvester = 3,
        Builder = 4,
        Defender = 5,
        Zoomer = 6,
    }
    public enum OOBErrorTypeID : int
    {
        /// <summary>
        /// SuppressErrors is the default at 0, and the three checks follow at 1 to 3.
        /// </summary>
        SuppressErrors = 0,
        ShowIfLowerLeftAnchorIsOOB = 1,
        ShowIfOverNullCell = 2,
        ShowIfAnyOOB = 3,
    }
    public enum ObjectMovementStateID : int
    {
        /// <summary>
        /// None is 0, so an unassigned movement state reads None.
        /// </summary>
        None = 0,
        ObjectSelected_MouseDown = 1,
        ObjectSelected_NoMouseDown = 2,
        ObjectDragging = 3,
        ObjectSwapTriggered_MouseStillDown = 4,
        ObjectSelected_ReclickMouseDownOnSameObject = 5,
        ObjectSelected_ReclickMouseDownOnNewSelectableObject = 6,
        ObjectSelected_ReclickMouseDownOnNothingSelectable = 7,
        MonsterSelected_ReclickMouseDownOnNonMonster = 8,
    }
    public enum ObjectPlacementMoveTypeID : int
    {
        Swoop = 0,
        Jump = 1,
    }
    public enum OnslaughtStateID : int
    {
        NA = 0,
        BetweenWaves = 1,
        Wave = 2,
    }
    public enum ProjectileLauncherStateID : int
    {
        Off = 0,
        Reloading = 1,
        RoundChambered = 2,
    }
    public enum RarityID : int
    {
        /// <summary>
        /// Values rise in the order written, from Common at 1 to Mythical at 6, with None at 0
        /// below them all. Comparing two RarityID values by number follows that order.
        /// </summary>
        None = 0,
        Common = 1,
        Uncommon = 2,
        Rare = 3,
        Epic = 4,
        Legendary = 5,
        Mythical = 6,
    }
    public enum RenderQueueModifierID : int
    {
        FRONT = 0,
        BACK = 1,
    }
    public enum RewardTierID : int
    {
        /// <summary>
        /// Elite is 0, so a default RewardTierID reads Elite.
        /// </summary>
        Elite = 0,
        Exalted = 1,
    }
    public enum SceneID : int
    {
        /// <summary>
        /// SCENE_NONE at 0 is the default, and Scene_Level at 4 is the highest value.
        /// </summary>
        SCENE_NONE = 0,
        GAME_LOADER = 1,
        SCENE_SWITCH = 2,
        Scene_WorldMap = 3,
        Scene_Level = 4,
    }
    public enum ShopButtonID : int
    {
        /// <summary>
        /// NONE is the default button, and the two shops take the values 1 and 2.
        /// </summary>
        NONE = 0,
        ChestShop = 1,
        EggShop = 2,
    }
    public enum ShoutCategoryID : int
    {
        Hi = 0,
        UserDirect = 1,
        BattleCry = 2,
        EnemyAppear = 3,
    }
    public enum ShoutPrefabID : int
    {
        FloatingTextPro_ShoutYelloPurple = 0,
        FloatingTextPro_ShoutRed = 1,
    }
    public enum TextAppearLocationID : int
    {
        Above = 0,
        Below = 1,
        Left = 2,
        Right = 3,
    }
    public enum TextTypeID : int
    {
        /// <summary>
        /// Text is 0, so an unset TextTypeID reads Text rather than LocKey.
        /// </summary>
        Text = 0,
        LocKey = 1,
    }
    public enum TimeDownEndStateID : int
    {
        /// <summary>
        /// ShowExpired, the only member, is also the default value 0.
        /// </summary>
        ShowExpired = 0,
    }
    public enum UIStateTransitionID : int
    {
        /// <summary>
        /// The six values run 0 to 5 in one cycle: hidden, delay, in, visible, delay, out.
        /// FullyHidden is the default.
        /// </summary>
        FullyHidden = 0,
        DelayBeforeTransitionIn = 1,
        TransitionIn = 2,
        FullyVisible = 3,
        DelayBeforeTransitionOut = 4,
        TransitionOut = 5,
    }
    public enum VisibilityID : int
    {
        /// <summary>
        /// Visible is 0, so an unset VisibilityID reads Visible.
        /// </summary>
        Visible = 0,
        Invisible = 1,
    }
    public enum WinStampTierID : int
    {
        /// <summary>
        /// After None at 0, the values rise through Good 1 and Great 2 to Epic 3.
        /// </summary>
        None = 0,
        Good = 1,
        Great = 2,
        Epic = 3,
    }
    public enum YesNoUnsetID : int
    {
        /// <summary>
        /// Unset is 0, so a field that is never assigned reads Unset rather than No. Yes is 1 and
        /// No is 2, so casting a bool's 0 or 1 gives Unset or Yes, not No or Yes.
        /// </summary>
        Unset = 0,
        Yes = 1,
        No = 2,
    }
