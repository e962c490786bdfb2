using UnityEngine;

/// <summary>
/// The play camera of the world map and of levels: an orthographic camera on this object. It pans
/// when the player drags on the play field (after a small pre-drag buffer, so taps stay taps),
/// glides on after the finger lifts, zooms with a two-finger pinch, glides to and follows a target
/// object, scrolls while an object is dragged at the screen edge (unless scroll lock is on), and
/// shakes and fades for effects. Its centre is kept inside the board bounds in a level, and inside
/// the map bounds on the world map. Zoom is the orthographic size: half the visible height in world
/// units.
/// Game.LateUpdate calls LateUpdate_Custom once per frame, after the input and the object mover.
/// </summary>
public class CameraManager : Singleton<CameraManager>
{
	#region Inspector

	public float m_minZoom = 2.5f;
	public float m_maxZoom = 14f;
	/// <summary>
	/// The zoom at which ZoomCounteractionScale is 1.
	/// </summary>
	public float m_defaultZoom = 6f;
	/// <summary>
	/// The zoom a follow that asks to zoom in goes to, when the camera is zoomed out further.
	/// </summary>
	public float m_followZoom = 5f;

	/// <summary>
	/// How far, in screen inches, a press must move before it drags the camera.
	/// </summary>
	public float m_preDragBufferInches = 0.1f;
	/// <summary>
	/// Glide speed toward a target: the share of the remaining distance covered per second is
	/// 1 - e^(-rate).
	/// </summary>
	public float m_glideRate = 6f;
	/// <summary>
	/// How fast the speed left after a drag dies down, per second.
	/// </summary>
	public float m_dragResidualDamping = 5f;
	/// <summary>
	/// Share of the screen, at each edge, in which a dragged object scrolls the camera.
	/// </summary>
	public float m_edgeScrollMargin = 0.08f;
	/// <summary>
	/// Edge scroll speed, in visible heights per second.
	/// </summary>
	public float m_edgeScrollSpeed = 0.6f;

	#endregion

	public CameraStateID State = CameraStateID.Idle;

	// Logical centre of the view; shake is added on top of it when the transform is written.
	Vector2 m_center;
	bool m_centerInitialized;

	// Drag
	Vector2 m_pressScreenPosition;
	Vector2 m_grabbedWorldPoint;
	Vector2 m_residualVelocity;
	bool m_pinching;
	float m_pinchStartDistance;
	float m_pinchStartZoom;

	// Follow
	DrawnObject m_followTarget;
	float m_targetZoom = -1f;
	int m_offsetLeft, m_offsetRight, m_offsetBottom, m_offsetTop;

	// Effects
	float m_shakeAmount;
	float m_shakeSecondsTotal;
	float m_shakeSecondsLeft;
	bool m_shakeVerticalOnly;
	float m_fadeSecondsTotal;
	float m_fadeSecondsElapsed;

	#region Static access

	static Camera s_camera;
	/// <summary>
	/// The play camera: the Camera on the CameraManager object, or the main camera without one.
	/// </summary>
	public static Camera Camera
	{
		get
		{
			if( s_camera == null )
			{
				if( Exists )
					s_camera = Instance.GetComponent<Camera>();
				if( s_camera == null )
					s_camera = UnityEngine.Camera.main;
			}
			return s_camera;
		}
	}

	/// <summary>
	/// The camera that draws effects over the UI; the game holds it.
	/// </summary>
	public static Camera UIVFX_Camera
	{
		get { return Game.Instance.UIVFX_Camera; }
	}

	#endregion

	#region Properties

	public float Zoom
	{
		get { return Camera.orthographicSize; }
		set
		{
			Camera.orthographicSize = Mathf.Clamp( value, m_minZoom, m_maxZoom );
			m_targetZoom = -1f;
			ApplyTransform();
		}
	}

	/// <summary>
	/// Scale for objects that must keep their screen size whatever the zoom.
	/// </summary>
	public float ZoomCounteractionScale { get { return Zoom / m_defaultZoom; } }

