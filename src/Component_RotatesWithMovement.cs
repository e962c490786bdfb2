/*
 * Turns a DrawnObject to face left or right by rotating it about its local y axis. Each LateUpdate
 * first clears a destroyed FlipTarget. It then picks the desired facing from the target's position
 * if a target is set, or from horizontal movement since the last frame, and advances any flip in
 * progress at 900 degrees per second. Facing Left means a y angle of 0 and Right means 180, while
 * x and z are held at the rotation captured in Start. The position sampled at the end of each
 * LateUpdate is used for the next frame's movement check.
 */
using UnityEngine;

public class Component_RotatesWithMovement : MonoBehaviour
{
	const float k_degreesPerSecond = 900;

	DrawnObject m_drawnObject;

	Vector3 m_previousPosition;
	[HideInInspector]
	public FacingDirectionID m_facing;
	[HideInInspector]
	public DrawnObject FlipTarget;
	[HideInInspector]
	public bool Enabled = true;

	Quaternion m_unflippedRotation; // this means unflipped from right.

	// ------------------------------------------------------------------------------------------------

	private bool InTheMiddleOfAFlip
	{
		get { return m_facing == FacingDirectionID.FlippingLeft || m_facing == FacingDirectionID.FlippingRight; }
	}
	
	// ------------------------------------------------------------------------------------------------
	
	void Start()
	{
		m_drawnObject = GetComponent<DrawnObject>();
		m_previousPosition = transform.position;
		// Captured once; its x and z are reapplied on every rotation step.
		m_unflippedRotation = transform.localRotation;
	}

	void FlipIfNeeded()
	{
	    if ( !m_drawnObject.ShouldCheckForSpriteFlip() )
	        return;

		// A set target takes priority over the direction of movement.
		if (FlipTarget != null)
			FlipIfNeeded_BasedOnTarget();
		else
			FlipIfNeeded_BasedOnMovement();
    }

	void FlipIfNeeded_BasedOnMovement()
	{
		// Measures the root's movement since the last LateUpdate. Zero movement on x leaves the
		// facing unchanged.
		Vector3 moveDirection = m_drawnObject.Root.transform.position - m_previousPosition;

		// check for movement
		if (moveDirection.x > 0)
		{
			if (m_facing == FacingDirectionID.Right)	// we are already moving to the right, no need to flip
				return;

			// Setting this in the middle of a flip reverses the turn from the current angle.
			m_facing = FacingDirectionID.FlippingRight;
		}
		else if (moveDirection.x < 0)
		{
			if (m_facing == FacingDirectionID.Left)		// we are already facing to the left, no need to flip
				return;
			
			m_facing = FacingDirectionID.FlippingLeft;
		}
	}

	void FlipIfNeeded_BasedOnTarget()
	{
		// A zero horizontal offset to the target leaves the facing unchanged.
		Vector2 directionToTarget = FlipTarget.Position2D - m_drawnObject.Position2D;
		
		// check for movement
		if (directionToTarget.x > 0)
		{
			if (m_facing == FacingDirectionID.Right) // we are already moving to the right, no need to flip
				return;
			
			m_facing = FacingDirectionID.FlippingRight;
		}
		else if (directionToTarget.x < 0)
		{
			if (m_facing == FacingDirectionID.Left) // we are already facing to the left, no need to flip
				return;
			
			m_facing = FacingDirectionID.FlippingLeft;
		}		
	}

	void ContinueFlip()
	{		
		// we are flipping towards the new direction
		float currentYRotation = transform.localEulerAngles.y;
		// At 60 fps each step is 15 degrees, so a full turn from 0 to 180 takes 12 frames, about
		// 0.2 s.
		float rotationDegrees = k_degreesPerSecond * Time.deltaTime;
        bool reachedTargetFacing = false;
		
		if (m_facing == FacingDirectionID.FlippingRight)
		{
			rotationDegrees = k_degreesPerSecond * Time.deltaTime;

			// A step that would overshoot instead snaps to exactly 180.
			if(currentYRotation + rotationDegrees >= 180)
			{
				transform.eulerAngles = new Vector3(m_unflippedRotation.eulerAngles.x, 180, m_unflippedRotation.eulerAngles.z);
				m_facing = FacingDirectionID.Right;

                reachedTargetFacing = true;
			}
		}
		else if (m_facing == FacingDirectionID.FlippingLeft)
		{			
			rotationDegrees = k_degreesPerSecond * Time.deltaTime * -1;

			if (currentYRotation + rotationDegrees <= 0)
			{
				transform.eulerAngles = new Vector3(m_unflippedRotation.eulerAngles.x, 0, m_unflippedRotation.eulerAngles.z);
				m_facing = FacingDirectionID.Left;

                reachedTargetFacing = true;
			}			
		}
		else
		{
			// Only reached if called when no flip is in progress; LateUpdate calls this only
			// during a flip.
			GuiManager.ErrorMessage("We are in Component_RotatesWithMovement::ContinueFlip() and the current flipping direction isn't Right or Left!. One of those is expected.");
			return;
		}

		if(!reachedTargetFacing)
			SetYRotation(rotationDegrees);
    }

	void SetYRotation(float newDegrees)
	{
		transform.localEulerAngles = new Vector3(m_unflippedRotation.eulerAngles.x, transform.localEulerAngles.y + newDegrees, m_unflippedRotation.eulerAngles.z);
	}

	void LateUpdate()
	{
		VerifyFlipTarget();

	    if (Enabled)
	        FlipIfNeeded();
    
		if(InTheMiddleOfAFlip)
			ContinueFlip();
        
        // Sampled after flipping so that the next frame measures only its own movement.
        m_previousPosition = m_drawnObject.Root.transform.position;
	}

	void VerifyFlipTarget()
	{
		// A destroyed target is detected by its gameObject comparing to null. Clearing it makes
		// facing fall back to movement.
		if (FlipTarget != null && FlipTarget.gameObject == null)
			FlipTarget = null;
	}
}
