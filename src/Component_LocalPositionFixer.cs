using UnityEngine;

/**
 * Object Animation playback positions objects all over the place.
 * Since placements take place on several instances per frame
 * objects constantly flicker back and forth across the frame.
 * Here we check to see if an object is allowed,
 * if not we snap it back.
 * 
 * Delayed by 5 frames because if objects are spawned in a bomb
 * they were failing to resume, causing all kinds of error messages
 * to show up in the log.
 */
public class Component_LocalPositionFixer : MonoBehaviour
{
	GameObject			m_localPositionAnimTarget;
	
	Component_BaseAnimTween		m_baseTween;
	
	DrawnObject			m_owner;
	
	/// <summary>
	/// Null until the tween returns bounds; clamping only begins once it is set.
	/// </summary>
	UberBounds			m_allowedTweenMovementBounds;
	
	int					m_frameDelay	= 5;
	
	
	
	void Start()
	{
		m_owner			= GetComponent<DrawnObject>();
		m_baseTween		= GetComponent<Component_BaseAnimTween>();
		
		if( m_owner == null || m_baseTween == null ) {
			Destroy(this);
			return;
		}
		
		m_localPositionAnimTarget	= m_owner.LocalPositionAnimTarget;
	}
	
	
	void Update()
	{
		// check everything is still kosher, except
		//	we do use intentional null checks with these
		if( m_owner == null ||
			gameObject == null ||
			m_localPositionAnimTarget == null ||
			m_baseTween == null ||
			m_localPositionAnimTarget == null )
		{
			Destroy(this);
			return;
		}

		// delay a few frames for bomb explosions since spawns
		else if( m_frameDelay > 0 )
		{
			--m_frameDelay;
			// Bounds are read once when the countdown reaches zero; if none exist yet, the wait
			// starts again with another 5 frames.
			if( m_frameDelay == 0 ) {
				m_allowedTweenMovementBounds	= m_baseTween.GetMovementBounds();
				if( m_allowedTweenMovementBounds == null )
					m_frameDelay	= 5;
			}
			return;
		}
		
		
		// The position is only written when an axis was out of bounds, so positions inside the
		// bounds are left alone.
		bool dirty = false;
		float newX, newY;
		newX = m_localPositionAnimTarget.transform.localPosition.x;
		newY = m_localPositionAnimTarget.transform.localPosition.y;

		// verify position
		if( m_localPositionAnimTarget.transform.localPosition.x < m_allowedTweenMovementBounds.Left)
		{
			newX = m_allowedTweenMovementBounds.Left;
			dirty	= true;
		}
		else if( m_localPositionAnimTarget.transform.localPosition.x  > m_allowedTweenMovementBounds.Right)
		{
			newX = m_allowedTweenMovementBounds.Right;
			dirty	= true;
		}

		if( m_localPositionAnimTarget.transform.localPosition.y  < m_allowedTweenMovementBounds.Bottom)
		{
			newY = m_allowedTweenMovementBounds.Bottom;
			dirty	= true;
		}
		else if( m_localPositionAnimTarget.transform.localPosition.y  > m_allowedTweenMovementBounds.Top)
		{
			newY = m_allowedTweenMovementBounds.Top;
			dirty	= true;
		}

		// last check
		if( dirty )
			m_localPositionAnimTarget.transform.localPosition = new Vector3 ( newX, newY, m_localPositionAnimTarget.transform.localPosition.z);
	}
}
