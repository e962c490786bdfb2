/*
 * Sets and reads the player's profile on GameSparks through log event requests keyed by the
 * Servogram user ID. Both operations first check that the GameSparks session is authenticated and
 * that the user ID can be read from the IUserService found through the ServiceLocator. If either
 * check fails, they report it through onError and send nothing. The setDisplayName reply only
 * signals success. The getData reply is unpacked from result.data.playerData into a
 * PlayerProfileData that holds the display name, country, ID mappings and segments.
 */
using System;
using System.Collections.Generic;
using GameSparks.Api.Requests;
using BrataRen.Framework.Services.User;
using UnityEngine;
using LogEventResponse = GameSparks.Api.Responses.LogEventResponse;
using GameSparks.Core;

namespace BrataRen.Framework.Services.GameBackend.PlayerProfile.GameSparks {

	public class GameSparksPlayerProfile :	IPlayerProfile	{

		#region Methods of IPlayerProfile

		public void SetDisplayName(string displayName, Action onSuccess, Action<GameBackendServiceException> onError) {
			// This overload forwards with shouldBeUnique set to false, so a name set this way is
			// never requested to be unique.
			SetDisplayName(displayName, false, onSuccess, onError);
		}

		public void SetDisplayName(string displayName, bool shouldBeUnique, Action onSuccess, Action<GameBackendServiceException> onError) {

			if ( !GS.Authenticated ) {
				onError( new GameBackendServiceException("You are not authenticated to the GameSparks service. You must complete the authentication to continue.") );
				return;
			}

			// A null ID stops the call here, and _getServogramUserID returns null when the user
			// service lookup throws.
			string servogramUserID = _getServogramUserID();
			if (servogramUserID == null) {
				onError(new GameBackendServiceException("Failed to set display name " + displayName + ", because Servogram User ID could not be get from the user service."));
				return;
			}
			
			LogEventRequest _request = new LogEventRequest();
			if (_request != null) {
				// shouldBeUnique is sent as the integer 1 or 0 rather than as a bool attribute.
				_request.SetEventKey("setDisplayName")
					.SetEventAttribute("servogramUserID", servogramUserID)
					.SetEventAttribute("displayName", displayName)
					.SetEventAttribute("shouldBeUnique", shouldBeUnique ? 1 : 0)
					.Send(
						(LogEventResponse response) => {
							if (!response.HasErrors) {
								onSuccess();
							} else {
								onError(new GameBackendServiceException("Could not set display name " + displayName + ". Error details: " + response.Errors.JSON, response.Errors.JSON));
							}
						}
				);
			} else {
				onError(new GameBackendServiceException("Could not create a new LogEventRequest instance for SetDisplayName."));
			}
		}

		public void GetPlayerProfileData(Action<PlayerProfileData> onSuccess, Action<GameBackendServiceException> onError) {

			if ( !GS.Authenticated ) {
				onError(new GameBackendServiceException("You are not authenticated to the GameSparks service. You must complete the authentication to continue."));
				return;
			}

			string servogramUserID = _getServogramUserID();
			if (servogramUserID == null) {
				onError(new GameBackendServiceException("Failed to get profile data, because Servogram User ID could not be get from the user service."));
				return;
			}
			
			LogEventRequest _request = new LogEventRequest();
			if (_request != null) {
				_request.SetEventKey("getData")
					.SetEventAttribute("servogramUserID", servogramUserID)
					.Send(
						(LogEventResponse response) => {
							if (!response.HasErrors) {
								// If any of these nested lookups comes back null, onError is
								// called instead.
								GSData gsData = response.ScriptData == null ? null : response.ScriptData.GetGSData("result");
								gsData = gsData == null ? null : gsData.GetGSData("data");
								GSData gsPlayerData = gsData == null ? null : gsData.GetGSData("playerData");
								GSData gsIdMappings = gsPlayerData == null ? null : gsPlayerData.GetGSData("idMappings");
								GSData gsSegments = gsPlayerData == null ? null : gsPlayerData.GetGSData("segments");
								if (gsIdMappings == null || gsSegments == null) {
									onError(new GameBackendServiceException("Could not get data from the backend. The response did not contain the expected player data."));
									return;
								}

								// Every mapping and segment value is stored as the string from its
								// ToString, whatever its JSON type, so a numeric value such as 42
								// is kept as "42".
								var idMappings = new Dictionary<string, string>();
								foreach (var idMapKeyValuePair in gsIdMappings.BaseData) {
									idMappings.Add(idMapKeyValuePair.Key, idMapKeyValuePair.Value.ToString());
								}

								var segments = new Dictionary<string, string>();
								foreach (var segmentsKeyValuePair in gsSegments.BaseData) {
									segments.Add(segmentsKeyValuePair.Key, segmentsKeyValuePair.Value.ToString());
								}

								// displayName and country are read with GetString and are not
								// checked, unlike the two nested objects checked above.
								onSuccess(new PlayerProfileData(
									gsPlayerData.GetString("displayName"),
									gsPlayerData.GetString("country"),
									idMappings,
									segments
								));
							} else {
								onError(new GameBackendServiceException("Could not get data from the backend. Error details: " + response.Errors.JSON, response.Errors.JSON));
							}
						}
				);
			} else {
				onError(new GameBackendServiceException("Could not create a new LogEventRequest instance for GetPlayerProfileData."));
			}
		}

		#endregion Methods of IPlayerProfile

		/// <summary>
		/// Reads the user ID from the IUserService registered with the ServiceLocator. Any
		/// exception from the lookup or from GetUserID is logged and turned into null, which the
		/// callers treat as a failure. A null that GetUserID itself returns passes through
		/// unchanged.
		/// </summary>
		private string _getServogramUserID() {
			string result;
			try {
				result = ServiceLocator.Instance.GetService<IUserService>().GetUserID();
			}
			catch (Exception ex) {
				GameBackendService.Log("Could not get the Servogram User ID from the UserService. Error details: " + ex.Message);
				return null;
			}
			return result;			
		}
	}
}
