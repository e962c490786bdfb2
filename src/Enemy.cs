/*
 * Drives an enemy through a per-frame state machine: after spawning it idles, then picks a benign
 * action (wander or idle) or, outside home areas and by chance, an evil one (break an object, kill
 * a tile, steal). Initialized enemies are kept in the static Enemies list, which
 * MainInitialization adds to, DestroyDrawnObject removes from and the static queries scan. Each
 * action sets EnemyState and a substate, and the matching update runs until its end condition,
 * then releases effects and claims and returns to idle. Updates are skipped while the simulation
 * is paused or the match state is not idle.
 */
using UnityEngine;
using System.Collections.Generic;

public class Enemy : Being
{
	/// <summary>
	/// Probability that ChooseBenignAction wanders rather than idles while standing over a dead
	/// tile.
	/// </summary>
	private const float k_wanderChanceIfOverDeadTiles = 0.8f;
	/// <summary>
	/// In event areas, tile killing is offered only while more living cells than this remain and at
	/// least one monster is active.
	/// </summary>
	private const int k_LIVING_CELLS_NEEDED_TO_KILL_IN_EVENT_LEVEL = 30;

	EnemyStateID EnemyState;
	/// <summary>
	/// Seconds waited after spawning before the first action is chosen.
	/// </summary>
	private static RangeF k_spawnIdleTimeRange = new RangeF( 4f, 10f );
	/// <summary>
	/// Each enemy's size is multiplied by a random factor in this range on Awake.
	/// </summary>
	private static RangeF k_scaleVariation = new RangeF( 0.8f, 1.2f );

	/// <summary>
	/// Enemy_SceneChangeCleanup clears this list between scenes.
	/// </summary>
	public static List<Enemy> Enemies = new List<Enemy>();

	Timer m_spawnTimer;

	/// <summary>
	/// Handle of the channeling sound loop, -1 until LoopAt returns one; KillTile_StopAndCleanUp
	/// stops it.
	/// </summary>
	int m_darkMagicAudioLoopID = -1;

	public GameObject m_EyesEvil;

	public EnemyDefinition EnemyDef
	{
		get
		{
			return Definition as EnemyDefinition;
		}
	}

	protected override void Awake()
	{
		base.Awake();

		float scaleVariation =  k_scaleVariation.Random();

		// Only x and y are scaled and z is set to 1; both the resting and original scales record
		// the varied size. Example: factor 1.1 on (2, 2, 1) gives (2.2, 2.2, 1).
		transform.localScale = new Vector3(transform.localScale.x * scaleVariation, transform.localScale.y * scaleVariation, 1);

		m_restingScale = transform.localScale;
		m_originalScale = transform.localScale;
	}

	public override void MainInitialization()
	{
		// Guarded so the enemy is added to Enemies only once, since Start also calls this.
		if( m_initialized ) return;

		base.MainInitialization();

		m_idleTimer = new Timer( EnemyDef.IdleTimeRange );
		Enemies.Add( this );
	}

	protected override void Start()
	{
		base.Start();
		MainInitialization();
	}

	public void SpawnInit()
	{
		EnemyState = EnemyStateID.Spawning;
		// EnemyUpdate_Spawning waits for this timer before choosing the first action.
		m_spawnTimer = new Timer( k_spawnIdleTimeRange );
	}

	public override void Tapped()
	{
		base.Tapped();
		// Only an attackable enemy draws a monster on tap; a double tap sends all attackers.
		if( BeingIsAttackable() )
			Monster.TrySendAttackerToTarget( this );
	}

	public override void DoubleTapped()
	{
		base.DoubleTapped();
		if( BeingIsAttackable() )
			Monster.TrySendAllAttackersToTarget( this );
	}

