/*
 * Builds an analytics Event from a type, name, amount and session, taking the common fields from
 * GAConfig and the session. The details dictionary depends on the event type. The config's payload
 * additions are merged into the caller's payload before it is attached. An unknown event type
 * makes GetEventTypeName throw NotImplementedException.
 */
namespace BrataRen.Framework.GGAnalytics.SDK
{
	using BrataRen.Framework.Logger;

	using System;
	using System.Collections.Generic;

	/**
	*	Logic to create event with common details needed for every event.
	*/
	internal static class EventFactory
	{
	    #region Event creation
		public static Event CreateEvent(Session session, EventType type, Dictionary<string, string> payload, string eventName, int amount, GAConfig config)
		{
			Event anEvent = new Event()
			{
				t = Util.GetTime(),// current time
				u = config.UserUniqueId, // user's unique id
				a = config.ApplicationId, // game id
				e = GetEventTypeName(type), // type
				s = GetSessionDetails(session), // session
				d = GetEventDetails(type, eventName, amount, config), // details (depending on type)
			};
            
			// Changes the caller's dictionary in place, so if the same instance is passed again it
			// already holds the additions and each one logs a collision.
			AddPayloadAdditions(config, payload);

			anEvent.p = payload; // additional payload

			return anEvent;
		}
		#endregion
        
		#region Event creation logic
		private static void AddPayloadAdditions(GAConfig config, Dictionary<string, string> payload)
		{
			// A null payload stays null; additions are applied only to an existing dictionary.
			if (payload != null)
			{
				foreach (var kvp in config.PayloadAdditions)
				{
					// Keys the caller supplied win, and on a clash the addition is skipped. Each
					// addition's value comes from calling its function at event creation time.
					if (!payload.ContainsKey(kvp.Key))
						payload.Add(kvp.Key, kvp.Value());
					else
						logger.Warning("Key collusion on key: " + kvp.Key + " . Ignoring payload addition, continue with parameter provided.");
				}
			}
		}

		private static Dictionary<string, string> GetEventDetails(EventType type, string eventName, int amount, GAConfig config)
		{
			Dictionary<string, string> eventDetails = new Dictionary<string, string>();

			// Types not listed here get an empty details dictionary. For example, REVENUE with
			// amount 99 gives amount "99" plus app_version.
			switch (type)
			{
				case EventType.EVENT:
					eventDetails.Add("ev", eventName);
					eventDetails.Add("app_version", config.ApplicationVersion.ToString());
					break;

				case EventType.INSTALL:
					eventDetails.Add("idfa_gaid", config.IDFA);
					eventDetails.Add("device", config.Device);
					eventDetails.Add("os", config.OS);
					eventDetails.Add("app_version", config.ApplicationVersion.ToString());
					eventDetails.Add("tz", config.Timezone);
					break;

				case EventType.LOGIN:
					eventDetails.Add("app_version", config.ApplicationVersion.ToString());
					eventDetails.Add("sdk_version", config.SDKVersion.ToString());
					break;

				case EventType.REVENUE:
				case EventType.SERVER_REVENUE:
					eventDetails.Add("amount", amount.ToString());
					eventDetails.Add("app_version", config.ApplicationVersion.ToString());
					break;
			}

			return eventDetails;
		}

		private static Dictionary<string, string> GetSessionDetails(Session session)
		{
			Dictionary<string, string> sessionDetails = new Dictionary<string, string>();
			// The session index and elapsed session time, both stored as decimal strings.
			sessionDetails.Add("i", session.GetIndex().ToString());
			sessionDetails.Add("st", session.GetSessionTime().ToString());

			return sessionDetails;
		}

		private static string GetEventTypeName(EventType type)
		{
			// Each type maps to a one-letter code written into the event; a new EventType without
			// a case here makes CreateEvent throw.
			switch (type)
			{
				case EventType.EVENT:
					return "c";
				case EventType.INSTALL:
					return "i";
				case EventType.LOGIN:
					return "l";
				case EventType.REVENUE:
					return "r";
				case EventType.SERVER_REVENUE:
					return "s";
				default:
					throw new NotImplementedException("Event type not implemented.");
			}
		}
		#endregion
        
		#region Private variable
		private static LogWriter logger = GGLogger.GetLogWriter(typeof(EventFactory), false);
		#endregion
	}
}
