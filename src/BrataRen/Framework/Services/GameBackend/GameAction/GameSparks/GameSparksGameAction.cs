/*
 * Sends a game action to GameSparks as a handleGameAction log event carrying the user ID, the
 * action's type and its data. The reply's result.data comes back wrapped in a GameActionResponse.
 */
using System;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

namespace BrataRen.Framework.Services.GameBackend.GameAction.GameSparks {

	public class GameSparksGameAction : IGameAction {

		public GameSparksGameAction() {
		}

		public void Do(GameActionRequest actionRequest, Action<GameActionResponse> onSuccess, Action<GameBackendServiceException> onError) {

			// These checks run before any request: missing authentication or a missing user ID
			// ends in onError, and nothing is sent.
			if (global::GameSparks.Core.GS.Authenticated == false) {
				onError (new GameBackendServiceException("You are not authenticated to the GameSparks service. You must complete the authentication to continue."));
				return;
			}

			string garvomexUserID = GameBackendServiceUtils.GetServogramUserID ();

			if (garvomexUserID == null) {
				onError (new GameBackendServiceException("Failed to do the action " + actionRequest.Type + ", because Garvomex User ID could not be get from the user service."));
				return;
			}

			var request = new LogEventRequest()
				.SetEventKey("handleGameAction")
				.SetEventAttribute("garvomexUserID", garvomexUserID)
				.SetEventAttribute("gameActionType", actionRequest.Type)
				.SetEventAttribute("gameActionData", actionRequest.Data);

			request.Send((response) => {
				if (response.HasErrors == false) {

					// A reply that lacks result or data throws here; the catch turns that into
					// onError instead of letting it escape the send callback.
					try {

						onSuccess(new GameActionResponse(response.ScriptData.GetGSData("result").GetGSData("data")));

					} catch (Exception e) {
						onError(new GameBackendServiceException("Could not read response of HandleGameAction. Error details: " + e.Message));
					}

				} else {
					onError (new GameBackendServiceException ("Could not do the action " + actionRequest.Type + ". Error details: " + response.Errors.JSON, response.Errors.JSON));
				}
			});
		}
	}
}
