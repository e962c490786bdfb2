using UnityEngine;

/// <summary>
/// Lets an off-grid object that was flung keep sliding after the finger lets go. While dragged it
/// keeps the speed of the last moves; on release it glides on, slowing down, until it stops, is
/// picked up again, starts doing something else, or would leave the board's wide bounds.
/// </summary>
public class Component_DragMomentum : MonoBehaviour
{
	/// <summary>
	/// How fast the glide dies down, per second.
	/// </summary>
	const float k_damping = 6f;
	const float k_stopSpeed = 0.1f;
	/// <summary>
	/// A slower fling than this (units per second) does not glide at all.
	/// </summary>
	const float k_minFlingSpeed = 1f;
	const float k_maxSpeed = 20f;

	DrawnObject m_owner;
	Vector2 m_velocity;
	bool m_gliding;

	void Awake()
	{
		m_owner = GetComponent<DrawnObject>();
	}

	/// <summary>
	/// Called with each frame's move while the object is dragged.
	/// </summary>
	public void OnDrag( Vector2 dragDelta )
	{
		m_gliding = false;
		float dt = Time.deltaTime;
		if( dt <= 0f )
			return;

		// Smoothed, so one uneven frame does not decide the fling.
		m_velocity = Vector2.Lerp( m_velocity, dragDelta / dt, 0.5f );
	}

	public void DragReleased()
	{
		if( m_velocity.magnitude < k_minFlingSpeed )
		{
			m_velocity = Vector2.zero;
			return;
		}

		if( m_velocity.magnitude > k_maxSpeed )
			m_velocity = m_velocity.normalized * k_maxSpeed;

		m_gliding = true;
	}

	void Update()
	{
		if( !m_gliding || m_owner == null )
			return;

		if( Game.IsSimulationPaused() )
			return;

		if( m_owner.Selected || !m_owner.Idle() )
		{
			Stop();
			return;
		}

		float dt = Time.deltaTime;
		Vector2 next = m_owner.Position2D + m_velocity * dt;
		if( Singleton<Board>.Exists && !Singleton<Board>.Instance.InWideBounds_WorldSpace( new Vector3( next.x, next.y, 0f ) ) )
		{
			Stop();
			return;
		}

		m_owner.SetRootPosition( next.x, next.y );
		m_velocity *= Mathf.Exp( -k_damping * dt );

		if( m_velocity.magnitude < k_stopSpeed )
			Stop();
	}

	void Stop()
	{
		m_gliding = false;
		m_velocity = Vector2.zero;
	}
}
