/*
 * Moves a layer's local position each LateUpdate by the main camera's offset from a reference
 * origin, scaled by a factor and negated for foreground layers, then can wrap the layer's children
 * so they stay around the camera. Start records the starting local position and, if any wrapping
 * is on, builds padded bounds from the children once. Update_Parallax runs before Update_Wrapping
 * each frame, so wrapping tests children after the layer has moved. The bounds are recentred on
 * the camera every frame, but their size is fixed at Start.
 */
using UnityEngine;


/// <summary>
/// A layer in a parallax system.
/// 
/// Responsible for taking the position of the main camera around some reference origin, and moving the layer object
/// proportionally to the camera's movement.
/// 
/// If the parallax type is Background, then the layer will move with the direction the camera is moving. (So, the layer object
/// will move right when the camera moves right. This give the sense the layer is far away.)
/// If the parallax type is Foreground, the the layer will move in the opposite direction the camera is moving. (So,
/// the layer object will move left when the camera moves right, giving the sense that the layer is right in front
/// of the camera's pre-move position.
/// 
/// </summary>
public class ParallaxLayer : MonoBehaviour {
	//======================================================================================
	// PUBLICS
	//======================================================================================
	[Space(10)]
	[Header("---Movement---")]
	public ParallaxTypeID m_parallaxType;
	[Tooltip("How much the movement of the camera should speed up or slow down the movement of this parallax " +
		     "layer. 0.0 will be no additional movement (so, no parallax). 1.0 will be an additional movement" +
		     " equal to how far the camera has been displaced. " +
		     "For example, if set to type Background, with a value of 1.0 here it would completely " +
		     "negate camera movement and create a stationary layer. For background layers, values " +
		     "between 0.0 - 1.0 will be useful. For foreground layers, anything above 0.0 will be useful.")]
	public float m_movementFactor;
	
	public bool m_lockX;
	public bool m_lockY;
	
	[Tooltip("Make a refernece object that will be treated as where the view's origin is, so that all deltas " +
		     "can be calculated with respect to that object's transform. This is useful, for example, when the " +
		     "game loads with the camera all the way at the end of the world map, and we want calculate the " +
		     "parallax layer shifts with respect not to that as the staring point, but as the difference " +
		     "between that point and the origin. This makes sure each parallax layer will have deterministic " +
		     "positions independed of where the camera happens to load into the scene.")]
	public Transform m_cameraOriginPoint;
	
	
	[Space(10)]
	[Header("---Object Wrapping: X ---")]
	[Tooltip("Whether to have objects on the layer wrap themselves horizontally")]
	public bool m_wrapX;
	[Tooltip("If true, wrapping will only happen within the specified bounds X below. " +
		     "This is only relevant is X Wrapping is on.")]
	public bool m_limitWrappingToRegionX;
	[Tooltip("Only used if Wrapping is on for X, and Limit Wrapping to Region is true for the X dimension. " +
		     "This is the left side of the region. The wrapped objects will not appear outside the left area " +
		     "of this.")]
	public float m_wrapLimitLeft;
	[Tooltip("Only used if Wrapping is on for X, and Limit Wrapping to Region is true for the X dimension. " +
		     "This is the right side of the region. The wrapped objects will not appear outside the right " +
		     "area of this.")]
	public float m_wrapLimitRight;
	
	[Space(10)]
	[Header("---Object Wrapping: Y ---")]
	[Tooltip("Whether to have objects on the layer wrap themselves vertically")]
	public bool m_wrapY;
	[Tooltip("If true, wrapping will only happen within the specified Y bounds below. " +
		     "This is only relevant is Y Wrapping is on.")]
	public bool m_limitWrappingToRegionY;
	[Tooltip("Only used if Wrapping is on for Y and Limit Wrapping to Region is true for the Y dimension. " +
		     "This is the bottom side of the region. The wrapped objects will not appear outside the bottom " +
		     "area of this.")]
	public float m_wrapLimitBottom;
	[Tooltip("Only used if Wrapping is on for Y and Limit Wrapping to Region is true for the Y dimension. " +
		     "This is the top side of the region. The wrapped objects will not appear outside the top " +
		     "area of this.")]
	public float m_wrapLimitTop;

	
	