	/// <summary>
	/// Returns the living, killable enemy with the lowest HP, or null when none qualify; on ties
	/// the first one found is kept because the comparison is strict.
	/// </summary>
	public static Enemy GetEnemyWithLeastLife()
	{
		float lowest = float.MaxValue;
		Enemy CloseEnemy = null;

		foreach( Enemy toConsider in Enemies )
		{
			if( ! toConsider.Killed &&
				toConsider.IsInAKillableState() &&
				toConsider.HP < lowest )
			{
				lowest = toConsider.HP;
				CloseEnemy = toConsider;
			}
		}

		return CloseEnemy;
	}

	protected override void Update()
	{
		base.Update();

		if( Game.IsSimulationPaused() ) 
			return;
		if( MatchState != MatchStateID.Idle )
			return;

		EnemyUpdate();
	}

	void EnemyUpdate()
	{
		// DropItem and Wander use the shared Being behavior; any state without a branch is
		// reported as an error.
		if( EnemyState == EnemyStateID.Idle )
			EnemyUpdate_Idle();
		else if( EnemyState == EnemyStateID.Spawning )
			EnemyUpdate_Spawning();
		else if( EnemyState == EnemyStateID.DropItem )
			BeingUpdate_DropItem();
		else if( EnemyState == EnemyStateID.Wander )
			BeingUpdate_Wander();
		else if( EnemyState == EnemyStateID.BreakSomething )
			EnemyUpdate_BreakSomething();
		else if( EnemyState == EnemyStateID.StealSomething )
			EnemyUpdate_StealSomething();
		else if( EnemyState == EnemyStateID.KillTile )
			EnemyUpdate_KillTile();
		else
			GuiManager.ErrorMessage( "Unandled Enemey State: " + EnemyState );
	}

	protected override void SetToIdle()
	{
		base.SetToIdle();

		EnemyState = EnemyStateID.Idle;

		// Turns off the evil-eyes effect that ChooseEvilAction turns on.
		if( m_EyesEvil != null )
			m_EyesEvil.SetActive( false );
	}

	public static void TryForceAllEnemiesToIdle()
	{
		foreach( Enemy enemyToIdle in Enemies )
			enemyToIdle.SetToIdleIfInterruptible( true, false );
	}

	/// <summary>
	/// Returns whether the enemy was idled. An enemy carrying an item is idled only if a forced
	/// drop is allowed and succeeds; idle and wandering enemies always are; every other state
	/// reports an error and returns false.
	/// </summary>
	public bool SetToIdleIfInterruptible( bool allowForceDropOfItem, bool allowDestructionOfDropItem )
	{
		if( EnemyState == EnemyStateID.DropItem )
		{
			if( allowForceDropOfItem )
			{
				if( ! TryForceDropCarriedItem( allowDestructionOfDropItem ) )
					return false;
			}
			else
				return false;
		}
		else if( EnemyState != EnemyStateID.Idle &&
			EnemyState != EnemyStateID.Wander )
		{
			GuiManager.ErrorMessage( "Unhandled state in Enemy.cs::SetToIdleIfInterruptible()" );
			return false;
		}

		SetToIdle();

		return true;
	}

	void EnemyUpdate_Idle()
	{
		m_idleTimer.Update( Time.deltaTime );
		if( m_idleTimer.Done )
		{
			ChooseAnAction();
		}
	}

	void EnemyUpdate_Spawning()
	{
		m_spawnTimer.Update( Time.deltaTime );
		if( m_spawnTimer.Going )
			return;

		// After the spawn wait there is a 20% chance of a shout announcing the enemy, then its
		// first action is chosen.
		if( Globals.Chance( 0.2f ) )
			Shouts.Shout( ShoutCategoryID.EnemyAppear, ShoutPrefabID.FloatingTextPro_ShoutRed, this );

		ChooseAnAction();
	}

	protected override void SetToWander()
	{
		base.SetToWander();

		EnemyState = EnemyStateID.Wander;
	}

	public override void Select()
	{
		base.Select();
	}

	void ChooseAnAction()
	{
		// Home areas never get evil actions; elsewhere the definition's evil chance decides.
		if( Game.Instance.CurrentLevel.Data.IsAHomeArea )
			ChooseBenignAction();
		else if( Globals.Chance( EnemyDef.Chance_EvilAction ) )
			ChooseEvilAction();
		else
			ChooseBenignAction();
	}

