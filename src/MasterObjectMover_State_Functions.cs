/*
 * Holds the per-state handlers that LateUpdate_Custom picks by State each frame for selecting,
 * tapping, dragging, swapping and relocating board objects. A press on a selectable object goes
 * through TrySelectObject, which records the press point and the root offset that later drag
 * checks and drag positioning read. A held press that moves far enough becomes a drag, while a
 * quick release counts taps against the shared tap timer and tap count. DeselectActiveObject sets
 * State to None and keeps the last selection in m_previousObject, which the double tap check
 * compares against.
 */
using UnityEngine;

public partial class MasterObjectMover
{
	// ----------------------------------------------------------------------------------------------------- NONE
	private void LateUpdate_None()
	{
		m_tapTimer.Update( Time.deltaTime );

		// Did our last press not get used up for scrolling?
		if( MainActionDownInsideSelectionArea() )
		{
			DrawnObject tappedObj = InputManager.ObjectUnderCursor;
			if( tappedObj ) 
			{
				// TrySelectObject ignores objects that are not in a selectable state; on success
				// it moves State to ObjectSelected_MouseDown.
				TrySelectObject( tappedObj );
			}

			// Runs for every press inside the selection area, whether or not an object was
			// selected.
			CheckForTouchingDeadLand();
		}
	}
	
	void CheckForTouchingDeadLand()
	{
		Cell tappedCell = InputManager.CellUnderCursor;
		if( tappedCell == null )
			return;
		if( !tappedCell.Dead )
			return;
		// A dead cell shows its death meter only in home, event or challenge areas, or when its
		// death component reports immunity; elsewhere touching dead land does nothing here.
		if( Game.InAHomeArea || Game.InAnEventArea || Game.InAChallengeArea || tappedCell.DeathComponent.IsImmune())
		{
			tappedCell.DeathComponent.TryShowMeterFromPlayerTouch();
		}
	}
	
	/// <summary>
	/// Returns true for a held press when scroll lock is active, even near an edge. Otherwise the
	/// press must lie inside the margin that MainActionResidesInsideSelectionArea checks.
	/// </summary>
	public static bool MainActionDownInsideSelectionArea()
	{
		// The mouse button is not down.
		if( !InputManager.IsDown( KeyInputID.MainAction ) )
			 return false;

		// We have already used up our one chance to scroll with the mouse. regardless if we actually scrolled, or not.
		// Because we were not dragging.
		if( Game.Instance.ScrollLockActive )
			return true;

		// We just pressed... but its too close to the edge.
		if( !MainActionResidesInsideSelectionArea() )
			return false;

		return true;
	}
	/// <summary>
	/// Rejects positions within 3.5% of any screen edge. For example, with the margin at 0.035, an
	/// X percent of 0.02 or 0.97 fails (0.97 &gt; 0.965), while 0.5 passes.
	/// </summary>
	public static bool MainActionResidesInsideSelectionArea()
	{
		if( InputManager.MouseFingerXPercent < k_suppressSelectWithinPercentOfScreenEdge )
			return false;
		
		if( InputManager.MouseFingerXPercent > ( 1 - k_suppressSelectWithinPercentOfScreenEdge ) )
			return false;

		if( InputManager.MouseFingerYPercent < k_suppressSelectWithinPercentOfScreenEdge )
			return false;

		if( InputManager.MouseFingerYPercent > ( 1 - k_suppressSelectWithinPercentOfScreenEdge ) )
			return false;

		return true;
	}
	