	[Header("---Accelerometer Response ---")]
	[Range(-4f, 4f)]
	[Space(10)]
	[Tooltip("Set how sensitive the parallax layer will be to the accelerometer. " +
	         "Note that if X or Y are marked as locked above, the accelerometer won't affect " +
	         "those locked dimensions.")]
	public float m_acclerometerSensitivity;

	//======================================================================================
	// PRIVATES
	//======================================================================================
	const float k_wrapBuffer = 12f;		// Used by Setup_Object_Wrapping to ensure we don't delete objects before they've truly gone off-camera.

	UberBounds m_bounds;

	/// <summary>
	/// Each check tests the edge opposite to the side a child leaves from, because a child leaving
	/// on the left reappears near the right edge; with the region limit off, wrapping is always
	/// allowed.
	/// </summary>
	bool OkayToWrap_FromLeft {get{return !m_limitWrappingToRegionX || (m_bounds.Right >= m_wrapLimitLeft && m_bounds.Right <= m_wrapLimitRight);}}
	bool OkayToWrap_FromRight {get{return !m_limitWrappingToRegionX || (m_bounds.Left >= m_wrapLimitLeft && m_bounds.Left <= m_wrapLimitRight);}}
	bool OkayToWrap_FromBottom {get{return !m_limitWrappingToRegionY || (m_bounds.Top >= m_wrapLimitBottom && m_bounds.Top <= m_wrapLimitTop);}}
	bool OkayToWrap_FromTop {get{return !m_limitWrappingToRegionY || (m_bounds.Bottom >= m_wrapLimitBottom && m_bounds.Bottom <= m_wrapLimitTop);}}

	/// <summary>
	/// Parallax offsets are added to this, so the layer sits at its Start position whenever the
	/// camera is on the origin point.
	/// </summary>
	Vector3 m_startingLocalPosition;


	//======================================================================================
	// PUBLICS
	//======================================================================================
	public enum ParallaxTypeID
	{
		Background,
		Foreground
	}



