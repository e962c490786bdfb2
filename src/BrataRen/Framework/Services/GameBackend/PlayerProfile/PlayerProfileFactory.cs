namespace BrataRen.Framework.Services.GameBackend.PlayerProfile
{
	using Context = Framework.Context.Context;
	using GameSparksPlayerProfile = GameBackend.PlayerProfile.GameSparks.GameSparksPlayerProfile;

	using String = System.String;

	public static class PlayerProfileFactory
	{
		/// <summary>
		/// Gets the player profile adapter.
		/// </summary>
		/// <returns>The player profile adapter.</returns>
		/// <param name="type">This value should specify the adapter you want to use.</param>
		public static IPlayerProfile GetPlayerProfileAdapter(String type = null)
		{
			if("Gamesparks".Equals(type))
			{
				return new GameSparksPlayerProfile();
			}

			GameBackendService.LogMock ("[PlayerProfileFactory] Using the mock adapter for the player profile.");
			return new Mock.MockPlayerProfile();
		}
	}
}