	void ChooseEvilAction()
	{
		// Each evil action the definition allows is added with its weight; pairs are then drawn,
		// and any action that fails to start is removed, until one starts or the bag is empty. If
		// none starts, a benign action is chosen instead.
		ChanceBag<EnemyStateID> evilChances = new ChanceBag<EnemyStateID>();

		if( EnemyDef.Steals )
			evilChances.Add( EnemyStateID.StealSomething, EnemyDef.Weight_Steal );

		if( EnemyDef.Breaks )
			evilChances.Add( EnemyStateID.BreakSomething, EnemyDef.Weight_Break );

		if( EnemyDef.KillsTiles )
		{
			if( !Game.InAnEventArea || ( Singleton<Board>.Instance.LivingCells.Count > k_LIVING_CELLS_NEEDED_TO_KILL_IN_EVENT_LEVEL &&
				Monster.ActiveMonsters.Count > 0 ) )
			{
				evilChances.Add( EnemyStateID.KillTile, EnemyDef.Weight_KillTile );
			}
		}

		bool actionHasBeenSet = false;
		if( evilChances.HasElements )
		{
			while( evilChances.HasElements && !actionHasBeenSet )
			{
				var bagPair = evilChances.RandomPair();
				actionHasBeenSet = TryInitiateEvilAction( bagPair.Item );

				if( !actionHasBeenSet )
					evilChances.Remove( bagPair );
			}
		}

		if( actionHasBeenSet ) 
		{
			if( m_EyesEvil != null )
				m_EyesEvil.SetActive( true );
		}
		else
			ChooseBenignAction();
	}

	void ChooseBenignAction()
	{
		// 80% chance to wander over dead tiles
		if( IsOverDeadTile() )
			if( Globals.Chance( k_wanderChanceIfOverDeadTiles ) )
				SetToWander();
			else
				SetToIdle();
		else
			SetToWander();
	}

	/// <summary>
	/// Each starter returns true only if its action actually began.
	/// </summary>
	bool TryInitiateEvilAction( EnemyStateID actionToTake )
	{
		if( actionToTake == EnemyStateID.StealSomething )
			return TrySetToStealSomething();
		else if( actionToTake == EnemyStateID.BreakSomething )
			return TrySetToBreakSomething();
		else if( actionToTake == EnemyStateID.KillTile )
			return TrySetToKillTile();

		GuiManager.ErrorMessage( "Unhandled EnemyStateID in TryInitiateEvilAction() --> " + actionToTake );
		return false;
	}

	protected override void DroppedOnPotentialActionObject( DrawnObject potentialTarget, bool showFeedbackTextIfAvailable )
	{
		if(EnemyState != EnemyStateID.Idle )
			return;
	}

	bool TrySetToStealSomething()
	{
		return false;
	}

	void EnemyUpdate_StealSomething()
	{
	}

	bool TrySetToBreakSomething()
	{
		// A shuffled copy is searched so a random breakable is tried first; the first one the
		// enemy may target with an item level at most Break_UpToLevel is chosen. Nothing starts
		// with no breakables or when the board is too full for new objects.
		var shuffled = Globals.RandomizedListCopy<DrawnObject>( DrawnObject.EnemyBreakables );

		if( shuffled.Count == 0 )
			return false;

		if( Singleton<Board>.Instance.BoardTooFullForBeingToMakeNewObjects )
			return false;

		foreach( DrawnObject target in shuffled )
		{
			if( target.EnemeyCanTargetForUse() &&
				target.Definition.ItemLevel <= EnemyDef.Break_UpToLevel )
			{
				InitiateBreak( target );
				return true;
			}
		}

		return false;
	}

