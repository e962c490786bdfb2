namespace BrataRen.Framework.Services.GameBackend.GameAction
{
	using GameSparksAction = GameBackend.GameAction.GameSparks.GameSparksGameAction;
	using MockAction = GameBackend.GameAction.Mock.MockGameAction;

	using String = System.String;

	public static class GameActionFactory
	{
		/// <summary>
		/// Gets the game action adapter.
		/// </summary>
		/// <returns>The game action adapter.</returns>
		/// <param name="type">This value should specify the adapter you want to use.</param>
		public static IGameAction GetGameActionAdapter(String type = null)
		{
			if("Gamesparks".Equals(type))
			{
				return new GameSparksAction();
			}
			
			GameBackendService.LogMock ("[GameActionFactory] Using the mock adapter for game action.");
			return new MockAction();
		}
	}
}
