/*
 * Links the device's GameSparks player to a Facebook account and fetches the player's game
 * friends. Connect first checks the GameSparks session, the device player ID, the Servogram user
 * ID and the current Facebook access token. It then sends a FacebookConnectRequest, and only if
 * that succeeds does it send a connectWithFacebook log event carrying all three values.
 * IsConnected is set only by that second reply. Server errors reach onError inside a try, so an
 * exception thrown by the caller's handler is logged instead of escaping the response callback.
 */
using GameSparks.Core;
using GameSparks.Api.Requests;
using BrataRen.Framework.Services.SocialNetwork.Facebook;

using System;
using System.Collections.Generic;

namespace BrataRen.Framework.Services.GameBackend.Social.Adapter.Facebook.GameSparks {

	public class GameSparksFacebookAdapter :	ISocialAdapter, ISocial {

		/// <summary>
		/// Supplies the access token and the picture used to build the connected user.
		/// </summary>
		private IFacebook _facebook;
		/// <summary>
		/// Stays false until a Connect reaches its second step. The connectWithFacebook reply sets
		/// it to true on success and false on error, while a failed FacebookConnectRequest leaves
		/// it unchanged.
		/// </summary>
		public bool IsConnected { get; private set; }

		public GameSparksFacebookAdapter( IFacebook facebook ) {
			_facebook = facebook;
		}

		/// <summary>
		/// Authenticates the GameSparks backend with Facebook using the last active Facebook user's access token
		/// </summary>
		public void Connect(Action<ISocialUser> onSuccess, Action<GameBackendServiceException> onError) {
			if ( !GS.Authenticated ) {
				onError( new GameBackendServiceException("You are not authenticated to the GameSparks service. You must complete the authentication to continue.") );
				return;
			}

			// The IDs and token are captured before any request is sent, so the values the checks
			// approved are the same ones sent in the later event.
			var deviceAuthPlayerID = GameBackendServiceUtils.GetGameSparksDeviceAuthPlayerID();
			if (string.IsNullOrEmpty(deviceAuthPlayerID)) {
				onError( new GameBackendServiceException("Could not get the GameSparks player ID that is assigned to the device, so won't try to connect with Facebook.") );
				return;
			}

			var servogramUserID = GameBackendServiceUtils.GetServogramUserID();
			if (string.IsNullOrEmpty(servogramUserID)) {
				onError( new GameBackendServiceException("Could not get the Servogram User ID, so won't try to connect with Facebook.") );
				return;
			}

			var facebookUserAccessToken = _facebook.GetCurrentAccessToken();
			if (string.IsNullOrEmpty(facebookUserAccessToken)) {
				onError( new GameBackendServiceException("Facebook user access token does not exist. Are you sure that Facebook is initialized properly?") );
				return;
			}

			var request = new FacebookConnectRequest();
			request.SetAccessToken(facebookUserAccessToken);
			// The request is told not to link Facebook to the current player, to switch players
			// when possible without treating a switch as an error, and to sync the display name.
			// The device player ID captured earlier is still sent in the follow-up event.
			request.SetDoNotLinkToCurrentPlayer(true);
			request.SetErrorOnSwitch(false);
			request.SetSwitchIfPossible(true);
			request.SetSyncDisplayName(true);
			request.Send(response => {
				if ( response.HasErrors ) {
					try {
						onError( new GameBackendServiceException("Could not authenticate GameSparks with Facebook. Error details: " + response.Errors.JSON, response.Errors.JSON) );
					}
					catch (Exception ex) {
						GameBackendService.Log("Could not run the onError method that is called after GameSparks Facebook authentication failed. Error details: " + ex.Message);
					}
				}
				else {
					var connectWithFacebookEvent = new LogEventRequest();
					connectWithFacebookEvent.SetEventKey("connectWithFacebook");
					connectWithFacebookEvent.SetEventAttribute("deviceAuthPlayerID", deviceAuthPlayerID);
					connectWithFacebookEvent.SetEventAttribute("servogramUserID", servogramUserID);
					connectWithFacebookEvent.SetEventAttribute("facebookUserAccessToken", facebookUserAccessToken);
					connectWithFacebookEvent.Send(innerResponse => {
						if ( innerResponse.HasErrors ) {
							this.IsConnected = false;
							try {
								onError( new GameBackendServiceException("Could not connect Facebook account to GameSparks account. Error details: " + innerResponse.Errors.JSON, innerResponse.Errors.JSON) );
							}
							catch (Exception ex) {
								GameBackendService.Log("Could not run the onError method that is called after LogEventRequest for connectWithFacebook event failed. Error details: " + ex.Message);
							}
						}
						else {
							this.IsConnected = true;

							// we don't have all information about the player, so we'll need to have some defaults
							ISocialUser user = new SocialUser(
								response.UserId,
								response.DisplayName,
								true,					// we know that this user is connected, since we are trying to connect it
								this._facebook.fbPicture.ToString(),
								false					// we will register this user as not hero by default, later we'll ask for more details about the user if he/she is hero.
							);
							// Each field is read in its own try. A reply missing socialUserData
							// therefore leaves that field as the constructor set it and only logs,
							// while onSuccess still runs.
							try {
								user.SocialNetworkType = innerResponse.ScriptData.GetGSData("result").GetGSData("data").GetGSData("socialUserData").GetString("socialConnectionType");
							}
							catch (Exception ex) {
								GameBackendService.Log("Could not get the social connection type from the 'connectWithFacebookRequest' response. Error details: " + ex.Message);
							}

							try {
								user.SocialNetworkUserId = innerResponse.ScriptData.GetGSData("result").GetGSData("data").GetGSData("socialUserData").GetString("socialUserID");
							}
							catch (Exception ex) {
								GameBackendService.Log("Could not get the social user ID from the 'connectWithFacebookRequest' response. Error details: " + ex.Message);
							}

							onSuccess( user );
						}
					});
				}
			});
		}

		public void RequestGameFriendList(Action<ISocialUser[]> onSuccess, Action<GameBackendServiceException> onError) {
			if ( !GS.Authenticated ) {
				onError( new GameBackendServiceException("You are not authenticated to the GameSparks service. You must complete the authentication to continue.") );
				return;
			}

			var request = new LogEventRequest();
			request.SetEventKey("getGameFriends");
			request.Send(response => {

				if ( response.HasErrors ) {
					try {
						onError( new GameBackendServiceException("Could not get the list of game friends. Error details: " + response.Errors.JSON, response.Errors.JSON) );
					}
					catch (Exception ex) {
						GameBackendService.Log("Could not run the onError method that is called after LogEventRequest for getGameFriends event failed. Error details: " + ex.Message);
					}
				}
				else {
					// The friend list is read from result.data.friends and converted one entry at
					// a time.
					var friendsData = response.ScriptData.GetGSData("result").GetGSData("data").GetGSDataList("friends");
					var gameFriends = new List<ISocialUser>();
					foreach (var friendData in friendsData) {
						try {
							// An entry that GetSocialUserFromFriendData cannot convert is dropped
							// without a log, so five entries with one that throws give onSuccess
							// four users.
							var friend = SocialUser.GetSocialUserFromFriendData(friendData);
							gameFriends.Add(friend);
						}
						catch (Exception) {
						}
					}

					onSuccess( gameFriends.ToArray() );
				}
			});
		}

		public void AppInvite(Dictionary<string, object> options=null, Action<string[]> onSuccess=null, Action<GameBackendServiceException> onError=null) {
		}

	}
}
