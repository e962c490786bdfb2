/*
 * In-memory leaderboard with fixed rows, where the player's own ranking survives across instances
 * and app runs. Setting Name picks that ranking from a static dictionary shared by all instances,
 * or fills the instance's ranking from PlayerPrefs the first time a name is seen. SetScore changes
 * the ranking in place and writes its score and name back to PlayerPrefs. Update refills the list
 * with four fixed players plus the player, and Rankings sorts and renumbers the list on every
 * read.
 */
using System.Collections.Generic;
using System;
using BrataRen.Framework.Services.GameBackend.Social;

namespace BrataRen.Framework.Services.GameBackend.LeaderboardSystem.Mock {

	public class MockLeaderboard : ILeaderboard {

		private List<Ranking> _rankings;
		private Ranking _currentPlayersRanking;
		private string _name;
		/// <summary>
		/// Holds the very Ranking objects that instances use, keyed by name, so a score set through
		/// one instance shows in any other instance with the same name.
		/// </summary>
		private static readonly Dictionary<string, Ranking> s_playersRankings = new Dictionary<string, Ranking> ();

		// IMPLEMENTATION
		public MockLeaderboard() {
			_rankings = new List<Ranking> ();
			// Default ranking used until Name is set; its values are the fallbacks when
			// PlayerPrefs has nothing stored yet.
			_currentPlayersRanking = new Ranking (5, "Player Name", 0, 2, true);
		}

		private string PrefsKey (string field) {
			// For example, the name weekly with the field Score gives the key
			// MockLeaderboard.weekly.Score; _name must already be set when this is called.
			return "MockLeaderboard." + _name + "." + field;
		}

		/// <summary>
		/// Only score and name are written, so the status ID is not kept across runs.
		/// </summary>
		private void KeepPlayersRanking () {
			UnityEngine.PlayerPrefs.SetInt (PrefsKey ("Score"), _currentPlayersRanking.Score);
			UnityEngine.PlayerPrefs.SetString (PrefsKey ("Name"), _currentPlayersRanking.PlayerName);
		}

		// ILEADERBOARD

		/// <summary>
		/// The player's ranking is kept per leaderboard name, as a server keeps it: the backend makes
		/// a new adapter for every request, and the next one for the same leaderboard shows the score
		/// that was set. The score and name set are kept in PlayerPrefs for the next start.
		/// </summary>
		public string Name {
			get { return _name; }
			set {
				_name = value;
				if (value == null) return;
				if (s_playersRankings.ContainsKey (value)) _currentPlayersRanking = s_playersRankings [value];
				else {
					_currentPlayersRanking.Score = UnityEngine.PlayerPrefs.GetInt (PrefsKey ("Score"), _currentPlayersRanking.Score);
					_currentPlayersRanking.PlayerName = UnityEngine.PlayerPrefs.GetString (PrefsKey ("Name"), _currentPlayersRanking.PlayerName);
					s_playersRankings [value] = _currentPlayersRanking;
				}
			}
		}

		public List<Ranking> Rankings {
			get {
				// Sort uses Ranking's own ordering, and each rank is then overwritten with its
				// position: 1, 2, 3 and so on.
				_rankings.Sort ();
				for (int i = 0; i < _rankings.Count; i++) {
					_rankings [i].Rank = i + 1;
				}
				return _rankings;
			}
		}

		public void Update (Action onSuccess, Action<GameBackendServiceException> onError) {
			Update (onSuccess, onError, 0, false);
		}

		public void Update (Action onSuccess, Action<GameBackendServiceException> onError, int leaderboardIndex) {
			Update (onSuccess, onError, leaderboardIndex, false);
		}

		/// <summary>
		/// The index and around-me arguments are ignored; the rows are always the same.
		/// </summary>
		public void Update (Action onSuccess, Action<GameBackendServiceException> onError, int leaderboardIndex, bool isAroundMeLeaderboard) {

			if (Name == null || Name == string.Empty) {
				onError (new GameBackendServiceException("You must set a name for the leaderboard before updating its content."));
				return;
			}

			// Each Add goes through the Rankings getter, so the list is sorted and renumbered
			// before every add. The row added last keeps the rank it already had until the next
			// read.
			_rankings.Clear ();
			Rankings.Add (new Ranking (1, "Player #1", 100, 2, false));
			Rankings.Add (new Ranking (2, "Player #2", 80, 2, false));
			Rankings.Add (new Ranking (3, "Player #3", 75, 2, false));
			Rankings.Add (new Ranking (4, "Player #4", 60, 2, false));
			Rankings.Add (_currentPlayersRanking);

			onSuccess ();
		}

		public void Update (Action onSuccess, Action<GameBackendServiceException> onError, int leaderboardIndex, bool isAroundMeLeaderboard, bool isSocial) {

			if (Name == null || Name == string.Empty) {
				onError (new GameBackendServiceException("You must set a name for the leaderboard before updating its content."));
				return;
			}

			_rankings.Clear ();
			Ranking rank1 = new Ranking (1, "Player #1", 100, 2, false);
			Ranking rank2 = new Ranking (2, "Player #2", 80, 2, false);
			Ranking rank3 = new Ranking (3, "Player #3", 75, 2, false);
			Ranking rank4 = new Ranking (4, "Player #4", 60, 2, false);

			// Only social queries give the rows social users; a non-social query leaves any social
			// user the player's ranking got earlier.
			if (isSocial){
				rank1.SocialUser = new SocialUser ("1", "Player #1", true);
				rank2.SocialUser = new SocialUser ("2", "Player #2");
				rank3.SocialUser = new SocialUser ("3", "Player #3");
				rank4.SocialUser = new SocialUser ("4", "Player #4");

				_currentPlayersRanking.SocialUser = new SocialUser ("5", "Player Name", true);
			}

			Rankings.Add (rank1);
			Rankings.Add (rank2);
			Rankings.Add (rank3);
			Rankings.Add (rank4);
			Rankings.Add (_currentPlayersRanking);

			onSuccess();
		}

		public void SetScore(int score, int statusID, string displayName, Action onSuccess, Action<GameBackendServiceException> onError) {
			_currentPlayersRanking.Score = score;
			_currentPlayersRanking.StatusID = statusID;
			_currentPlayersRanking.PlayerName = displayName;
			KeepPlayersRanking ();

			onSuccess();
		}

        /// <summary>
        /// The score is changed and saved before customData is checked, so a serialization failure
        /// reports onError while the new score stays in place.
        /// </summary>
        public void SetScore(int score, int statusID, string displayName, System.Object customData, Action onSuccess, Action<GameBackendServiceException> onError ) {

            _currentPlayersRanking.Score = score;
            _currentPlayersRanking.StatusID = statusID;
            _currentPlayersRanking.PlayerName = displayName;
            KeepPlayersRanking ();

            try {
                global::GameSparks.Core.GSJson.To(customData); // Try to serialize customData
            } catch (Exception e) {
                onError(new GameBackendServiceException(e.Message));
                return;
            }

            onSuccess();
        }
	}
}
