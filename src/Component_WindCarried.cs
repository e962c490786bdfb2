using UnityEngine;

/// <summary>
/// Drifts an object rightward at a fixed speed, then destroys it once it is well past the board.
/// </summary>
public class Component_WindCarried : MonoBehaviour
{
	// so that the object disappears after it is much farther than the edge of the board
	const float k_killWhenThisFarPastBoardRatio = 0.35f;

	DrawnObject m_drawnObject;
	float m_speed; // units per second

	static Vector2 k_WindDirection = new Vector2(1, 0);

	private void Awake()
	{
		m_drawnObject = GetComponent<DrawnObject>();

		// randomize position from the enabled test zone
		Rect rect = GuiManager.GetWorldSpaceRectOfScreenByRatio(-0.30f, 0.75f, -0.1f, 0.45f);

		// take our root and normalize it like the board area via y-axis
		float offsetToAdd = m_drawnObject.transform.localPosition.y + m_drawnObject.Renderer.bounds.size.y;
		// The spawn range is shifted down by the local y plus the sprite height, so the root lands
		// the sprite inside the rect.
		m_drawnObject.SetRootPosition(Globals.Random(rect.xMin, rect.xMax), Globals.Random(rect.yMin - offsetToAdd, rect.yMax - offsetToAdd));
	}

	public void Init(float speed)
	{
		m_speed = speed;
	}

	private void Update()
	{
		if (Game.IsSimulationPaused ())
			return;
		
		// Drifts only while idle, so other motion such as a drag is not overridden.
		if( m_drawnObject.Idle() )
			m_drawnObject.MoveRootPositionAtSpeedInDirection(k_WindDirection, m_speed);
		
		CheckForDeath();
	}

	private void CheckForDeath()
	{
		// With a board 10 wide, removal happens 3.5 units past its right edge.
		if (m_drawnObject.X > Singleton<Board>.Instance.m_bounds.max.x + k_killWhenThisFarPastBoardRatio * Singleton<Board>.Instance.m_bounds.size.x)
			m_drawnObject.DestroyDrawnObject();
	}
}
