using System;

using GameSparks.Api.Messages;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;

using BrataRen.Framework.Services.Database;



namespace BrataRen.Framework.Services.GameBackend.Authentication.GameSparks
{

	/// <summary>
	/// Authenticates the device with GameSparks and keeps the device ID, the GameSparks player ID
	/// and the Servogram mapping in the local database so later sessions reuse them.
	/// </summary>
	public class GameSparksAuthentication : IAuthentication
	{

		#region Instance fields

		private Action _onSuccess;
		private Action<GameBackendServiceException> _onError;

		#endregion

		#region Constructors

		public GameSparksAuthentication()
		{

		}
		#endregion



		#region IAuthentication

		public bool IsAuthenticated
		{

			get
			{

				return GS.Authenticated;

			}

		}


		public void Authenticate(Action onSuccess, Action<GameBackendServiceException> onError)
		{

			// Callbacks are kept in fields because _authenticate may run later from
			// GS.GameSparksAvailable, which only passes a bool; a second call before that
			// overwrites the first caller's callbacks.
			_onSuccess = onSuccess;
			_onError = onError;

			// Check whether the GameSparks core has finished loading yet
			if (GS.Available)
			{

				// If GameSparks is already available, just call the method directly
				_authenticate(true);

			}
			else
			{

				// Otherwise, wait for GameSparks to become available and then call the method
				GS.GameSparksAvailable = _authenticate;

			}

		}


		/// <summary>
		/// Reports through onSuccess(isActive, reason); reason is null when the player is active.
		/// </summary>
		public void IsPlayerActive(Action<bool, string> onSuccess, Action<GameBackendServiceException> onError)
		{

			if (!IsAuthenticated)
			{
				
				onError(new GameBackendServiceException("Device must be authenticated before checking whether the user is active or not."));

				return;

			}

			string servogramUserID = GameBackendServiceUtils.GetServogramUserID();

			if (servogramUserID == null)
			{

				onError(new GameBackendServiceException("Failed to tell whether the player is active or not; because Servogram User ID is null."));
			
				return;

			}

			var request = new LogEventRequest();
			request
				.SetEventKey("isPlayerActive")
				.SetEventAttribute("servogramUserID", servogramUserID)
				.Send(
					(LogEventResponse response) => {

						if (!response.HasErrors)
						{

							// Check whether the player is active
							bool isActive = response.ScriptData.GetGSData("result").GetGSData("data").GetBoolean("isActive") ?? false;


							if (isActive)
							{

								onSuccess(true, null);

							}
							else
							{

								// Reason is read only for inactive players and may be null if the
								// backend sends none.
								string reason = response.ScriptData.GetGSData("result").GetGSData("data").GetString("reason");

								onSuccess(false, reason);

							}

						}
						else
						{

							onError(new GameBackendServiceException(
								"Failed to tell whether the player is active or not due to an error from the backend. Error details: " + response.Errors.JSON,
								response.Errors.JSON));

						}

					}
				);

		}

		#endregion



		#region Instance methods

