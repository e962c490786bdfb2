using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Being == a living object on the board that moves around
/// and interacts with the player.
/// </summary>
public class Being : DrawnObject {
// CONSTANTS
#region Constants
// Note: All distance units are in tiles, time units are in seconds.
	
	protected const float k_routeTargetDistanceTolerance = 0.4f;
	
	// These indicate where to move a being when we tell it to attack
	// X values (distance) are generated with a random percentage of the
	//   attack distance range in the BeingDefinition. They can be either
	//	 to the left or right of the target.
	// Y values (height go from bottom of sticker to the top of the first
	//   tile is Y = [-0.5 -> 0.5]). They will be within a range
	//   of 0 to k_attackPositionYRangeOfX * abs(X), in either direction
	//   from the target's Y position.
	protected const float k_attackPositionYRangeOfX = 0.33f;
	
	
	// Change these two values to change a being's tendency to wander
	//   around its home instead of heading directly to interesting things
	//   on the board.
	protected const float k_chanceOfWanderNearHome = 0.75f;
	/// <summary>
	/// Half-width of the square around the home, in tiles. With radius 3 and a home at (10,4), X
	/// ranges over 7 to 13.
	/// </summary>
	protected const float k_wanderNearHomeRadius = 3.0f;

	/// <summary>
	/// Distance within which the being counts as in its attack position. It is also the slack given
	/// to the rubber-band follow.
	/// </summary>
	protected const float k_attackPositionTolerance = 0.5f;
#endregion
	
// MEMBERS
#region Members
	protected BeingSubState_UseObjectStateID BeingSubState_UseObjectState;
	protected BeingSubState_DropItemID BeingSubState_DropItemState;
	protected BeingSubState_InteractWithCellID BeingSubState_InteractingWithCellState;
	protected BeingSubstate_InBattleID BeingSubstate_InBattleState;
	
	public AutonomyLevelID AutonomyLevel;

	protected MetaCell m_metaCellToTravelTo;
	protected Cell m_targetCell;
	protected DrawnObject m_actionTarget;
	protected DrawnObject m_carryObject;
	protected Timer m_idleTimer = new Timer(new RangeF(1.5f,3.0f));
	protected Vector2 m_travelDestination = Vector2.zero;
	protected Timer m_usageTimer = new Timer();
	protected Vector2 m_attackPositionOffsetFromTarget = new Vector2(-2.0f, 0.0f);
	private Component_RotatesWithMovement FlipController;
	protected DrawnObject m_beingHomeObject;
	public Component_MonsterHome HomeCurrentlyInside;
#endregion // Members
	
// METHODS
#region Methods
	
	//---------------//
// ACCESSORS //
//---------------//

#region Accessors

	private BeingDefinition BeingDef { get { return this.Definition as BeingDefinition; } }
	public DrawnObject ActionTarget { get { return m_actionTarget; } }
	
#endregion // Accessors
	
	
	//---------------//
// METHODS //
//---------------//
	
#region Methods
	
	
	
	protected bool BadActionTarget() {
		// Exhaustible targets already being matched or reserved are treated as gone, so beings do
		// not act on items about to disappear.
		if(m_actionTarget == null) return true;
		if(m_actionTarget.gameObject == null) return true;
		if(m_actionTarget.Definition.HarvestIsExhaustible) {
			if(m_actionTarget.State == MatchStateID.Matching || m_actionTarget.State == MatchStateID.ReservedForMatch) return true;
		}
		
		return false;
	}
	
	public void DisableFlipController() {
		if(FlipController == null) return;
		
		FlipController.Enabled = false;
	}
	
	public void EnableFlipController() {
		if(FlipController == null) return;
		FlipController.Enabled = true;
	}
	
	public void SetFlipTarget(DrawnObject target) {
		if(target == null || !target.Verify()) return;
		// FlipController may be null if the component is missing. The Disable and Enable methods
		// guard against that, but this method and ClearFlipTarget do not.
		FlipController.FlipTarget = target;
	}
	
	public void ClearFlipTarget() {
		FlipController.FlipTarget = null;
	}
	
//----------------------------//
// START / INIT / MAIN LOOP //
//----------------------------//
	protected override void Awake() {
		// This is cached before base.Awake so the component is available to anything the base
		// class triggers.
		FlipController = GetComponent<Component_RotatesWithMovement>();
		base.Awake();
	}
	protected override void Start() {
		base.Start();
	}
	