	// ----------------------------------------------------------------------------------------------------- ObjectSelected_MouseDown // Waiting for mouse to move a bit before going into drag.
	void LateUpdate_ObjectSelected_MouseDown()
	{
		// If the selection is gone, dying or flying to the UI, the object is deselected and State
		// drops to None.
		if( !VerifyActiveObject()) 
			return;
		
		m_tapTimer.Update( Time.deltaTime );

		// Still Down
		if( InputManager.IsDown( KeyInputID.MainAction ) )
		{
			// While the press is held, a drag starts only once the object is draggable and the
			// finger has moved past the inch threshold; otherwise the state keeps waiting here.
			if( m_activeObject.IsInADraggableState() )
				TryInitiatingObjectDrag();
		}
		else // Up
		{
			// Any release leaves the object selected, awaiting the next press.
			State = ObjectMovementStateID.ObjectSelected_NoMouseDown;
			
			// A release counts as a tap only if the finger stayed within the drag threshold and
			// the tap timer had not finished.
			if( !MovedFarEnoughToInitiateDrag() && !m_tapTimer.Done ) //It must have been a quick press-release.
			{
				m_numTaps ++;

				bool wasDoubleTap = false;
				// Double taps are checked only when this object was also the previous selection,
				// so a tap on a newly chosen object cannot complete a double tap.
				if( m_activeObject == m_previousObject )
					wasDoubleTap = CheckForDoubleTapOn( m_activeObject );

				// this click wasn't just used to invalidate a double tap
				// OR we have a booster selected (which makes that a non-invalidating click)
				if( !wasDoubleTap || Singleton<BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGBoostersController>.Instance.IsAnyBoosterSelected() )
				{
					// A single tap, or any tap while a booster is selected, sets the count to 1. A
					// further quick tap then raises it to 2, which CheckForDoubleTapOn treats as a
					// double tap.
					m_numTaps = 1;
					m_activeObject.Tapped();
				}

				m_tapTimer.Reset();
			}
		}
	}

	void ResetTapCountAndTimer()
	{
		m_numTaps = 0;
		m_tapTimer.Reset();
	}

	/// <summary>
	/// If the timer has finished, the count is cleared and no double tap fires. If the count is
	/// exactly 2, DoubleTapped fires and the count is cleared. The timer restarts in every case, so
	/// a count of 1 only restarts the timer.
	/// </summary>
	bool CheckForDoubleTapOn( DrawnObject tapped )
	{
		bool doubleTapped = false;
		if( m_tapTimer.Done )
			m_numTaps = 0;
		else if( m_numTaps == 2 )
		{
			tapped.DoubleTapped();

			doubleTapped = true;
			m_numTaps = 0;
		}

		m_tapTimer.Reset();

		return doubleTapped;
	}

	// ----------------------------------------------------------------------------------------------------- ObjectSwapTriggered_MouseStillDown // We just swapped objects. Mouse must be released to deal with new object.
	void LateUpdate_ObjectSwapTriggered_MouseStillDown()
	{
		// After a swap, the press that caused it must be released before new input is handled;
		// State then returns to None.
		if( !InputManager.IsDown( KeyInputID.MainAction ) )
			State = ObjectMovementStateID.None;
	}

	// ----------------------------------------------------------------------------------------------------- ObjectSelected_NoMouseDown is down allow selection of a different NEW object.
	void LateUpdate_ObjectSelected_NoMouseDown()
	{
		m_tapTimer.Update( Time.deltaTime );

		if( InputManager.IsDown( KeyInputID.MainAction ) )
		{
			DrawnObject downThisObject = m_activeObject;
			// A press near a screen edge without scroll lock counts as a press on nothing, so it
			// falls through to the nothing-selectable branch.
			DrawnObject downOnObject = MainActionDownInsideSelectionArea() ? InputManager.ObjectUnderCursor : null;
		
			if( downThisObject == downOnObject )
			{
				// Pressing the selected object again records a fresh click point, so drag distance
				// and drag offset are measured from this press.
				RecordOriginalClickPointAndOffset();
				State = ObjectMovementStateID.ObjectSelected_ReclickMouseDownOnSameObject;
			}
			else if( !MouseDownOnNewObjectAlwaysSelectsNewObject && m_activeObject.IsAMonster && downOnObject != null && !downOnObject.IsAMonster )
			{
				// Reachable only when MouseDownOnNewObjectAlwaysSelectsNewObject is false, a
				// monster is selected and the press lands on a non-monster.
				State = ObjectMovementStateID.MonsterSelected_ReclickMouseDownOnNonMonster;
				m_playerRecentlyDraggedOrScaled = false;
				ResetTapCountAndTimer();
			}
			else if( downOnObject != null &&  downOnObject.IsInASelectableState() )
			{
				// With the static flag true, its default, a new selectable object is selected at
				// once on press; otherwise the choice waits for release in the
				// ReclickMouseDownOnNewSelectableObject state.
				if( MouseDownOnNewObjectAlwaysSelectsNewObject )
				{
					TrySelectObject( downOnObject );
				}
				else
					State = ObjectMovementStateID.ObjectSelected_ReclickMouseDownOnNewSelectableObject;
				// Cleared on the new press, so the release handlers react only to a camera drag or
				// pinch made during this press.
				m_playerRecentlyDraggedOrScaled = false;
				ResetTapCountAndTimer();
			}
			else
			{
				State = ObjectMovementStateID.ObjectSelected_ReclickMouseDownOnNothingSelectable;
				m_playerRecentlyDraggedOrScaled = false;
				ResetTapCountAndTimer();
			}
		}
		else // not down.
		{
			// With no press, this only checks that the selection is still valid, deselecting it if
			// the object died or is flying to the UI.
			VerifyActiveObject();
		}
	}