		/// <summary>
		/// Starts the authentication process with the GameSparks gaming backend.
		/// </summary>
		/// <param name="isAvailable">Flag denoting whether GameSparks module is available or not</param>
		private void _authenticate(bool isAvailable)
		{

			// First, check whether the callback actions are ok
			if (_onSuccess == null || _onError == null)
			{

				// Without callbacks there is no one to report to, so the flow stops here and only
				// logs.
				GameBackendService.Log("You should have defined onSuccess and onError actions.");

				return;

			}


			// The requested callback method may come before GameSparks module becomes available.
			// Therefore, handle this case above, by invoking _authenticate after GS module becomes ready :)
			if (!isAvailable)
			{

				// GameSparksAvailable also fires with false when the core goes down; that case
				// reports an error instead of authenticating.
				_onError(new GameBackendServiceException("GameSparks core is not available yet!"));

				return;

			}


			// Get the stored device ID from the local database
			var deviceID = GameBackendServiceUtils.GetStoredDeviceID();

			// Get the current device ID
			var currentDeviceID = GS.Instance.GSPlatform.DeviceId;


			// Try to save device ID to the local database (if it isn't save before)
			if (deviceID == null)
			{
				// Device ID is not stored before

				GameBackendService.Log("Device ID is not stored locally, will try to save it now");


				// The current device ID should always exist, but let's make sure everything is ok
				if (currentDeviceID == null)
				{

					// Nothing is saved, so deviceID stays null and the request below goes out with
					// the SDK's own device ID.
					GameBackendService.Log("Current device ID is null, which is weird. Won't save it like this");

				}
				else
				{

					var db = GameBackendServiceUtils.GetLocalDBProvider();

					// Database may be null, check it!
					if (db == null)
					{

						GameBackendService.Log("Can't save the device ID because the DB instance is null");

					}
					else
					{

						// Save the device ID to the local database
						db.SetString("gamesparksDeviceID", currentDeviceID, true);


						GameBackendService.Log("Saved the device ID");

						// We should still use the stored devie ID, because; we want to be consistent!
						deviceID = currentDeviceID;

					}

				}

			}
			else
			{
				// Device ID should be stored before

				// Compare the current device ID with the stored one, this is just for debug
				if (!deviceID.Equals(currentDeviceID))
				{

					// The stored ID wins over the current one so the backend keeps mapping this
					// install to the same user.
					GameBackendService.Log("Device ID seems to be changed for some reason, but will still use the stored one for the DeviceAuthenticationRequest");
					GameBackendService.Log("Stored device ID: " + deviceID + " | current device ID: " + currentDeviceID);

				}

			}



			// Check whether the user is already authenticated to GameSparks service.
			// If so, no need to make another DeviceAuthenticationRequest and return directly.
			if (GameBackendServiceUtils.IsAuthenticated())
			{

				// Skips the request but still calls _onSuccess, so callers see the same outcome as
				// a fresh sign-in; the Servogram mapping is not retried on this path.
				GameBackendService.Log("Already authenticated with GameSparks, so won't try to do another DeviceAuthenticationRequest");

				// Authentication is complete, call the success callback
				_onSuccess();

				return;

			}



			// Get into the authentication flow
			var authenticationRequest = new ModifiedDeviceAuthentication();

			// Set the device ID if stored before, because; back-end is trying to map both the original and the new device ID into a unique user ID; if possible (i.e; if we won't be generating a new ID from scratch). That's why we want to use the original device ID every time, instead of the one we generate on this device every time :(
			// See DeviceAuthenticationRequest.cs for details
			if (!string.IsNullOrEmpty(deviceID))
			{

				GameBackendService.Log("There is a device ID stored locally, so will use it to complete the DeviceAuthenticationRequest");

				// An empty stored ID is skipped, leaving the SDK's default device ID in the
				// request.
				authenticationRequest.SetDeviceId(deviceID);

			}

			authenticationRequest.Send(
				(AuthenticationResponse response) => {

					if (!response.HasErrors)
					{

						GameBackendService.Log("Authentication succeeded. Response: " + response.JSONString);


						// Try to read the gamesparks user ID and save it permanently
						var db = GameBackendServiceUtils.GetLocalDBProvider();

						// Without a database the player ID is not stored, but success is still
						// reported.
						if (db != null)
						{

							string gamesparksPlayerID = null;

							// Try to read the server ID from the response and save it, if not stored before; otherwise compare it with the stored server ID
							try
							{

								// Our custom part in the script ends with BaseData, apparently
								gamesparksPlayerID = response.BaseData.GetString("userId");


								// Check whether the server ID is already stored before, to prevent overwriting it by some mistake
								if (!db.HasKey("gamesparksPlayerID"))
								{

									try
									{

										GameBackendService.Log("Saving GameSparks Player ID to the local database. Player ID is: " + gamesparksPlayerID);

										// Save the server ID, so we won't need to read it again
										db.SetString("gamesparksPlayerID", gamesparksPlayerID, true);

									}
									catch (Exception exc)
									{

										GameBackendService.Log("Could not save GameSparks Player ID to the local database. Response was: " + response.JSONString + " Error details: " + exc.Message);

									}

								}
								else
								{

									string prevPlayerID = db.GetString("gamesparksPlayerID", null);


									// Compare the new player ID and the stored one, just for debugging purposes
									GameBackendService.Log("Stored GameSparks Player ID is: " + prevPlayerID);

									if (prevPlayerID != gamesparksPlayerID)
									{
										
										GameBackendService.Log("GameSparks Player ID found in the response is: " + gamesparksPlayerID);
										GameBackendService.Log("Stored GameSparks Player ID is different from the one found in the response. This is not normal.");

									}

								}

							}
							catch (Exception exc)
							{

								// A failed read leaves the stored player ID untouched and does not
								// fail authentication.
								GameBackendService.Log("Could not read GameSparks Player ID from the response. Response was: " + response.JSONString + " Error details: " + exc.Message);

							}


						}


						// Map Servogram userID and GameSparks userID (both ways); so they won't be separated entities if user logs in using different accounts
						_setServogramUserIDMapping(db);


						// Authentication is complete, call the success callback
						_onSuccess();

					}
					else
					{

						GameBackendService.Log("Authentication failed! Error details: " + response.Errors.JSON);

						_onError(new GameBackendServiceException("Authentication failed! Error details: " + response.Errors.JSON, response.Errors.JSON));

					}

				}
			);

		}


