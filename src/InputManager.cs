using UnityEngine;

/// <summary>
/// Reads the pointer once per frame (Game.LateUpdate calls LateUpdate_Custom, then the camera, then
/// FinalUpdate) and answers what the play code asks: is the main action held or just pressed, where
/// the finger is, and which object, cell or NGUI widget lies under it. While a level or camp is
/// showing, the object mover gets the frame right after the input is read and before the camera
/// moves, so a fresh press reaches the mover before the camera can claim it for a drag.
/// The first finger is read through the mouse (the engine mirrors the first touch there); the
/// finger count comes from the touches.
/// </summary>
public static class InputManager
{
	/// <summary>
	/// Used when the device reports no screen density.
	/// </summary>
	const float k_defaultDPI = 160f;

	/// <summary>
	/// Fingers on the screen this frame. Two or more mean a pinch, which the mover leaves alone.
	/// </summary>
	public static int m_fingerCount = 0;

	static bool s_mainActionDown;
	static bool s_mainActionDownLastFrame;
	static Vector2 s_fingerPosition;

	static bool s_pressStartedOnNGUI;
	static GameObject s_NGUITouchedObject;

	// Lookups under the finger are made once per frame, on first request.
	static int s_frame;
	static int s_objectLookupFrame = -1;
	static DrawnObject s_objectUnderCursor;
	static int s_cellLookupFrame = -1;
	static Cell s_cellUnderCursor;

	#region Queries

	public static bool IsDown( KeyInputID key )
	{
		if( key == KeyInputID.MainAction )
			return s_mainActionDown;

		return false;
	}

	/// <summary>
	/// True only on the frame the press began.
	/// </summary>
	public static bool InputJustPressed( KeyInputID key )
	{
		if( key == KeyInputID.MainAction )
			return s_mainActionDown && !s_mainActionDownLastFrame;

		return false;
	}

	public static bool MainActionDown { get { return s_mainActionDown; } }

	public static Vector2 MouseFingerPosition { get { return s_fingerPosition; } }
	public static int MouseFingerX { get { return (int)s_fingerPosition.x; } }
	public static int MouseFingerY { get { return (int)s_fingerPosition.y; } }

	/// <summary>
	/// 0 at the left (bottom) edge of the screen, 1 at the right (top) edge.
	/// </summary>
	public static float MouseFingerXPercent { get { return Screen.width > 0 ? s_fingerPosition.x / (float)Screen.width : 0f; } }
	public static float MouseFingerYPercent { get { return Screen.height > 0 ? s_fingerPosition.y / (float)Screen.height : 0f; } }

	public static Vector2 MouseFingerPositionWorldSpace
	{
		get
		{
			Vector3 world = CameraManager.Camera.ScreenToWorldPoint( new Vector3( s_fingerPosition.x, s_fingerPosition.y, 0f ) );
			return new Vector2( world.x, world.y );
		}
	}

	/// <summary>
	/// A press that began on an NGUI widget belongs to the UI until it is released.
	/// </summary>
	public static bool NGUI_HasPriority { get { return s_pressStartedOnNGUI; } }

	/// <summary>
	/// The NGUI widget the current (or last) press landed on, null for a press on the play field.
	/// </summary>
	public static GameObject NGUI_TouchedObject { get { return s_NGUITouchedObject; } }

	/// <summary>
	/// The board object under the finger, only in a level or camp.
	/// </summary>
	public static DrawnObject ObjectUnderCursor
	{
		get
		{
			if( !Game.InLevelOrHome )
				return null;

			if( s_objectLookupFrame != s_frame )
			{
				s_objectLookupFrame = s_frame;
				s_objectUnderCursor = Globals.GetObjectUnderScreenPoint( MouseFingerX, MouseFingerY );
			}
			return s_objectUnderCursor;
		}
	}

	/// <summary>
	/// The board cell under the finger, only in a level or camp; null off the board.
	/// </summary>
	public static Cell CellUnderCursor
	{
		get
		{
			if( !Game.InLevelOrHome || !Singleton<Board>.Exists )
				return null;

			if( s_cellLookupFrame != s_frame )
			{
				s_cellLookupFrame = s_frame;
				Vector2 world = MouseFingerPositionWorldSpace;
				s_cellUnderCursor = Singleton<Board>.Instance.GetCell( world.x, world.y );
			}
			return s_cellUnderCursor;
		}
	}

	public static float ScreenToInches( float screenPixels )
	{
		float dpi = Screen.dpi;
		if( dpi <= 0f )
			dpi = k_defaultDPI;

		return screenPixels / dpi;
	}

	#endregion

	#region Frame

	public static void LateUpdate_Custom()
	{
		s_frame++;
		s_mainActionDownLastFrame = s_mainActionDown;

		ReadPointer();

		if( InputJustPressed( KeyInputID.MainAction ) )
		{
			s_NGUITouchedObject = UICamera.hoveredObject;
			s_pressStartedOnNGUI = ( s_NGUITouchedObject != null );

			if( DEBUG.PrintInput )
				Globals.LogUnityMessage( "Input: pressed at " + s_fingerPosition + ( s_pressStartedOnNGUI ? " on UI " + s_NGUITouchedObject.name : string.Empty ) );
		}
		else if( !s_mainActionDown && s_mainActionDownLastFrame && DEBUG.PrintInput )
			Globals.LogUnityMessage( "Input: released at " + s_fingerPosition );

		if( DEBUG.PrintMouseCoords && s_mainActionDown )
			Globals.LogUnityMessage( "Input: finger at " + s_fingerPosition );

		if( Game.InLevelOrHome )
			MasterObjectMover.Instance.LateUpdate_Custom();
	}

	/// <summary>
	/// Runs last in the frame. A press that belonged to the UI gives the priority back once it is
	/// released.
	/// </summary>
	public static void FinalUpdate()
	{
		if( !s_mainActionDown )
			s_pressStartedOnNGUI = false;
	}

	static void ReadPointer()
	{
		s_mainActionDown = Input.GetMouseButton( 0 );
		Vector3 mouse = Input.mousePosition;
		s_fingerPosition = new Vector2( mouse.x, mouse.y );

		m_fingerCount = Input.touchCount;
		if( m_fingerCount == 0 && s_mainActionDown )
			m_fingerCount = 1;
	}

	#endregion
}
