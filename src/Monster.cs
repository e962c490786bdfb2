/*
 * Drives a dragon on the board and tracks the shared population of dragons. Static lists
 * (Monsters, ActiveMonsters, BestBuilders), the TotalDragonPower tally and the harvester caps are
 * shared by every instance and are filled in MainInitialization and emptied in DestroyDrawnObject
 * or Monster_SceneChangeCleanup. Each frame Update passes to MonsterUpdate, which dispatches on
 * MonsterState. Most action states step through the same EnRoute, JustArrivedAtObject and
 * UsingObject sub-states before calling a Stop method and SetToIdle. When the idle timer runs out,
 * ChooseAnAutonomousAction picks the next action by priority. Player drags, double taps and group
 * orders arrive through static helpers, which first interrupt a dragon with
 * SetToIdleIfInterruptible and then reuse the same drop handler.
 */
using System.Collections;
using System.Collections.Generic;
using BrataRen.MergeDragons;
using I2.Loc;
using UnityEngine;

public class Monster : Being
{
    /// <summary>
    /// Chance that a newly born dragon outside a home area shows its greeting shout; inside a home
    /// area the greeting always shows.
    /// </summary>
    public const float k_chanceOfDragonGreeting = 0.3f;
    /// <summary>
    /// Prefix for the localization key; a random index from 0 to k_maxDragonNameIndex is appended
    /// to it to pick a first name.
    /// </summary>
    private const string k_dragonNameBaseLocKey = "DragonName/Name_";
    private const int k_maxDragonNameIndex = 279;
    /// <summary>
    /// Walk speed is multiplied by this for player-directed build, work-on and harvest trips; sleep
    /// and relax trips use plain walk speed.
    /// </summary>
    const float k_userDirectedMoveSpeedMultiplier = 5.0f;
    /// <summary>
    /// When the idle dragon stands over a dead tile and has nothing else to do, it wanders with
    /// this chance and otherwise stays idle.
    /// </summary>
    const float k_wanderChanceIfOverDeadTiles = 0.2f;
    /// <summary>
    /// With 16 or more active dragons, an idle dragon in a home area goes to relax with this
    /// chance.
    /// </summary>
    const float k_relaxChanceWhenBoardTooFullOfMonsters = 0.33f;
    /// <summary>
    /// Dragons whose type is not Builder still look for build work with this chance on each
    /// autonomous decision.
    /// </summary>
    const float k_buildChanceForNonBuilder = 0.3f;
    /// <summary>
    /// ActiveMonsters count at which the board counts as too full; the comparison is &gt;=, so 16
    /// active dragons already counts as full.
    /// </summary>
    const int k_maxActiveMonsters = 16;
	//--------------------------------------------
    static public int s_baseNumConcurrentHarvesters;
    static public int s_earnedAdditionalConcurrentHarvesters = 0;
	//--------------------------------------------
    public static int               NumMonsters                     { get { return Monster.Monsters.Count; } }
    /// <summary>
    /// True only when no dragon is active but some power is still counted, so a board with no
    /// dragons at all does not report this.
    /// </summary>
    public static bool              AllMonstersAlseep               { get { return Monster.ActiveMonsters.Count == 0 && Monster.TotalDragonPower > 0; } }
	//--------------------------------------------
    public static int               NumConcurrentHarvestersAllowed  { get { return Monster.s_baseNumConcurrentHarvesters + Monster.s_earnedAdditionalConcurrentHarvesters; } }
	//--------------------------------------------
    public bool                     IsActive                        { get { return Monster.ActiveMonsters.Contains( this ); } }
    /// <summary>
    /// Reads global counts, so the answer is the same for every dragon. Example: base 2 plus earned
    /// 1 allows 3, so two harvesting and one carrying already hits the cap.
    /// </summary>
    public bool                     HarvesterCapHit                 { get { return CountNumInState( MonsterStateID.Harvest ) + CountNumInState( MonsterStateID.DropItem ) >= Monster.NumConcurrentHarvestersAllowed; } }
    /// <summary>
    /// Stricter cap used in a home area while TotalDragonPower is exactly 2: a single dragon
    /// harvesting or dropping blocks any more harvesting.
    /// </summary>
    public bool                     HarvesterCapForHomeStartHit     { get { return CountNumInState( MonsterStateID.Harvest ) + CountNumInState( MonsterStateID.DropItem ) >= 1; } }
    public MonsterDefinition        MonsterDef                      { get { return this.Definition as MonsterDefinition; } }
    /// <summary>
    /// An empty string means no home level has been assigned yet; InitLevelIDs fills it the first
    /// time the dragon is in a home area.
    /// </summary>
    public bool                     HasAHome                        { get { return this.m_homeLevelID != string.Empty; } }
    public bool                     IsHome                          { get { return this.HasAHome && this.m_homeLevelID == Game.Instance.CurrentLevel.ID; } }
    public bool                     AwayFromHome                    { get { return this.HasAHome && this.m_homeLevelID != Game.Instance.CurrentLevel.ID; } }
    /// <summary>
    /// Same value as AwayFromHome: a dragon with a home that is now on another level counts as
    /// summoned.
    /// </summary>
    public bool                     Summoned                        { get { return AwayFromHome; } }
    public Enemy                    EnemyTarget                     { get { return this.m_actionTarget.AsEnemy; } }
	//--------------------------------------------
    public string                   FirstName = string.Empty;
    // Sleep / Wake cycle variables.
    Timer                           m_monsterStateDelay = new Timer( 1.0f );
    /// <summary>
    /// Level ID of the dragon's home area; it is saved and restored by the save-data methods.
    /// </summary>
    public string                   m_homeLevelID = string.Empty;
    public string                   m_currentLevelID = string.Empty;
	//--------------------------------------------
    DragonIntent                    m_userCampIntent = new DragonIntent();
    /// <summary>
    /// Idle duration range before each autonomous decision; Awake builds the idle timer from it.
    /// </summary>
    RangeF                          k_idleTimeRange = new RangeF( 2.5f, 5.5f );
    /// <summary>
    /// Shorter idle range applied after a harvest, so the dragon soon picks its next job once it
    /// has dropped the item.
    /// </summary>
    RangeF                          k_idleTimeRangeJustHarvested = new RangeF( 0.5f, 1.5f );
    /// <summary>
    /// Remaining actions in the old energy system; TryUseAWorkCapacity lowers it by one in home
    /// areas and clamps it at 0.
    /// </summary>
    public int                      m_workCapacityLeft;
    /// <summary>
    /// Capacity at the last refresh or load; GetTotalWorkCapacity adds it up across all dragons.
    /// </summary>
    int                             m_workCapacityInitial;
    /// <summary>
    /// Length of one work-on cycle. Each time it ends, one more work capacity is spent, or the
    /// dragon stops if none is left.
    /// </summary>
    Timer                           m_workOnTimer = new Timer( 0.5f );
    MonsterStateID                  MonsterState;
    /// <summary>
    /// Seconds still needed to finish the current harvest, already divided by the dragon's harvest
    /// speed multiplier.
    /// </summary>
    public float                    m_harvestSecondsLeft;
    /// <summary>
    /// Makes sure this dragon's power is added to TotalDragonPower at most once while it exists.
    /// </summary>
    bool                            m_dragonPowerTalliedThisLoad = false;
	//--------------------------------------------
    public static bool              Cheat_AllAutonomyOn = true;
    public static DragonPowerHeadlineStyleID DragonPowerHeadlineStyle = DragonPowerHeadlineStyleID.OverallDelta;
    /// <summary>
    /// Every registered dragon on the current level. Dragons in Icon or DrawOnly match states, and
    /// any created while no level is loaded, never join it.
    /// </summary>
    public static List<Monster>     Monsters = new List<Monster>();
    /// <summary>
    /// Dragons that are present and awake. SetActiveState, JustBorn and the load path add to it;
    /// SetActiveState and DestroyDrawnObject remove from it.
    /// </summary>
    public static List<Monster>     ActiveMonsters = new List<Monster>();
    /// <summary>
    /// Kept in descending BuildSpeedMultiplier order by InsertInBestBuildersList, so
    /// GetMostEligibleBuilder tries the fastest builders first.
    /// </summary>
    public static List<Monster>     BestBuilders = new List<Monster>();
    /// <summary>
    /// While loading, maps a sleeping dragon's GUID to its home's GUID; entries are removed as each
    /// dragon is restored.
    /// </summary>
    public static UberDictionary<ulong, ulong> LoadingSleeperToHomeGuidMap = new UberDictionary<ulong, ulong>( "LoadingSleeperToHomeGuidMap", "Monster.cs" );
    /// <summary>
    /// Same as the sleeper map but for relaxing dragons.
    /// </summary>
    public static UberDictionary<ulong, ulong> LoadingRelaxerToHomeGuidMap = new UberDictionary<ulong, ulong>( "LoadingRelaxerToHomeGuidMap", "Monster.cs" );
    /// <summary>
    /// Sum of DragonPower over counted dragons; changes go through this class and are followed by
    /// GoalManager.DragonPowerChanged.
    /// </summary>
    public static int TotalDragonPower = 0;
    /// <summary>
    /// Meant to limit the drop sound and particle effect to once per frame; MonsterUpdate resets it
    /// to false.
    /// </summary>
    static bool                     s_playedUserDirectedFeedbackThisFrame = false;
	//--------------------------------------------
	#region Initialization
	protected override void Awake()
    {
        base.Awake();
        // The timer is built here from the idle range so it exists before MainInitialization or
        // any Update reads it.
        this.m_idleTimer = new Timer( this.k_idleTimeRange );
    }