	public float VisibleHeightInWorld { get { return Zoom * 2f; } }
	public float VisibleWidthInWorld { get { return VisibleHeightInWorld * ScreenAspect; } }

	/// <summary>
	/// The mean of the visible width and height in world units; speeds given as a share of the
	/// screen are multiplied by it.
	/// </summary>
	public float ScreenWidthHeightFactorInWorldCoords { get { return ( VisibleWidthInWorld + VisibleHeightInWorld ) / 2f; } }

	public Vector2 ScreenCenterWorldCoords
	{
		get
		{
			Vector3 world = Camera.ScreenToWorldPoint( GuiManager.GetScreenCenterInScreenSpace() );
			return new Vector2( world.x, world.y );
		}
	}

	static float ScreenAspect
	{
		get { return ( Screen.height > 0 ) ? (float)Screen.width / (float)Screen.height : 1f; }
	}

	float WorldUnitsPerScreenPixel
	{
		get { return ( Screen.height > 0 ) ? VisibleHeightInWorld / (float)Screen.height : 0f; }
	}

	#endregion

	#region Public interface

	public bool CameraBeingDragged()
	{
		return State == CameraStateID.Drag || m_pinching;
	}

	/// <summary>
	/// A press is down on the play field and has not yet moved far enough to be a drag.
	/// </summary>
	public bool CameraInPreDragBuffer()
	{
		return State == CameraStateID.PreDragBuffer;
	}

	/// <summary>
	/// Jumps the view to centre on a world point, ending any glide, follow or drag.
	/// </summary>
	public void CenterAt( float x, float y )
	{
		InitCenterIfNeeded();
		m_followTarget = null;
		m_residualVelocity = Vector2.zero;
		State = CameraStateID.JumpToPosition;
		m_center = new Vector2( x, y );
		ApplyTransform();
		State = CameraStateID.Idle;
	}

	/// <summary>
	/// Glides to the object and keeps it in view until the player drags the camera or the follow
	/// is cleared. With zoomIn, a camera zoomed out past the follow zoom comes in to it.
	/// </summary>
	public void SetFollowTarget( DrawnObject target, bool zoomIn = false )
	{
		if( target == null )
			return;

		InitCenterIfNeeded();
		m_followTarget = target;
		m_residualVelocity = Vector2.zero;
		State = CameraStateID.GlideToFollowTarget;

		if( zoomIn && Zoom > m_followZoom )
			m_targetZoom = m_followZoom;
	}

	/// <summary>
	/// Screen pixels at each edge that are covered by UI while following, so the followed object
	/// is framed in the part of the screen that stays visible.
	/// </summary>
	public void SetCameraCenterOffset( int left, int right, int bottom, int top )
	{
		m_offsetLeft = left;
		m_offsetRight = right;
		m_offsetBottom = bottom;
		m_offsetTop = top;
	}

	public void ClearFollowTarget()
	{
		m_followTarget = null;
		m_targetZoom = -1f;
		SetCameraCenterOffset( 0, 0, 0, 0 );

		if( State == CameraStateID.GlideToFollowTarget || State == CameraStateID.Follow )
			State = CameraStateID.Idle;
	}

	/// <summary>
	/// Shakes the view around its centre, dying down over the given time.
	/// </summary>
	public void Shake( float amount, float seconds, bool verticalOnly )
	{
		// A weaker shake does not cut a stronger one short.
		if( m_shakeSecondsLeft > 0f && m_shakeAmount * ( m_shakeSecondsLeft / m_shakeSecondsTotal ) > amount )
			return;

		m_shakeAmount = amount;
		m_shakeSecondsTotal = Mathf.Max( seconds, 0.01f );
		m_shakeSecondsLeft = m_shakeSecondsTotal;
		m_shakeVerticalOnly = verticalOnly;
	}

	public void FadeOut( float seconds )
	{
		m_fadeSecondsTotal = Mathf.Max( seconds, 0.01f );
		m_fadeSecondsElapsed = 0f;
	}

