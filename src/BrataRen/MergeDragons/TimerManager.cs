using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BrataRen.Framework.CoroutineController;
using BrataRen.Framework.Services.GameBackend;

namespace BrataRen.MergeDragons
{
	/// <summary>
	/// Keeps the named real-time timers (offer bundles, progression dupes...) and saves them in
	/// the local database, so they run on while the game is closed. Once a second every running
	/// timer is refreshed and its listeners are told its duration, time left and status; a timer
	/// that has expired tells its listeners once and then drops them. Listeners are not saved, so
	/// owners add theirs again after a restart.
	/// </summary>
	public class TimerManager : ITimerManager
	{
		private const float k_secondsBetweenUpdates = 1f;

		private Dictionary<string, TimerData> m_timers = new Dictionary<string, TimerData>();
		private List<TimerListener> m_listeners = new List<TimerListener>();
		private double m_remoteLocalTimeDelta = 0;
		private ICoroutineController m_coroutineController;
		private Coroutine m_updateCoroutine;

		public TimerManager()
		{
		}

		public void Awake()
		{
			LoadTimers();
		}

		public void Start()
		{
			m_coroutineController = new CoroutineContollerImpl();
			m_updateCoroutine = m_coroutineController.Start(UpdateTimersEverySecond());
		}

		public void Destroy()
		{
			if (m_coroutineController != null && m_updateCoroutine != null)
				m_coroutineController.Stop(m_updateCoroutine);
			m_updateCoroutine = null;
			SaveTimers();
		}

		public double RemoteLocalTimeDelta
		{
			get { return m_remoteLocalTimeDelta; }
		}

		/// <summary>
		/// Asks the backend for the server's UTC time and keeps the difference to the device clock.
		/// Without an answer (no backend, or the mock one) the delta stays as it was.
		/// </summary>
		public void UpdateRemoteTime()
		{
			GameBackendService backend = GGServices.GetGameBackendService() as GameBackendService;
			if (backend == null)
				return;

			try
			{
				DateTime askedAt = DateTime.UtcNow;
				backend.CommonBackendSubService.GetCurrentServerUTC(string.Empty,
					(string i_payload, double? i_serverSeconds, double? i_serverMilliseconds) =>
					{
						double? serverSeconds = i_serverSeconds;
						if (serverSeconds == null && i_serverMilliseconds != null)
							serverSeconds = i_serverMilliseconds.Value / 1000.0;
						if (serverSeconds == null)
							return;
						DateTime serverNow = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(serverSeconds.Value);
						m_remoteLocalTimeDelta = (serverNow - askedAt).TotalSeconds;
					},
					(GameBackendServiceException i_error) =>
					{
						Debug.Log("TimerManager could not get the server time: " + i_error.Message);
					});
			}
			catch (GameBackendServiceException e)
			{
				Debug.Log("TimerManager could not ask for the server time: " + e.Message);
			}
		}

		/// <summary>
		/// A timer with an id already kept is left as it is, unless i_replaceExisting is set.
		/// </summary>
		public void AddTimer(TimerData i_timerData, bool i_replaceExisting = false)
		{
			if (i_timerData == null || string.IsNullOrEmpty(i_timerData.ID))
				return;
			if (m_timers.ContainsKey(i_timerData.ID) && !i_replaceExisting)
				return;

			i_timerData.Refresh(DateTime.UtcNow, m_remoteLocalTimeDelta);
			m_timers[i_timerData.ID] = i_timerData;
			SaveTimers();
		}

		/// <summary>
		/// The timer brought up to date, or null for an unknown id.
		/// </summary>
		public TimerData GetTimer(string i_timerID)
		{
			if (i_timerID == null || !m_timers.ContainsKey(i_timerID))
				return null;
			TimerData timer = m_timers[i_timerID];
			timer.Refresh(DateTime.UtcNow, m_remoteLocalTimeDelta);
			return timer;
		}

		/// <summary>
		/// Freezes the timer at the time it has left and drops its listeners. The timer itself is
		/// kept until RemoveTimer.
		/// </summary>
		public void StopTimer(string i_timerID)
		{
			TimerData timer = GetTimer(i_timerID);
			if (timer == null)
				return;
			timer.Stopped = true;
			RemoveListeners(i_timerID);
			SaveTimers();
		}

		public void RemoveTimer(string i_timerID)
		{
			if (i_timerID == null || !m_timers.ContainsKey(i_timerID))
				return;
			m_timers.Remove(i_timerID);
			RemoveListeners(i_timerID);
			SaveTimers();
		}

		public List<string> GetTimerIDList()
		{
			return new List<string>(m_timers.Keys);
		}

		public void AddListener(string i_timerID, Action<string, double, double, EnumTimerStatus> i_callback)
		{
			if (string.IsNullOrEmpty(i_timerID) || i_callback == null)
				return;
			m_listeners.Add(new TimerListener(i_timerID, i_callback));
		}

		public bool HasListener(string i_timerID)
		{
			foreach (TimerListener listener in m_listeners)
				if (listener.TimerID == i_timerID)
					return true;
			return false;
		}

		/// <summary>
		/// Tells the listeners of every running timer how it is going. Listeners may stop or remove
		/// timers while being told, so both collections are copied first.
		/// </summary>
		public void UpdateTimers()
		{
			DateTime now = DateTime.UtcNow;
			List<TimerListener> listeners = new List<TimerListener>(m_listeners);
			foreach (TimerData timer in new List<TimerData>(m_timers.Values))
			{
				if (timer.Stopped)
					continue;
				timer.Refresh(now, m_remoteLocalTimeDelta);

				bool told = false;
				foreach (TimerListener listener in listeners)
				{
					if (listener.TimerID != timer.ID || !m_listeners.Contains(listener))
						continue;
					listener.Callback(timer.ID, timer.Duration, timer.RemainingTime, timer.Status);
					told = true;
				}
				if (told && timer.Status == EnumTimerStatus.EXPIRED)
					RemoveListeners(timer.ID);
			}
		}

		private IEnumerator UpdateTimersEverySecond()
		{
			while (true)
			{
				yield return new WaitForSeconds(k_secondsBetweenUpdates);
				UpdateTimers();
			}
		}

		private void RemoveListeners(string i_timerID)
		{
			m_listeners.RemoveAll(listener => listener.TimerID == i_timerID);
		}

		#region persistence

		private void SaveTimers()
		{
			string json = GGJson.Serialize(new List<TimerData>(m_timers.Values));
			if (json != null)
				GGServices.GetDB().SetString(MDConsts.PERSISTENCY_KEY__TIMER_MANAGER_DATA, json, true);
		}

		private void LoadTimers()
		{
			m_timers.Clear();
			string json = GGServices.GetDB().GetString(MDConsts.PERSISTENCY_KEY__TIMER_MANAGER_DATA, string.Empty);
			if (string.IsNullOrEmpty(json))
				return;
			List<TimerData> saved = GGJson.Deserialize<List<TimerData>>(json);
			if (saved == null)
				return;
			foreach (TimerData timer in saved)
				if (timer != null && !string.IsNullOrEmpty(timer.ID))
					m_timers[timer.ID] = timer;
		}

		#endregion
	}
}