    public static void LevelLoadComplete()
    {
        // Lets goals re-read TotalDragonPower once every dragon in the loaded level has been
        // counted.
        GoalManager.DragonPowerChanged();
    }
	public override void MainInitialization()
    {
        // Guards against running registration twice, since Start calls this and other callers may
        // have already done so.
        if (m_initialized)
            return;
        
        base.MainInitialization();
        
        // Icon and draw-only dragons are display copies; returning here keeps them out of the
        // static lists and out of the power total.
        if ((MatchState == MatchStateID.Icon) || (MatchState == MatchStateID.DrawOnly))
            return;
        
        // Without a loaded level, InitLevelIDs cannot read level data, so registration is skipped.
        if ((Game.Instance.CurrentLevel == null))
            return;
        
        // Registration order matters: the dragon joins the lists first, then gets level IDs and
        // capacity, then its power is counted. That way JustBorn's bonus ladder sees a total that
        // already includes this dragon.
        Monster.Monsters.Add(this);
        this.InsertInBestBuildersList();
        this.InitLevelIDs();
        this.InitLocalMonsterDataFromDefinition();
        this.FindTemporaryHomeObject();
        // Runs before the sleep check and JustBorn, so TryAddExtraActionsOnBeingHatched reads a
        // TotalDragonPower that already includes this dragon.
        this.TryTrackNewDragonPower();

        // check if Dragons are sleeping at start of the level
        if (Game.InAHomeArea && MergeDragonsAppConfig.IS_NEW_DRAGON_SLEEPING_ACTIVE && GGDragonSleepingController.AreDragonsSleeping())
            TrySendToSleep();

        // Dragons restored from a save skip JustBorn; InitMonsterFromSaveData adds them to
        // ActiveMonsters and restores their name and capacity instead.
        if (!this.LoadedFromSave)
            JustBorn();
    }

    protected override void Start()
    {
        base.Start();
        // Runs after base.Start so base setup is done before registration; the m_initialized guard
        // stops a second registration.
        MainInitialization();
    }

    /// <summary>
    /// Birth setup for a new dragon: make it active, maybe greet, keep music going, name it and
    /// grant starting bonus actions.
    /// </summary>
    void JustBorn()
    {
        Monster.ActiveMonsters.Add( this );

        TryShowGreeting();

        // Ensure some music is playing.
        Singleton<MusicManager>.Instance.TryStartOrContinueTrack();

        // Only unnamed dragons get a random name. If no level has been won yet, the name is
        // cleared again, so the earliest dragons stay unnamed.
        if ( this.FirstName == string.Empty )
        {
            string nameLoc = k_dragonNameBaseLocKey + Globals.RandomInt( 0, k_maxDragonNameIndex );
            this.FirstName = ScriptLocalization.Get( nameLoc );
            if ( LevelDataManager.GetNumLevelsWon() == 0 )
                this.FirstName = string.Empty;
        }

        TryAddExtraActionsOnBeingHatched();
    }

    /// <summary>
    /// Outside home areas nothing is assigned. Otherwise a dragon with no valid home object gets a
    /// random valid monster house as its home object.
    /// </summary>
    void FindTemporaryHomeObject()
    {
        if ( !Game.InAHomeArea )
            return;

        if ( this.m_beingHomeObject == null || !this.m_beingHomeObject.Verify() )
        {
            if ( DrawnObject.CategoryObjects.ContainsKey( CategoryID.MonsterHouse ) )
            {
                List<DrawnObject> houses = DrawnObject.CategoryObjects[CategoryID.MonsterHouse];
                // An empty house list leaves m_beingHomeObject as it was.
                if ( houses.Count == 0 )
                    return;
                DrawnObject house = Globals.RandomElement( houses );
                if ( house != null && house.Verify() )
                    this.m_beingHomeObject = house;
            }
        }
    }

    /// <summary>
    /// Adds bonus actions only to level-1 dragons hatched in a home area, with fewer extra as
    /// TotalDragonPower grows.
    /// </summary>
    void TryAddExtraActionsOnBeingHatched()
    {
        if ( !Game.InAHomeArea )
            return;
        // If this is the 1st Dragon, give it a bunch of extra energy bursts since it's basically free (i.e. the VA can't be spent on anything else).
        if ( this.Definition.ItemLevel != 1 )
            return;

        // TotalDragonPower already includes this dragon. Example: total 1 gives +8, total 4 gives
        // +6 and total 12 gives +5, so a definition capacity of 5 becomes 13.
        if ( TotalDragonPower < 2 )
            this.m_workCapacityLeft += 8;
        else if ( TotalDragonPower < 3 )
            this.m_workCapacityLeft += 7;
        else if ( TotalDragonPower < 5 )
            this.m_workCapacityLeft += 6;
        else if ( TotalDragonPower < 7 )
            this.m_workCapacityLeft += 6;
        else if ( TotalDragonPower < 10 )
            this.m_workCapacityLeft += 6;
        else
            this.m_workCapacityLeft += 5;

        // The bonus is folded into the initial value, so totals and the counted label report it as
        // part of this dragon's capacity.
        this.m_workCapacityInitial = m_workCapacityLeft;
    }

    /// <summary>
    /// Only new dragons start with the definition's capacity; loaded dragons get their saved values
    /// in InitMonsterFromSaveData.
    /// </summary>
    void InitLocalMonsterDataFromDefinition()
    {
        if ( this.LoadedFromSave )
            return;

        this.m_workCapacityLeft = MonsterDef.WorkCapacity;
        this.m_workCapacityInitial = MonsterDef.WorkCapacity;
    }

    /// <summary>
    /// Inserts this dragon before the first entry whose multiplier is less than or equal to its
    /// own. Example: list [3, 2, 1] with a new 2 becomes [3, 2(new), 2, 1], so newer dragons go
    /// ahead of equal ones.
    /// </summary>
    void InsertInBestBuildersList()
    {
        for ( int index = 0; index < BestBuilders.Count; index++ )
            if ( BestBuilders[index].MonsterDef.BuildSpeedMultiplier <= this.MonsterDef.BuildSpeedMultiplier )
            {
                BestBuilders.Insert( index, this );
                return;
            }

        BestBuilders.Add( this );
    }

    /// <summary>
    /// Records the current level, and the first home area the dragon is in becomes its permanent
    /// home. OwnedMonsterManager is then told about the change.
    /// </summary>
    public void InitLevelIDs()
    {
        m_currentLevelID = Game.Instance.CurrentLevel.Data.LevelID;
        if ( Game.Instance.CurrentLevel.Data.IsAHomeArea && this.m_homeLevelID == string.Empty )
            this.m_homeLevelID = Game.Instance.CurrentLevel.Data.LevelID;
        OwnedMonsterManager.UpdateMonsterData( this );
    }
	#endregion

	#region Dragon Power
	/// <summary>
	/// Adds this dragon's power once. The analytics event and floating text fire only for dragons
	/// that are new in a home area, not for reloaded ones.
	/// </summary>
	void TryTrackNewDragonPower()
    {
        if ( this.m_dragonPowerTalliedThisLoad )
            return;
        if ( this.ShouldCountDragonPower() )
        {
            Monster.TotalDragonPower += this.MonsterDef.DragonPower;
            GoalManager.DragonPowerChanged();
            if ( !LoadedFromSave && Game.InAHomeArea )
            {
                Track.DragonPowerIncreased( Game.Instance.CurrentLevel.ID, this, Monster.TotalDragonPower );
                this.ThrowDragonPowerFloatingText();
            }
        }
        // The flag is set even when the power was not counted, so a later call cannot add it
        // afterwards.
        this.m_dragonPowerTalliedThisLoad = true;
    }

    /// <summary>
    /// Reads the stored camp power from level data. It logs an error and returns 0 when the level
    /// is missing, and returns 0 without an error when it has no HomeStats.
    /// </summary>
    public static int TryGetCampDragonPower()
    {
        if ( !LevelDataManager.LevelData.ContainsKey( "Level_Home" ) )
        {
            GuiManager.ErrorMessage( "Could not find level with ID: Level_Home" );
            return 0;
        }
        LevelData homeData = LevelDataManager.LevelData["Level_Home"];
        if ( homeData.HomeStats == null )
            return 0;
        return homeData.HomeStats.m_dragonPower;
    }

    /// <summary>
    /// Same lookup as TryGetCampDragonPower but returns stars earned, with the same 0 results for a
    /// missing level or missing stats.
    /// </summary>
    public static int TryGetCampTotalStars()
    {
        if ( !LevelDataManager.LevelData.ContainsKey( "Level_Home" ) )
        {
            GuiManager.ErrorMessage( "Could not find level with ID: Level_Home" );
            return 0;
        }
        LevelData homeData = LevelDataManager.LevelData["Level_Home"];
        if ( homeData.HomeStats == null )
            return 0;
        return homeData.HomeStats.m_starsEarned;
    }

    /// <summary>
    /// Only new dragons greet, and only inside a level or home; home areas always greet, other
    /// levels greet 30% of the time.
    /// </summary>
    void TryShowGreeting()
    {
        if ( this.LoadedFromSave )
            return;
        if ( !Game.InLevelOrHome )
            return;

        if ( Game.InAHomeArea || Globals.Chance( k_chanceOfDragonGreeting ) )
            this.StartCoroutine( Co_ShowGreeting() );
    }

    public IEnumerator Co_ShowGreeting()
    {
        // The two-second delay lets the birth effects settle first; by then the dragon may be gone
        // or picked up, so it is checked again.
        yield return new WaitForSeconds( 2.0f );

        // Unity's overloaded null check also catches a dragon destroyed during the wait.
        if ( ( this != null )
             && this.Verify()
             && !this.Selected )
        {
            Shouts.Shout( ShoutCategoryID.Hi, ShoutPrefabID.FloatingTextPro_ShoutYelloPurple, this );
        }
    }
    
    /// <summary>
    /// The power-up text is shown only under the OverallDelta headline style.
    /// </summary>
    void ThrowDragonPowerFloatingText()
    {
        if ( DragonPowerHeadlineStyle == DragonPowerHeadlineStyleID.OverallDelta )
            this.StartCoroutine( this.Co_ThrowDragonPowerFloatingText() );
    }

    public IEnumerator Co_ThrowDragonPowerFloatingText()
    {
        // Runs four seconds after the gain, and only if the dragon still exists and verifies.
        yield return new WaitForSeconds( 4.0f );

        if ( this != null && this.Verify() )
            FloatingText.CreateDragonPowerUp( this );
    }