	public SaveData_Camera GetSaveDataObject()
	{
		InitCenterIfNeeded();

		SaveData_Camera data = new SaveData_Camera();
		data.m_position = new Vector3( m_center.x, m_center.y, transform.position.z );
		data.m_orthographicSize = Zoom;
		return data;
	}

	public void InitFromSaveData( SaveData_Camera data )
	{
		if( data == null )
			return;

		Zoom = data.m_orthographicSize;
		CenterAt( data.m_position.x, data.m_position.y );
	}

	#endregion

	#region Update

	void Awake()
	{
		InitCenterIfNeeded();
	}

	public void LateUpdate_Custom()
	{
		InitCenterIfNeeded();
		float dt = Time.deltaTime;

		UpdatePinch();
		UpdatePointerDrag( dt );
		UpdateEdgeScroll( dt );
		UpdateGlideAndFollow( dt );
		UpdateDragResidual( dt );
		UpdateZoomGlide( dt );

		if( m_shakeSecondsLeft > 0f )
			m_shakeSecondsLeft -= dt;
		if( m_fadeSecondsTotal > 0f )
			m_fadeSecondsElapsed += dt;

		ApplyTransform();
		UpdateDebugLabels();
	}

	void UpdatePinch()
	{
		if( Input.touchCount < 2 )
		{
			m_pinching = false;
			return;
		}

		float distance = Vector2.Distance( Input.GetTouch( 0 ).position, Input.GetTouch( 1 ).position );
		if( !m_pinching )
		{
			m_pinching = true;
			m_pinchStartDistance = Mathf.Max( distance, 1f );
			m_pinchStartZoom = Zoom;
			// A pinch ends any drag or follow; the fingers own the camera now.
			m_followTarget = null;
			m_residualVelocity = Vector2.zero;
			State = CameraStateID.Idle;
			return;
		}

		// Fingers moving apart zoom in: twice the distance gives half the orthographic size.
		Zoom = m_pinchStartZoom * ( m_pinchStartDistance / Mathf.Max( distance, 1f ) );
	}

	void UpdatePointerDrag( float dt )
	{
		bool down = InputManager.IsDown( KeyInputID.MainAction );

		if( m_pinching || InputManager.NGUI_HasPriority )
		{
			if( State == CameraStateID.PreDragBuffer || State == CameraStateID.Drag )
				State = CameraStateID.Idle;
			return;
		}

		if( InputManager.InputJustPressed( KeyInputID.MainAction ) )
		{
			if( PressBelongsToAnObject() )
				return;

			m_pressScreenPosition = InputManager.MouseFingerPosition;
			m_residualVelocity = Vector2.zero;
			m_followTarget = null;
			State = CameraStateID.PreDragBuffer;
			return;
		}

		if( State == CameraStateID.PreDragBuffer )
		{
			if( !down )
			{
				// Released inside the buffer: it was a tap.
				State = CameraStateID.Idle;
				return;
			}

			float movedPixels = Vector2.Distance( InputManager.MouseFingerPosition, m_pressScreenPosition );
			if( InputManager.ScreenToInches( movedPixels ) > m_preDragBufferInches )
			{
				State = CameraStateID.Drag;
				m_grabbedWorldPoint = ScreenToWorld2D( m_pressScreenPosition );
			}
		}

		if( State == CameraStateID.Drag )
		{
			if( !down )
			{
				State = ( m_residualVelocity.sqrMagnitude > 0.0001f ) ? CameraStateID.DragResidual : CameraStateID.Idle;
				return;
			}

			// Keep the grabbed world point under the finger.
			Vector2 underFinger = ScreenToWorld2D( InputManager.MouseFingerPosition );
			Vector2 move = m_grabbedWorldPoint - underFinger;
			m_center += move;
			if( dt > 0f )
				m_residualVelocity = move / dt;
		}
	}