	public override void MainInitialization() {
		if(m_initialized) return;
		base.MainInitialization();
	}
	
	
	
	
	protected override void Update() {
		base.Update();
	}

//-------------//
// BEING TAP //
//-------------//
	
	public override void Select() {
		base.Select();
	}
	
	public override void Deselect() {
		base.Deselect();
	}
	
//---------------------//
// DATA / CONST / DEST	//
//---------------------//
	
	protected override void DieFromNoHP ()
	{
		base.DieFromNoHP ();
	}



	
	public override string GetDescriptionForInfoBar ()
	{
		return base.GetDescriptionForInfoBar ();
	}

	public override void DestroyDrawnObject(DeathReasonID deathReason) {
		base.DestroyDrawnObject(deathReason);
	}
	
	public override bool ShouldSave ()
	{
		return base.ShouldSave ();
	}
	
	protected override bool CanBringHome() {
		return base.CanBringHome();
	}
	
	//------------------//
// MATCH DAMAGE	//
//------------------//
	public override bool TryClaimForMatch(DrawnObject requesterToIgnore ) {
		return base.TryClaimForMatch(requesterToIgnore );
	}

	public override void Tapped() {
		base.Tapped();
	}

	public override void DoubleTapped() {
		base.DoubleTapped();
	}
	
	/// <summary>
	/// Resets every substate and target. It also restarts the idle timer, which makes the next pick
	/// wait 1.5 to 3 seconds.
	/// </summary>
	protected virtual void SetToIdle() {
		BeingSubState_DropItemState = BeingSubState_DropItemID.NONE;
		BeingSubState_UseObjectState = BeingSubState_UseObjectStateID.NONE;
		BeingSubState_InteractingWithCellState = BeingSubState_InteractWithCellID.NONE;
		BeingSubstate_InBattleState = BeingSubstate_InBattleID.NONE;

		m_targetCell = null;
		m_actionTarget = null;
		m_metaCellToTravelTo = null;
		m_idleTimer.Reset();

		DetachProgressBar();
	}

	public bool IsOverDeadTile() {
		Cell currCell = Singleton<Board>.Instance.GetCell(X,Y);
		// Cells that are missing or off the board count as not dead.
		if(currCell == null || currCell.Dead == false) {
			return false;
		}
		return true;
	}

	
	protected void Update_EnRoute(float moveSpeed) {
		Update_EnRoute(moveSpeed, k_routeTargetDistanceTolerance);
	}
	
	protected void Update_EnRoute(float moveSpeed, float range) {
		float distLeft = (m_actionTarget.Position2D - this.Position2D).magnitude;
		
		// Arrival happens when this frame's step plus the tolerance covers the remaining distance,
		// so the being stops without overshooting the target.
		if(moveSpeed * Time.deltaTime + range > distLeft) {
			BeingSubState_UseObjectState = BeingSubState_UseObjectStateID.JustArrivedAtObject;
		}
		else {
			MoveRootTowardAtSpeed(m_actionTarget.Position2D, moveSpeed);
		}
	}
	
	protected override void DroppedOnPotentialActionObject(DrawnObject potentialTarget, bool showFeedbackTextIfAvailable)
	{
		
	}
	
	protected void Update_InteractWithCell_EnRoute(float interactionRange, float speed) {
		float distLeft = (m_targetCell.Center - this.Position2D).magnitude;
		
		// The arrival test uses CarrySpeed while the movement uses the speed argument. The last
		// step is still taken on the arrival frame.
		if(BeingDef.CarrySpeed * Time.deltaTime + interactionRange > distLeft) {
			MoveRootTowardAtSpeed(m_targetCell.Center, speed);
			BeingSubState_InteractingWithCellState = BeingSubState_InteractWithCellID.JustArrived;
		}
		else {
			MoveRootTowardAtSpeed(m_targetCell.Center, speed);
		}
	} // Update_InteractWithCell_EnRoute

	
	
	
//--------------------------//
// Drop and carry methods	//
//--------------------------//
	protected void Update_DropItem_EnterPausingToThinkState() {

			BeingSubState_DropItemState = BeingSubState_DropItemID.PausingToThink;
			m_idleTimer.Reset ();


	}
	
