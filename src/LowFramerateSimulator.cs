using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Use to simulate low framerate conditions
/// </summary>
public class LowFramerateSimulator : MonoBehaviour {
	public float m_targetFPS = 5f;
	/// <summary>
	/// A target of zero gives an infinite frame time.
	/// </summary>
	float TargetFrameTime { get {return 1f/ m_targetFPS;} }

	public UILabel m_labelTarget;
	public UILabel m_labelFPSAvg;
	public UILabel m_labelTimeWasterLoops;


	const int K_LIST_SIZE = 10;
	Queue<float> m_recentFrameTimes = new Queue<float>();
	private float m_currentFrameRate = 60;
	private float m_averageFrameRate = 60;

	// We create time in this object pointlessly, by looping until we slow the average framerate down to under the target.
	const int K_LOOP_DELTA = 10000;
	private int m_numWasterLoops;
	const float K_ALLOWED_VARIANCE = 0.03f;											// Percentage above or below target we allow this to sit, without being adjusted upwards or downwards.



	void Start()
	{

	}

	void Update()
	{
		if (m_recentFrameTimes.Count >= K_LIST_SIZE) m_recentFrameTimes.Dequeue();
		m_recentFrameTimes.Enqueue(Time.deltaTime);
		
		UpdateFrameRates();
		UpdateTimeWaster();
		WasteTime();

		UpdateLabels();
	}

	void UpdateLabels()
	{
		m_labelTarget.text = m_targetFPS.ToString();
		m_labelFPSAvg.text = Globals.TruncateFloatString(m_averageFrameRate.ToString(), 1);
		m_labelTimeWasterLoops.text = m_numWasterLoops.ToString();
	}
	
	void UpdateFrameRates()
	{
		float count = 0;
		float total = 0;
		foreach (float time in m_recentFrameTimes) {
			count ++;
			total += time;
		}



		m_currentFrameRate = 1.0f / Time.deltaTime;
		// Averages over at most the last 10 frame times; it is for the label only, while the loop
		// count follows the single-frame rate.
		m_averageFrameRate = 1 / (total / count);
	}

	void UpdateTimeWaster()
	{
		float fractionAboveOrBelowTarget = 1 - (m_currentFrameRate / m_targetFPS);
		// Within 3% of target the loop count is left alone; at target 5 that is 4.85 to 5.15 fps.
		if (Mathf.Abs(fractionAboveOrBelowTarget) <= K_ALLOWED_VARIANCE) return;

		// Each adjustment changes the work by 10000 loops per frame, never below zero.
		if (m_currentFrameRate > m_targetFPS) m_numWasterLoops += K_LOOP_DELTA;
		else {
			m_numWasterLoops -= K_LOOP_DELTA;
			if (m_numWasterLoops < 0) m_numWasterLoops = 0;
		}
	}

	void WasteTime()
	{
		for (int i = 0; i < m_numWasterLoops; i ++) {
			float _ = Globals.RandomFloat();
			_ /= Globals.RandomFloat();				//Just to cause expensive pointless math, in a way the compiler can somehow not void out altogether. In this case, divides are pretty expensive.
		}
	}
}