	/// <summary>
	/// A press on the object the mover holds (selected under the finger, or being dragged) moves
	/// that object, not the camera. The mover has already seen this press, earlier in the frame.
	/// </summary>
	bool PressBelongsToAnObject()
	{
		if( !Game.InLevelOrHome )
			return false;

		MasterObjectMover mover = MasterObjectMover.Instance;
		if( mover.m_activeObject == null )
			return false;

		return mover.State == ObjectMovementStateID.ObjectSelected_MouseDown
			|| mover.State == ObjectMovementStateID.ObjectSelected_ReclickMouseDownOnSameObject
			|| mover.State == ObjectMovementStateID.ObjectDragging
			|| mover.State == ObjectMovementStateID.ObjectSwapTriggered_MouseStillDown;
	}

	void UpdateEdgeScroll( float dt )
	{
		if( !Game.InLevelOrHome || !MasterObjectMover.IsDraggingObject() )
			return;
		if( Game.Instance.ScrollLockActive )
			return;

		Vector2 direction = Vector2.zero;
		float x = InputManager.MouseFingerXPercent;
		float y = InputManager.MouseFingerYPercent;
		if( x < m_edgeScrollMargin ) direction.x = -1f;
		else if( x > 1f - m_edgeScrollMargin ) direction.x = 1f;
		if( y < m_edgeScrollMargin ) direction.y = -1f;
		else if( y > 1f - m_edgeScrollMargin ) direction.y = 1f;

		if( direction == Vector2.zero )
			return;

		m_center += direction * ( m_edgeScrollSpeed * VisibleHeightInWorld * dt );
	}

	void UpdateGlideAndFollow( float dt )
	{
		if( State != CameraStateID.GlideToFollowTarget && State != CameraStateID.Follow )
			return;

		if( m_followTarget == null )
		{
			ClearFollowTarget();
			return;
		}

		Vector2 goal = FollowGoal();
		if( State == CameraStateID.Follow )
		{
			m_center = goal;
			return;
		}

		m_center = Vector2.Lerp( m_center, goal, GlideFraction( dt ) );
		if( Vector2.Distance( m_center, goal ) < 0.01f )
		{
			m_center = goal;
			State = CameraStateID.Follow;
		}
	}

	/// <summary>
	/// The centre that puts the followed object in the middle of the screen part the UI leaves
	/// free.
	/// </summary>
	Vector2 FollowGoal()
	{
		Vector3 targetPosition = m_followTarget.Root != null ? m_followTarget.Root.transform.position : m_followTarget.transform.position;
		float screenShiftX = ( m_offsetLeft - m_offsetRight ) / 2f;
		float screenShiftY = ( m_offsetBottom - m_offsetTop ) / 2f;
		float unitsPerPixel = WorldUnitsPerScreenPixel;

		return new Vector2( targetPosition.x - screenShiftX * unitsPerPixel, targetPosition.y - screenShiftY * unitsPerPixel );
	}

	void UpdateDragResidual( float dt )
	{
		if( State != CameraStateID.DragResidual )
			return;

		m_center += m_residualVelocity * dt;
		m_residualVelocity *= Mathf.Exp( -m_dragResidualDamping * dt );

		if( m_residualVelocity.magnitude < 0.05f )
		{
			m_residualVelocity = Vector2.zero;
			State = CameraStateID.Idle;
		}
	}

	void UpdateZoomGlide( float dt )
	{
		if( m_targetZoom <= 0f || m_pinching )
			return;

		float zoom = Mathf.Lerp( Camera.orthographicSize, m_targetZoom, GlideFraction( dt ) );
		if( Mathf.Abs( zoom - m_targetZoom ) < 0.01f )
		{
			zoom = m_targetZoom;
			m_targetZoom = -1f;
		}
		Camera.orthographicSize = Mathf.Clamp( zoom, m_minZoom, m_maxZoom );
	}

	float GlideFraction( float dt )
	{
		return 1f - Mathf.Exp( -m_glideRate * dt );
	}

	#endregion

	#region Helpers

	void InitCenterIfNeeded()
	{
		if( m_centerInitialized )
			return;

		m_centerInitialized = true;
		m_center = new Vector2( transform.position.x, transform.position.y );
	}