    /// <summary>
    /// Reverses TryTrackNewDragonPower using the same ShouldCountDragonPower test, so icon and
    /// draw-only copies never change the total either way.
    /// </summary>
    void ReduceDragonPower()
    {
        if ( ShouldCountDragonPower() )
        {
            Monster.TotalDragonPower -= this.MonsterDef.DragonPower;
            GoalManager.DragonPowerChanged();
        }
    }

    /// <summary>
    /// Sets the total directly without touching dragons; later births and deaths still add to or
    /// subtract from the new value.
    /// </summary>
    public static void CheatDragonPowerTo( int power )
    {
        Monster.TotalDragonPower = power;
        GoalManager.DragonPowerChanged();
    }
	#endregion

	#region Update
	/// <summary>
	/// The dragon state machine runs only with a level loaded, the simulation unpaused and the
	/// dragon in the Idle match state, so it does not run while the dragon is being merged or
	/// dragged.
	/// </summary>
	protected override void Update()
    {
        base.Update();

        if ( Game.Instance.CurrentLevel == null )
            return;
        if ( Game.IsSimulationPaused() )
            return;

        if ( this.MatchState != MatchStateID.Idle )
            return;

        MonsterUpdate();
    }

    /// <summary>
    /// Calls exactly one per-state handler per frame; a state with no branch is reported as an
    /// error and left unchanged.
    /// </summary>
    void MonsterUpdate()
    {
        s_playedUserDirectedFeedbackThisFrame = false;
        if ( this.MonsterState == MonsterStateID.Idle )
            MonsterUpdate_Idle();
        else if ( this.MonsterState == MonsterStateID.Harvest )
            MonsterUpdate_Harvest();
        else if ( this.MonsterState == MonsterStateID.Build )
            MonsterUpdate_Build();
        else if ( this.MonsterState == MonsterStateID.WorkOn )
            MonsterUpdate_WorkOn();
        else if ( this.MonsterState == MonsterStateID.DropItem )
            this.BeingUpdate_DropItem();
        else if ( this.MonsterState == MonsterStateID.Attack )
            MonsterUpdate_Attack();
        else if ( this.MonsterState == MonsterStateID.Wander )
            this.BeingUpdate_Wander();
        else if ( this.MonsterState == MonsterStateID.Sleep )
            MonsterUpdate_SleepOrRelax( HomeEnterReasonID.Sleep );
        else if ( this.MonsterState == MonsterStateID.Relax )
            MonsterUpdate_SleepOrRelax( HomeEnterReasonID.Relax );
        else
            GuiManager.ErrorMessage( "Unhandled Monster State: " + this.MonsterState );
    }

    /// <summary>
    /// Every return to idle also hands control back to the AI by resetting AutonomyLevel to
    /// Autonomous.
    /// </summary>
    protected override void SetToIdle()
    {
        base.SetToIdle();
        this.MonsterState = MonsterStateID.Idle;
        this.AutonomyLevel = AutonomyLevelID.Autonomous;
    }

    /// <summary>
    /// Called before saving so harvest, build, work-on and attack states don't need saving.
    /// Sleeping, relaxing and carrying dragons keep their state because drops are not forced.
    /// </summary>
    public static void Save_TryForceAllMonstersToIdle()
    {
        foreach ( Monster monster in Monsters )
            monster.SetToIdleIfInterruptible( false );
    }

    /// <summary>
    /// Returns true if monster is set to idle.
    /// </summary>
    public bool SetToIdleIfInterruptible( bool allowForceDropOfItem )
    {
        // Carrying dragons can be interrupted only when forcing is allowed and the forced drop
        // succeeds; otherwise the call returns false with the state unchanged.
        if ( this.MonsterState == MonsterStateID.DropItem )
        {
            if ( allowForceDropOfItem )
            {
                if ( !this.TryForceDropCarriedItem( false ) )
                    return false;
            }
            else
                return false;
        }
        else if ( this.MonsterState == MonsterStateID.Sleep || this.MonsterState == MonsterStateID.Relax )
            return false;
        else if ( this.MonsterState == MonsterStateID.Harvest )
            this.StopHarvesting();
        else if ( this.MonsterState == MonsterStateID.Build )
            this.StopBuilding();
        else if ( this.MonsterState == MonsterStateID.WorkOn )
            this.StopWorkingOn();
        else if ( this.MonsterState == MonsterStateID.Idle || this.MonsterState == MonsterStateID.Wander )
        {
        }
        else if ( this.MonsterState == MonsterStateID.Attack )
            this.StopAttacking();
        else
        {
            GuiManager.ErrorMessage( "Unhandled state in Monster.cs::SetToIdleIfInterruptible()" );
            return false;
        }
        // Reached only by interruptible states, after their Stop method has released reservations
        // or attack bookkeeping.
        SetToIdle();
        return true;
    }

    /// <summary>
    /// Waits out the idle timer and then decides. Autonomy can be blocked globally or, in home
    /// areas, by the camp setting.
    /// </summary>
    void MonsterUpdate_Idle()
    {
        if ( !Cheat_AllAutonomyOn )
            return;

        if ( !Game.CampAutonomyOn
             && Game.InAHomeArea )
            return;

        // The timer keeps running while the dragon is selected or highlighted, so a decision that
        // is already due fires as soon as it is released.
        m_idleTimer.Update( Time.deltaTime );

        if ( this.Selected || this.Highlighted )
            return;

        if ( m_idleTimer.Done )
            ChooseAnAutonomousAction();
    }

    /// <summary>
    /// Under the newer sleeping rules the bar shows rarity. Otherwise home areas show counted
    /// actions, with {0} as actions left and {1} as definition capacity, for example 3 of 5, and
    /// other levels show the unlimited label.
    /// </summary>
    public override string GetDescriptionForInfoBar()
    {
        // new monster sleeping behaviour is active: show rarity, description
        if (MergeDragonsAppConfig.IS_NEW_DRAGON_SLEEPING_ACTIVE)
            return ScriptLocalization.Script.Rarity_Dragon_Label + " " + this.MonsterDef.Rarity.Name;

        // old monster sleeping behaviour: show amount of actions left
        string label = ScriptLocalization.Script.Dragon_ActionsLeft_Unlimited;
        if ( Game.Instance.CurrentLevel.Data.IsAHomeArea )
        {
            label = ScriptLocalization.Script.Dragon_ActionsLeft_Counted;
            label = label.Replace( "{0}", m_workCapacityLeft.ToString() );
            label = label.Replace( "{1}", this.MonsterDef.WorkCapacity.ToString() );
        }
        return label + " " + this.Definition.DescriptionShort_Base;
    }

    /// <summary>
    /// First pass takes the fastest free dragon, one that is idle or wandering; second pass takes
    /// the fastest one not in a home that can be interrupted. Carrying dragons are never forced to
    /// drop here, so they fail both passes.
    /// </summary>
    public static Monster GetMostEligibleBuilder()
    {
        foreach ( Monster monster in BestBuilders )
            if ( monster.IsFreeToBuild() && monster.SetToIdleIfInterruptible( false ) )
                return monster;

        foreach ( Monster monster in BestBuilders )
            if ( monster.CanInterruptToBuild() && monster.SetToIdleIfInterruptible( false ) )
                return monster;

        return null;
    }

    /// <summary>
    /// Keeps MonsterState in step with the base wander behaviour, so MonsterUpdate sends the wander
    /// frames to BeingUpdate_Wander.
    /// </summary>
    protected override void SetToWander()
    {
        base.SetToWander();
        this.MonsterState = MonsterStateID.Wander;
    }

    /// <summary>
    /// Picking up a dragon interrupts its job, forcing a drop if it is carrying, and shows its
    /// first name; sleeping or relaxing dragons keep their state.
    /// </summary>
    public override void Select()
    {
        base.Select();
        SetToIdleIfInterruptible( true );
        SetLabel( FirstName );
    }

    public override void Deselect()
    {
        base.Deselect();
        ClearLabel();
    }

    /// <summary>
    /// AI
    /// </summary>
    void ChooseAnAutonomousAction()
    {
        bool actionFound = false;
        // A: Attack
        List<DrawnObject> potentialEnemyTargets = GetPotentialEnemyTargets();
        if ( potentialEnemyTargets.Count > 0 )
        {
            DrawnObject target = GetClosestEnemy( potentialEnemyTargets );
            this.InitiateAttackOn( target );
            actionFound = true;
        }

        // B: Sleep or Build, or Relax
        if ( !actionFound && Game.InAHomeArea )
        {
            // Out of energy in a home area ends the choice here: the dragon sleeps, or gets a
            // filler action if no home exists, and never builds or harvests.
            if ( m_workCapacityLeft <= 0 || DEBUG.ForceAllMonstersToSleep )
            {
                actionFound = TrySendToSleep();
                if ( !actionFound )
                {
                    PickFillerAction();
                    return;
                }
            }
			else if ( ( IsBoardTooFullOfActiveMonsters() && Globals.Chance( k_relaxChanceWhenBoardTooFullOfMonsters ) ) 
                || DEBUG.ForceAllMonstersToRelax )
			{
				actionFound = TrySendToRelax();
			}
        }

        // C: Harvest, Build, Work On
        if ( !actionFound )
        {
            // Builders always look for build work, and other dragons do so 30% of the time.
            if ( this.MonsterDef.MonsterType == MonsterTypeID.Builder || Globals.Chance( k_buildChanceForNonBuilder ) )
                if ( Buildings.BuildingAvailableForWork() )
                    actionFound = Buildings.TryReserveABuildTarget( this, AutonomyLevelID.Autonomous );

            if ( !actionFound
                && this.MonsterDef.Harvests
                && !this.HarvesterCapHit )
            {
                // The only case that blocks harvesting here is a home area with exactly 2 total
                // power while one dragon is already harvesting or dropping; all other cases go on
                // to the board-space check.
                if ( !Game.InAHomeArea
                    || ( Game.InAHomeArea && TotalDragonPower != 2 )
                    || ( Game.InAHomeArea && TotalDragonPower == 2 && !this.HarvesterCapForHomeStartHit ) )
                {
                    // With no room to drop a harvest, the dragon shows a need-space message
                    // instead and falls through to a filler action.
                    if ( !Singleton<Board>.Instance.BoardTooFullForBeingToHarvest )
                        actionFound = TryFindHarvestTarget();
                    else
                        FloatingText.CreateInfoText( ScriptLocalization.Script.Info_NeedMoreSpace, InfoTextColorID.Red, this );
                }
            }
        }

        if ( actionFound )
            return;

        PickFillerAction();
    }

