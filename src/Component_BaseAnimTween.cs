using UnityEngine;

/// <summary>
/// The idle animation of a board object, set up on its prefab: its picture (the PosAnimTarget)
/// bobs around its original local position and the object breathes around its resting scale,
/// both on sine waves. Disabling the component puts both back. Icons drawn in the UI are scaled
/// by their root, so with m_pullOverallMovementScaleFactorFromRoot the movement is scaled to match.
/// </summary>
public class Component_BaseAnimTween : MonoBehaviour
{
	public Vector2 m_movementAmplitude = new Vector2( 0f, 0.05f );
	public float m_movementPeriodSeconds = 2f;
	/// <summary>
	/// Share of the resting scale added and taken away at the peaks of the breathing.
	/// </summary>
	public float m_scaleAmplitude = 0.02f;
	public float m_scalePeriodSeconds = 2f;
	/// <summary>
	/// Start each object at a random point of its cycle, so neighbours don't move in step.
	/// </summary>
	public bool m_randomizeStartPhase = true;

	public float m_overallMovementScaleFactor = 1f;
	[HideInInspector]
	public bool m_pullOverallMovementScaleFactorFromRoot = false;

	DrawnObject m_owner;
	float m_time;
	bool m_initialized;

	void Start()
	{
		m_owner = GetComponent<DrawnObject>();
		if( m_randomizeStartPhase )
			m_time = Globals.Random( 0f, Mathf.Max( m_movementPeriodSeconds, m_scalePeriodSeconds ) );
		m_initialized = true;
	}

	float MovementScale
	{
		get
		{
			if( m_pullOverallMovementScaleFactorFromRoot && m_owner != null && m_owner.Root != null )
				return m_owner.Root.transform.localScale.x;

			return m_overallMovementScaleFactor;
		}
	}

	/// <summary>
	/// The area, in the PosAnimTarget's local space, that the idle movement stays within; null
	/// until the animation has started.
	/// </summary>
	public UberBounds GetMovementBounds()
	{
		if( !m_initialized || m_owner == null )
			return null;

		Vector3 origin = m_owner.m_originalPosition;
		float scale = MovementScale;
		float halfWidth = Mathf.Abs( m_movementAmplitude.x * scale );
		float halfHeight = Mathf.Abs( m_movementAmplitude.y * scale );

		return new UberBounds( origin.x - halfWidth, origin.x + halfWidth, origin.y - halfHeight, origin.y + halfHeight );
	}

	void Update()
	{
		if( !m_initialized || m_owner == null || m_owner.LocalPositionAnimTarget == null )
			return;

		// Only an object at rest idles; a grab, drag or match animation owns it meanwhile.
		if( !m_owner.Idle() || m_owner.Selected )
			return;

		m_time += Time.deltaTime;

		// A tween playing on the picture or the object (appear, punch, jitter) wins over the idle.
		bool pictureTweening = m_owner.LocalPositionAnimTarget.GetComponent<TweenAnimation>() != null;
		bool objectTweening = GetComponent<TweenAnimation>() != null;

		if( !pictureTweening && m_movementPeriodSeconds > 0f && m_movementAmplitude != Vector2.zero )
		{
			float wave = Mathf.Sin( m_time * 2f * Mathf.PI / m_movementPeriodSeconds );
			float scale = MovementScale;
			Vector3 origin = m_owner.m_originalPosition;
			m_owner.LocalPositionAnimTarget.transform.localPosition = new Vector3(
				origin.x + m_movementAmplitude.x * scale * wave,
				origin.y + m_movementAmplitude.y * scale * wave,
				origin.z );
		}

		if( !objectTweening && m_scalePeriodSeconds > 0f && m_scaleAmplitude != 0f )
		{
			float breath = 1f + m_scaleAmplitude * Mathf.Sin( m_time * 2f * Mathf.PI / m_scalePeriodSeconds );
			Vector3 rest = m_owner.m_restingScale;
			transform.localScale = new Vector3( rest.x * breath, rest.y * breath, rest.z );
		}
	}

	void OnDisable()
	{
		if( !m_initialized || m_owner == null )
			return;

		if( m_owner.LocalPositionAnimTarget != null )
			m_owner.LocalPositionAnimTarget.transform.localPosition = m_owner.m_originalPosition;
		transform.localScale = m_owner.m_restingScale;
	}
}