	Vector2 ScreenToWorld2D( Vector2 screen )
	{
		// The view is computed from the logical centre, so the drag does not pick up the shake.
		float unitsPerPixel = WorldUnitsPerScreenPixel;
		return new Vector2( m_center.x + ( screen.x - Screen.width / 2f ) * unitsPerPixel,
		                    m_center.y + ( screen.y - Screen.height / 2f ) * unitsPerPixel );
	}

	/// <summary>
	/// Keeps the centre inside the play area and writes the transform, shake included.
	/// </summary>
	void ApplyTransform()
	{
		LockInBounds();

		Vector2 shake = Vector2.zero;
		if( m_shakeSecondsLeft > 0f )
		{
			float strength = m_shakeAmount * ( m_shakeSecondsLeft / m_shakeSecondsTotal );
			shake.y = Globals.Random( -strength, strength );
			if( !m_shakeVerticalOnly )
				shake.x = Globals.Random( -strength, strength );
		}

		transform.position = new Vector3( m_center.x + shake.x, m_center.y + shake.y, transform.position.z );
	}

	void LockInBounds()
	{
		if( DEBUG.CameraBoundsUnlocked )
			return;

		Vector2 min, max;
		if( !GetPlayAreaBounds( out min, out max ) )
			return;

		Lock_X( min.x, max.x );
		Lock_Y( min.y, max.y );
	}

	void Lock_X( float min, float max )
	{
		if( m_center.x < min ) { m_center.x = min; m_residualVelocity.x = 0f; }
		else if( m_center.x > max ) { m_center.x = max; m_residualVelocity.x = 0f; }
	}

	void Lock_Y( float min, float max )
	{
		if( m_center.y < min ) { m_center.y = min; m_residualVelocity.y = 0f; }
		else if( m_center.y > max ) { m_center.y = max; m_residualVelocity.y = 0f; }
	}

	/// <summary>
	/// The board's bounds in a level or camp, the map's bounds on the world map.
	/// </summary>
	bool GetPlayAreaBounds( out Vector2 min, out Vector2 max )
	{
		min = Vector2.zero;
		max = Vector2.zero;

		if( Game.InLevelOrHome && Singleton<Board>.Exists )
		{
			Bounds b = Singleton<Board>.Instance.m_bounds;
			if( b.size.x <= 0f && b.size.y <= 0f )
				return false;
			min = new Vector2( b.min.x, b.min.y );
			max = new Vector2( b.max.x, b.max.y );
			return true;
		}

		if( Game.InWorld && Singleton<WorldMapManager>.Exists )
		{
			WorldMapManager map = Singleton<WorldMapManager>.Instance;
			if( map.MapBoundsMax.x <= map.MapBoundsMin.x || map.MapBoundsMax.y <= map.MapBoundsMin.y )
				return false;
			min = map.MapBoundsMin;
			max = map.MapBoundsMax;
			return true;
		}

		return false;
	}

	void UpdateDebugLabels()
	{
		if( !DEBUG.CameraDebugCoordsEnabled && !DEBUG.CameraDebugStateEnabled )
			return;

		UILabel coordsLabel = null;
		UILabel stateLabel = null;
		if( Game.InLevelOrHome && Singleton<InLevel_UIEventHandler>.Exists )
		{
			coordsLabel = Singleton<InLevel_UIEventHandler>.Instance.Label_Debug_CameraText;
			stateLabel = Singleton<InLevel_UIEventHandler>.Instance.Label_Debug_CameraState;
		}
		else if( Game.InWorld && Singleton<WorldMap_UIEventHandler>.Exists )
		{
			coordsLabel = Singleton<WorldMap_UIEventHandler>.Instance.Label_Debug_CameraText;
			stateLabel = Singleton<WorldMap_UIEventHandler>.Instance.Label_Debug_CameraState;
		}

		if( DEBUG.CameraDebugCoordsEnabled && coordsLabel != null )
			coordsLabel.text = string.Format( "({0:0.00}, {1:0.00}) zoom {2:0.00}", m_center.x, m_center.y, Zoom );
		if( DEBUG.CameraDebugStateEnabled && stateLabel != null )
			stateLabel.text = State.ToString();
	}

	#endregion
}
