namespace BrataRen.Framework.Services.GameBackend.LeaderboardSystem
{
	using GameSparksLeaderboard = GameBackend.LeaderboardSystem.GameSparks.GameSparksLeaderboard;
	using MockLeaderboard = GameBackend.LeaderboardSystem.Mock.MockLeaderboard;

	using String = System.String;

	public static class LeaderboardFactory
	{
		/// <summary>
		/// Gets the leaderboard adapter.
		/// </summary>
		/// <returns>The leaderboard adapter.</returns>
		/// <param name="type">This value should specify the adapter you want to use.</param>
		public static ILeaderboard GetLeaderboardAdapter(String type = null)
		{
			if("Gamesparks".Equals(type))
			{
				return new GameSparksLeaderboard();
			}

			GameBackendService.LogMock ("[LeaderboardFactory] Using the mock adapter for the leaderboard.");
			return new MockLeaderboard();
		}
	}
}
