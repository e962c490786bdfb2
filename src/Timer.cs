using UnityEngine;

/// <summary>
/// A countdown in seconds, stepped by its owner (usually with Time.deltaTime). It holds the
/// time left and the original time it started from; a timer made from a range rolls its
/// original time from the range at creation and again at each Reset. A timer of 0 seconds also
/// serves as a stopwatch: AddTime makes its time grow and Time reads it back.
/// </summary>
public class Timer
{
	private float m_timeLeft;
	private float m_originalTime;
	private RangeF m_timeRange = null;

	public Timer()
	{
	}

	public Timer(float seconds)
	{
		Set(seconds);
	}

	public Timer(float minutes, float seconds)
	{
		Set(GetSeconds(0f, minutes, seconds));
	}

	public Timer(float hours, float minutes, float seconds)
	{
		Set(GetSeconds(hours, minutes, seconds));
	}

	public Timer(RangeF timeRange)
	{
		Set(timeRange);
	}

	public Timer(SaveData_Timer data)
	{
		InitFromSaveData(data);
	}

	/// <summary>
	/// For example, 1 hour, 2 minutes and 5 seconds give 3725.
	/// </summary>
	public static float GetSeconds(float hours, float minutes, float seconds)
	{
		return hours * 3600f + minutes * 60f + seconds;
	}

	#region state

	/// <summary>
	/// The timer's current value: the seconds left on a countdown, or the time gathered by a
	/// stopwatch.
	/// </summary>
	public float Time { get { return m_timeLeft; } }
	public float TimeLeft { get { return m_timeLeft; } }
	public float OriginalTime { get { return m_originalTime; } }

	public bool Done { get { return m_timeLeft <= 0f; } }
	public bool Going { get { return m_timeLeft > 0f; } }

	/// <summary>
	/// 0 when just started and 1 when done, kept within 0..1. A timer of 0 seconds counts as
	/// fully elapsed.
	/// </summary>
	public float PercentElapsed
	{
		get
		{
			if (m_originalTime <= 0f) return 1f;
			return Mathf.Clamp01(1f - m_timeLeft / m_originalTime);
		}
	}

	public float PercentLeft { get { return 1f - PercentElapsed; } }

	#endregion

	#region stepping and setting

	/// <summary>
	/// Counts down. The time left may go below zero unless clampAtZero is set, in which case it
	/// stops at exactly zero.
	/// </summary>
	public void Update(float deltaTime, bool clampAtZero = false)
	{
		m_timeLeft -= deltaTime;
		if (clampAtZero && m_timeLeft < 0f)
			m_timeLeft = 0f;
	}

	/// <summary>
	/// Adds to the time; a stopwatch uses this to count up.
	/// </summary>
	public void AddTime(float seconds)
	{
		m_timeLeft += seconds;
	}

	/// <summary>
	/// Starts again with a new original time. A range set earlier is dropped.
	/// </summary>
	public void Set(float seconds)
	{
		m_timeRange = null;
		m_originalTime = seconds;
		m_timeLeft = seconds;
	}

	/// <summary>
	/// Starts again with an original time rolled from the range; later Resets roll again.
	/// </summary>
	public void Set(RangeF timeRange)
	{
		m_timeRange = timeRange;
		m_originalTime = timeRange.Random();
		m_timeLeft = m_originalTime;
	}

	/// <summary>
	/// Starts again from the original time, rolled anew when the timer has a range.
	/// </summary>
	public void Reset()
	{
		if (m_timeRange != null)
			m_originalTime = m_timeRange.Random();
		m_timeLeft = m_originalTime;
	}

	/// <summary>
	/// Leaves the given fraction of the original time: 1 restarts it and 0 finishes it.
	/// </summary>
	public void ResetToPercent(float percentLeft)
	{
		m_timeLeft = m_originalTime * percentLeft;
	}

	/// <summary>
	/// Jumps to the given time left, without touching the original time. 0 finishes the timer.
	/// </summary>
	public void TimeTravelTo(float secondsLeft)
	{
		m_timeLeft = secondsLeft;
	}

	/// <summary>
	/// Changes the time a Reset goes back to; the time left stays as it is.
	/// </summary>
	public void SetOriginalTime(float seconds)
	{
		m_originalTime = seconds;
	}

	#endregion

	#region display

	public string GetDisplayString()
	{
		return GetDisplayString(m_timeLeft);
	}

	public string GetDisplayString(int numberOfSignificantSections)
	{
		return GetDisplayString(m_timeLeft, true, numberOfSignificantSections);
	}

	/// <summary>
	/// Hours, minutes and seconds with their abbreviations, starting at the largest section that
	/// is not zero and showing at most numberOfSignificantSections sections. With leading zeros,
	/// every section after the first has two digits: 3725 seconds give "1h 02m" with two
	/// sections, or "1h 2m 5s" with three sections and no leading zeros. Fractions of a second
	/// are dropped and negative times show as zero seconds.
	/// </summary>
	public static string GetDisplayString(float seconds, bool addLeadingZeros = true, int numberOfSignificantSections = 2)
	{
		int totalSeconds = Mathf.FloorToInt(Mathf.Max(0f, seconds));
		int[] values = new int[] { totalSeconds / 3600, (totalSeconds / 60) % 60, totalSeconds % 60 };
		string[] abbreviations = new string[] {
			I2.Loc.ScriptLocalization.Script.Time_Abbreviation_Hours,
			I2.Loc.ScriptLocalization.Script.Time_Abbreviation_Minutes,
			I2.Loc.ScriptLocalization.Script.Time_Abbreviation_Seconds };

		int first = 0;
		while (first < values.Length - 1 && values[first] == 0)
			first++;
		int last = Mathf.Min(values.Length - 1, first + Mathf.Max(1, numberOfSignificantSections) - 1);

		string result = string.Empty;
		for (int i = first; i <= last; i++)
		{
			if (i > first) result += " ";
			string number = (addLeadingZeros && i > first) ? values[i].ToString("00") : values[i].ToString();
			result += number + abbreviations[i];
		}
		return result;
	}

	#endregion

	#region saving and loading

	public SaveData_Timer GetSaveDataObject()
	{
		SaveData_Timer data = new SaveData_Timer();
		data.m_timeLeft = m_timeLeft;
		data.m_originalTime = m_originalTime;
		data.m_exists_timeRange = m_timeRange != null;
		if (data.m_exists_timeRange)
			data.m_timeRange = m_timeRange.GetSaveDataObject();
		return data;
	}

	public void InitFromSaveData(SaveData_Timer data)
	{
		m_timeLeft = data.m_timeLeft;
		m_originalTime = data.m_originalTime;
		m_timeRange = data.m_exists_timeRange ? new RangeF(data.m_timeRange) : null;
	}

	#endregion
}