	void InitiateBreak( DrawnObject target )
	{
		// Begins in the get-into-position substate and starts firing at the target while moving; a
		// laugh sound plays by chance.
		m_actionTarget = target;
		EnemyState = EnemyStateID.BreakSomething;
		BeingSubstate_InBattleState = BeingSubstate_InBattleID.GetIntoPosition;

		ChooseDesiredAttackPosition();

		m_projectileLauncher.StartShootingAt( m_actionTarget );

		if( Globals.Chance( k_attackPositionYRangeOfX ) )
			Singleton<AudioManager>.Instance.PlayAt(
				Singleton<AudioManager>.Instance.SFX_Bundle_EnemyLaugh,
				BundlePlayTypeID.Random,
				Root );
	}

	void EnemyUpdate_BreakSomething()
	{
		// Whenever the target becomes invalid, firing stops, the claim is released and the enemy
		// goes idle.
		if( BadActionTarget() )
		{
			BreakObject_StopAndCleanUp();

			SetToIdle();
			return;
		}
		
		if( BeingSubstate_InBattleState == BeingSubstate_InBattleID.GetIntoPosition )
			BeingUpdate_Attack_GetIntoPosition( m_actionTarget, EnemyDef.FastSpeed );
		else if( BeingSubstate_InBattleState == BeingSubstate_InBattleID.JustArrivedAtTarget )
			EnemyUpdate_BreakObject_JustArrivedAtTarget();
		else if( BeingSubstate_InBattleState == BeingSubstate_InBattleID.Attacking )
		{
			// The attack lasts until the usage timer runs out or the target is killed.
			m_usageTimer.Update( Time.deltaTime );
			if( m_usageTimer.Done || m_actionTarget.Killed )
			{
				BreakObject_StopAndCleanUp();
				SetToIdle();
			}
		}
	}

	void EnemyUpdate_BreakObject_JustArrivedAtTarget()
	{
		// The target must be claimed for this enemy before attacking; if the claim fails or the
		// board has filled up, firing stops, any claim made is released and the enemy idles.
		bool claimed = m_actionTarget.TryClaimForEnemyAction();
		if( ! claimed || Singleton<Board>.Instance.BoardTooFullForBeingToMakeNewObjects )
		{
			m_projectileLauncher.StopShootingAt( m_actionTarget );
			if( claimed )
				m_actionTarget.UnclaimByEnemy();
			SetToIdle();
			return;
		}

		// The attack length is rolled from the definition's range when the attack starts.
		m_usageTimer.Set( EnemyDef.SecondsToAttackForRange.Random() );
		SetFlipTarget( m_actionTarget );
		BeingUpdate_Attack_JustArrivedAtTarget();
	}

	void BreakObject_StopAndCleanUp()
	{
		DetachProgressBar();
		ClearFlipTarget();

		m_projectileLauncher.StopShootingAt( m_actionTarget );

		// The claim is released only when a target is set.
		if( m_actionTarget != null )
			m_actionTarget.UnclaimByEnemy();
	}

	bool TrySetToKillTile()
	{
		// With no living cells the action fails so another can be tried; otherwise any living cell
		// may be picked at random.
		if( Singleton<Board>.Instance.LivingCells.Count == 0 )
			return false;

		var shuffled = Globals.RandomElement<Cell>( Singleton<Board>.Instance.LivingCells );

		InitiateKillTile( shuffled );
		return true;
	}

	void InitiateKillTile( Cell targetCell )
	{
		m_targetCell = targetCell;
		EnemyState = EnemyStateID.KillTile;
		BeingSubState_InteractingWithCellState = BeingSubState_InteractWithCellID.EnRoute;

		if( Globals.Chance( k_attackPositionYRangeOfX ) )
			Singleton<AudioManager>.Instance.PlayAt(
				Singleton<AudioManager>.Instance.SFX_Bundle_EnemyLaugh,
				BundlePlayTypeID.Random,
				Root );
	}

	void EnemyUpdate_KillTile()
	{
		if( BeingSubState_InteractingWithCellState == BeingSubState_InteractWithCellID.EnRoute )
			Update_InteractWithCell_EnRoute( EnemyDef.AttackObjectRange, EnemyDef.FastSpeed );
		else if( BeingSubState_InteractingWithCellState == BeingSubState_InteractWithCellID.JustArrived  )
			Update_InteractWithCell_JustArrived();
		else if( BeingSubState_InteractingWithCellState == BeingSubState_InteractWithCellID.Interacting )
			Update_InteractWithCell_Interacting();
	}