	// ----------------------------------------------------------------------------------------------------- ObjectSelected_ReclickMouseDownOnNewSelectableObject // After mouse is down, and previous object was selected
	void LateUpdate_ObjectSelected_ReclickMouseDownOnNewSelectableObject()
	{
		if( !VerifyActiveObject())
			return;

		if( !InputManager.IsDown( KeyInputID.MainAction ) )
		{
			// If the camera was dragged or pinched during this press, the release is ignored and
			// the current object stays selected.
			if( m_playerRecentlyDraggedOrScaled )
			{
				m_playerRecentlyDraggedOrScaled = false;
				State = ObjectMovementStateID.ObjectSelected_NoMouseDown;
				ResetTapCountAndTimer();
				return;
			}

			// With AllowTapTapToSwapObjects, false by default, a release may swap the two objects.
			// Otherwise the object under the finger is selected, or the selection stays if there
			// is none.
			if( AllowTapTapToSwapObjects )
				LateUpdate_ObjectSelected_ReclickMouseDownAndUpOnNewSelectableObject();
			else
			{
				DrawnObject newObj = InputManager.ObjectUnderCursor;
				if( newObj != null )
					TrySelectObject( newObj );
				else
				{
					State = ObjectMovementStateID.ObjectSelected_NoMouseDown;
					ResetTapCountAndTimer();
				}
			}
		}
	}

	// ----------------------------------------------------------------------------------------------------- LateUpdate_ObjectSelected_ReclickMouseDownAndUpOnNewSelectableObject --- checks if we can and do try swapping
	void LateUpdate_ObjectSelected_ReclickMouseDownAndUpOnNewSelectableObject()
	{
		DrawnObject newObj = InputManager.ObjectUnderCursor;

		// Releasing over nothing or over the selected object keeps the selection and only resets
		// the taps.
		if( newObj == null || newObj == m_activeObject )
		{
		// Player not swapping. Select object under mouse
			m_playerRecentlyDraggedOrScaled = false;
			State = ObjectMovementStateID.ObjectSelected_NoMouseDown;
			ResetTapCountAndTimer();
			return;
		}

		bool didSwap = false;
	// Try swap
		if( newObj.Definition.Draggable && m_activeObject.Definition.RequiresCellPlacement && newObj.Definition.RequiresCellPlacement )
		{
			// A swap is tried only when the target is draggable and both objects need cell
			// placement; the result decides between the swap path and plain selection.
			didSwap = m_activeObject.TrySwapObjectWith_OrMatchOverlap( newObj );
		}

		if( didSwap )
		{
			DeselectActiveObject(false);
			// Set after DeselectActiveObject, which itself sets None, so that the swap state is
			// the one that remains.
			State = ObjectMovementStateID.ObjectSwapTriggered_MouseStillDown;
		}
	// Swap Failed. Select object.
		else
		{
			TrySelectObject( newObj );
		}
	}
	
