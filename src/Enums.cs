// ReSharper disable RedundantArgumentDefaultValue
// ReSharper disable UnusedMember.Global
// ReSharper disable UnusedAutoPropertyAccessor.Global

    public enum ActionTypeID : int
    {
        /// <summary>
        /// Every enum in this file is backed by int and gives each member an explicit value.
        /// Inserting or reordering members therefore never shifts the numbers that casts, switch
        /// cases or stored ints depend on. A new member needs its own unused value.
        /// </summary>
        Harvest = 0,
        Build = 1,
    }
    public enum AndroidBackPathItemTypeID : int
    {
        LoadWorldMap = 0,
        LoadLevel = 1,
    }
    public enum AudioStateID : int
    {
        /// <summary>
        /// The values run from 0 to 5 in playback order, from not started through fading out to
        /// finished. An enum field that is never assigned reads as NotStarted, because the default
        /// of any enum is 0.
        /// </summary>
        NotStarted = 0,
        PlayingNormally = 1,
        Paused = 2,
        FadingIn = 3,
        FadingOut = 4,
        Finished = 5,
    }
    public enum AutonomyLevelID : int
    {
        Autonomous = 0,
        UserDirected = 1,
    }
    public enum BeingSubState_DropItemID : int
    {
        /// <summary>
        /// All four BeingSubState enums reserve 0 for NONE, so a new or reset field means no
        /// sub-state is active. Their later members follow the order in which the names step
        /// through a task, ending at JustArrived, Interacting, UsingObject or Attacking.
        /// </summary>
        NONE = 0,
        PausingToThink = 1,
        EnRoute = 2,
        JustArrived = 3,
    }
    public enum BeingSubState_InteractWithCellID : int
    {
        NONE = 0,
        EnRoute = 1,
        JustArrived = 2,
        Interacting = 3,
    }
    public enum BeingSubState_UseObjectStateID : int
    {
        NONE = 0,
        EnRoute = 1,
        JustArrivedAtObject = 2,
        StartUsingObject = 3,
        UsingObject = 4,
    }
    public enum BeingSubstate_InBattleID : int
    {
        NONE = 0,
        GetIntoPosition = 1,
        JustArrivedAtTarget = 2,
        Attacking = 3,
    }
    public enum BillingStateID : int
    {
        Initializing = 0,
        Ready = 1,
        Error = 2,
    }
    public enum BundlePlayTypeID : int
    {
        Sequential = 0,
        Random = 1,
        BasedOnItemLevel = 2,
    }
    public enum CameraStateID : int
    {
        /// <summary>
        /// Idle is 0, so a camera state field that is never assigned starts as Idle. The remaining
        /// values run from dragging states through following to the jump and glide states.
        /// </summary>
        Idle = 0,
        PreDragBuffer = 1,
        Drag = 2,
        DragResidual = 3,
        GlideToFollowTarget = 4,
        Follow = 5,
        JumpToObject = 6,
        JumpToPosition = 7,
        GlideToPosition = 8,
    }
    public enum CellAdjacencySearchTypeID : int
    {
        PreferAdjacent = 0,
        AllowAll = 1,
    }
    public enum CellProximitySearchTypeID : int
    {
        RandomFromAll = 0,
        PreferCloser = 1,
    }
    public enum ChallengeLevelDifficultyID : int
    {
        /// <summary>
        /// The numeral in each name is one more than the value. Level1 is 0 and Level3 is 2, so a
        /// 1-based level number N corresponds to the value N - 1.
        /// </summary>
        Level1 = 0,
        Level2 = 1,
        Level3 = 2,
    }
    public enum ChallengeLevelV2VariantID : int
    {
        Variant1_Easier = 0,
        Variant2_Normal = 1,
        Variant3_Harder = 2,
        Variant4_EasierFirstPartOnly = 3,
        Variant5_V1TimesPlus2Levels = 4,
    }
    public enum CloudConnectResultID : int
    {
        Success = 0,
        Fail = 1,
        UserCanceled = 2,
    }
    public enum CurrencyID : int
    {
        /// <summary>
        /// NONE is 0, the default for unset fields. The three booster currencies take the
        /// consecutive values 6, 7 and 8, after the plain currencies 1 to 5.
        /// </summary>
        NONE = 0,
        Emblems = 1,
        Stone = 2,
        Premium = 3,
        Energy = 4,
        Life = 5,
        Booster_Shovel = 6,
        Booster_Bomb = 7,
        Booster_Swapper = 8,
    }
    public enum DataLoadStateID : int
    {
        MoreDataToLoad = 0,
        AllDataLoaded = 1,
    }
    public enum DeadCellSearchID : int
    {
        Any = 0,
        NeedsHealing = 1,
    }
    public enum DeathReasonID : int
    {
        /// <summary>
        /// Values run from None at 0 to Error at 14. SoldOrTrashed (8) and Sold (12) are separate
        /// members with separate values, so a comparison against one never matches the other.
        /// </summary>
        None = 0,
        LifeTimedOut = 1,
        HarvestedAway = 2,
        MasterMatched = 3,
        SlaveMatched = 4,
        ReachedTarget = 5,
        Tapped = 6,
        Replaced = 7,
        SoldOrTrashed = 8,
        PurposeFulfilled = 9,
        UnSummoned = 10,
        CheatUsed = 11,
        Sold = 12,
        NoHPLeft = 13,
        Error = 14,
    }
    public enum DiscoveryItemStateID : int
    {
        /// <summary>
        /// NONE (0) stands apart from Undiscovered (1), so a default-initialised item is
        /// distinguishable from one explicitly marked undiscovered.
        /// </summary>
        NONE = 0,
        Undiscovered = 1,
        JustDiscoveredAndUnlockable = 2,
        Discovered = 3,
    }
    public enum DiscoveryMenuTypeID : int
    {
        Discovery = 0,
        ChainInfo = 1,
    }
    public enum DragonPowerHeadlineStyleID : int
    {
        SpecificToEveryDragon = 0,
        OverallDelta = 1,
    }
    public enum EnemyDirectorSpawnStateID : int
    {
        LeadInToSpawnZone = 0,
        InSpawnZone = 1,
        FinishedNormalSpawns = 2,
    }
    public enum EnemyStateID : int
    {
        Idle = 0,
        Spawning = 1,
        DropItem = 2,
        Wander = 3,
        KillTile = 4,
        StealSomething = 5,
        BreakSomething = 6,
    }
    public enum EventTypeID : int
    {
        NONE = 0,
        Type1_ResourceCollection = 1,
        Type2_ScorePuzzle = 2,
    }
    public enum FacingDirectionID : int
    {
        /// <summary>
        /// Left and Right sit at the ends, 0 and 3. The two flipping states between them take 1 and
        /// 2.
        /// </summary>
        Left = 0,
        FlippingLeft = 1,
        FlippingRight = 2,
        Right = 3,
    }
    public enum FloatingTextStyleID : int
    {
        FloatingText_Congrats1 = 0,
    }
    public enum FogGroupID : int
    {
        /// <summary>
        /// NONE is 0, followed by lettered groups in runs of 26. A to Z are 1 to 26, A2 to Z2 add
        /// 26 (A2 = 27, Z2 = 52), and A3 to Z3 add 52 (A3 = 53, Z3 = 78). For example, M3 is 13 +
        /// 52 = 65.
        /// </summary>
        NONE = 0,
        A = 1,
        B = 2,
        C = 3,
        D = 4,
        E = 5,
        F = 6,
        G = 7,
        H = 8,
        I = 9,
        J = 10,
        K = 11,
        L = 12,
        M = 13,
        N = 14,
        O = 15,
        P = 16,
        Q = 17,
        R = 18,
        S = 19,
        T = 20,
        U = 21,
        V = 22,
        W = 23,
        X = 24,
        Y = 25,
        Z = 26,
        A2 = 27,
        B2 = 28,
        C2 = 29,
        D2 = 30,
        E2 = 31,
        F2 = 32,
        G2 = 33,
        H2 = 34,
        I2 = 35,
        J2 = 36,
        K2 = 37,
        L2 = 38,
        M2 = 39,
        N2 = 40,
        O2 = 41,
        P2 = 42,
        Q2 = 43,
        R2 = 44,
        S2 = 45,
        T2 = 46,
        U2 = 47,
        V2 = 48,
        W2 = 49,
        X2 = 50,
        Y2 = 51,
        Z2 = 52,
        A3 = 53,
        B3 = 54,
        C3 = 55,
        D3 = 56,
        E3 = 57,
        F3 = 58,
        G3 = 59,
        H3 = 60,
        I3 = 61,
        J3 = 62,
        K3 = 63,
        L3 = 64,
        M3 = 65,
        N3 = 66,
        O3 = 67,
        P3 = 68,
        Q3 = 69,
        R3 = 70,
        S3 = 71,
        T3 = 72,
        U3 = 73,
        V3 = 74,
        W3 = 75,
        X3 = 76,
        Y3 = 77,
        Z3 = 78,
        /// <summary>
        /// The Key_ members continue directly after Z3, from Key_A = 79 up to Key_N = 92, fourteen
        /// values in all.
        /// </summary>
        Key_A = 79,
        Key_B = 80,
        Key_C = 81,
        Key_D = 82,
        Key_E = 83,
        Key_F = 84,
        Key_G = 85,
        Key_H = 86,
        Key_I = 87,
        Key_J = 88,
        Key_K = 89,
        Key_L = 90,
        Key_M = 91,
        Key_N = 92
    }

    public enum GameStateID : int
    {
        /// <summary>
        /// The three loading states come before the two states named after a loaded world map or
        /// level, each with its own fixed value.
        /// </summary>
        GameLoad = 0,
        LoadingLevel = 1,
        LoadingWorldMap = 2,
        WorldMap = 3,
        InLevel = 4,
    }
