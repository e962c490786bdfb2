/*
 * Sends two GameSparks log events and hands their script results to the caller's callbacks: one
 * returns the server's current UTC time, the other the remote application settings for an
 * application ID. Each reply is read from result.data in the script data. When a response has
 * errors, onError gets the errors JSON both inside the message and as a separate argument.
 */
using System;
using GameSparks.Api.Responses;
using GameSparks.Api.Requests;
using Newtonsoft.Json;
using GameSparks.Core;

namespace BrataRen.Framework.Services.GameBackend.Common {

	public class CommonBackendSubServiceGameSparksImpl : ICommonBackendSubService {

		public CommonBackendSubServiceGameSparksImpl() {}

		public void GetCurrentServerUTC(string i_callbackPayload, Action<string, double?, double?> onSuccess, Action<GameBackendServiceException> onError) {

			// The payload goes out as an event attribute and is read back from the reply, so a
			// caller can match each answer to its request.
			var request = new LogEventRequest()
				.SetEventKey("getCurrentServerUTC")
				.SetEventAttribute("callbackPayload", i_callbackPayload);

			request.Send((response) => {
				if (response.HasErrors == false) {

					string callbackPayload = response.ScriptData.GetGSData("result").GetGSData("data").GetString("callbackPayload");
					double? serverTimeAsSeconds = response.ScriptData.GetGSData("result").GetGSData("data").GetDouble("serverUTCAsS");
					double? serverTimeAsMiliseconds = response.ScriptData.GetGSData("result").GetGSData("data").GetDouble("serverUTCAsMS");

					onSuccess (callbackPayload, serverTimeAsSeconds, serverTimeAsMiliseconds);

				} else {
					onError (new GameBackendServiceException ("Error received from GameSparks event \"getCurrentServerUTC\". Error details: " + response.Errors.JSON, response.Errors.JSON));
				}
			});
		}
		public void GetApplicationSettings(string i_applicationID, Action<RemoteAppSettings> onSuccess, Action<GameBackendServiceException> onError) {

			var request = new LogEventRequest()
				.SetEventKey("commonGetApplicationSettings")
				.SetEventAttribute("appID", i_applicationID);

			request.Send((response) => {
				if (response.HasErrors == false) {

					// The settings object is turned back into JSON text and then deserialized with
					// Json.NET into RemoteAppSettings.
					RemoteAppSettings remoteAppSettings = JsonConvert.DeserializeObject<RemoteAppSettings>(response.ScriptData.GetGSData("result").GetGSData("data").GetGSData("settings").JSON);

					onSuccess(remoteAppSettings);

				} else {
					onError (new GameBackendServiceException ("Error received from GameSparks event \"commonGetApplicationSettings\". Error details: " + response.Errors.JSON, response.Errors.JSON));
				}
			});

		}
	}
}
