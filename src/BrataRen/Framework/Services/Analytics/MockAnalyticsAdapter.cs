/*
 * Analytics adapter whose overrides only log what they were asked to do, in the mock log colour,
 * and send nothing. Start marks it ready at once, CreateServerRevenueEvent returns null, and
 * GetImplementationId reports the "Mock" id.
 */
using System.Collections.Generic;
using BrataRen.Framework.Logger;

namespace BrataRen.Framework.Services.Analytics
{
	/// <summary>
	/// Minimal class to use as a mock
	/// </summary>
	internal class MockAnalyticsAdapter : AbstractAnalyticsAdapter
	{
		public const string IMPLEMENTATION_ID = "Mock";
		
		private const string INITIAL_EVENT_KEY = "analyticsInitEventSent";

		public MockAnalyticsAdapter()
		{
		
		}

		public override void Awake()
		{
		}

		public override void Start()
		{
			// The adapter is ready immediately, since there is no backend to wait for.
			isReady = true;
			logger.Log(LogLevel.Custom, "Mock Analytics starting.", GGLogger.DEFAULT_MOCK_LOG_COLOR);
		}

		public override void Destroy()
		{
			logger.Log(LogLevel.Custom, "Mock Analytics destroying.", GGLogger.DEFAULT_MOCK_LOG_COLOR);
		}

		public override void TrackRevenue(int i_amount, Dictionary<string, string> i_parameters = null)
		{
			logger.Log(LogLevel.Custom, "Tracking Revenue: " + i_amount, GGLogger.DEFAULT_MOCK_LOG_COLOR);
		}

		public override void TrackEvent(string i_eventName, Dictionary<string, string> i_eventData = null)
		{
			logger.Log(LogLevel.Custom, "Tracking Event: " + i_eventName, GGLogger.DEFAULT_MOCK_LOG_COLOR);
		}

		public override object CreateServerRevenueEvent(int i_amount, Dictionary<string, string> i_parameters = null)
		{
			logger.Log(LogLevel.Custom, "Creating Server Revenue Event: " + i_amount, GGLogger.DEFAULT_MOCK_LOG_COLOR);

			// Callers receive null instead of an event object.
			return null;
		}

		public override void AddConfigFromContext(string i_key, System.Func<string> i_data)
		{
			// The data function is never called, so no context value is evaluated.
			logger.Log(LogLevel.Custom, "Adding config from context: " + i_key, GGLogger.DEFAULT_MOCK_LOG_COLOR);
		}

		public override void RemoveConfigFromContext(string i_key)
		{
			logger.Log(LogLevel.Custom, "Removing config from context: " + i_key, GGLogger.DEFAULT_MOCK_LOG_COLOR);
		}

		public override string GetImplementationId()
		{
			return IMPLEMENTATION_ID;
		}
	}
}
