/*
 * Decides at construction whether the app is continuing the last session or starting a new one,
 * using start, end and index values kept in a DictionaryFile. EndSession has to be called when a
 * session ends so the next construction can measure the gap since then.
 */
using UnityEngine;

namespace BrataRen.Framework.GGAnalytics.SDK
{
	/**
	*	Session class responsible for calculating session index and sessionStartTime.
	*/
	internal class Session
	{
		private const long IS_NEW_SESSION_AFTER_SECS = 5 * 60; // 5mins
		private const string SESSION_INDEX_KEY = "lastSessionIndex";
		private const string SESSION_START_KEY = "lastSessionStartTime";
		private const string LAST_SESSION_ENDTIME = "lastSessionEndTime";

		private DictionaryFile _persistence;
		private long _sessionIndex;
		private long _sessionStart;

		// finds associated sessionIndex and _sessionStart on initialization
		public Session(DictionaryFile analyticsStore)
		{
			_persistence = analyticsStore;
			// A stored start of 0 means there was no earlier session, which forces a new one even
			// when the end time looks recent.
			_sessionStart = _persistence.GetLong(SESSION_START_KEY, 0);

			// Continues the stored session when the last recorded end was under 300 seconds ago.
			// For example, an end 120 seconds ago keeps index 4, while an end 10 minutes ago makes
			// the index 5 with a new start time.
			if (IsAdjacentSession() && _sessionStart > 0)
			{
				_sessionIndex = _persistence.GetLong(SESSION_INDEX_KEY, 0);
			}
			else
			{
				_sessionIndex = _persistence.GetLong(SESSION_INDEX_KEY, 0) + 1;
				// update _sessionStart as only new session should generate log update
				_sessionStart = Util.GetTime();
				_persistence.SetLong(SESSION_START_KEY, _sessionStart, false);
			}

			_persistence.SetLong(SESSION_INDEX_KEY, _sessionIndex, true);
		}

		/**
		*	Updates the end time for the session
		*/
		public void EndSession()
		{
			_persistence.SetLong(LAST_SESSION_ENDTIME, Util.GetTime(), true);
		}

		/**
		*	Returns the current session index
		*/
		public long GetIndex()
		{
			return _sessionIndex;			
		}

		/**
		*	Returns the session duration so far in seconds
		*/
		public long GetSessionTime()
		{
			return Util.GetTime() - _sessionStart;
		}

		/**
		*	Finds if currentsession is too close to previous session
		*/
		private bool IsAdjacentSession()
		{
			long previousSessionEndTime = _persistence.GetLong(LAST_SESSION_ENDTIME, 0);

			return Util.GetTime() - previousSessionEndTime < IS_NEW_SESSION_AFTER_SECS;
		}
	}
}