	// This function will repeatedly try to choose a more 
	// specific location than the one beneath the being, until
	// it finds a good spot. 
	private void Update_TravelToCell_PickingDestination(DrawnObject objToDrop) {
		// Destination picks are throttled by the idle timer, which also sets the retry delay after
		// a failure.
		if(!m_idleTimer.Done) {
			m_idleTimer.Update(Time.deltaTime);
			return;
		}

		// Look for a good spot, trying various different things
		// if a proper one isn't found.
		// Figure out how big we need the cell vacancy to be, starting with 1x1:
		int reqWidth = 1;
		int reqHeight = 1;
		// Only objects that need cell placement ask for a footprint larger than 1x1.
		if( (objToDrop != null) && objToDrop.Definition.RequiresCellPlacement) {
			reqWidth = objToDrop.Definition.WidthInTiles;
			reqHeight = objToDrop.Definition.HeightInTiles;
		}
			
		bool usedCategorySearch = false;
		// Outside a home area, the search near same-type or same-chain items is tried only half
		// the time.
		if( Game.InAHomeArea || Globals.Chance(0.5f) ) {
			// Try going to a place near other objects of the same chain, if there are any.
			List<MetaCell> metaCells = Singleton<Board>.Instance.GetMetaCellsWithOccupantOfType(objToDrop.Definition, false);
			if(metaCells.Count == 0)
				metaCells = Singleton<Board>.Instance.GetMetaCellsWithOccupantOfSameChainAs(objToDrop.Definition.EnglishChainName, objToDrop.Definition.ChainPosition, false);
			if(metaCells.Count > 0) {
				MetaCell otherItemMetaCell = Globals.RandomElement(metaCells);
				m_metaCellToTravelTo 
					= Singleton<Board>.Instance.GetEmptyMetaCellNear(
						otherItemMetaCell, false, -1, reqWidth, reqHeight,
						CellProximitySearchTypeID.PreferCloser, CellAdjacencySearchTypeID.PreferAdjacent, 
						false, true);
				// A failed nearby search falls through to the search around the being's own
				// position.
				usedCategorySearch = (m_metaCellToTravelTo != null);
			}
		}
		
		if(!usedCategorySearch) {
			// Try to find a spot near us, any shape we can get.
			m_metaCellToTravelTo 
				= Singleton<Board>.Instance.GetEmptyMetaCellNear(
					this.Position2D, 
					Definition.WidthInTiles,
					Definition.HeightInTiles,
					true,
					-1, reqWidth, reqHeight,
					CellProximitySearchTypeID.PreferCloser, CellAdjacencySearchTypeID.AllowAll, 
					false, true);
		}
		
		// No room??
		if(m_metaCellToTravelTo == null
			|| Singleton<Board>.Instance.BoardTooFullFor(objToDrop.Definition)) {
			// We'll fail this time, let them try again later.
			m_idleTimer.Reset();
		}
		else {
			BeingSubState_DropItemState = BeingSubState_DropItemID.EnRoute;
		}
	}
	
	private void Update_DropItem_TravelToCell_EnRoute() {
		// Fell off the board / cell is gone??
		if(m_metaCellToTravelTo == null) {
			Update_DropItem_EnterPausingToThinkState();
			return;
		}
		
		// Is it close enough to reach it in this time frame?
		float distLeft = (m_metaCellToTravelTo.Center - this.Position2D).magnitude;
		// When the remaining distance fits within one frame's step, the being snaps onto the cell
		// rather than overshooting it.
		if(BeingDef.CarrySpeed * Time.deltaTime > distLeft) {
			SetRootPosition(m_metaCellToTravelTo.X,m_metaCellToTravelTo.Y);
			BeingSubState_DropItemState = BeingSubState_DropItemID.JustArrived;
			
		}
		// Default case: still on our way over.
		else {
			MoveRootTowardAtSpeed(m_metaCellToTravelTo.Center, BeingDef.CarrySpeed);
		}
	} // Update_DropItem_TravelToCell_EnRoute
	
	private void Update_DropItem_TravelToCell_JustArrivedAtCell(DrawnObject objectToDrop) {
		// No actual object?  Weird case.
		if(objectToDrop == null) {
			SetToIdle();
			return;
		}
		
		// I can't imagine why this would happen, but just in case...
		if(m_metaCellToTravelTo == null || m_metaCellToTravelTo.Occupied
			|| Singleton<Board>.Instance.BoardTooFullFor(objectToDrop.Definition)
			) {
			Update_DropItem_EnterPausingToThinkState();
			return;
		}

		// Otherwise, drop it.
		DropCarriedItemNow(false);
	} // Update_DropItem_TravelToCell_JustArrivedAtCell
	
	
	
//--------------------//
// Beings fighting	//
//--------------------//
	