	// ----------------------------------------------------------------------------------------------------- ObjectSelected_ReclickMouseDownOnNonMonster (only possible if a monster was the active object, and we clicked down on a non monster)
	void LateUpdate_MonsterSelected_ReclickMouseDownOnNonMonster()
	{
		if( !VerifyActiveObject())
			return;
		
		DrawnObject mouseDownObj = InputManager.ObjectUnderCursor;

	// Mouse Down on an enemy: Attack.
		if( mouseDownObj != null && mouseDownObj.IsAnEnemy )
		{
			// Pressing an enemy acts at once while the press is still held: the monster is ordered
			// to attack, its own Deselect is called and State returns to None.
			m_activeObject.AsMonster.InitiatePlayerDirectedAttackOn( mouseDownObj.AsEnemy );
			m_activeObject.Deselect();
			State = ObjectMovementStateID.None;
		}
	// Mouse down off an enemy: Stop Tracking.
		else
		{
			// On a release over a non-enemy, the monster is relocated like any other object,
			// unless the camera moved during the press.
			if( !InputManager.IsDown( KeyInputID.MainAction ) )
			{
				if( m_playerRecentlyDraggedOrScaled )
				{
					m_playerRecentlyDraggedOrScaled = false;
					State = ObjectMovementStateID.ObjectSelected_NoMouseDown;
					ResetTapCountAndTimer();
					return;
				}

				LateUpdate_ObjectSelected_ReclickMouseDownOnNothingSelectable_MouseReleased_TryRelocateObject();
			}
		}
	}

	// ----------------------------------------------------------------------------------------------------- ObjectSelected_ReclickMouseDownOnNothingSelectable // After mouse is down, and previous object was selected
	void LateUpdate_ObjectSelected_ReclickMouseDownOnNothingSelectable()
	{
		if( !VerifyActiveObject())
			return;
		
		if( !InputManager.IsDown( KeyInputID.MainAction ) )
		{
			if( m_playerRecentlyDraggedOrScaled )
			{
				m_playerRecentlyDraggedOrScaled = false;
				State = ObjectMovementStateID.ObjectSelected_NoMouseDown;
				ResetTapCountAndTimer();
				return;
			}

			LateUpdate_ObjectSelected_ReclickMouseDownOnNothingSelectable_MouseReleased_TryRelocateObject();
		}
	}

	// ----------------------------------------------------------------------------------------------------- ObjectSelected_ReclickMouseDownOnNothingSelectable_MouseReleased_TryRelocateObject
	void LateUpdate_ObjectSelected_ReclickMouseDownOnNothingSelectable_MouseReleased_TryRelocateObject()
	{
		// Uses the raw finger position, not the root-offset position used while dragging.
		Vector3 worldTappedMouseDownPos = CameraManager.Camera.ScreenToWorldPoint( new Vector3( InputManager.MouseFingerX, InputManager.MouseFingerY, 0 ) );

	// Tapped off the board... get out of here!
		Vector2 boardSpot = Board.MapWorldToGrid( new Vector2( worldTappedMouseDownPos.x, worldTappedMouseDownPos.y ) );
		// Casting truncates, so a grid point of (3.7, 2.2) becomes cell (3, 2).
		int xbd = (int)boardSpot.x;
		int ybd = (int)boardSpot.y;

		// A release off the board keeps the selection and resets the taps.
		if ( !Singleton<Board>.Instance.InBounds(xbd, ybd, true) ) //available on normal maps...
		{
			State = ObjectMovementStateID.ObjectSelected_NoMouseDown;
			ResetTapCountAndTimer();
			return;
		}

	// Handle re-placing cell placeable objects.
        if( m_activeObject.RequiresCellPlacement )
		{
		// Try to relocate
			MetaCell onCell = Singleton<Board>.Instance.GetMetaCell_CenteredOn( worldTappedMouseDownPos.x, worldTappedMouseDownPos.y, m_activeObject, false );

			// Relocates only if the object is draggable, the cell accepts it and the object does
			// not already fill that cell. Either way the object ends deselected, and the failure
			// path also resets the taps.
			if( m_activeObject.IsInADraggableState() && onCell.CanBeOccupiedBy( m_activeObject ) && !onCell.IsFullyOccupiedBy( m_activeObject, true ) ) // excluding self if its on this cell already
			{
				m_activeObject.UpdateDragOrClickTargetCell( onCell, true );
				DeselectActiveObject(false);
				State = ObjectMovementStateID.None;
			}
			else
			{
				DeselectActiveObject(false);
                State = ObjectMovementStateID.None;
				ResetTapCountAndTimer();
			}
		}
	// Handle non-Reo-placing noncell placeable objects.
		else
		{
			// Objects that need no cell placement swoop to the tapped world point instead of
			// snapping to a cell, provided they can be moved.
			if( m_activeObject.IsInADraggableState() && m_activeObject.Dragging_CanBeMovedMOM() )
				m_activeObject.SwoopOffGridTo( worldTappedMouseDownPos.x, worldTappedMouseDownPos.y, true, true );

			DeselectActiveObject(false);
            State = ObjectMovementStateID.None;
		}
	}

