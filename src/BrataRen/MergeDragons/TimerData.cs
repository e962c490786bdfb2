using System;

namespace BrataRen.MergeDragons
{
	/// <summary>
	/// One timer of the timer manager: an id, the UTC time it started and its duration in seconds.
	/// The time left and the status are worked out from the clock whenever the manager refreshes
	/// the timer; a stopped timer keeps the time left it had when it was stopped. A timer that
	/// uses remote time reads the clock corrected by the manager's remote-local time delta, so
	/// changing the device clock does not move it.
	/// </summary>
	public class TimerData
	{
		public string ID;
		public DateTime StartTime;
		public double Duration;
		public bool UseRemoteTime = true;
		public bool Stopped = false;
		public double RemainingTime;

		public TimerData()
		{
		}

		public TimerData(string i_timerID, DateTime i_startTime, double i_durationSeconds, bool i_useRemoteTime = true)
		{
			ID = i_timerID;
			StartTime = i_startTime;
			Duration = i_durationSeconds;
			UseRemoteTime = i_useRemoteTime;
			Refresh(DateTime.UtcNow, 0);
		}

		/// <summary>
		/// STARTED while time is left, EXPIRED once none is.
		/// </summary>
		public EnumTimerStatus Status
		{
			get { return RemainingTime > 0 ? EnumTimerStatus.STARTED : EnumTimerStatus.EXPIRED; }
		}

		/// <summary>
		/// The share of the duration still left, from 1 at the start to 0 at expiry. A timer of no
		/// duration gives 0.
		/// </summary>
		public double GetRemainingTimePercentage()
		{
			if (Duration <= 0)
				return 0;
			return RemainingTime / Duration;
		}

		/// <summary>
		/// Works out the time left at the given local UTC time. The delta (remote minus local, in
		/// seconds) is added for timers that use remote time. Stopped timers do not change.
		/// </summary>
		public void Refresh(DateTime i_localUtcNow, double i_remoteLocalTimeDelta)
		{
			if (Stopped)
				return;
			DateTime now = UseRemoteTime ? i_localUtcNow.AddSeconds(i_remoteLocalTimeDelta) : i_localUtcNow;
			double elapsed = (now - StartTime).TotalSeconds;
			RemainingTime = Math.Max(0, Math.Min(Duration, Duration - elapsed));
		}

		public override string ToString()
		{
			return "[Timer " + ID + ": " + Status + ", " + RemainingTime + " of " + Duration + " s left]";
		}
	}
}