	protected void ChooseDesiredAttackPosition() {
		// Ugh, it's so annoying to edit these attack positions
		// in the prefabs... so now they are set up with a range
		// in distance and they go in the four cardinal directions
		// from the point.  They don't have to be in straight
		// lines anymore.
		
		if(Definition.AttackDistanceRange == null) {
			GuiManager.ErrorMessage("Being does not have an attack range specified in data: "
				+Definition.PrefabName);
			return;
		}
		
		// The sign flips below put the attack spot left or right and above or below the target.
		// For example, distance 2 gives a vertical offset of up to 0.66.
		float distance = Definition.AttackDistanceRange.Random();
		float offsetY = Globals.Random(distance * k_attackPositionYRangeOfX);
		distance = Globals.RandomSignFlip(distance);
		offsetY = Globals.RandomSignFlip(offsetY);
		
		// If the offset position is out of bounds, it is mirrored to the other side of the target.
		// The mirrored side is not checked again.
		if(!Singleton<Board>.Instance.InBounds_WorldSpace(m_actionTarget.Position2D.x + distance, m_actionTarget.Position2D.y + offsetY, false))
			distance = -distance;
		
		m_attackPositionOffsetFromTarget = new Vector2(distance, offsetY);
		
	} // ChooseDesiredAttackPosition

	
	protected void BeingUpdate_Attack_GetIntoPosition(DrawnObject target, float speed) {
		// This uses m_actionTarget, not the target parameter.
		Vector2 destination = m_actionTarget.Position2D + m_attackPositionOffsetFromTarget;
		float dist = Vector2.Distance(destination, this.Position2D);
		
		if(dist < k_attackPositionTolerance) {
			BeingSubstate_InBattleState = BeingSubstate_InBattleID.JustArrivedAtTarget;
		}
		else {
			MoveRootTowardAtSpeed(destination, speed);
		}
	}
	
	protected void BeingUpdate_Attack_JustArrivedAtTarget() {
		BeingSubstate_InBattleState = BeingSubstate_InBattleID.Attacking;
	}

	protected void BeingUpdate_Attack_Attacking(float maxSpeed) {
		MaintainAttackPosition(maxSpeed);
	}
	
	private void MaintainAttackPosition(float maxSpeed) {
		MoveRootToward_WithRubberBand(m_actionTarget.Position2D + m_attackPositionOffsetFromTarget, k_attackPositionTolerance, maxSpeed);
	}
	
	
	
//-------------------------------------//
// Carrying an observed item methods	//
//-------------------------------------//
	public virtual void CarryAndDrop(DrawnObject carryObject) {
		// Carrying an item switches user-directed beings to autonomous control.
		if(AutonomyLevel == AutonomyLevelID.UserDirected) 
			AutonomyLevel = AutonomyLevelID.Autonomous;
		
		m_carryObject = carryObject;
		m_carryObject.YouAreBeingCarried(this);
		
		Update_DropItem_EnterPausingToThinkState();
	}
	
	
	protected void BeingUpdate_DropItem() {
		if(BeingSubState_DropItemState == BeingSubState_DropItemID.PausingToThink)
			Update_TravelToCell_PickingDestination(m_carryObject);
		else if(BeingSubState_DropItemState == BeingSubState_DropItemID.EnRoute)
			Update_DropItem_TravelToCell_EnRoute();
		else if(BeingSubState_DropItemState == BeingSubState_DropItemID.JustArrived)
			Update_DropItem_TravelToCell_JustArrivedAtCell(m_carryObject);
	}
	
	private void DropCarriedItemNow(bool wasForcedByPlayerInteraction) {
		// The drop happens before the references are cleared and SetToIdle runs, because SetToIdle
		// would null the destination cell.
		m_carryObject.BeDroppedFromCarry(m_metaCellToTravelTo);
		
		DrawnObject droppedObj = m_carryObject;
		m_carryObject = null;
		
		m_metaCellToTravelTo = null;
		
		SetToIdle();
		
		// The subclass hook runs last, after the being is already idle and no longer holds the
		// item.
		JustDroppedCarryItem(droppedObj, wasForcedByPlayerInteraction);
	}
	
	protected virtual void JustDroppedCarryItem(DrawnObject carryItem, bool wasForcedByPlayerInteraction) {
	}
	
	private void DestroyCarryObjectWhileCarried() {
		m_carryObject.DestroyDrawnObject();
		
		m_carryObject = null;
		m_metaCellToTravelTo = null;
		
		SetToIdle();
	}
	
