using UnityEngine;

public partial class MasterObjectMover
{
	// =============================================== Singleton
	private static MasterObjectMover _instance = null;
	/// <summary>
	/// Created on first access, not by the engine; there is only ever one instance.
	/// </summary>
	public static MasterObjectMover Instance
	{
		get
		{
			if( _instance == null )
			{
				_instance = new MasterObjectMover();
			}

			return _instance;
		}
	}

	// =================================================================================================================================
	public static bool AllowTapTapToSwapObjects = false;
	/// <summary>
	/// Distance in screen inches the finger must move before a press turns into a drag.
	/// </summary>
	const float k_screenInchesToInitiateObjectDrag = 0.1f;
	const bool k_SUPPRESS_SELECT_NEAR_EDGE_ON = true;
	const float k_suppressSelectWithinPercentOfScreenEdge = .035f;
	public static bool MouseDownOnNewObjectAlwaysSelectsNewObject = true;
    // =========================================================== Public Vars
	public ObjectMovementStateID State = ObjectMovementStateID.None;
	Vector2 m_originalClickPoint;
	Vector2 m_originalClickPointOffsetFromRoot;
    /// <summary>
    /// Tap and double-tap window in seconds.
    /// </summary>
    Timer m_tapTimer = new Timer( 0.6f );

	// =============================================== Helper Vars
	public DrawnObject m_activeObject = null;
	public DrawnObject m_previousObject = null;
	int m_numTaps = 0;
	bool m_playerRecentlyDraggedOrScaled = false;
	/// <summary>
	/// Set when a press starts while a shop or modal is showing, so the release after it closes
	/// cannot place a piece.
	/// </summary>
	bool m_ignoringInputUntilMouseUp = false; // if we're in level and a shop or modal are showing we set this to true to preserve the input prority on them.  If we don't, the player could place an object.

	// ====================================================== Util
	bool k_useOffsetMousePosition = true;
	
	/// <summary>
	/// Current finger position plus the press-time offset to the root, in whole pixels.
	/// </summary>
	int OffsetMouseX{ get { return InputManager.MouseFingerX + (int)m_originalClickPointOffsetFromRoot.x; } }
	int OffsetMouseY{ get { return InputManager.MouseFingerY + (int)m_originalClickPointOffsetFromRoot.y; } }

	/// <summary>
	/// The tap timer and the input-ignore flag are left unchanged here.
	/// </summary>
	public void SceneChangeCleanup()
	{
		m_activeObject = null;
		m_previousObject = null;
		m_playerRecentlyDraggedOrScaled = false;
		m_numTaps = 0;
		State = ObjectMovementStateID.None;
	}

	// =================================================================================================================================
	public void LateUpdate_Custom()
	{
		// Bail if we're pressing on a UI element
		if( InputManager.NGUI_HasPriority )
			return;

		// handle shop and modal input.
		if (Game.InLevelOrHome) // get input priority off the top.  The player can get here by pressing the help button during the tile tutorial.  Things go haywire after that, so add these checks.
		{
			// The check runs every frame while blocked, so a press that begins over the modal is
			// caught.
			if( Singleton<InLevel_UIEventHandler>.Instance.IsAnyShopShowing || Game.IsModalShowingInLevel )  // in level, a modal or a shop is showing.  no input for us.
			{
				if ( !m_ignoringInputUntilMouseUp && InputManager.IsDown( KeyInputID.MainAction ) ) // press went down on a modal or a shop, stop inputting stuff.
					m_ignoringInputUntilMouseUp = true;
				
				return;
			}
		}

		if ( m_ignoringInputUntilMouseUp )
		{
			// we're here after a modal or shop was dismissed.  just continue ignoring input until the MouseUp event.
			if( !InputManager.IsDown( KeyInputID.MainAction ) )
				m_ignoringInputUntilMouseUp = false;

			// This frame is consumed even when the release clears the flag, so no state handler
			// sees that release.
			return; 
		}

		if( Game.IsSimulationPaused() )
			return;

		// check for press input during drag;
		if( CameraManager.Instance.CameraBeingDragged() || InputManager.m_fingerCount > 1 )
		{
			m_playerRecentlyDraggedOrScaled = true;
			return;
		}
		// tap invalidation pre-buffer
		if( m_activeObject == null && CameraManager.Instance.CameraInPreDragBuffer() )
            return;

		// handle states
		if( State == ObjectMovementStateID.None )
			LateUpdate_None();
        else if ( State == ObjectMovementStateID.ObjectSelected_MouseDown )
			LateUpdate_ObjectSelected_MouseDown();
        else if ( State == ObjectMovementStateID.ObjectSelected_NoMouseDown )
			LateUpdate_ObjectSelected_NoMouseDown();
        else if ( State == ObjectMovementStateID.ObjectSwapTriggered_MouseStillDown )
        	LateUpdate_ObjectSwapTriggered_MouseStillDown();
        else if ( State == ObjectMovementStateID.ObjectSelected_ReclickMouseDownOnSameObject )
        	LateUpdate_ObjectSelected_ReclickMouseDownOnSameObject();
        else if ( State == ObjectMovementStateID.ObjectSelected_ReclickMouseDownOnNothingSelectable)
        	LateUpdate_ObjectSelected_ReclickMouseDownOnNothingSelectable();
        else if ( State == ObjectMovementStateID.ObjectSelected_ReclickMouseDownOnNewSelectableObject)
        	LateUpdate_ObjectSelected_ReclickMouseDownOnNewSelectableObject();
		else if ( State == ObjectMovementStateID.MonsterSelected_ReclickMouseDownOnNonMonster )
			LateUpdate_MonsterSelected_ReclickMouseDownOnNonMonster();
        else if ( State == ObjectMovementStateID.ObjectDragging )
        	LateUpdate_ObjectDragging();
        else
        	GuiManager.ErrorMessage( "ERROR. Unhandled state in MasterObjectMover: " + State );
    }

	// ===================================================================== HELPERS
	public static bool HasSelectedObjectAndClickOnDifferentObject()
	{
		if( Instance.m_activeObject == null ) //, if we don't have anything selected, this can't be true...
			return false;

		if( !InputManager.IsDown( KeyInputID.MainAction ) )
			return false;

		// A press over empty space counts as a different object.
		return InputManager.ObjectUnderCursor != Instance.m_activeObject;
	}
	
	public static bool IsDraggingObject()
	{
		if( Instance.m_activeObject == null ) //, if we don't have anything selected, we can't be dragging it.
			return false;
		
		return Instance.State == ObjectMovementStateID.ObjectDragging;
	}
}
