using System;
using System.Collections.Generic;
using BrataRen.Framework.Services;

namespace BrataRen.MergeDragons
{
	/// <summary>
	/// Service that keeps named real-time timers across sessions and tells listeners how each
	/// one is going.
	/// </summary>
	public interface ITimerManager : IService
	{
		/// <summary>
		/// Server time minus device time, in seconds; 0 until the server has answered.
		/// </summary>
		double RemoteLocalTimeDelta { get; }

		void UpdateRemoteTime();

		void AddTimer(TimerData i_timerData, bool i_replaceExisting = false);

		TimerData GetTimer(string i_timerID);

		void StopTimer(string i_timerID);

		void RemoveTimer(string i_timerID);

		List<string> GetTimerIDList();

		void AddListener(string i_timerID, Action<string, double, double, EnumTimerStatus> i_callback);

		bool HasListener(string i_timerID);
	}
}
