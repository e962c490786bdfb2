using UnityEngine;

/// <summary>
/// A looping pulse for a plain object (a label, a UI icon, a bauble): its scale breathes and its
/// local position bobs on sine waves around the values it had when the component was enabled.
/// Disabling or removing the component puts those values back.
/// </summary>
public class Component_GameObjBaseAnimTween : MonoBehaviour
{
	/// <summary>
	/// Share of the base scale added and taken away at the peaks of the pulse.
	/// </summary>
	public float m_scaleAmplitude = 0.1f;
	public float m_scalePeriodSeconds = 1f;
	public Vector2 m_movementAmplitude = Vector2.zero;
	public float m_movementPeriodSeconds = 1f;

	Vector3 m_baseScale;
	Vector3 m_basePosition;
	float m_time;
	bool m_running;

	void OnEnable()
	{
		m_baseScale = transform.localScale;
		m_basePosition = transform.localPosition;
		m_time = 0f;
		m_running = true;
	}

	void Update()
	{
		if( !m_running )
			return;

		m_time += Time.deltaTime;

		if( m_scalePeriodSeconds > 0f && m_scaleAmplitude != 0f )
		{
			float pulse = 1f + m_scaleAmplitude * Mathf.Sin( m_time * 2f * Mathf.PI / m_scalePeriodSeconds );
			transform.localScale = new Vector3( m_baseScale.x * pulse, m_baseScale.y * pulse, m_baseScale.z );
		}

		if( m_movementPeriodSeconds > 0f && m_movementAmplitude != Vector2.zero )
		{
			float wave = Mathf.Sin( m_time * 2f * Mathf.PI / m_movementPeriodSeconds );
			transform.localPosition = new Vector3( m_basePosition.x + m_movementAmplitude.x * wave, m_basePosition.y + m_movementAmplitude.y * wave, m_basePosition.z );
		}
	}

	void OnDisable()
	{
		if( !m_running )
			return;

		m_running = false;
		transform.localScale = m_baseScale;
		transform.localPosition = m_basePosition;
	}

	void OnDestroy()
	{
		OnDisable();
	}
}
