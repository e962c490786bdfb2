/*
 * Holds one leaderboard row (rank, player name, score, status number, optional social user and a
 * flag marking the local player) and orders rows by score, highest first.
 */
using System;
using BrataRen.Framework.Services.GameBackend.Social;

namespace BrataRen.Framework.Services.GameBackend.LeaderboardSystem {
	public class Ranking : IComparable<Ranking> {
		
		private bool _itIsMe;

		public Ranking (int rank, string playerName, int score, int statusID, bool itIsMe = false) {
			this.Rank = rank;
			this.PlayerName = playerName;
			this.Score = score;
			this.StatusID = statusID;
			this._itIsMe = itIsMe;
		}

		public int Rank { get; set; }

		public string PlayerName { get; set; }

		public int Score { get; set; }

		public int StatusID { get; set; }

		public ISocialUser SocialUser { get; set; }

		public bool ItIsMe {
			get {
				return _itIsMe;
			}
		}

		/// <summary>
		/// Compares the other score against this one, which reverses the usual order: sorting
		/// scores 50 and 80 puts 80 first.
		/// </summary>
		public int CompareTo (Ranking otherRanking) {
			return otherRanking.Score.CompareTo (this.Score);
		}
	}
}
