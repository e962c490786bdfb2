/*
 * Stores and reads per-user key/value strings by sending GameSparks LogEventRequest events that
 * carry the user ID obtained from the IUserService. Each public operation reports only through
 * callbacks. Precondition failures, such as not being authenticated or having no user ID, call
 * onError before anything is sent, and backend results arrive later in the Send response handler.
 * Namespaced overloads build a "<namespace>_<key>" key with _getNamespacedKey. The set overloads
 * then delegate to the plain ones, while GetData sends the prefixed key itself. GS.Authenticated
 * must already be true, so authentication has to finish before any call here.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;

using UnityEngine;

using BrataRen.Framework.Services.User;



namespace BrataRen.Framework.Services.GameBackend.Persistency.GameSparks
{
	public class GameSparksDatabase : IPersistedDatabase
	{

		#region Properties

		/// <summary>
		/// Default prefix used by the namespaced overloads when their dataNamespace argument is
		/// null; overloads without a namespace parameter ignore it, and null here means no prefix
		/// at all.
		/// </summary>
		public string Namespace
		{

			get;
			set;

		}

		#endregion



		#region Constructors

		public GameSparksDatabase()
		{

		}
		#endregion



		#region IPersistedDatabase

		/// <summary>
		/// Clearing is a write of String.Empty under the unprefixed key through SetData, with the
		/// same checks, event and callbacks; no separate delete event is sent.
		/// </summary>
		public void ClearData(string dataKey, Action onSuccess, Action<GameBackendServiceException> onError)
		{

			SetData(dataKey, String.Empty, onSuccess, onError);

		}


		/// <summary>
		/// Same empty-value write, but the key is prefixed first by going through the namespaced
		/// SetData overload.
		/// </summary>
		public void ClearData(string dataKey, string dataNamespace, Action onSuccess, Action<GameBackendServiceException> onError)
		{

			SetData(dataKey, String.Empty, dataNamespace, onSuccess, onError);

		}


		/// <summary>
		/// Reads one value for the raw key; onSuccess receives (dataKey, value) so the caller can
		/// tell which key answered.
		/// </summary>
		public void GetData(string dataKey, Action<string, string> onSuccess, Action<GameBackendServiceException> onError)
		{

			// First, make sure the player is authenticated to GameSparks
			if (!GS.Authenticated)
			{

				onError(new GameBackendServiceException("You are not authenticated to the GameSparks service. You must complete the authentication to continue."));

				return;

			}


			string servogramUserID = _getServogramUserID();

			if (servogramUserID == null)
			{

				onError(new GameBackendServiceException("Failed to get data for " + dataKey + ", because Servogram User ID could not be get from the user service."));

				return;

			}


			var request = new LogEventRequest();

			if (request != null)
			{
				
				request
					.SetEventKey("getGameData")
					.SetEventAttribute("servogramUserID", servogramUserID)
					.SetEventAttribute("dataKey", dataKey)
					.Send(
						(LogEventResponse response) => {

							if (!response.HasErrors)
							{


								// Our custom return data ends with ScriptData
								string dataValue = null;

								try
								{

									// The value is looked up in result → data under the same key
									// that was sent. onSuccess sits inside the try, so an
									// exception thrown by the caller's own onSuccess is also
									// caught and reported through onError.
									dataValue = response.ScriptData.GetGSData("result").GetGSData("data").GetString(dataKey);

									onSuccess(dataKey, dataValue);

								}
								catch (Exception exc)
								{

									onError(new GameBackendServiceException("Could not read response of GetData. Error details: " + exc.Message));

								}


							}
							else
							{

								onError(new GameBackendServiceException(
									"Could not get game data for " + dataKey + ". Error details: " + response.Errors.JSON,
									response.Errors.JSON));

							}

						}
					);

			}
			else
			{

				onError(new GameBackendServiceException("Could not create a new LogEventRequest instance for GetData."));

			}

		}


		/// <summary>
		/// The prefixed key is sent and is also used to find the value in the response. onSuccess
		/// still receives the unprefixed dataKey and the namespace exactly as passed, which is null
		/// when the Namespace property supplied the prefix.
		/// </summary>
		public void GetData(string dataKey, string dataNamespace, Action<string, string, string> onSuccess, Action<GameBackendServiceException> onError)
		{

			// First, make sure the player is authenticated to GameSparks
			if (!GS.Authenticated)
			{

				onError(new GameBackendServiceException("You are not authenticated to the GameSparks service. You must complete the authentication to continue."));

				return;

			}


			string servogramUserID = _getServogramUserID();

			if (servogramUserID == null)
			{

				onError(new GameBackendServiceException("Failed to get data for " + dataKey + ", because Servogram User ID could not be get from the user service."));

				return;

			}


			var request = new LogEventRequest();

			if (request != null)
			{
				
				// Example: dataKey "playerLevel" with dataNamespace null and Namespace "1" gives
				// "1_playerLevel"; if both are null it stays "playerLevel".
				string namespacedDataKey = _getNamespacedKey(dataKey, dataNamespace); // Will add the contextual namespace as a prefix, like; 1_playerLevel

				request
					.SetEventKey("getGameData")
					.SetEventAttribute("servogramUserID", servogramUserID)
					.SetEventAttribute("dataKey", namespacedDataKey)
					.Send(
						(LogEventResponse response) => {

							if (!response.HasErrors)
							{

								// Our custom return data ends with ScriptData
								string dataValue = null;

								try
								{

									dataValue = response.ScriptData.GetGSData("result").GetGSData("data").GetString(namespacedDataKey);

									onSuccess(dataNamespace, dataKey, dataValue);

								}
								catch (Exception exc)
								{

									onError(new GameBackendServiceException("Could not read response of GetData. Error details: " + exc.Message));

								}


							}
							else
							{

								onError(new GameBackendServiceException(
									"Could not get game data for " + namespacedDataKey + ". Error details: " + response.Errors.JSON,
									response.Errors.JSON));

							}

						}
					);

			}
			else
			{

				onError(new GameBackendServiceException("Could not create a new LogEventRequest instance for GetData."));

			}

		}


		/// <summary>
		/// Core write that both ClearData overloads and the namespaced SetData end in. The response
		/// carries nothing to read, so success only means the response has no errors.
		/// </summary>
		public void SetData(string dataKey, string dataValue, Action onSuccess, Action<GameBackendServiceException> onError)
		{

			// First, make sure the player is authenticated to GameSparks
			if (!GS.Authenticated)
			{

				onError(new GameBackendServiceException("You are not authenticated to the GameSparks service. You must complete the authentication to continue."));

				return;

			}


			string servogramUserID = _getServogramUserID();

			if (servogramUserID == null)
			{

				onError(new GameBackendServiceException("Failed to set data for " + dataKey + ", because Servogram User ID could not be get from the user service."));

				return;

			}


			var request = new LogEventRequest();

			if (request != null)
			{

				request
					.SetEventKey("setGameData")
					.SetEventAttribute("servogramUserID", servogramUserID)
					.SetEventAttribute("dataKey", dataKey)
					.SetEventAttribute("dataValue", dataValue)
					.Send(
						(LogEventResponse response) => {

							if (!response.HasErrors)
							{

								// Data is just written into the GameSparks Cloud DB, nothing returned except the success/error response; apparently


								onSuccess();

							}
							else
							{

								onError(new GameBackendServiceException(
									"Could not set game data for " + dataKey + ". Error details: " + response.Errors.JSON,
									response.Errors.JSON));

							}

						}
					);

			}
			else
			{

				onError(new GameBackendServiceException("Could not create a new LogEventRequest instance for SetData."));

			}

		}


		public void SetData(string dataKey, string dataValue, string dataNamespace, Action onSuccess, Action<GameBackendServiceException> onError)
		{

			// The parameter is overwritten with the prefixed key before delegating, so error
			// messages from the plain overload show the prefixed form.
			dataKey = _getNamespacedKey(dataKey, dataNamespace); // Will add the contextual namespace as a prefix, like; 1_playerLevel


			SetData(dataKey, dataValue, onSuccess, onError);

		}


		/// <summary>
		/// Same flow as SetData but with the "setGameDataPartially" event key; how the value is
		/// merged is not decided in this class.
		/// </summary>
		public void SetDataPartially(string dataKey, string dataValue, Action onSuccess, Action<GameBackendServiceException> onError)
		{

			// First, make sure the player is authenticated to GameSparks
			if (!GS.Authenticated)
			{

				onError(new GameBackendServiceException("You are not authenticated to the GameSparks service. You must complete the authentication to continue."));

				return;

			}


			string servogramUserID = _getServogramUserID();

			if (servogramUserID == null)
			{

				onError(new GameBackendServiceException("Failed to set data partially for " + dataKey + ", because Servogram User ID could not be get from the user service."));

				return;

			}


			var request = new LogEventRequest();
			request
				.SetEventKey("setGameDataPartially")
				.SetEventAttribute("servogramUserID", servogramUserID)
				.SetEventAttribute("dataKey", dataKey)
				.SetEventAttribute("dataValue", dataValue)
				.Send(
					(LogEventResponse response) => {

						if (!response.HasErrors)
						{

							// Data is just written into the GameSparks Cloud DB, nothing returned except the success/error response; apparently


							onSuccess();

						}
						else
						{

							onError(new GameBackendServiceException(
								"Could not set game data for " + dataKey + ". Error details: " + response.Errors.JSON,
								response.Errors.JSON));

						}

					}
				);

		}


		public void SetDataPartially(string dataKey, string dataValue, string dataNamespace, Action onSuccess, Action<GameBackendServiceException> onError)
		{

			dataKey = _getNamespacedKey(dataKey, dataNamespace); // Will add the contextual namespace as a prefix, like; 1_playerLevel


			SetDataPartially(dataKey, dataValue, onSuccess, onError);

		}


		/// <summary>
		/// Sends the access token together with the user ID, then flattens result → data into a
		/// string dictionary.
		/// </summary>
		public void SyncDataWithFacebookAuth(string accessToken, Action<Dictionary<string, string>> onSuccess, Action<GameBackendServiceException> onError)
		{

			// First, make sure the player is authenticated to GameSparks
			if (!GS.Authenticated)
			{

				onError(new GameBackendServiceException("You are not authenticated to the GameSparks service. You must complete the authentication to continue."));

				return;

			}


			string servogramUserID = _getServogramUserID();

			if (servogramUserID == null)
			{

				onError(new GameBackendServiceException("Failed to sync data using Facebook Authentication, because Servogram User ID could not be get from the user service."));

				return;

			}


			var request = new LogEventRequest();

			if (request != null)
			{
				
				request
					.SetEventKey("syncDataWithFacebookAuth")
					.SetEventAttribute("servogramUserID", servogramUserID)
					.SetEventAttribute("accessToken", accessToken)
					.Send(
						(LogEventResponse response) => {

							if (!response.HasErrors)
							{

								// Our custom return data ends with ScriptData
								try
								{

									var result = new Dictionary<string, string>();

									// Each entry is converted with ToString, so for example
									// {"coins": 5, "name": "x"} becomes {"coins": "5", "name":
									// "x"}.
									foreach (KeyValuePair<string, object> pair in response.ScriptData.GetGSData("result").GetGSData("data").BaseData)
									{

										result[pair.Key] = pair.Value.ToString();

									}


									onSuccess(result);

								}
								catch (Exception exc)
								{

									// Data can be empty; return an empty dictionary at least, so the caller won't crash.
									GameBackendService.Log("Could not parse response data. Error details: " + exc.Message);


									// Any exception while reading or converting discards the
									// partial result, and onSuccess receives an empty dictionary
									// instead of onError being called; for example, a null value
									// throws on ToString. Because onSuccess(result) is inside the
									// try, a handler that throws is called a second time with the
									// empty dictionary.
									onSuccess(new Dictionary<string, string>());

								}


							}
							else
							{

								onError(new GameBackendServiceException(
									"Could not sync game data using Facebook Authentication. Error details: " + response.Errors.JSON,
									response.Errors.JSON));

							}

						}
					);

			}
			else
			{

				onError(new GameBackendServiceException("Could not create a new LogEventRequest instance for SyncDataWithFacebookAuth."));

			}

		}

		#endregion



		#region Instance methods

		#region Private helpers

		/// <summary>
		/// Returns the user ID from the IUserService found through ServiceLocator, or null when the
		/// lookup or GetUserID throws, after logging the error. A null returned by GetUserID itself
		/// passes through without a log. Every caller treats null as failure and calls onError
		/// before sending.
		/// </summary>
		private string _getServogramUserID()
		{
			
			string servogramUserID;


			try
			{

				servogramUserID = ServiceLocator.Instance.GetService<IUserService>().GetUserID();

			}
			catch (Exception exc)
			{

				GameBackendService.Log("Could not get the Servogram User ID from the UserService. Error details: " + exc.Message);

				return null;

			}


			return servogramUserID;

		}

		private string _getNamespacedKey(string dataKey, string dataNamespace = null)
		{

			// An explicit dataNamespace wins over the Namespace property. Only null counts as
			// absent, so an empty namespace still adds a leading underscore: "" and "coins" give
			// "_coins".
			string playerID = dataNamespace ?? Namespace;


			if (playerID != null)
			{

				dataKey = playerID + "_" + dataKey; // Append the namespace at the front of the dataKey, so it will be easily identifiable as a user-specific data :)

			}


			return dataKey;

		}

		#endregion

		#endregion

	}

}
