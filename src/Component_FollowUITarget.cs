using UnityEngine;

/// <summary>
/// Causes one object to move to the same position as a target UI gameObject.
/// This occurs in LateUpdate.
/// </summary>
public class Component_FollowUITarget : MonoBehaviour
{
	private GameObject m_follower;
	private GameObject m_uiTarget;
		
	/// <summary>
	/// Init with two GameObjects.  The first GameObject will follow the position of the second GameObject at each LateUpdate iteration.
	/// </summary>
	/// <param name="follower">Follower.</param>
	/// <param name="uiTarget">Ui target.</param>
	public void Init( GameObject follower, GameObject uiTarget )
	{
		m_follower = follower;
		m_uiTarget = uiTarget;
	}

	void Start (){}

	/// <summary>
	/// Runs after Update, so it uses the target's position after this frame's UI movement.
	/// </summary>
	void LateUpdate ()
	{
		if (m_uiTarget == null) return;
		
		Vector3 posOfTargetUI = GuiManager.GetUIParticleWorldSpacePositionOfGUI(m_uiTarget);
		
		// Only x and y follow the UI; the follower keeps its own depth.
		m_follower.transform.position = new Vector3(posOfTargetUI.x, posOfTargetUI.y, m_follower.transform.position.z);
	}
}