	/// <summary>
	/// Returns false after deselecting when the selection is null, dying or flying to the UI;
	/// callers return at once on false.
	/// </summary>
	bool VerifyActiveObject()
	{
		if( m_activeObject == null || m_activeObject.IsDying() || m_activeObject.IsFlyingToUI() )
		{
			DeselectActiveObject(false);
			State = ObjectMovementStateID.None;
			return false;
		}

		return true;
	}
	
	// ----------------------------------------------------------------------------------------------------- ObjectSelected_ReclickMouseDownOnSameObject
	void LateUpdate_ObjectSelected_ReclickMouseDownOnSameObject()
	{
		m_tapTimer.Update( Time.deltaTime );

		if( InputManager.IsDown( KeyInputID.MainAction ) )
		{
			if( m_activeObject.IsInADraggableState() )
				TryInitiatingObjectDrag();
		}
		else
		{
			// On release, a tap counts only while the timer runs. The object is deselected
			// afterwards in every case, so releasing on the selected object without dragging
			// clears the selection.
			if( !m_tapTimer.Done )
			{
				m_numTaps ++;
				// CheckForDoubleTapOn runs here without the previous-object check, because this
				// press was on the object already selected.
				if( !CheckForDoubleTapOn( m_activeObject ) )
				{
					m_activeObject.Tapped();
				}
			}

			DeselectActiveObject(false);
		}
	}

	// ----------------------------------------------------------------------------------------------------- Dragging
	void LateUpdate_ObjectDragging()
	{
		if( !VerifyActiveObject())
			return;

		if( InputManager.IsDown( KeyInputID.MainAction ) )
		{
			Vector3 worldMouseDownPos = CameraManager.Camera.ScreenToWorldPoint( new Vector3( InputManager.MouseFingerX, InputManager.MouseFingerY, 0 ) );
			// k_useOffsetMousePosition is true, so the finger position is shifted by the root
			// offset recorded at the press. This keeps the grab point under the finger rather than
			// jumping the root to it.
			if( k_useOffsetMousePosition )
			{
				worldMouseDownPos = CameraManager.Camera.ScreenToWorldPoint( new Vector3( OffsetMouseX, OffsetMouseY, 0 ) );
			}
			
		// Attach to cell if possible.
			if( m_activeObject.RequiresCellPlacement && Singleton<Board>.Instance.InBounds_WorldSpace( worldMouseDownPos.x, worldMouseDownPos.y, true  ) )
			{
				// The target cell is updated only for cell-placed objects over the board; off the
				// board the object still moves, but no target cell update happens.
				MetaCell overCell = Singleton<Board>.Instance.GetMetaCell_CenteredOn( worldMouseDownPos.x, worldMouseDownPos.y, m_activeObject, false  );

				m_activeObject.UpdateDragOrClickTargetCell( overCell );
			}

		// Move
			if( m_activeObject.Dragging_CanBeMovedMOM() )
			{
				// Computed from the object's X and Y before SetRootPosition moves it. For example,
				// with the object at (2, 1) and the finger point at (2.5, 1), the offset is (0.5,
				// 0).
				Vector2 dragOffset = new Vector2( worldMouseDownPos.x - m_activeObject.X, worldMouseDownPos.y - m_activeObject.Y );

				m_activeObject.SetRootPosition( worldMouseDownPos.x, worldMouseDownPos.y );
				m_activeObject.OnDrag( dragOffset );
			}
		}
		else // mouse up
		{
			// Release ends the drag: the object handles the drop, then the selection is cleared
			// and State goes to None.
			m_activeObject.PlayerDroppedFromDrag();
			DeselectActiveObject(false);
		}
	}