	// Returns false if the object was NOT forcibly dropped by any means,
	//	because there was no good place to drop it
	protected bool TryForceDropCarriedItem(bool destroyObjectIfNoRoom) {
		if(m_carryObject == null) 
			return true; // trivial drop :P
		
		// Check if the board is full...
		
		if(Singleton<Board>.Instance.BoardTooFullFor(m_carryObject.Definition)) {
			m_carryObject.YouAreGoingToBeDroppedIntoLootOrbFromCarry();
			bool worked = (LootOrb.CreateFromInstance(m_carryObject) != null);
			if(worked || destroyObjectIfNoRoom) {
				DestroyCarryObjectWhileCarried();
				return true;
			}
			return false;
		}
		
		// Find a random location close to us, and just drop the item there!
		int reqWidth = 1;
		int reqHeight = 1;
		if(m_carryObject != null && m_carryObject.RequiresCellPlacement) {
			reqWidth = m_carryObject.Definition.WidthInTiles;
			reqHeight = m_carryObject.Definition.HeightInTiles;
		}
		m_metaCellToTravelTo 
			= Singleton<Board>.Instance.GetEmptyMetaCellNear(
				this.Position2D, 
				1,1,
				true,
				-1, reqWidth, reqHeight,
				CellProximitySearchTypeID.PreferCloser, CellAdjacencySearchTypeID.AllowAll, 
				false, true);
		
		if(m_metaCellToTravelTo == null)
			return false;
		
		DropCarriedItemNow(true);
		
		return true;
	} // TryForceDropCarriedItem
	






//-----------------------//
// Wandering methods	//
//-----------------------//
	
	
	
	protected virtual void SetToWander() {
		// Important to set to idle to reset all wandering states
		// to defaults...
		SetToIdle();
		
		// Wandering reuses the drop-item substate to track its own phases.
		BeingSubState_DropItemState = BeingSubState_DropItemID.PausingToThink;
	}
	
	
	protected void BeingUpdate_Wander() {
		if(BeingSubState_DropItemState == BeingSubState_DropItemID.PausingToThink) {
			// Are we ready to leave?
			if(m_idleTimer.Done) {
				PickWanderDestination();
				BeingSubState_DropItemState = BeingSubState_DropItemID.EnRoute;
			}
			else {
				m_idleTimer.Update(Time.deltaTime);
			}
		}
		else if(BeingSubState_DropItemState == BeingSubState_DropItemID.EnRoute)
			Update_TravelToWorldPoint();
		else if(BeingSubState_DropItemState == BeingSubState_DropItemID.JustArrived)
			SetToIdle();
	}
	
	private void PickWanderDestination() {
		if(Game.InAHomeArea 
			&& m_beingHomeObject != null && m_beingHomeObject.Verify()
			&& Globals.Chance(k_chanceOfWanderNearHome)) {
			// Set a destination near our home
			float destX = m_beingHomeObject.X + Globals.Random(-k_wanderNearHomeRadius, k_wanderNearHomeRadius);
			float destY = m_beingHomeObject.Y + Globals.Random(-k_wanderNearHomeRadius, k_wanderNearHomeRadius);
			m_travelDestination = new Vector2(destX, destY);
		}
		else {
			// Set a random destination anywhere
			m_travelDestination = Singleton<Board>.Instance.GetRandomPointOnInternalGridJoint();
		}
	}
	
	private void Update_TravelToWorldPoint() {
		float distLeft = (m_travelDestination - this.Position2D).magnitude;
		
		// Wandering runs at 65 percent of walk speed. For example, a WalkSpeed of 4 gives 2.6
		// tiles per second.
		if(BeingDef.WalkSpeed*BeingDefinition.k_WanderSpeedFactor * Time.deltaTime > distLeft) {
			SetRootPosition(m_travelDestination);
			BeingSubState_DropItemState = BeingSubState_DropItemID.JustArrived;
		}
		// Default case: still on our way over.
		else {
			MoveRootTowardAtSpeed(m_travelDestination, BeingDef.WalkSpeed*BeingDefinition.k_WanderSpeedFactor);
		}
	}

	//---------------------//
	// Destructor methods //
	//---------------------//
	private void OnDestroy() {
		// The carried item is not dropped during a scene change or shutdown. Otherwise the item is
		// always dropped, or turned into a loot orb, or destroyed.
		if(Game.IsChangingScenes || Game.IsShuttingDown)
			return;
		TryForceDropCarriedItem(true);
	}

#endregion // Methods

#endregion // Methods

} // class Being
