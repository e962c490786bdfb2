using UnityEngine;

/// <summary>
/// A drop shadow that stays on the ground under a bobbing or hopping object: while the object's
/// picture rises above its original place, the shadow keeps its ground position and shrinks. Icons
/// that stand in for an object elsewhere turn their shadow off.
/// </summary>
public class ShadowCompanion : MonoBehaviour
{
	/// <summary>
	/// How much smaller the shadow gets per unit the picture rises.
	/// </summary>
	public float m_shrinkPerUnitOfHeight = 0.5f;
	public float m_minimumScaleShare = 0.3f;

	DrawnObject m_owner;
	Vector3 m_localOffsetFromRoot;
	Vector3 m_baseScale;
	bool m_initialized;

	void Start()
	{
		m_owner = GetComponentInParent<DrawnObject>();
		if( m_owner == null || m_owner.Root == null )
		{
			enabled = false;
			return;
		}

		m_localOffsetFromRoot = transform.position - m_owner.Root.transform.position;
		m_baseScale = transform.localScale;
		m_initialized = true;
	}

	void LateUpdate()
	{
		if( !m_initialized || m_owner == null || m_owner.LocalPositionAnimTarget == null )
			return;

		float height = m_owner.LocalPositionAnimTarget.transform.localPosition.y - m_owner.m_originalPosition.y;
		float share = Mathf.Clamp( 1f - Mathf.Max( height, 0f ) * m_shrinkPerUnitOfHeight, m_minimumScaleShare, 1f );

		transform.position = m_owner.Root.transform.position + m_localOffsetFromRoot;
		transform.localScale = new Vector3( m_baseScale.x * share, m_baseScale.y * share, m_baseScale.z );
	}

	public void TurnOffShadow()
	{
		enabled = false;
		gameObject.SetActive( false );
	}
}
