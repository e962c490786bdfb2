/*
 * Leaderboard adapter built on GameSparks log events. Update fetches rankings through
 * getLeaderboard and rebuilds Rankings, and SetScore posts a score through setScoreFromClient.
 * Name must be set before Update. Both methods also need GameSparks authentication and a user ID
 * from GameBackendServiceUtils, and report failure through onError otherwise. The options of the
 * last Update are kept in fields, so the parameterless Update can repeat that query.
 */
using System;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using System.Collections.Generic;
using BrataRen.Framework.Services.GameBackend.Social;

namespace BrataRen.Framework.Services.GameBackend.LeaderboardSystem.GameSparks {

	public class GameSparksLeaderboard : ILeaderboard {

		/// <summary>
		/// Last query options, written by the widest Update overload; only the parameterless
		/// overload reads them back.
		/// </summary>
		private int _index;
		private bool _isAroundMeLeaderboard;
		private bool _isSocial;

		// IMPLEMENTATION

		public GameSparksLeaderboard() {
			Rankings = new List<Ranking>();
		}

		public string Name { get; set; }
		public List<Ranking> Rankings { get; set; }
		public Ranking CurrentPlayersRanking { get; set; }

		/// <summary>
		/// Repeats the last index and around-me choice, but goes through the overload that sets
		/// isSocial to false, so a social query comes back as a non-social one.
		/// </summary>
		public void Update(Action onSuccess, Action<GameBackendServiceException> onError) {
			Update (onSuccess, onError, _index, _isAroundMeLeaderboard);
		}
		public void Update(Action onSuccess, Action<GameBackendServiceException> onError, int leaderboardIndex) {
			Update (onSuccess, onError, leaderboardIndex, false);
		}
		public void Update(Action onSuccess, Action<GameBackendServiceException> onError, int leaderboardIndex, bool isAroundMeLeaderboard) {
			Update (onSuccess, onError, leaderboardIndex, isAroundMeLeaderboard, false);
		}

		public void Update(Action onSuccess, Action<GameBackendServiceException> onError, int leaderboardIndex, bool isAroundMeLeaderboard, bool isSocial) {

			// Stored before the checks, so even a call that fails below changes what the
			// parameterless Update asks for next.
			_index = leaderboardIndex;
			_isAroundMeLeaderboard = isAroundMeLeaderboard;
			_isSocial = isSocial;

			if (string.IsNullOrEmpty(Name)) {
				onError(new GameBackendServiceException("You must set a name for the leaderboard before updating its content."));
				return;
			}

			if (global::GameSparks.Core.GS.Authenticated == false) {
				onError(new GameBackendServiceException("You are not authenticated to the GameSparks service. You must complete the authentication to continue."));
				return;
			}

			string garvomexUserID = GameBackendServiceUtils.GetServogramUserID ();

			if (garvomexUserID == null) {
				onError (new GameBackendServiceException("Failed to set score for user, because Garvomex User ID could not be get from the user service."));
				return;
			}

			// The around-me and social flags go to the script as 1 or 0 rather than as booleans.
			var request = new LogEventRequest()
				.SetEventKey("getLeaderboard")
				.SetEventAttribute("garvomexUserID", garvomexUserID)
				.SetEventAttribute("leaderboardName", Name)
				.SetEventAttribute("leaderboardIndex", _index)
				.SetEventAttribute("isAroundMeLeaderboard", _isAroundMeLeaderboard ? 1 : 0)
				.SetEventAttribute("isSocial", _isSocial ? 1 : 0);

			request.Send ((response) => {

				if (response.HasErrors == false) {

					// Cleared only after a reply without errors, so a failed update leaves the
					// previous rankings in place. A reply with no script data leaves the list
					// empty and still reports success.
					Rankings.Clear();

					if (response.ScriptData != null) {
						foreach (GSData result in response.ScriptData.GetGSData("result").GetGSDataList("data")) {

							bool isCurrentUser = false;

							if (result.ContainsKey("isCurrentUser"))
								if (result.GetBoolean("isCurrentUser").HasValue)
									isCurrentUser = result.GetBoolean("isCurrentUser").Value;

							// Missing or unparsable fields fall back to defaults: score 0, rank
							// -1, statusID 0 and isCurrentUser false. statusID arrives as a string
							// and is parsed here.
							int score = 0;
							if (result.ContainsKey("score")) {
								try {
									score = Convert.ToInt32(result.GetInt("score"));
								} catch (FormatException e) {}
							}

							int rank = -1;
							if (result.ContainsKey("rank")) {
								try {
									rank = Convert.ToInt32(result.GetInt("rank"));
								} catch (FormatException e) {}
							}

							int statusID = 0;
							try {
								statusID = Convert.ToInt32(result.GetString("statusID"));
							} catch (FormatException e) {}

							Ranking ranking = new Ranking(rank, result.GetString("displayName"), score, statusID, isCurrentUser);

							// Social user data is attached only on social queries, and a failure
							// while reading it leaves SocialUser unset instead of dropping the
							// row.
							if (isSocial) {
								try {
									if (result.ContainsKey("socialUserData")) {
										ranking.SocialUser = SocialUser.GetSocialUserFromFriendData(result.GetGSData("socialUserData"));
									}
								} catch (Exception e) {}
							}

							Rankings.Add(ranking);
						}
					}

					onSuccess();

				} else {
					onError (new GameBackendServiceException ("Could not update leaderboard for user. Error details: " + response.Errors.JSON, response.Errors.JSON));
				}

			});

		}
		/// <summary>
		/// Same as the full overload with no custom data, so the event's data attribute is sent as
		/// {}.
		/// </summary>
		public void SetScore(int score, int statusID, string displayName, Action onSuccess, Action<GameBackendServiceException> onError) {
			SetScore (score, statusID, displayName, null, onSuccess, onError);
		}

        public void SetScore(int score, int statusID, string displayName, System.Object customData, Action onSuccess, Action<GameBackendServiceException> onError) {

            // The local ranking is changed before authentication is checked, so it holds the new
            // values even when the request later fails or is never sent.
            if (CurrentPlayersRanking != null) {
                CurrentPlayersRanking.Score = score;
                CurrentPlayersRanking.StatusID = statusID;
                CurrentPlayersRanking.PlayerName = displayName;
            }

            if (global::GameSparks.Core.GS.Authenticated == false) {
				onError(new GameBackendServiceException("You are not authenticated to the GameSparks service. You must complete the authentication to continue."));
				return;
			}

            string garvomexUserID = GameBackendServiceUtils.GetServogramUserID ();

			if (garvomexUserID == null) {
				onError (new GameBackendServiceException("Failed to set score for user, because Garvomex User ID could not be get from the user service."));
				return;
			}

            // Without custom data the event carries an empty JSON object; a serialization error
            // goes to onError and nothing is sent.
            string json = "{}";

            try {

                if (customData != null)
                    json = GSJson.To (customData);

            } catch (Exception e) {
                onError(new GameBackendServiceException(e.Message));
                return;
            }

            var request = new LogEventRequest()
				.SetEventKey("setScoreFromClient")
				.SetEventAttribute("garvomexUserID", garvomexUserID)
				.SetEventAttribute("score", score)
				.SetEventAttribute("statusID", statusID)
				.SetEventAttribute("displayName", displayName)
                .SetEventAttribute("data", json);
			
			request.Send ((response) => {

				if (response.HasErrors == false) {
					onSuccess ();
				} else {
					onError (new GameBackendServiceException ("Could not set score data for user. Error details: " + response.Errors.JSON, response.Errors.JSON));
				}

			});

		}

	}
}
