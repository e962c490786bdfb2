/*
 * Stores a moment as whole seconds since the Unix epoch in UTC and answers countdown questions
 * against the current clock. A stamp set in the future acts as an appointment: SecondsLeft, Going
 * and Done compare it with now. The cycle helpers count elapsed intervals and move the stamp to
 * the next interval boundary. Save data carries only the raw seconds value.
 */
using System;

public class TimeStamp
{
	public static readonly DateTime K_UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
	public const ulong k_SECONDS_IN_WEEK	= 7UL * 24UL * 60UL * 60UL;
	public const ulong k_SECONDS_IN_DAY		= 1UL * 24UL * 60UL * 60UL;
	public const ulong k_SECONDS_IN_HOUR	= 1UL *  1UL * 60UL * 60UL;
	ulong m_timestamp;
	public TimeStamp() { SetToNow(); }
	public TimeStamp(int secondsFromNow) : this() { m_timestamp += (ulong)secondsFromNow; }
	public TimeStamp(SaveData_TimeStamp data) { InitFromSaveData(data); }
	public TimeStamp(GGBinaryReader r)
	{
		SaveData_TimeStamp data = new SaveData_TimeStamp(r);
		InitFromSaveData(data);
	}

	/// <summary>
	/// Create a new timestamp with the value of now.
	/// </summary>
	public static TimeStamp	Current { get { return new TimeStamp(); } }

	public void SetToNow()
	{
		long elapsedTicks = DateTime.UtcNow.Ticks - K_UNIX_EPOCH.Ticks;
		TimeSpan elapsedSpan = new TimeSpan(elapsedTicks);
		// The cast drops fractional seconds.
		m_timestamp = (ulong)elapsedSpan.TotalSeconds;
	}
	public void ResetTo(int secondsFromNow)
	{
		SetToNow();
		m_timestamp += (ulong)secondsFromNow;
	}

	public bool				Going { get { return Appointment_SecondsUntil() > 0; } }
	public bool				Done { get { return Appointment_SecondsUntil() <= 0; } }
	public int				SecondsLeft { get { return Appointment_SecondsUntil(); } }
	public static implicit operator ulong( TimeStamp timestamp ) { return timestamp.m_timestamp; }

	public static int GetElapsedSecondsSince( TimeStamp initialTimeStamp )
	{
		// For a future stamp the unsigned difference wraps, and the cast to int in an unchecked
		// context keeps the low bits, giving the negative gap, e.g. -100 for a stamp 100 seconds
		// ahead.
		ulong diffThenNow = ((ulong)Current) - ((ulong)initialTimeStamp);
		return (int)diffThenNow;
	}

	public int Appointment_SecondsUntil()
	{
		return -GetElapsedSecondsSince(this);
	}

	public int Appointment_GetElapsedCycles( int cycleLengthSeconds, bool makeTimerCurrent )
	{
		int elapsedTime = (int)(Current - m_timestamp);
		if (elapsedTime < 0)	// If the future...
			return 0;			// 0 elapsed cycles.
		int elapsedCycles = elapsedTime / cycleLengthSeconds;
		// Example: 250 seconds elapsed with a 100 second cycle gives 2, then 3 after the
		// increment.
		elapsedCycles++;		// This always truncates, so just round up to catch that last bit.
		if( makeTimerCurrent )
			Appointment_MakeCurrent( cycleLengthSeconds );
		return elapsedCycles;
	}
	public void Appointment_MakeCurrent(int cycleLengthSeconds)
	{
		int elapsedTime = (int)(Current - m_timestamp);
		if (elapsedTime < 0)	// If the future...
			return;
		int remainder = elapsedTime % cycleLengthSeconds;
		int plusRemainder = cycleLengthSeconds - remainder;
		// Keeps the original phase: a stamp at T, with now at T+250 and a 100 second cycle, moves
		// to T+300.
		m_timestamp = Current + (ulong)plusRemainder;
	}

	public string GetDisplayStringOfCountdown(bool addLeadingZeros, int numberOfSignificantSections)
	{
		return Timer.GetDisplayString( SecondsLeft, addLeadingZeros, numberOfSignificantSections );
	}

	public bool HappenedWithin_Days(int numDays)
	{
		return HappenedWithin_Hours(numDays * 24);
	}
	public bool HappenedWithin_Hours(int numHours)
	{
		// A stamp still in the future never counts as having happened.
		if (Going)
			return false;
		// Example: 2 hours allows up to 7200 elapsed seconds, inclusive.
		ulong maxElapsedSeconds = (ulong)numHours * k_SECONDS_IN_HOUR;
		ulong elapsedSecondsSince = Current - this;
		return elapsedSecondsSince <= maxElapsedSeconds;
	}
	
	public void Write(GGBinaryWriter w)
	{
		GetSaveDataObject().Write(w);
	}
	public SaveData_TimeStamp GetSaveDataObject()
	{
		SaveData_TimeStamp data = new SaveData_TimeStamp();
		data.m_timestamp = m_timestamp;
		return data;
	}
	public void InitFromSaveData(SaveData_TimeStamp data)
	{
		m_timestamp = data.m_timestamp;
	}
}
