using System;
using System.Collections.Generic;

namespace BrataRen.Framework.Services.GameBackend.LeaderboardSystem
{
	/// <summary>
	/// One named leaderboard: Update fills Rankings from the backend, SetScore posts the current
	/// player's score.
	/// </summary>
	public interface ILeaderboard
	{
		string Name { get; set; }
		List<Ranking> Rankings { get; }

		void Update(Action onSuccess, Action<GameBackendServiceException> onError, int leaderboardIndex, bool isAroundMeLeaderboard, bool isSocial);

		void SetScore(int score, int statusID, string displayName, Object customData, Action onSuccess, Action<GameBackendServiceException> onError);
	}
}
