/*
 * Registers the device's push ID with GameSparks through the pushNotificationsRegisterClient log
 * event. The event carries the user ID and the client platform from GameBackendServiceUtils. The
 * registration ID from the reply's result.data is passed to onSuccess.
 */
using System;
using GameSparks.Api.Requests;

namespace BrataRen.Framework.Services.GameBackend.PushNotification.GameSparks {

	public class GameSparksPushNotification : IPushNotification {

		public GameSparksPushNotification() { }

		public void RegisterClient(string pushId, Action<string> onSuccess, Action<GameBackendServiceException> onError) {

			// Without authentication or a user ID, onError is called and no request goes out.
			if (global::GameSparks.Core.GS.Authenticated == false) {
				onError (new GameBackendServiceException("You are not authenticated to the GameSparks service. You must complete the authentication to continue."));
				return;
			}

			string garvomexUserID = GameBackendServiceUtils.GetServogramUserID ();

			if (garvomexUserID == null) {
				onError (new GameBackendServiceException("Failed to register the client for push notifications, because Garvomex User ID could not be get from the user service."));
				return;
			}

			var request = new LogEventRequest()
				.SetEventKey("pushNotificationsRegisterClient")
				.SetEventAttribute("garvomexUserID", garvomexUserID)
				.SetEventAttribute("clientPlatform", GameBackendServiceUtils.GetPlatform())
				.SetEventAttribute("pushID", pushId);

			request.Send((response) => {
				if (response.HasErrors == false) {

					// Reading a reply that lacks the expected fields throws; the catch reports
					// that through onError instead.
					try {

						onSuccess(response.ScriptData.GetGSData("result").GetGSData("data").GetString("registrationId"));

					} catch (Exception e) {
						onError(new GameBackendServiceException("Could not read response of RegisterClient. Error details: " + e.Message));
					}

				} else {
					onError (new GameBackendServiceException ("Could not register the client for push notifications. Error details: " + response.Errors.JSON, response.Errors.JSON));
				}
			});
		}
	}
}
