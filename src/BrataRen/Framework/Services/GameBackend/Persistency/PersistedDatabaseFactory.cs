namespace BrataRen.Framework.Services.GameBackend.Persistency
{
	using Persistency.GameSparks;

	using String = System.String;

	public static class PersistedDatabaseFactory
	{
		/// <summary>
		/// Gets the database adapter.
		/// </summary>
		/// <returns>The database adapter.</returns>
		/// <param name="type">This value should specify the adapter you want to use.</param>
		public static IPersistedDatabase GetDatabaseAdapter(String type = null)
		{
			if("Gamesparks".Equals(type))
			{
				return new GameSparksDatabase();
			}

			GameBackendService.LogMock ("[PersistedDatabaseFactory] Using the mock adapter for persisted database.");
			return new Mock.MockDatabase();
		}
	}
}