	void Update_InteractWithCell_JustArrived()
	{
		// Starts the channeling particles and looping sound, keeping the loop id for cleanup, then
		// moves on to interacting.
		ParticleManager.AddLoopedParticlesTo( EnemyDef.ChannelSpellPrefabEffectName, m_projectileLauncher.gameObject, GUID_String );
		BeingSubState_InteractingWithCellState = BeingSubState_InteractWithCellID.Interacting;

		Singleton<AudioManager>.Instance.PlayAt(
			Singleton<AudioManager>.Instance.SFX_Bundle_EnemyChamberDarkMagic,
			BundlePlayTypeID.Random,
			gameObject );

		m_darkMagicAudioLoopID = Singleton<AudioManager>.Instance.LoopAt(
			Singleton<AudioManager>.Instance.SFX_EnemyChannelMagic_LOOP,
			gameObject, true );
	}

	void Update_InteractWithCell_Interacting()
	{
		// Each frame adds its frame time divided by the kill duration, so KillTile_Seconds of
		// interacting add a total of 1. Example: 0.02 s frames with a 4 s duration add 0.005 per
		// frame.
		float progress = Time.deltaTime / EnemyDef.KillTile_Seconds;
		m_targetCell.AddDeadeningProgress( progress, EnemyDef.KillTile_UpToLevel );

		if( m_targetCell.Dead )
		{
			KillTile_StopAndCleanUp();
			SetToIdle();
		}
	}

	void KillTile_StopAndCleanUp()
	{
		ParticleManager.RemoveLoopedParticlesFrom( EnemyDef.ChannelSpellPrefabEffectName, m_projectileLauncher.gameObject, GUID_String, false );
		Singleton<AudioManager>.Instance.StopLoop( m_darkMagicAudioLoopID );
	}

	public override void CarryAndDrop( DrawnObject carryObject )
	{
		// The state is set before the base call so updates route to the drop-item behavior.
		EnemyState = EnemyStateID.DropItem;

		base.CarryAndDrop( carryObject );
	}

	public static void Enemy_SceneChangeCleanup()
	{
		if( Enemies != null )
			Enemies.Clear();
	}

	protected override void DieFromNoHP()
	{
		// Goal progress is recorded before the base death handling runs.
		GoalManager.ZomblinKilled();

		base.DieFromNoHP();
	}

	public override void DestroyDrawnObject( DeathReasonID deathReason )
	{
		// Effects and claims of an action in progress are released before the enemy is removed.
		if( EnemyState == EnemyStateID.BreakSomething )
			BreakObject_StopAndCleanUp();
		else if( EnemyState == EnemyStateID.KillTile )
			KillTile_StopAndCleanUp();

		// Absence from the list is reported unless the object is an icon or was destroyed
		// immediately.
		if( !Enemies.Contains( this ) )
		{
			if( MatchState != MatchStateID.Icon &&
				! m_destroyedImmediately ) // Don't throw an error if it was already removed
				GuiManager.ErrorMessage( "Trying to remove Enemy from Enemies List, but it isn't there: " + name + " " + GUID );
		}
		else
			Enemies.Remove( this );

		base.DestroyDrawnObject( deathReason );
	}

	public static int GetNumLivingEnemies()
	{
		return Enemies.Count;
	}

	public override bool ShouldSave()
	{
		return base.ShouldSave();
	}

	protected override bool CanBringHome()
	{
		return base.CanBringHome();
	}

	/// <summary>
	/// Counts the tracked enemies whose current state equals the given one.
	/// </summary>
	public static int CountNumInState( EnemyStateID enemyState )
	{
		int count = 0;

		for( int i = 0; i < Enemies.Count; i++ )
			if( Enemies[ i ].EnemyState == enemyState )
				count++;

		return count;
	}
}