    /// <summary>
    /// Over dead tiles the dragon mostly stays idle, restarting its idle timer, and wanders 20% of
    /// the time; elsewhere it always wanders.
    /// </summary>
    void PickFillerAction()
    {
        if ( IsOverDeadTile() )
        {
            if ( Globals.Chance( k_wanderChanceIfOverDeadTiles ) )
                this.SetToWander();
            else
                this.SetToIdle();
        }
        else
            this.SetToWander();
    }

    /// <summary>
    /// Energy runs out only in home areas; on other levels this returns true even at 0.
    /// </summary>
    public bool HasWorkCapacityAvailable()
    {
        if ( this.m_workCapacityLeft <= 0 && Game.InAHomeArea )
            return false;
        return true;
    }

    /// <summary>
    /// Player drop handler, also reused by group orders. Breakable targets are attacked without
    /// spending energy; otherwise energy is checked, then build, harvest and work-on are tried in
    /// that order, and only the first that succeeds is used.
    /// </summary>
    protected override void DroppedOnPotentialActionObject( DrawnObject potentialTarget, bool showFeedbackTextIfAvailable )
    {
        // A dragon that is busy ignores the drop, which is why callers first call
        // SetToIdleIfInterruptible.
        if ( this.MonsterState != MonsterStateID.Idle )
            return;

        if ( potentialTarget.Definition.DragonBreakable && potentialTarget.AvailableForGeneralUse() )
        {
            GoalManager.DropDragonOnObject( potentialTarget );
            InitiatePlayerDirectedAttackOn( potentialTarget );
            return;
        }

        // If we have no energy left, let the player know and bail.
        if ( !this.HasWorkCapacityAvailable() )
        {
            // Group orders pass true here, so a tired dragon also shows the too-tired text when it
            // is sent by a tap.
            if ( showFeedbackTextIfAvailable )
                FloatingText.CreateInfoText( ScriptLocalization.Script.Info_TooTired, InfoTextColorID.Red, this );
            return;
        }
        
        if ( potentialTarget.TryReserveForBuild( this ) )
        {
            GoalManager.DropDragonOnObject( potentialTarget );
            this.InitiateBuildOnReservedObject( potentialTarget, AutonomyLevelID.UserDirected );
            PlayUserDirectedFeedback();
        }
        else if ( potentialTarget.TryReserveForHarvest( this, AutonomyLevelID.UserDirected ) )
        {
            GoalManager.DropDragonOnObject( potentialTarget );
            this.InitiateHarvestOnReservedObject( potentialTarget, AutonomyLevelID.UserDirected );
            PlayUserDirectedFeedback();
        }
        else if ( potentialTarget.WorkOnIsAvailable() )
        {
            GoalManager.DropDragonOnObject( potentialTarget );
            this.InitiateWorkOnObject( potentialTarget, AutonomyLevelID.UserDirected );
            PlayUserDirectedFeedback();
        }
    }

    /// <summary>
    /// Plays the drop sound and particle effect at the target. A 5% chance adds a spoken shout.
    /// </summary>
    void PlayUserDirectedFeedback()
    {
        if ( !s_playedUserDirectedFeedbackThisFrame )
        {
            Singleton<AudioManager>.Instance.PlayAt( Singleton<AudioManager>.Instance.SFX_MonsterUserDirectedActionDrop, this.DrawnObjectPosition, 1.0f );
            // Uses m_actionTarget, which the Initiate call just before this has set to the
            // dropped-on object.
            Globals.CreateFromPrefabAt( "ParticleRoot_UserDirectedAction", m_actionTarget.transform.position );
        }
        if ( Globals.Chance( 0.05f ) )
            Shouts.Shout( ShoutCategoryID.UserDirect, ShoutPrefabID.FloatingTextPro_ShoutYelloPurple, this );
    }

    /// <summary>
    /// Drag preview: the target is highlighted with an action label when it can be destroyed, built
    /// or harvested by this idle dragon. Any other case, including a busy dragon, hides the
    /// highlight and returns false.
    /// </summary>
    protected override bool UpdateDragTargetFeedback( DrawnObject dropTarget )
    {
        bool droppable = false;
        string actionText = string.Empty;

        if ( this.MonsterState != MonsterStateID.Idle )
            droppable = false;
        else if ( dropTarget.Definition.DragonBreakable && dropTarget.AvailableForGeneralUse() )
        {
            droppable = true;
            actionText = ScriptLocalization.Script.ActionText_Destroy;
            ClearLabel();
        }
        else if ( dropTarget.Build_IsAvailable() )
        {
            droppable = true;
            actionText = ScriptLocalization.Script.ActionText_Build;
            ClearLabel();
        }
        else if ( dropTarget.Harvest_IsAvailable( AutonomyLevelID.UserDirected ) )
        {
            droppable = true;
            actionText = ScriptLocalization.Script.ActionText_Harvest;
            ClearLabel();
        }

        if ( droppable )
        {
            ShowDropTargetHighlight( dropTarget, actionText );
            return true;
        }
        else
        {
            HideDropTargetHighlightAndInfo();
            return false;
        }
    }
	#endregion

	#region Build Actions
	/// <summary>
	/// Walks to the target, spends one capacity on arrival and then adds progress every frame until
	/// construction is done. A bad target, or the player picking the target up, stops the build.
	/// </summary>
	void MonsterUpdate_Build()
    {
        if ( this.BadActionTarget() )
        {
            this.StopBuilding();
            this.SetToIdle();
            return;
        }
        if ( this.BeingSubState_UseObjectState == BeingSubState_UseObjectStateID.EnRoute )
        {
            float moveSpeed = this.MonsterDef.WalkSpeed;
            if ( this.AutonomyLevel == AutonomyLevelID.UserDirected )
                moveSpeed *= k_userDirectedMoveSpeedMultiplier;
            this.Update_EnRoute( moveSpeed );
        }
        else if ( this.BeingSubState_UseObjectState == BeingSubState_UseObjectStateID.JustArrivedAtObject )
        {
            this.BeingSubState_UseObjectState = BeingSubState_UseObjectStateID.UsingObject;
            MonsterAnim.PlayBuild( this );
            // Capacity is spent once per build trip on arrival, not per unit of progress.
            TryUseAWorkCapacity();
        }
        else if ( this.BeingSubState_UseObjectState == BeingSubState_UseObjectStateID.UsingObject )
        {
            if ( m_actionTarget.Selected )
            {
                this.StopBuilding();
                this.SetToIdle();
                return;
            }
            // Progress grows with time and build speed. Example: at 0.02 s per frame and
            // multiplier 1.5, each frame adds 0.03.
            float buildChunk = Time.deltaTime * this.MonsterDef.BuildSpeedMultiplier;
            m_actionTarget.Constructible.AddProgress( buildChunk );

            if ( m_actionTarget.Constructible.Done )
            {
                this.StopBuilding();
                this.SetToIdle();
            }
        }
    }

    void StopBuilding()
    {
        MonsterAnim.StopBuild( this );
        if ( m_actionTarget != null )
        {
            m_actionTarget.ReleaseFromUse( this );
            m_actionTarget = null;
        }
    }

    /// <summary>
    /// Sends every autonomous dragon that is wandering, idle, carrying or harvesting and has
    /// energy. If none can go and nobody is already on the target, a no-dragons message appears.
    /// </summary>
    public static void SendAllAvailableToWorkOn( DrawnObject target )
    {
        if ( !target.WorkOnIsAvailable() )
            return;

        int monstersSent = 0;
        foreach ( Monster monster in Monster.Monsters )
        {
            if ( monster.MonsterState != MonsterStateID.Wander
                 && monster.MonsterState != MonsterStateID.Idle
                 && monster.MonsterState != MonsterStateID.DropItem
                 && monster.MonsterState != MonsterStateID.Harvest )
                continue;
            if ( monster.AutonomyLevel == AutonomyLevelID.Autonomous )
            {
                if ( monster.HasWorkCapacityAvailable()
                     && monster.SetToIdleIfInterruptible( true ) )
                {
                    monster.DroppedOnPotentialActionObject( target, true );
                    target.Deselect();
                    monstersSent++;
                    LevelUtils.Stats.orderCount++;
                }
            }
        }
        if ( monstersSent == 0 && !target.HasUsers && !target.HasDragonAttackers )
            FloatingText.CreateInfoText( ScriptLocalization.Script.Info_NoDragonsAvailable, InfoTextColorID.Red, target );
    }
	#endregion