		// Called every time the user is authenticated to GameSparks; maps GameSparks Player ID with Servogram ID of the user
		private void _setServogramUserIDMapping(IPersistencyService db)
		{

			// First, check whether this mapping was done before or not
			if (db != null)
			{

				if (db.GetBool("gamesparksServogramMappingSucceeded", false))
				{

					GameBackendService.Log("GameSparks Player is already mapped with Servogram User");

					return; // Do nothing for now :)

				}
				else
				{

					// No kidding there... continue :D
					GameBackendService.Log("GameSparks Player is not mapped with Servogram User yet. This will be done now (for the first and only time).");

				}

			}
			else
			{

				// With no database the mapping is sent on every sign-in, since its success can
				// never be recorded.
				GameBackendService.Log("Could not verify whether GameSparls Player is mapped with Servogram user or not; so will do the mapping just to be sure.");

			}


			string servogramUserID = GameBackendServiceUtils.GetServogramUserID();

			if (servogramUserID == null)
			{

				GameBackendService.Log("Failed to map Servogram User ID with the GameSparks ID. Will try next time.");

				return;

			}

			var request = new LogEventRequest();
			request
				.SetEventKey("mapUserWithServogram")
				.SetEventAttribute("servogramUserID", servogramUserID)
				.Send(
					(LogEventResponse response) => {

						if (!response.HasErrors)
						{

							// Save that the mapping was successfully done
							GameBackendService.Log("Successfully mapped Servogram User ID with the GameSparks ID. Response: " + response.JSONString);

							// Should always work, but do it though :)
							if (db != null)
							{

								// Persisting this flag is what stops further mapping requests.
								db.SetBool("gamesparksServogramMappingSucceeded", true, true);	

							}
							else
							{

								GameBackendService.Log("DB is not ready; so cannot save the mapping status.");

							}

						}
						else
						{

							GameBackendService.Log("Failed to map Servogram User ID with the GameSparks ID due to an error from the backend. Error details: " + response.Errors.JSON);

						}

					}
				);

		}

		#endregion



		#region Internal helper classes

		/// <summary>
		/// Lets the stored device ID replace the one the SDK puts into the request.
		/// </summary>
		private class ModifiedDeviceAuthentication : DeviceAuthenticationRequest
		{

			public ModifiedDeviceAuthentication() : base()
			{


			}

			/// <summary>
			/// Sets the device identifier for authentication.
			/// </summary>
			public void SetDeviceId(string deviceID)
			{

				// Remove first so Add does not collide with the deviceId the base request already
				// set.
				JSONData.Remove("deviceId");
				JSONData.Add("deviceId", deviceID);

			}
		}


		#endregion

	}

}
