// Stands in for the GameSparks SDK's requests and responses (namespaces GameSparks.Api.Requests and
// GameSparks.Api.Responses). A plain stand-in, not a rebuild of the game server: a request holds what it was given
// in JSONData, and Send answers at once through its callback with an error response (HasErrors true, Errors
// {"error":"not available"}), since there is no game server to send it to.
using System;
using System.Collections.Generic;
using GameSparks.Core;

namespace GameSparks.Api.Requests
{
	public abstract class GSTypedRequest<TRequest, TResponse>
		where TRequest : GSTypedRequest<TRequest, TResponse>
		where TResponse : GameSparks.Api.Responses.GSTypedResponse
	{
		private readonly string _requestClass;

		protected GSTypedRequest(string requestClass)
		{
			_requestClass = requestClass;
			JSONData = new GSRequestData();
			JSONData.AddString("@class", "." + requestClass);
		}

		/// <summary>
		/// The request's fields as they would be sent.
		/// </summary>
		public GSRequestData JSONData { get; private set; }

		protected TRequest Set(string key, object value)
		{
			JSONData.BaseData[key] = value;
			return (TRequest)this;
		}

		/// <summary>
		/// There is no game server: the callback gets an error response straight away.
		/// </summary>
		public void Send(Action<TResponse> callback)
		{
			var error = new Dictionary<string, object> { { "error", "not available" } };
			var response = new Dictionary<string, object>
			{
				{ "@class", "." + _requestClass.Replace("Request", "Response") },
				{ "error", error }
			};
			TResponse answer = CreateResponse(new GSData(response));
			// The callback runs inside Send, before Send returns, unlike the GameSparks SDK, which
			// calls it later once the server's reply arrives.
			if (callback != null)
				callback(answer);
		}

		protected abstract TResponse CreateResponse(GSData data);
	}

	public class LogEventRequest : GSTypedRequest<LogEventRequest, GameSparks.Api.Responses.LogEventResponse>
	{
		public LogEventRequest() : base("LogEventRequest")
		{
		}

		public LogEventRequest SetEventKey(string eventKey)
		{
			return Set("eventKey", eventKey);
		}

		public LogEventRequest SetEventAttribute(string key, string value)
		{
			JSONData.AddString(key, value);
			return this;
		}

		public LogEventRequest SetEventAttribute(string key, long value)
		{
			JSONData.AddNumber(key, value);
			return this;
		}

		public LogEventRequest SetEventAttribute(string key, GSData value)
		{
			JSONData.AddObject(key, value);
			return this;
		}

		protected override GameSparks.Api.Responses.LogEventResponse CreateResponse(GSData data)
		{
			return new GameSparks.Api.Responses.LogEventResponse(data);
		}
	}

	public class DeviceAuthenticationRequest : GSTypedRequest<DeviceAuthenticationRequest, GameSparks.Api.Responses.AuthenticationResponse>
	{
		public DeviceAuthenticationRequest() : base("DeviceAuthenticationRequest")
		{
			Set("deviceId", GS.Instance.GSPlatform.DeviceId);
		}

		protected override GameSparks.Api.Responses.AuthenticationResponse CreateResponse(GSData data)
		{
			return new GameSparks.Api.Responses.AuthenticationResponse(data);
		}
	}

	public class FacebookConnectRequest : GSTypedRequest<FacebookConnectRequest, GameSparks.Api.Responses.AuthenticationResponse>
	{
		public FacebookConnectRequest() : base("FacebookConnectRequest")
		{
		}

		public FacebookConnectRequest SetAccessToken(string accessToken)
		{
			return Set("accessToken", accessToken);
		}

		public FacebookConnectRequest SetDoNotLinkToCurrentPlayer(bool doNotLinkToCurrentPlayer)
		{
			return Set("doNotLinkToCurrentPlayer", doNotLinkToCurrentPlayer);
		}

		public FacebookConnectRequest SetErrorOnSwitch(bool errorOnSwitch)
		{
			return Set("errorOnSwitch", errorOnSwitch);
		}

		public FacebookConnectRequest SetSwitchIfPossible(bool switchIfPossible)
		{
			return Set("switchIfPossible", switchIfPossible);
		}

		public FacebookConnectRequest SetSyncDisplayName(bool syncDisplayName)
		{
			return Set("syncDisplayName", syncDisplayName);
		}

		protected override GameSparks.Api.Responses.AuthenticationResponse CreateResponse(GSData data)
		{
			return new GameSparks.Api.Responses.AuthenticationResponse(data);
		}
	}
}

namespace GameSparks.Api.Responses
{
	public class GSTypedResponse
	{
		public GSTypedResponse(GSData data)
		{
			BaseData = data;
		}

		/// <summary>
		/// The whole response.
		/// </summary>
		public GSData BaseData { get; private set; }

		public GSData Errors
		{
			get { return BaseData.GetGSData("error"); }
		}

		public bool HasErrors
		{
			get { return Errors != null; }
		}

		public GSData ScriptData
		{
			get { return BaseData.GetGSData("scriptData"); }
		}

		public string JSONString
		{
			get { return BaseData.JSON; }
		}
	}

	public class LogEventResponse : GSTypedResponse
	{
		public LogEventResponse(GSData data) : base(data)
		{
		}
	}

	public class AuthenticationResponse : GSTypedResponse
	{
		public AuthenticationResponse(GSData data) : base(data)
		{
		}

		public string UserId
		{
			get { return BaseData.GetString("userId"); }
		}

		public string DisplayName
		{
			get { return BaseData.GetString("displayName"); }
		}
	}
}