	#region Work On Actions
	/// <summary>
	/// Walks to the object, spends a capacity on arrival, then adds work every frame. Each time the
	/// 0.5 s timer ends it spends another capacity, stopping when none is left.
	/// </summary>
	void MonsterUpdate_WorkOn()
    {
        if ( this.BadActionTarget() )
        {
            this.StopWorkingOn();
            this.SetToIdle();
            return;
        }
        if ( this.BeingSubState_UseObjectState == BeingSubState_UseObjectStateID.EnRoute )
        {
            float moveSpeed = this.MonsterDef.WalkSpeed;
            if ( this.AutonomyLevel == AutonomyLevelID.UserDirected )
                moveSpeed *= k_userDirectedMoveSpeedMultiplier;
            this.Update_EnRoute( moveSpeed );
        }
        else if ( this.BeingSubState_UseObjectState == BeingSubState_UseObjectStateID.JustArrivedAtObject )
        {
            // A missing WorkableComponent is only logged here; the UsingObject step will still
            // call into it.
            if ( this.m_actionTarget.WorkableComponent == null )
                GuiManager.ErrorMessage( "Dragon is trying to Work On an object that has now WorkableOn component: " + this.m_actionTarget.name );
            this.BeingSubState_UseObjectState = BeingSubState_UseObjectStateID.UsingObject;
            MonsterAnim.PlayBuild( this );
            TryUseAWorkCapacity();
            m_workOnTimer.Reset();
        }
        else if ( this.BeingSubState_UseObjectState == BeingSubState_UseObjectStateID.UsingObject )
        {
            m_workOnTimer.Update( Time.deltaTime );

            if ( m_actionTarget.Selected )
            {
                this.StopWorkingOn();
                this.SetToIdle();
                return;
            }
            // Work per frame is VisibleLevel times the fraction of a cycle elapsed. Example: 0.05
            // s of a 0.5 s cycle at level 3 adds 0.3, so one full cycle adds 3.
            float workWedgePercent = Time.deltaTime / m_workOnTimer.OriginalTime;

            // Spend energy in chunks 
            m_actionTarget.WorkableComponent.AddWorkProgress( this.Definition.VisibleLevel * workWedgePercent );
            if ( m_workOnTimer.Done )
            {
                // m_workCapacityLeft is never lowered outside home areas, so there the loop only
                // ends through a bad or selected target.
                if ( m_workCapacityLeft > 0 )
                {
                    m_workOnTimer.Reset();
                    TryUseAWorkCapacity();
                }
                else
                {
                    this.StopWorkingOn();
                    this.SetToIdle();
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Stops the build animation and clears the target.
    /// </summary>
    void StopWorkingOn()
    {
        MonsterAnim.StopBuild( this );
        if ( m_actionTarget != null )
            m_actionTarget = null;
    }
	#endregion

	#region Harvest Actions
	/// <summary>
	/// Prefers the player's last harvest intent: first the exact object, then objects of the same
	/// definition, then any harvestable. The candidates are shuffled copies, so dragons don't all
	/// pile onto the first entries.
	/// </summary>
	bool TryFindHarvestTarget()
    {
        if ( m_userCampIntent.ItemsAvailableForIntent( MonsterStateID.Harvest ) )
        {
            if ( m_userCampIntent.Target != null
                && m_userCampIntent.Target.Verify()
                && m_userCampIntent.Target.TryReserveForHarvest( this, AutonomyLevelID.Autonomous ) )
            {
                this.InitiateHarvestOnReservedObject( m_userCampIntent.Target, AutonomyLevelID.Autonomous );
                return true;
            }

            // Looks up the object list for the intent's definition.
            List<DrawnObject> specificHarvestablesToTry = Globals.RandomizedListCopy( DrawnObject.DrawnObjectLists[m_userCampIntent.TargetDef] );
            if ( TryFindHarvestTarget_FromList( specificHarvestablesToTry ) )
                return true;
        }

        List<DrawnObject> harvestablesToTry = Globals.RandomizedListCopy( DrawnObject.Harvestables );
        if ( TryFindHarvestTarget_FromList( harvestablesToTry ) )
            return true;

        return false;
    }

    /// <summary>
    /// Takes the first object in the list that accepts a reservation, so the object is claimed
    /// before the dragon sets off.
    /// </summary>
    bool TryFindHarvestTarget_FromList( List<DrawnObject> harvestablesToTry )
    {
        foreach ( DrawnObject harvestTarget in harvestablesToTry )
            if ( harvestTarget.TryReserveForHarvest( this, AutonomyLevelID.Autonomous ) )
            {
                this.InitiateHarvestOnReservedObject( harvestTarget, AutonomyLevelID.Autonomous );
                return true;
            }
        return false;
    }

    /// <summary>
    /// Expects the target to be reserved already. It sets state and sub-state so
    /// MonsterUpdate_Harvest walks there next frame, and remembers the target when the player chose
    /// it.
    /// </summary>
    void InitiateHarvestOnReservedObject( DrawnObject target, AutonomyLevelID autonomyLevel )
    {
        m_actionTarget = target;
        this.MonsterState = MonsterStateID.Harvest;
        this.BeingSubState_UseObjectState = BeingSubState_UseObjectStateID.EnRoute;
        this.AutonomyLevel = autonomyLevel;
        if ( autonomyLevel == AutonomyLevelID.UserDirected )
            m_userCampIntent.Set( target, MonsterStateID.Harvest );
    }

    /// <summary>
    /// Same setup as the harvest version but for building; GetMostEligibleBuilder callers reserve
    /// the target first.
    /// </summary>
    public void InitiateBuildOnReservedObject( DrawnObject target, AutonomyLevelID autonomyLevel )
    {
        m_actionTarget = target;
        this.MonsterState = MonsterStateID.Build;
        this.BeingSubState_UseObjectState = BeingSubState_UseObjectStateID.EnRoute;
        this.AutonomyLevel = autonomyLevel;
        if ( autonomyLevel == AutonomyLevelID.UserDirected )
            m_userCampIntent.Set( target, MonsterStateID.Build );
    }

    /// <summary>
    /// Same setup for work-on; no reservation is made, since work-on only checks WorkOnIsAvailable.
    /// </summary>
    public void InitiateWorkOnObject( DrawnObject target, AutonomyLevelID autonomyLevel )
    {
        m_actionTarget = target;
        this.MonsterState = MonsterStateID.WorkOn;
        this.BeingSubState_UseObjectState = BeingSubState_UseObjectStateID.EnRoute;
        this.AutonomyLevel = autonomyLevel;
        if ( autonomyLevel == AutonomyLevelID.UserDirected )
            m_userCampIntent.Set( target, MonsterStateID.WorkOn );
    }

    /// <summary>
    /// Walks to the target, sets the harvest time on arrival, counts it down and then finishes the
    /// harvest. A bad target, or the player picking the target up, cancels the harvest.
    /// </summary>
    void MonsterUpdate_Harvest()
    {
        if ( this.BadActionTarget() )
        {
            this.StopHarvesting();
            this.SetToIdle();
            return;
        }
        if ( this.BeingSubState_UseObjectState == BeingSubState_UseObjectStateID.EnRoute )
        {
            float moveSpeed = this.MonsterDef.WalkSpeed;
            if ( this.AutonomyLevel == AutonomyLevelID.UserDirected )
                moveSpeed *= k_userDirectedMoveSpeedMultiplier;
            this.Update_EnRoute( moveSpeed );
        }
        else if ( this.BeingSubState_UseObjectState == BeingSubState_UseObjectStateID.JustArrivedAtObject )
        {
            // Harvest time is scaled by speed. Example: HarvestSeconds 10 with multiplier 2 gives
            // 5 seconds.
            m_harvestSecondsLeft = m_actionTarget.Definition.HarvestSeconds;
            m_harvestSecondsLeft /= this.MonsterDef.HarvestSpeedMultiplier;
            this.BeingSubState_UseObjectState = BeingSubState_UseObjectStateID.UsingObject;
            AttachProgressBar( "NGUI_InWorld_ProgressMeter_Harvest", UpdateProgressMeterEvent_Harvest );
            MonsterAnim.PlayHarvest( this );
        }
        else if ( this.BeingSubState_UseObjectState == BeingSubState_UseObjectStateID.UsingObject )
        {
            if ( m_actionTarget.Selected )
            {
                this.StopHarvesting();
                this.SetToIdle();
                return;
            }
            m_harvestSecondsLeft -= Time.deltaTime;
            if ( m_harvestSecondsLeft <= 0 )
                FinishHarvest();
        }
    }

    /// <summary>
    /// Order matters: the bar is removed, the object yields its carry item, CarryAndDrop switches
    /// the state to DropItem, capacity is spent, and then the reservation is released.
    /// StopHarvesting does not change the state, so the dragon stays in DropItem.
    /// </summary>
    void FinishHarvest()
    {
        DetachProgressBar();
        DrawnObject carryObject = m_actionTarget.Harvest();
        CarryAndDrop( carryObject );
        TryUseAWorkCapacity();
        this.StopHarvesting();
    }

    /// <summary>
    /// Releases the harvest reservation so other dragons can take the target, and clears the
    /// target.
    /// </summary>
    void StopHarvesting()
    {
        MonsterAnim.StopHarvest( this );
        if ( m_actionTarget != null )
        {
            m_actionTarget.ReleaseFromHarvestReservation( this );
            m_actionTarget = null;
        }
    }
	#endregion

	#region Carry
	/// <summary>
	/// MonsterState is set before the base call, so the state machine hands DropItem frames to the
	/// base drop logic. The idle timer is also moved into the short post-harvest range so the next
	/// decision comes sooner.
	/// </summary>
	public override void CarryAndDrop( DrawnObject carryObject )
    {
        this.MonsterState = MonsterStateID.DropItem;
        base.CarryAndDrop( carryObject );
        m_idleTimer.TimeTravelTo( k_idleTimeRangeJustHarvested.Random() );
    }

    /// <summary>
    /// A player-forced drop leaves the item alone. Any other drop of a constructible item the
    /// dragon can reserve leads straight into building it.
    /// </summary>
    protected override void JustDroppedCarryItem( DrawnObject carryItem, bool wasForcedByPlayerInteraction )
    {
        if ( wasForcedByPlayerInteraction )
            return;

        // Was forcibly dropped, or dropped onto board not a special target, so let it build automatically if needed.
        if ( carryItem.Constructible != null && carryItem.TryReserveForBuild( this ) )
            this.InitiateBuildOnReservedObject( carryItem, AutonomyLevelID.Autonomous );
    }
	#endregion

	#region Actions Drag and Drop
	/// <summary>
	/// Fraction of the harvest done. Example: total 10/2 = 5 s with 2 s left gives (5 - 2) / 5 =
	/// 0.6.
	/// </summary>
	protected void UpdateProgressMeterEvent_Harvest( UIProgressBar uiProgressBar, UILabel optionalUILabel )
    {
        if ( uiProgressBar == null )
        {
            GuiManager.ErrorMessage( this + " Dragon has a uiProgressBar that is null in UpdateProgressMeter_Harvest()!" );
            return;
        }
        uiProgressBar.value = ( ( m_actionTarget.Definition.HarvestSeconds / this.MonsterDef.HarvestSpeedMultiplier ) - m_harvestSecondsLeft ) / ( ( m_actionTarget.Definition.HarvestSeconds / this.MonsterDef.HarvestSpeedMultiplier ) );
    }

    /// <summary>
    /// Double-tap order: first tries one autonomous idle or wandering dragon with energy, then any
    /// autonomous dragon with energy that is not attacking. Only one dragon is sent.
    /// </summary>
    public static void TrySendDragonToInteractWithTarget_FromDoubleTap( DrawnObject target )
    {
        if ( !target.HasActionsAvailable( AutonomyLevelID.UserDirected ) )
            return;

        bool successfullySent = false;
        foreach ( Monster monster in Monsters )
        {
            if ( monster.MonsterState != MonsterStateID.Wander
                 && monster.MonsterState != MonsterStateID.Idle )
                continue;
            if ( monster.AutonomyLevel == AutonomyLevelID.Autonomous )
            {
                if ( monster.HasWorkCapacityAvailable()
                     && monster.SetToIdleIfInterruptible( true ) )
                {
                    monster.DroppedOnPotentialActionObject( target, true );
                    successfullySent = true;
                    target.Deselect();
                    LevelUtils.Stats.orderCount++;
                    break;
                }
            }
        }
        if ( !successfullySent )
            foreach ( Monster monster in Monsters )
            {
                if ( monster.MonsterState == MonsterStateID.Attack )
                    continue;
                if ( monster.AutonomyLevel == AutonomyLevelID.Autonomous )
                {
                    if ( monster.HasWorkCapacityAvailable()
                        && monster.SetToIdleIfInterruptible( true ) )
                    {
                        monster.DroppedOnPotentialActionObject( target, true );
                        successfullySent = true;
                        target.Deselect();
                        LevelUtils.Stats.orderCount++;
                        break;
                    }
                }
            }
        // The message appears only if no dragon was sent and the target has no users or attackers
        // already.
        if ( !successfullySent )
        {
            if ( !target.HasUsers
                 && !target.HasDragonAttackers )
            {
                FloatingText.CreateInfoText( ScriptLocalization.Script.Info_NoDragonsAvailable, InfoTextColorID.Red, target );
            }
        }
    }
	#endregion

	#region Sleeping and Relaxing
	/// <summary>
	/// Walks to the home, plays the go-inside animation, waits for it to end and then enters the
	/// home. Selecting or highlighting the dragon, or losing the target, sends it back to idle.
	/// </summary>
	void MonsterUpdate_SleepOrRelax( HomeEnterReasonID sleepOrRelax )
    {
        if ( this.BadActionTarget() )
        {
            this.SetToIdle();
            return;
        }
        if ( this.Selected || this.Highlighted )
        {
            this.SetToIdle();
            return;
        }
        // Sleep and relax trips always use plain walk speed, even when the player set things
        // going.
        if ( BeingSubState_UseObjectState == BeingSubState_UseObjectStateID.EnRoute )
            this.Update_EnRoute( MonsterDef.WalkSpeed );
        else if ( BeingSubState_UseObjectState == BeingSubState_UseObjectStateID.JustArrivedAtObject )
        {
            // A relaxing dragon checks again on arrival; if the board is no longer crowded, it
            // goes back to idle instead of entering.
            if ( sleepOrRelax == HomeEnterReasonID.Relax && !IsBoardTooFullOfActiveMonsters() && !DEBUG.ForceAllMonstersToRelax )
            {
                this.SetToIdle();
                return;
            }
            // The delay matches the go-inside animation length, so EnterHome runs only once the
            // animation has played.
            m_monsterStateDelay.Set( MonsterAnim.k_PlayGoInside_AnimTime );
            this.BeingSubState_UseObjectState = BeingSubState_UseObjectStateID.StartUsingObject;
            MonsterAnim.PlayGoInside( this, this.m_actionTarget.Home );
        }
        else if ( BeingSubState_UseObjectState == BeingSubState_UseObjectStateID.StartUsingObject )
        {
            m_monsterStateDelay.Update( Time.deltaTime );
            if ( m_monsterStateDelay.Going )
                return;
            this.m_actionTarget.Home.EnterHome( this, sleepOrRelax, false );
            this.BeingSubState_UseObjectState = BeingSubState_UseObjectStateID.UsingObject;
        }
        else if ( BeingSubState_UseObjectState == BeingSubState_UseObjectStateID.UsingObject )
        {
        }
    }
	#endregion Sleep and Relax

	#region Harvest, Build, Work On
	/// <summary>
	/// Spends one action. Under the newer sleeping rules in home areas, the shared controller
	/// handles the count and sends dragons to sleep when it runs out. Otherwise this dragon's own
	/// count goes down, in home areas only.
	/// </summary>
	void TryUseAWorkCapacity()
    {
        // check if new sleeping part is active
        if (MergeDragonsAppConfig.IS_NEW_DRAGON_SLEEPING_ACTIVE && Game.InAHomeArea)
        {
            // If the sleep period is already on, the action is not spent; the dragon heads to
            // sleep.
            if (GGDragonSleepingController.AreDragonsSleeping())
            {
                TrySendToSleep();
                return;
            }

            // try refresh work capacity, if failed then send dragons to sleep
            if (!GGDragonSleepingController.TryUseAction())
            {
                GGDragonSleepingController.RefreshDragonSleepStatus();
            }
        }
        else
        {
            // old sleep behaviour
            if (Game.InAHomeArea)
                m_workCapacityLeft--;

            // Keeps the count from going below zero, so the checks against <= 0 and > 0 stay
            // meaningful.
            if (m_workCapacityLeft < 0)
                this.m_workCapacityLeft = 0;
        }
    }

    /// <summary>
    /// Shows or hides the dragon's root object and keeps its ActiveMonsters membership in step,
    /// without duplicates.
    /// </summary>
    public void SetActiveState( bool active )
    {
        this.Root.SetActive( active );
        if ( active )
        {
            if ( !ActiveMonsters.Contains( this ) )
                ActiveMonsters.Add( this );
        }
        else
            ActiveMonsters.Remove( this );
    }

    /// <summary>
    /// Zeroes energy, interrupts the current job (forcing a drop if needed), then sends the dragon
    /// to a home to sleep.
    /// </summary>
    public void ForceSleep()
    {
        this.m_workCapacityLeft = 0;
        SetToIdleIfInterruptible( true );
        TrySendToSleep();
    }

    /// <summary>
    /// Picks the home whose occupants have the fewest sleep seconds left, breaking ties with a coin
    /// flip. Example: homes at 30, 10 and 10 give one of the 10s. Returns false with an error when
    /// the level has no homes.
    /// </summary>
    public bool TrySendToSleep()
    {
        if ( !DrawnObject.CategoryObjects.ContainsKey( CategoryID.MonsterHouse ) )
        {
            GuiManager.ErrorMessage( "Monster could not find any Monster Homes in this level!" );
            return false;
        }
        List<DrawnObject> homes = DrawnObject.CategoryObjects[CategoryID.MonsterHouse];
        if ( homes.Count == 0 )
        {
            GuiManager.ErrorMessage( "Monster found a list of Monster Homes, but nothing was in it for this level!" );
            return false;
        }
        Component_MonsterHome preferredHome = null;
        float fewestSecondsLeft = float.MaxValue;
        foreach ( DrawnObject home in homes )
        {
            float sleepSecondsLeft = home.Home.GetSleepSecondsLeftForAllOccupants();
            // The first home is always taken, so with a non-empty list preferredHome is never left
            // null after the loop.
            if ( preferredHome == null
                 || sleepSecondsLeft < fewestSecondsLeft
                 || ( sleepSecondsLeft == fewestSecondsLeft && Globals.CoinFlip() ) )
            {
                preferredHome = home.Home;
                fewestSecondsLeft = sleepSecondsLeft;
            }
        }

        m_actionTarget = preferredHome.m_drawnObject;
        this.MonsterState = MonsterStateID.Sleep;
        this.BeingSubState_UseObjectState = BeingSubState_UseObjectStateID.EnRoute;
        this.AutonomyLevel = AutonomyLevelID.Autonomous;
        return true;
    }

    /// <summary>
    /// Refills from the definition plus any bonus and resets the initial value to match. Example:
    /// capacity 5 with bonus 2 gives 7 for both.
    /// </summary>
    public void RefreshWorkCapacity( int bonusEnergy = 0 )
    {
        m_workCapacityLeft = this.MonsterDef.WorkCapacity;
        m_workCapacityLeft += bonusEnergy;
        m_workCapacityInitial = m_workCapacityLeft;
    }

    /// <summary>
    /// Records the home the dragon just left as its home object, then hands control back to wander
    /// or idle.
    /// </summary>
    public void ExitedHome( bool setToWander, DrawnObject homeObject )
    {
        this.m_beingHomeObject = homeObject;
        if ( setToWander )
            this.SetToWander();
        else
            this.SetToIdle();
    }

    /// <summary>
    /// Relaxing uses a random home rather than the least busy one. A null or invalid pick is logged
    /// and the call returns false, so the dragon can fall through to other actions.
    /// </summary>
    bool TrySendToRelax()
    {
        if ( !DrawnObject.CategoryObjects.ContainsKey( CategoryID.MonsterHouse ) )
        {
            GuiManager.ErrorMessage( "Monster could not find any Monster Homes in this level!" );
            return false;
        }
        List<DrawnObject> homes = DrawnObject.CategoryObjects[CategoryID.MonsterHouse];
        if ( homes.Count == 0 )
        {
            GuiManager.ErrorMessage( "Monster found a list of Monster Homes, but nothing was in it for this level!" );
            return false;
        }
        DrawnObject home = Globals.RandomElement( homes );
        if ( home == null || !home.Verify() )
        {
            GuiManager.ErrorMessage( "Got a Monster Home from a category list, but it was null: " + home );
            return false;
        }

        m_actionTarget = home;
        this.MonsterState = MonsterStateID.Relax;
        this.BeingSubState_UseObjectState = BeingSubState_UseObjectStateID.EnRoute;
        this.AutonomyLevel = AutonomyLevelID.Autonomous;
        return true;
    }
	#endregion

	#region Combat
	/// <summary>
	/// Faces the enemy, enters the attack state at GetIntoPosition, starts the projectile launcher
	/// and chooses where to stand.
	/// </summary>
	void InitiateAttackOn( DrawnObject enemy )
    {
        this.SetFlipTarget( enemy );
        MonsterState = MonsterStateID.Attack;
        BeingSubstate_InBattleState = BeingSubstate_InBattleID.GetIntoPosition;
        m_actionTarget = enemy;
        m_projectileLauncher.StartShootingAt( m_actionTarget );
        ChooseDesiredAttackPosition();
    }

    /// <summary>
    /// Sends the first dragon that is not already attacking and can be interrupted; carrying
    /// dragons drop their item.
    /// </summary>
    public static void TrySendAttackerToTarget( DrawnObject target )
    {
        foreach ( Monster monster in Monster.Monsters )
            if ( monster.MonsterState != MonsterStateID.Attack
                 && monster.SetToIdleIfInterruptible( true ) )
            {
                monster.InitiatePlayerDirectedAttackOn( target );
                return;
            }
    }

    /// <summary>
    /// Sends every dragon that is not already attacking and can be interrupted; sleeping or
    /// relaxing ones stay put.
    /// </summary>
    public static void TrySendAllAttackersToTarget(Enemy enemy )
    {
        foreach ( Monster monster in Monster.Monsters )
        {
            if ( monster.MonsterState != MonsterStateID.Attack
                 && monster.SetToIdleIfInterruptible( true ) )
            {
                monster.InitiatePlayerDirectedAttackOn( enemy );
            }
        }
    }

    /// <summary>
    /// Interrupts a monster even if they're doing an action, including other attack actions!
    /// </summary>
    public void InitiatePlayerDirectedAttackOn( DrawnObject target )
    {
        // InitiateAttackOn overwrites the previous target, so a dragon already attacking is
        // retargeted even though nothing stops its old launcher target here.
        this.InitiateAttackOn( target );

        if ( Globals.Chance( 0.15f ) )
            Shouts.Shout( ShoutCategoryID.BattleCry, ShoutPrefabID.FloatingTextPro_ShoutYelloPurple, this );

        // Indicate we are going after a target
        GameObject redTarget = Globals.CreateFromPrefab( "RedTarget" );
        // The marker is placed at the target's center height, reparented under the target's
        // parent, and then given local x 0 and z -1. It keeps the local height the reparenting
        // worked out.
        redTarget.transform.position = new Vector3( 0, target.DrawnCenter.y, 0 );
        redTarget.transform.parent = target.transform.parent;
        redTarget.transform.localPosition = new Vector3( 0, redTarget.transform.localPosition.y, -1 );

        Singleton<AudioManager>.Instance.PlayAt( Singleton<AudioManager>.Instance.SFX_TargetEnemy,
                                                 redTarget.transform.position,
                                                 1.0f );

        // Records the attack as the player's intent, like the other player-directed actions.
        m_userCampIntent.Set( target, MonsterStateID.Attack );
    }

    /// <summary>
    /// Moves at fast speed into position; on arrival it registers as an attacker once and then
    /// keeps attacking until the target goes bad.
    /// </summary>
    void MonsterUpdate_Attack()
    {
        if ( BadActionTarget() )
        {
            StopAttacking();
            SetToIdle();
            return;
        }
        if ( BeingSubstate_InBattleState == BeingSubstate_InBattleID.GetIntoPosition )
            BeingUpdate_Attack_GetIntoPosition( this.EnemyTarget, MonsterDef.FastSpeed );
        else if ( BeingSubstate_InBattleState == BeingSubstate_InBattleID.JustArrivedAtTarget )
        {
            m_actionTarget.Attackers_DragonStartedAttacking();
            BeingUpdate_Attack_JustArrivedAtTarget();
        }
        else if ( BeingSubstate_InBattleState == BeingSubstate_InBattleID.Attacking )
            BeingUpdate_Attack_Attacking( MonsterDef.FastSpeed );
        else
        {
            GuiManager.ErrorMessage( "Unhandled Attack State in Monster: " + BeingSubstate_InBattleState );
            SetToIdle();
        }
    }

    /// <summary>
    /// Undoes what attacking set up: it removes the dragon from the target's attacker count, stops
    /// facing the target and stops the launcher.
    /// </summary>
    void StopAttacking()
    {
        m_actionTarget.Attackers_DragonFinishedAttacking();
        ClearFlipTarget();
        m_projectileLauncher.StopShootingAt( m_actionTarget );
    }

    /// <summary>
    /// Real enemies come first; breakable objects are considered only when no enemy is attackable
    /// and in range.
    /// </summary>
    List<DrawnObject> GetPotentialEnemyTargets()
    {
        List<DrawnObject> targets = new List<DrawnObject>();
        for ( int index = 0; index < Enemy.Enemies.Count; index++ )
            if ( CanAutonomouslyAttack( Enemy.Enemies[index] ) )
                targets.Add( Enemy.Enemies[index] );

        if ( targets.Count != 0 )
            return targets;

        for ( int enemyIndex = 0; enemyIndex < DrawnObject.LivingDragonBreakables.Count; enemyIndex++ )
            if ( CanAutonomouslyAttack( DrawnObject.LivingDragonBreakables[enemyIndex] ) )
                targets.Add( DrawnObject.LivingDragonBreakables[enemyIndex] );

        return targets;
    }

    /// <summary>
    /// Compares squared distances, which keeps the same order without square roots. A tie keeps the
    /// earlier object, and an empty list returns null.
    /// </summary>
    public DrawnObject GetClosestEnemy( List<DrawnObject> objs )
    {
        DrawnObject bestTarget = null;
        float bestSqrMagnitude = float.MaxValue;
        foreach ( DrawnObject target in objs )
        {
            Vector2 dist = target.Position2D - this.Position2D;
            float sqrMag = dist.SqrMagnitude();

            if ( sqrMag < bestSqrMagnitude )
            {
                bestSqrMagnitude = sqrMag;
                bestTarget = target;
            }
        }
        return bestTarget;
    }

    /// <summary>
    /// Enemies must be attackable; other objects must be free for general use. Either way the
    /// target has to be in attack range.
    /// </summary>
    bool CanAutonomouslyAttack( DrawnObject target )
    {
        if ( target.IsAnEnemy )
        {
            if ( !target.AsEnemy.BeingIsAttackable() )
                return false;
        }
        else
        {
            if ( !target.AvailableForGeneralUse() )
                return false;
        }
        if ( !InRangeToAttack( target ) )
            return false;
        return true;
    }
	#endregion

	#region Helpers
	/// <summary>
	/// Works on a copy, so Monsters is not changed. Each name slot with no dragon left becomes an
	/// empty string.
	/// </summary>
	public static void SetBestDragons( out string bestDragon1, out string bestDragon2, out string bestDragon3 )
    {
        Monster dragon1 = null;
        Monster dragon2 = null;
        Monster dragon3 = null;
        List<Monster> pool = new List<Monster>( Monster.Monsters );

        dragon1 = GetAndRemoveBestDragonFrom( pool );
        dragon2 = GetAndRemoveBestDragonFrom( pool );
        dragon3 = GetAndRemoveBestDragonFrom( pool );

        bestDragon1 = dragon1 != null ? dragon1.Definition.PrefabName : string.Empty;
        bestDragon2 = dragon2 != null ? dragon2.Definition.PrefabName : string.Empty;
        bestDragon3 = dragon3 != null ? dragon3.Definition.PrefabName : string.Empty;
    }

    /// <summary>
    /// Takes the highest DragonPower and removes it from the pool. Each later dragon with equal
    /// power replaces the current pick on a coin flip.
    /// </summary>
    static Monster GetAndRemoveBestDragonFrom( List<Monster> pool )
    {
        Monster bestDragon = null;

        foreach ( Monster check in pool )
        {
            if ( bestDragon == null )
                bestDragon = check;
            else if ( check.MonsterDef.DragonPower > bestDragon.MonsterDef.DragonPower )
                bestDragon = check;
            else if ( check.MonsterDef.DragonPower == bestDragon.MonsterDef.DragonPower && Globals.CoinFlip() )
                bestDragon = check;
        }

        if ( bestDragon != null )
            pool.Remove( bestDragon );

        return bestDragon;
    }
	#endregion

	#region Clean Up
	/// <summary>
	/// Empties the shared lists and zeroes the power total, so a new scene starts counting from
	/// nothing.
	/// </summary>
	public static void Monster_SceneChangeCleanup()
    {
        if ( Monsters != null )
            Monsters.Clear();
        if ( ActiveMonsters != null )
            ActiveMonsters.Clear();
        if ( BestBuilders != null )
            BestBuilders.Clear();
        Monster.TotalDragonPower = 0;
    }

    public override void DestroyDrawnObject( DeathReasonID deathReason )
    {
        // Harvest and build reservations are released first so the target objects don't stay
        // claimed by a removed dragon.
        if ( this.MonsterState == MonsterStateID.Harvest )
            this.StopHarvesting();
        else if ( this.MonsterState == MonsterStateID.Build )
            this.StopBuilding();

        if ( !Monsters.Contains( this ) )
        {
            // Icon copies and immediately destroyed dragons were never registered, so their
            // absence is not reported.
            if ( this.MatchState != MatchStateID.Icon && !this.m_destroyedImmediately )
                GuiManager.ErrorMessage( "Trying to remove Monster from Monsters List, but it isn't there: " + this.name + " " + this.GUID );
        }
        else
            Monsters.Remove( this );
        
        if ( Monster.ActiveMonsters.Contains( this ) )
            Monster.ActiveMonsters.Remove( this );

        if (!Monster.BestBuilders.Contains( this ))
        {
            if ( this.MatchState != MatchStateID.Icon && !this.m_destroyedImmediately )
                GuiManager.ErrorMessage( "Trying to remove Monster from Best Builders List, but it isn't there: " + this.name + " " + this.GUID );
        }
        else
            Monster.BestBuilders.Remove( this );

        // An unsummoned dragon still belongs to the player, so only other deaths remove it from
        // the owned records.
        if ( deathReason != DeathReasonID.UnSummoned )
            OwnedMonsterManager.TryRemoveMonster( this );
        // Power is subtracted before the base destroy runs, while MatchState still decides whether
        // this dragon was counted.
        ReduceDragonPower();
        base.DestroyDrawnObject( deathReason );
    }

    public static bool IsBoardTooFullOfActiveMonsters()
    {
        return Monster.ActiveMonsters.Count >= k_maxActiveMonsters;
    }

    /// <summary>
    /// Checks whether adding some dragons would reach the limit. Example: 14 active plus 2 gives
    /// 16, which counts as too full.
    /// </summary>
    public static bool WouldBoardBeTooFullOfActiveMonstersWithNMore( int numToAdd )
    {
        return Monster.ActiveMonsters.Count + numToAdd >= k_maxActiveMonsters;
    }
	#endregion

	#region Various Getters
	/// <summary>
	/// For DragonCap Update.
	/// </summary>
	public bool InAHome
    {
        // Based on MonsterState, so this is already true while the dragon is still walking to its
        // home.
        get { return this.MonsterState == MonsterStateID.Sleep || this.MonsterState == MonsterStateID.Relax; }
    }

    /// <summary>
    /// Check if this monster is Idle in the sense that its active and probably wandering alone in a level. This indicates an available dragon to build.
    /// </summary>
    public bool IsFreeToBuild()
    {
        // Only dragons in the Idle match state that are idle or wandering count as free.
        if ( this.State != MatchStateID.Idle )
            return false;

        if ( this.MonsterState == MonsterStateID.Wander || this.MonsterState == MonsterStateID.Idle )
            return true;
        return false;
    }

    /// <summary>
    /// Any dragon in the Idle match state that is not sleeping or relaxing can be considered, but
    /// SetToIdleIfInterruptible still has the final say.
    /// </summary>
    public bool CanInterruptToBuild()
    {
        if ( this.State != MatchStateID.Idle )
            return false;
        if ( this.InAHome )
            return false;
        return true;
    }

    public override bool ShouldSave()
    {
        return base.ShouldSave();
    }

    /// <summary>
    /// Only call from main thread, unsafe to call asynch!
    /// </summary>
    protected override bool CanBringHome()
    {
        return base.CanBringHome();
    }

    /// <summary>
    /// Icon and draw-only copies are display-only and must not change TotalDragonPower.
    /// </summary>
    bool ShouldCountDragonPower()
    {
        if ( State == MatchStateID.Icon
             || State == MatchStateID.DrawOnly )
            return false;
        return true;
    }

    /// <summary>
    /// Goes through every registered dragon and counts those in the given state.
    /// </summary>
    public static int CountNumInState( MonsterStateID monsterState )
    {
        int num = 0;
        for ( int monsterIndex = 0; monsterIndex < Monsters.Count; monsterIndex++ )
            if ( Monsters[monsterIndex].MonsterState == monsterState )
                num++;

        return num;
    }

    /// <summary>
    /// Adds up initial capacities, bonuses included.
    /// </summary>
    public static int GetTotalWorkCapacity()
    {
        int num = 0;
        for ( int monsterIndex = 0; monsterIndex < Monsters.Count; monsterIndex++ )
            num += Monsters[monsterIndex].m_workCapacityInitial;

        return num;
    }

    public static int GetTotalRemainingWorkCapacity()
    {
        int num = 0;
        for ( int monsterIndex = 0; monsterIndex < Monsters.Count; monsterIndex++ )
            num += Monsters[monsterIndex].m_workCapacityLeft;

        return num;
    }

    /// <summary>
    /// Dragons that are summoned away from home, or sleeping or relaxing (including on the way
    /// there), cannot be claimed for a merge.
    /// </summary>
    public override bool TryClaimForMatch( DrawnObject requesterToIgnore )
    {
        if ( this.AwayFromHome )
            return false;

        if ( this.InAHome )
            return false;

        return base.TryClaimForMatch( requesterToIgnore );
    }

    /// <summary>
    /// Counts monster definitions that are discovered, or just discovered and unlockable.
    /// </summary>
    public static int GetTotalDragonsDiscovered()
    {
        int totalFound = 0;
        foreach ( MatchObjectDefinition itemDef in MatchObjectDefinition.Definitions.Values )
        {
            if ( itemDef.m_discoveryState == DiscoveryItemStateID.Discovered
                 || itemDef.m_discoveryState == DiscoveryItemStateID.JustDiscoveredAndUnlockable )
            {
                if ( itemDef.IsAMonsterDef )
                    totalFound++;
            }
        }
        return totalFound;
    }

    /// <summary>
    /// Needs a matchable definition and no current match partners. A dragon inside a home counts
    /// even though it isn't selectable; otherwise it must verify and be selectable.
    /// </summary>
    public bool IsMergeableFromDragonBookUI()
    {
        if ( !Definition.Matchable )
            return false;
        if ( this.MatchPartners != null
             && this.MatchPartners.Count > 0 )
            return false;
        if ( HomeCurrentlyInside != null )
            return true;

        return Verify() && IsInASelectableState();
    }

    /// <summary>
    /// Counts definition lists of dragons that have at least three mergeable members. Each list
    /// adds at most one, since the loop stops at the third.
    /// </summary>
    public static int CountMergesForDragonBookPIP()
    {
        int mergesAvailable = 0;
        foreach ( List<DrawnObject> checkList in DrawnObject.DrawnObjectLists.Values )
        {
            if ( checkList == null )
                continue;

            // Lists with two or fewer objects can't give three dragons, so they are skipped
            // without checking any of them.
            if ( checkList.Count <= 2 )
                continue;

            if ( !checkList[0].Definition.IsAMonsterDef )
                continue;

            // check if there are 3 valid monster entries
            int dragonsFoundInMergableState = 0;
            foreach ( DrawnObject obj in checkList )
            {
                if ( obj.AsMonster.IsMergeableFromDragonBookUI() )
                    dragonsFoundInMergableState++;

                if ( dragonsFoundInMergableState >= 3 )
                {
                    mergesAvailable++;
                    break;
                }
            }
        }
        return mergesAvailable;
    }

    /// <summary>
    /// Does nothing unless the dragon is currently inside a home.
    /// </summary>
    public void TryEjectFromHome()
    {
        if ( HomeCurrentlyInside != null )
            HomeCurrentlyInside.ForceDragonOutOfHome( this, false, false );
    }
	#endregion

	#region Save and Load
	/// <summary>
	/// Restores level IDs, name and energy, and adds the dragon to ActiveMonsters. A saved carry
	/// item is restored first, and only a dragon that was not carrying goes back to sleeping or
	/// relaxing.
	/// </summary>
	public void InitMonsterFromSaveData( SaveData_Monster data )
    {
        this.m_currentLevelID = data.m_currentLevelID;
        this.m_homeLevelID = data.m_homeLevelID;
        this.FirstName = data.m_name;
        Monster.ActiveMonsters.Add( this );

        if ( data.m_exists_carryObject )
            GoIntoCarryOfSavedCarryObject( data.m_carryObject );
        else
            InitMonsterFromSaveData_TryRestoreSleepingOrRelaxingState();

        m_workCapacityLeft = data.m_workCapacityLeft;
        // The initial capacity is not saved, so after loading it equals the saved remaining value.
        m_workCapacityInitial = data.m_workCapacityLeft;
    }

    /// <summary>
    /// Restores sleep or relax only in home areas. Each map entry is removed as it is used, and a
    /// home GUID that no longer resolves leaves the dragon in its default state.
    /// </summary>
    void InitMonsterFromSaveData_TryRestoreSleepingOrRelaxingState()
    {
        if ( !Game.InAHomeArea )
            return;

        // Try to restore Sleeping state
        if ( LoadingSleeperToHomeGuidMap.ContainsKey( this.GUID ) )
        {
            ulong homeGuid = LoadingSleeperToHomeGuidMap[this.GUID];
            LoadingSleeperToHomeGuidMap.Remove( this.GUID );
            DrawnObject home = DrawnObject.TryGetFromGuidMap( homeGuid );
            if ( home != null )
            {
                this.MonsterState = MonsterStateID.Sleep;
                this.BeingSubState_UseObjectState = BeingSubState_UseObjectStateID.UsingObject;
                home.Home.EnterHome( this, HomeEnterReasonID.Sleep, true );
            }
        }

        // Try to restore Relaxing state
        else if ( LoadingRelaxerToHomeGuidMap.ContainsKey( this.GUID ) )
        {
            ulong homeGuid = LoadingRelaxerToHomeGuidMap[this.GUID];
            LoadingRelaxerToHomeGuidMap.Remove( this.GUID );
            DrawnObject home = DrawnObject.TryGetFromGuidMap( homeGuid );
            if ( home != null )
            {
                this.MonsterState = MonsterStateID.Relax;
                this.BeingSubState_UseObjectState = BeingSubState_UseObjectStateID.UsingObject;
                home.Home.EnterHome( this, HomeEnterReasonID.Relax, false );
            }
        }
    }

    /// <summary>
    /// A carry object that fails to load is dropped quietly, and the dragon stays as it was.
    /// </summary>
    void GoIntoCarryOfSavedCarryObject( SaveData_DrawnObject savedCarryObject )
    {
        DrawnObject carry = DrawnObject.LoadFromSave_Entity( savedCarryObject, false );
        if ( carry == null )
            return;
        CarryAndDrop( carry );
    }

    /// <summary>
    /// Saves level IDs, name, remaining energy and any carried object; current job states are not
    /// part of this data.
    /// </summary>
    public SaveData_Monster GetMonsterSaveDataObject()
    {
        SaveData_Monster data = new SaveData_Monster();
        data.m_currentLevelID = this.m_currentLevelID;
        data.m_homeLevelID = this.m_homeLevelID;

        data.m_name = this.FirstName;

        data.m_exists_carryObject = m_carryObject != null;
        if ( data.m_exists_carryObject )
            data.m_carryObject = this.m_carryObject.GetSaveDataObject();

        data.m_workCapacityLeft = this.m_workCapacityLeft;

        return data;
    }
	#endregion

}
