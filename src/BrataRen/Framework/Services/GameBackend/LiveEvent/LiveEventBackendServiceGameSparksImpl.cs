/*
 * Answers live event queries by sending GameSparks log event requests and passing the parsed reply
 * to the caller's callbacks. Each method builds a new request with its own event key and one
 * attribute, then sends it. In the response callback it calls onSuccess when the reply has no
 * errors; otherwise it calls onError with a GameBackendServiceException that carries the error
 * JSON. The two record lookups use Json.NET to deserialize the liveEventData block under
 * result.data into a LiveEventRO. The activity check reads a single flag, and results come back
 * only through the callbacks.
 */
using System;
using Newtonsoft.Json;
using GameSparks.Api.Requests;
using LogEventResponse = GameSparks.Api.Responses.LogEventResponse;
using UnityEngine;
using GameSparks.Core;

namespace BrataRen.Framework.Services.GameBackend.LiveEvent {

	public class LiveEventBackendServiceGameSparksImpl : ILiveEventBackendService {

		public LiveEventBackendServiceGameSparksImpl() {

		}

		#region Methods of ILiveEventBackendService

		public void GetLiveEvent(string i_id, Action<LiveEventRO> onSuccess, Action<GameBackendServiceException> onError) {
			LogEventRequest request = new LogEventRequest();
			request.SetEventKey("liveEventGet")
				.SetEventAttribute("liveEventID", i_id)
				.Send( (LogEventResponse response) => {
						if (!response.HasErrors) {
							onSuccess(
								JsonConvert.DeserializeObject<LiveEventRO>(
									response.ScriptData.GetGSData("result").GetGSData("data").GetGSData("liveEventData").JSON
								)
							);
						} else {
							onError(
								new GameBackendServiceException("Cannot get live event data. Error details: " + response.Errors.JSON, response.Errors.JSON)
							);
						}
					}
			);
		}

		public void GetActiveLiveEvent(Action<LiveEventRO> onSuccess, Action<GameBackendServiceException> onError) {
			LogEventRequest request = new LogEventRequest();
			// The active event is requested by the app version string that Unity reports through
			// Application.version, not by an ID.
			request.SetEventKey("liveEventGetActive")
				.SetEventAttribute("appVersion", Application.version)
				.Send( (LogEventResponse response) => {
					if (!response.HasErrors) {
						onSuccess(
							JsonConvert.DeserializeObject<LiveEventRO>(
								response.ScriptData.GetGSData("result").GetGSData("data").GetGSData("liveEventData").JSON
							)
						);
					} else {
						onError(
							new GameBackendServiceException("Cannot get active live event data. Error details: " + response.Errors.JSON, response.Errors.JSON)
						);
					}
				}
			);
		}

		public void IsLiveEventActive(string i_id, Action<bool> onSuccess, Action<GameBackendServiceException> onError) {
			LogEventRequest request = new LogEventRequest();
			request.SetEventKey("liveEventIsActive")
				.SetEventAttribute("liveEventID", i_id)
				.Send( (LogEventResponse response) => {
					if (!response.HasErrors) {
						// GetBoolean yields a nullable bool, and the line below maps null to
						// false. A reply without the isActive flag is therefore a successful
						// false, not an error, while a reply with isActive true gives true.
						bool? isActive = response.ScriptData.GetGSData("result").GetGSData("data").GetBoolean("isActive");
						onSuccess( isActive.HasValue && isActive.Value );
					} else {
						onError(
							new GameBackendServiceException("Cannot get live event is active flag. Error details: " + response.Errors.JSON, response.Errors.JSON)
						);
					}
				}
			);
		}

		#endregion Methods of ILiveEventBackendService
	}
}