	void TryInitiatingObjectDrag()
	{
		if( MovedFarEnoughToInitiateDrag() )
		{
			State = ObjectMovementStateID.ObjectDragging;
			m_activeObject.StartingDrag();
		}
	}

	/// <summary>
	/// Measures straight-line screen distance from the recorded click point and converts it to
	/// inches; more than 0.1 inch counts as a drag.
	/// </summary>
	bool MovedFarEnoughToInitiateDrag()
	{
		Vector3 newPos = new Vector3( InputManager.MouseFingerX, InputManager.MouseFingerY, 0 );
		Vector3 oldPos = new Vector3( m_originalClickPoint.x, m_originalClickPoint.y, 0 );
		float screenDistance = Vector3.Distance( newPos, oldPos );
		float inchDistance = InputManager.ScreenToInches( screenDistance );

		return inchDistance > k_screenInchesToInitiateObjectDrag;
	}
	
	void TrySelectObject( DrawnObject target )
	{
		if( !target.IsInASelectableState() )
			return;		 

		// The old object is deselected first, so its own Deselect runs and it becomes
		// m_previousObject.
		if( m_activeObject != null && m_activeObject != target )
			DeselectActiveObject(false);
		
		m_activeObject = target;
		// Recorded after m_activeObject is set, because the offset uses the new object's root
		// position.
		RecordOriginalClickPointAndOffset();
		m_activeObject.Select();
		m_tapTimer.Reset();
		State = ObjectMovementStateID.ObjectSelected_MouseDown;
	}

	/// <summary>
	/// Does nothing for null or for an object other than the current selection.
	/// </summary>
	public void DeselectIfActiveObject( DrawnObject toDeselect, bool calledFromDrawnObjectDeselect )
	{
		if( toDeselect == null )
			return;		 

		if( toDeselect != m_activeObject )
		{
			return;
		}

		DeselectActiveObject( calledFromDrawnObjectDeselect );
	}
	
	/// <summary>
	/// State is set to None even when nothing is selected. When calledFromDrawnObjectDeselect is
	/// true, the object's Deselect is skipped, for calls coming from the object's own Deselect.
	/// </summary>
	void DeselectActiveObject( bool calledFromDrawnObjectDeselect = false )
	{	
		State = ObjectMovementStateID.None;
		if( m_activeObject == null )
			return;

		m_previousObject = m_activeObject;
		m_activeObject = null;
		if( !calledFromDrawnObjectDeselect )
			m_previousObject.Deselect();
	}

	void RecordOriginalClickPointAndOffset() 
	{
		// The offset is the selected object's root in screen space minus the press point, and
		// OffsetMouseX and OffsetMouseY add it back while dragging. For example, a root at (300,
		// 200) and a press at (320, 190) give an offset of (-20, 10).
		m_originalClickPoint = InputManager.MouseFingerPosition;
		Vector3 drawnObjectPoint = CameraManager.Camera.WorldToScreenPoint( new Vector3( m_activeObject.Root.transform.position.x, m_activeObject.Root.transform.position.y, 0 ) );
		m_originalClickPointOffsetFromRoot = new Vector2( drawnObjectPoint.x, drawnObjectPoint.y ) - m_originalClickPoint;
	}
}