	//======================================================================================
	// PRIVATE
	//======================================================================================
	void Start()
	{
		// Update_Parallax reads the origin's position every frame, so the component removes itself
		// when it is unset; Destroy is not immediate, so the rest of Start still runs.
		if (m_cameraOriginPoint == null) {
			GuiManager.ErrorMessage("Parallax Layer's Origin Point is not set. (" + gameObject.name + ")");
			Destroy(this);
		}

		m_startingLocalPosition = transform.localPosition;

		SetUpBounds();
	}
	void SetUpBounds()
	{
		if (!m_wrapX && !m_wrapY) return;					// No need to get all fancy with the bounds if we won't even wrap.


		// With no children there is nothing to wrap, so both flags are turned off and
		// Update_Wrapping returns early from then on.
		if (transform.childCount == 0) {
			m_wrapX = false;
			m_wrapY = false;
			return;
		}


		// Min and max start at opposite extremes so the first child sets all four.
		float minX = float.MaxValue;
		float maxX = float.MinValue;
		float minY = float.MaxValue;
		float maxY = float.MinValue;
		// Only direct children are scanned, by world position, so the bounds cover child pivots
		// rather than their drawn extents.
		foreach (Transform child in transform)
		{
			if (child.position.x < minX) minX = child.position.x;
			if (child.position.x > maxX) maxX = child.position.x;
			if (child.position.y < minY) minY = child.position.y;
			if (child.position.y > maxY) maxY = child.position.y;
		}

		// Half the buffer on each side pads each span by k_wrapBuffer in total; for example,
		// children spanning x 0 to 20 give x bounds of -6 to 26.
		minX -= k_wrapBuffer * 0.5f;
		maxX += k_wrapBuffer * 0.5f;
		maxY += k_wrapBuffer * 0.5f;
		minY -= k_wrapBuffer * 0.5f;

		m_bounds = new UberBounds(minX, maxX, minY, maxY);
	}
	void LateUpdate()
	{
		Update_Parallax();
		Update_Wrapping();
	}
	void Update_Parallax()
	{
		// An offset from a fixed origin, rather than a per-frame delta, makes the layer's position
		// depend only on where the camera is, not on the path it took.
		Vector3 cameraDeltaFromOrigin_pre = Camera.main.transform.position - m_cameraOriginPoint.position;
		float cameraDeltaFromOrigin_x = cameraDeltaFromOrigin_pre.x;
		float cameraDeltaFromOrigin_y = cameraDeltaFromOrigin_pre.y;

		if (m_lockX) cameraDeltaFromOrigin_x = 0;			// Allow the X dimension to be locked
		if (m_lockY) cameraDeltaFromOrigin_y = 0;			// Allow the Y dimension to be locked




		// Example: a camera 10 units right of the origin with factor 0.5 gives 5; a Background
		// layer shifts +5, a Foreground layer -5, and the starting local x is then added.
		cameraDeltaFromOrigin_x *= m_movementFactor;
		cameraDeltaFromOrigin_y *= m_movementFactor;



		// Negating makes foreground layers move against the camera.
		if (m_parallaxType == ParallaxTypeID.Foreground) {
			cameraDeltaFromOrigin_x *= -1;
			cameraDeltaFromOrigin_y *= -1;
		}






		cameraDeltaFromOrigin_x += m_startingLocalPosition.x;
		cameraDeltaFromOrigin_y += m_startingLocalPosition.y;

		// Z always stays at its starting value, so parallax never changes depth.
		transform.localPosition = new Vector3(cameraDeltaFromOrigin_x, cameraDeltaFromOrigin_y, m_startingLocalPosition.z);
	}
	void Update_Wrapping()
	{
		if (!m_wrapX && !m_wrapY) return;


		// Recentring keeps the fixed-size wrap window around the camera's current x and y.
		m_bounds.CenterOn(Camera.main.transform.position.x, Camera.main.transform.position.y);

		float overlap = 0;
		int widthsToWrap = 0;
		float finalMoveDelta = 0;
		foreach (Transform child in transform)
		{
			// X and Y are checked separately, so a child past a corner can wrap on both axes in
			// the same frame.
			if (m_wrapX) {
				if (child.position.x < m_bounds.Left && OkayToWrap_FromLeft) {
					overlap = m_bounds.Left - child.position.x;
					// Moving by whole widths keeps the children's spacing; the +1 ensures at least
					// one width. For example, width 32 and a child 40 left of Left give
					// (int)(40/32)+1 = 2, so it moves right 64 and lands 24 inside the left edge.
					widthsToWrap = (int)(overlap / m_bounds.Width) + 1;
					finalMoveDelta = widthsToWrap * m_bounds.Width;
					child.localPosition = new Vector3(child.localPosition.x + finalMoveDelta, child.localPosition.y, child.localPosition.z);
				}
				else if (child.position.x > m_bounds.Right && OkayToWrap_FromRight) {
					// Mirror of the left case: the child moves left by whole widths until it is
					// back inside the right edge.
					overlap = child.position.x - m_bounds.Right;
					widthsToWrap = (int)(overlap / m_bounds.Width) + 1;
					finalMoveDelta = widthsToWrap * m_bounds.Width;
					child.localPosition = new Vector3(child.localPosition.x - finalMoveDelta, child.localPosition.y, child.localPosition.z);
				}
			}


			if (m_wrapY) {
				if (child.position.y < m_bounds.Bottom && OkayToWrap_FromBottom) {
					overlap = m_bounds.Bottom - child.position.y;
					// The same whole-span rule as X, using the height.
					widthsToWrap = (int)(overlap / m_bounds.Height) + 1;
					finalMoveDelta = widthsToWrap * m_bounds.Height;
					child.localPosition = new Vector3(child.localPosition.x, child.localPosition.y + finalMoveDelta, child.localPosition.z);
				}
				else if (child.position.y > m_bounds.Top && OkayToWrap_FromTop) {
					// Mirror of the bottom case: the child moves down by whole heights.
					overlap = child.position.y - m_bounds.Top;
					widthsToWrap = (int)(overlap / m_bounds.Height) + 1;
					finalMoveDelta = widthsToWrap * m_bounds.Height;
					child.localPosition = new Vector3(child.localPosition.x, child.localPosition.y - finalMoveDelta, child.localPosition.z);
				}
			}
		}
	}
}
