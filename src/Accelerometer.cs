using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// This kind of acts as a singleton service handler that's responsible for measuring, smoothing, and exposing
/// the deltas and extents of accelerometer movement.
/// 
/// We need this class, because as a full instance of MonoBehaviour, it's the clearest way to call, and get needed values, 
/// from Update().
/// </summary>
public class Accelerometer : Singleton<Accelerometer> {
	public float X { get { return Input.acceleration.x; } }
	public float Y { get { return Input.acceleration.y; } }
	public float Z { get { return Input.acceleration.z; } }

	Vector3 RestPoint;
	Vector3 Previous;
	Vector3 Current;

	[HideInInspector] public Vector3 RestDelta = Vector3.zero;
	Vector3 FrameDelta = Vector3.zero;


	Vector3 m_cameraPosition_current;
	Vector3 m_cameraPosition_previous;
	float m_framesSinceCameraMovement;			// Total frames since camera last moved. This is used to determine when the camera has come to a proper rest, so we call zero out our variables only when we can be sure it has stopped moving.
	const int K_MIN_FRAMES_WITHOUT_CAMERA_MOVEMENT_TO_DECLARE_STOPPED = 3;	// The minimum frames that we should wait for a camera to stay still, to declare it stopped

	Timer m_cameraStoppedTimer = new Timer(0.5f);		// Once the camera has stopped for this amount of time, then we declare it stopped with this timer. Note that CameraStopped in Update is used to actually know when the camera is stopped, since that starts the timer (which could become stale due to pauses, etc). Don't use that as an indicator.
	/// <summary>
	/// Both the 0.5 second timer and the 3-frame count must hold, so a single still frame cannot
	/// count as rest.
	/// </summary>
	public bool CameraConsideredStill { get {return m_cameraStoppedTimer.Done &&
													m_framesSinceCameraMovement >= K_MIN_FRAMES_WITHOUT_CAMERA_MOVEMENT_TO_DECLARE_STOPPED; } } // We need both conditions, because otherwise the user can game the system by moving the device right after the camera stops, which will bust the RestDelta, but won't allow us to slowly sneak the visuals back to rest due to having to hit the timer, too.


	[HideInInspector] public Vector3 CameraRestDelta = Vector3.zero;
	Vector3 CameraRestPoint;
	bool m_cameraRestPointUpdatedYetOnStop = false;




	Queue<Vector3> m_cameraRestDeltaHistory = new Queue<Vector3>();		// Used to track last N frames of rest deltas, so we can deliver a smoothed rest delta
	const int K_CAMERA_REST_DELTA_SMOOTH_COUNT = 10;					// Number of frames we use to smooth out rest delta (which should stop frame stutters from causing big delta changes, yet keeps our values fairly responsive)
	public Vector3 CameraRestDeltaSmoothed = Vector3.zero;



	void Awake()
	{
		Previous = Input.acceleration;
		Current = Input.acceleration;
		RestPoint = Input.acceleration;
		// Camera rest starts at the reading taken in Awake, until the camera first comes to rest.
		CameraRestPoint = Input.acceleration;


		// Needs a camera tagged MainCamera when this wakes, or this line throws.
		m_cameraPosition_current = Camera.main.transform.position;
		m_cameraPosition_previous = m_cameraPosition_current;
	}
	void Update()
	{
		Previous = Current;
		Current = Input.acceleration;
		
		FrameDelta = new Vector3(Current.x - Previous.x, Current.y - Previous.y, Current.z - Previous.z);
		RestDelta = new Vector3(Current.x - RestPoint.x, Current.y - RestPoint.y, Current.z - RestPoint.z);

		Update_CameraBasedVariables();

		Update_CameraRestDeltaSmoothing();
	}
	void Update_CameraBasedVariables()
	{
		m_cameraPosition_previous = m_cameraPosition_current;
		m_cameraPosition_current = Camera.main.transform.position;

		// Only x and y are compared, so zoom or z movement does not count as camera movement.
		if (m_cameraPosition_current.x - m_cameraPosition_previous.x != 0 ||
			m_cameraPosition_current.y - m_cameraPosition_previous.y != 0) {
			m_framesSinceCameraMovement = 0;
			m_cameraStoppedTimer.Reset();
			m_cameraRestPointUpdatedYetOnStop = false;				// Go ahead and mark this here... so as soon as the camera starts moving, then we know we need to update the rest point camera acceleration again, later, if it ends up stopping.
		}
		else {
			m_framesSinceCameraMovement++;
			// Timer time accrues only on still frames, so pauses between frames do not count
			// unless reported in deltaTime.
			m_cameraStoppedTimer.Update(Time.deltaTime);			// Just let this timer run while the camera is still, and stop it as soon as the camera moves again.
		}
		
		
		

		// Update camera rest point, so we can track camera movement based accelerometer changes
		if (!m_cameraRestPointUpdatedYetOnStop &&									// Only want to do this once per camera stop. Avoid any more updates once the camera has stopped until it starts moving again.
			m_cameraStoppedTimer.Done &&											// Only update once timer at stop has completed. This means we need to detect that the camera pixel position hasn't change for a given duration, not just to be still for a single given frame.
			m_framesSinceCameraMovement >= K_MIN_FRAMES_WITHOUT_CAMERA_MOVEMENT_TO_DECLARE_STOPPED) {
			CameraRestPoint = Input.acceleration;
			m_cameraRestPointUpdatedYetOnStop = true;
			// Old deltas were measured from the previous rest point, so mixing them in would skew
			// the average.
			m_cameraRestDeltaHistory.Clear();							// Start over from scratch for this rest point!
		}



		// Current comes from this frame's Update, so this must run after Current is set.
		CameraRestDelta = new Vector3(Current.x - CameraRestPoint.x, Current.y - CameraRestPoint.y, Current.z - CameraRestPoint.z);
	}
	void Update_CameraRestDeltaSmoothing()
	{
		m_cameraRestDeltaHistory.Enqueue(CameraRestDelta);
		// The queue holds at most 10 entries, giving a moving average of the last 10 frames.
		if (m_cameraRestDeltaHistory.Count > K_CAMERA_REST_DELTA_SMOOTH_COUNT) m_cameraRestDeltaHistory.Dequeue();
		
		CameraRestDeltaSmoothed = Vector3.zero;
		foreach (Vector3 restDelta in m_cameraRestDeltaHistory) CameraRestDeltaSmoothed = new Vector3(CameraRestDeltaSmoothed.x + restDelta.x,
																									 CameraRestDeltaSmoothed.y + restDelta.y,
																									 CameraRestDeltaSmoothed.z + restDelta.z);

		// The count is never zero here because an entry is always enqueued first; right after a
		// reset the average covers fewer frames.
		CameraRestDeltaSmoothed = new Vector3(CameraRestDeltaSmoothed.x / m_cameraRestDeltaHistory.Count,
											  CameraRestDeltaSmoothed.y / m_cameraRestDeltaHistory.Count,
											  CameraRestDeltaSmoothed.z / m_cameraRestDeltaHistory.Count);
	}
}
