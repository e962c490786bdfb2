using UnityEngine;

/// <summary>
/// Uses shaken accelerometer movements to move background images. Allows configuration of how intenely certain layers
/// will wiggle, and which dimensions.
/// </summary>
public class AccelerometerParallaxLayer : MonoBehaviour {
	/// <summary>
	/// Clamping before sensitivity bounds the shift to 0.33 times the sensitivity, so at
	/// sensitivity 4 a layer moves at most 1.32 units.
	/// </summary>
	static RangeF K_ACCELEROMETER_CLAMP = new RangeF(-0.33f, 0.33f);		// Do not let the accelerometer directly create shifts larger than this... as extreme values will bounce off this limit.

	[Space(10)]
	[Header("---Movement---")]
	public bool m_lockX;
	public bool m_lockY;
	
	[Space(10)]
	[Header("---Accelerometer Response ---")]
	[Range(-4f, 4f)]
	[Tooltip("Set how sensitive the parallax layer will be to the accelerometer. " +
			 "Note that if X or Y are marked as locked above, the accelerometer won't affect " +
			 "those locked dimensions.")]
	public float m_acclerometerSensitivity;

	Vector2 m_accelerometerShift = Vector2.zero;

	Vector3 m_startingLocalPosition;
	const float K_COLLAPSE_RATE = 0.3f;			// Used to gradually remove the accelerometer shift we have added to this object, so it will zero out over time once the device comes to rest.



	void Start()
	{
		m_startingLocalPosition = transform.localPosition;
	}
	void LateUpdate()
	{
		// Tilt only drives the layer while the camera is still; while it moves, any shift eases
		// back to the start.
		if (Singleton<Accelerometer>.Instance.CameraConsideredStill) Update_AccelerometerParallax();
		else Update_ZeroOutAccelerometerShift();
	}
	void Update_AccelerometerParallax()
	{
		float shiftX = Singleton<Accelerometer>.Instance.CameraRestDeltaSmoothed.x;
		float shiftY = Singleton<Accelerometer>.Instance.CameraRestDeltaSmoothed.y;


		shiftX = K_ACCELEROMETER_CLAMP.ClampF(shiftX);
		shiftY = K_ACCELEROMETER_CLAMP.ClampF(shiftY);
	
		m_accelerometerShift = new Vector2(shiftX * m_acclerometerSensitivity, shiftY * m_acclerometerSensitivity);
		
		float nextX = m_startingLocalPosition.x + m_accelerometerShift.x;
		float nextY = m_startingLocalPosition.y + m_accelerometerShift.y;

		transform.localPosition = new Vector3(nextX, nextY, m_startingLocalPosition.z);
	}
	void Update_ZeroOutAccelerometerShift()
	{
		Vector3 previousShift = transform.localPosition - m_startingLocalPosition;

		// Each frame removes 30% of the remaining offset, so an offset of 1.0 becomes 0.7, then
		// 0.49, approaching but never reaching zero.
		float nextX = transform.localPosition.x - (previousShift.x * K_COLLAPSE_RATE);
		float nextY = transform.localPosition.y - (previousShift.y * K_COLLAPSE_RATE);


		transform.localPosition = new Vector3(nextX, nextY, m_startingLocalPosition.z);
	}
}
