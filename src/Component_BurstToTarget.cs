using UnityEngine;

/// <summary>
/// Moves its object toward a target the way a homing shot does: it bursts off in a random
/// direction, then its velocity turns toward the target at the steering rate, travelling at up to
/// the given speed, until it comes within reach. The owner asks ReachedTarget each frame and decides
/// what the hit does.
/// </summary>
public class Component_BurstToTarget : MonoBehaviour
{
	const float k_reachDistance = 0.15f;

	GameObject m_target;
	DrawnObject m_owner;
	Vector2 m_position;
	Vector2 m_velocity;
	float m_speed;
	/// <summary>
	/// Percent of the gap between the current and the wanted velocity closed per tenth of a second.
	/// </summary>
	int m_steeringPercent;
	bool m_reached;
	bool m_initialized;

	/// <summary>
	/// burstMin and burstMax bound each component of the random starting velocity (units per
	/// second).
	/// </summary>
	public void Init( GameObject target, Vector3 startPosition, float burstMin = -3f, float burstMax = 3f, int steeringPercent = 30, float speed = 4f )
	{
		m_owner = GetComponent<DrawnObject>();
		m_target = target;
		m_position = new Vector2( startPosition.x, startPosition.y );
		m_velocity = new Vector2( Globals.Random( burstMin, burstMax ), Globals.Random( burstMin, burstMax ) );
		m_steeringPercent = steeringPercent;
		m_speed = speed;
		m_reached = false;
		m_initialized = true;
	}

	public void SetNewTarget( GameObject target )
	{
		m_target = target;
		m_reached = false;
	}

	public bool ReachedTarget()
	{
		return m_reached;
	}

	void Update()
	{
		if( !m_initialized || m_reached || m_target == null )
			return;

		if( Game.IsSimulationPaused() )
			return;

		float dt = Time.deltaTime;
		Vector2 targetPosition = TargetPosition();
		Vector2 toTarget = targetPosition - m_position;
		float distance = toTarget.magnitude;

		if( distance <= k_reachDistance )
		{
			m_reached = true;
			return;
		}

		Vector2 wanted = toTarget / distance * m_speed;
		float steer = Mathf.Clamp01( ( m_steeringPercent / 100f ) * dt * 10f );
		m_velocity += ( wanted - m_velocity ) * steer;
		if( m_velocity.magnitude > m_speed )
			m_velocity = m_velocity.normalized * m_speed;

		Vector2 step = m_velocity * dt;
		// A step that would pass through the target lands on it.
		if( step.magnitude >= distance && Vector2.Dot( step, toTarget ) > 0f )
		{
			m_position = targetPosition;
			m_reached = true;
		}
		else
			m_position += step;

		if( m_owner != null )
			m_owner.SetRootPosition( m_position.x, m_position.y );
		else
			transform.position = new Vector3( m_position.x, m_position.y, transform.position.z );
	}

	Vector2 TargetPosition()
	{
		DrawnObject targetObject = m_target.GetComponent<DrawnObject>();
		if( targetObject != null )
			return targetObject.DrawnObjectPosition2D;

		return new Vector2( m_target.transform.position.x, m_target.transform.position.y );
	}
}
