namespace BrataRen.Framework.Services.GameBackend.LeaderboardSystem
{
	using Context = Framework.Context.Context;

	using LiveEventBackendServiceMockImpl = Framework.Services.GameBackend.LiveEvent.LiveEventBackendServiceMockImpl;
	using LiveEventBackendServiceGameSparksImpl = Framework.Services.GameBackend.LiveEvent.LiveEventBackendServiceGameSparksImpl;

	using ILiveEventBackendService = Framework.Services.GameBackend.LiveEvent.ILiveEventBackendService;

	using String = System.String;
	using Object = System.Object;
	using Single = System.Single;

	public static class LiveEventBackendServiceFactory
	{
		/// <summary>
		/// Gets the live event Backend service adapter.
		/// </summary>
		/// <returns>The live event backend service.</returns>
		/// <param name="type">This value should specify the adapter you want to use.</param>
		public static ILiveEventBackendService GetLiveEventBakendServiceAdapter(String type = null)
		{
			if ("Gamesparks".Equals(type))
			{
				return new LiveEventBackendServiceGameSparksImpl();
			}

			GameBackendService.LogMock("[LiveEventBackendServiceFactory] Using the mock adapter for the live event.");
			return new LiveEventBackendServiceMockImpl();
		}
	}
}
