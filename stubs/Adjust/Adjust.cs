// Stands in for the Adjust attribution SDK (namespace com.adjust.sdk): Adjust, AdjustConfig, AdjustEnvironment,
// AdjustLogLevel, AdjustEvent, AdjustEventFailure, AdjustUtils. A plain stand-in, not a rebuild of the service:
// Adjust.start keeps the config and Adjust.trackEvent records nothing remote, so no session or event ever
// reaches a server and none of the config's success/failure delegates is called.
// AdjustEventSuccess, AdjustSessionSuccess and AdjustSessionFailure are the project's own copies in
// src/com/adjust/sdk/; AdjustUtils here supplies the keys and helpers they read the SDK's JSON with. Because those
// three live in the game's assembly, which this one cannot see, AdjustConfig takes the success/failure callbacks
// as System.Delegate (a method group such as OnAdjustSessionSuccessDelegate converts to it as it stands).
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace com.adjust.sdk
{
	public enum AdjustEnvironment
	{
		Sandbox,
		Production
	}

	public enum AdjustLogLevel
	{
		Verbose = 1,
		Debug,
		Info,
		Error,
		Assert,
		Suppress
	}

	public class AdjustConfig
	{
		private readonly string _appToken;
		private readonly AdjustEnvironment _environment;
		private AdjustLogLevel _logLevel = AdjustLogLevel.Info;
		private Delegate _sessionSuccessDelegate;
		private Delegate _sessionFailureDelegate;
		private Delegate _eventSuccessDelegate;
		private Delegate _eventFailureDelegate;

		public AdjustConfig(string appToken, AdjustEnvironment environment)
		{
			_appToken = appToken;
			_environment = environment;
		}

		public void setLogLevel(AdjustLogLevel logLevel)
		{
			_logLevel = logLevel;
		}

		public void setSessionSuccessDelegate(Delegate sessionSuccessDelegate, string sceneName = "Adjust")
		{
			_sessionSuccessDelegate = sessionSuccessDelegate;
		}

		public void setSessionFailureDelegate(Delegate sessionFailureDelegate, string sceneName = "Adjust")
		{
			_sessionFailureDelegate = sessionFailureDelegate;
		}

		public void setEventSuccessDelegate(Delegate eventSuccessDelegate, string sceneName = "Adjust")
		{
			_eventSuccessDelegate = eventSuccessDelegate;
		}

		public void setEventFailureDelegate(Delegate eventFailureDelegate, string sceneName = "Adjust")
		{
			_eventFailureDelegate = eventFailureDelegate;
		}
	}

	public class AdjustEvent
	{
		private readonly string _eventToken;
		private double? _revenue;
		private string _currency;

		public AdjustEvent(string eventToken)
		{
			_eventToken = eventToken;
		}

		public void setRevenue(double amount, string currency)
		{
			_revenue = amount;
			_currency = currency;
		}
	}

	/// <summary>
	/// What the SDK hands to the event failure delegate; this stand-in never sends one.
	/// </summary>
	public class AdjustEventFailure
	{
	}

	public static class Adjust
	{
		private static AdjustConfig s_config;

		public static void start(AdjustConfig adjustConfig)
		{
			if (adjustConfig == null)
				throw new ArgumentNullException("adjustConfig");
			s_config = adjustConfig;
		}

		/// <summary>
		/// Nothing is sent anywhere: there is no attribution server behind this stand-in.
		/// </summary>
		public static void trackEvent(AdjustEvent adjustEvent)
		{
			if (adjustEvent == null)
				throw new ArgumentNullException("adjustEvent");
		}
	}

	public static class AdjustUtils
	{
		public const string KeyAdid = "adid";
		public const string KeyMessage = "message";
		public const string KeyTimestamp = "timestamp";
		public const string KeyEventToken = "eventToken";
		public const string KeyWillRetry = "willRetry";
		public const string KeyJsonResponse = "jsonResponse";

		/// <summary>
		/// The text of node[key]; null when the node or the key is missing.
		/// </summary>
		public static string GetJsonString(JSONNode node, string key)
		{
			if (node == null)
				return null;
			JSONNode value = node[key];
			if (value == null)
				return null;
			return value.Value;
		}

		/// <summary>
		/// Copies a JSON object into the dictionary: nested objects become nested dictionaries, every other value
		/// its text.
		/// </summary>
		public static void WriteJsonResponseDictionary(JSONClass jsonObject, Dictionary<string, object> output)
		{
			foreach (KeyValuePair<string, JSONNode> pair in jsonObject)
			{
				JSONClass subObject = pair.Value.AsObject;
				if (subObject == null)
				{
					output.Add(pair.Key, pair.Value.Value);
				}
				else
				{
					var subDictionary = new Dictionary<string, object>();
					output.Add(pair.Key, subDictionary);
					WriteJsonResponseDictionary(subObject, subDictionary);
				}
			}
		}

		/// <summary>
		/// The dictionary as one-line JSON; "" when there is none.
		/// </summary>
		public static string GetJsonResponseCompact(Dictionary<string, object> dictionary)
		{
			if (dictionary == null)
				return "";
			return JsonConvert.SerializeObject(dictionary, Formatting.None);
		}
	}
}
