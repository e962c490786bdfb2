namespace BrataRen.Framework.Services.GameBackend.Common
{
	using Context = Framework.Context.Context;

	using Mock = Framework.Services.GameBackend.Common.CommonBackendSubServiceMockImpl;
	using GameSparks = Framework.Services.GameBackend.Common.CommonBackendSubServiceGameSparksImpl;


	using String = System.String;
	using Object = System.Object;
	using Single = System.Single;

	public static class CommonBackendSubServiceFactory
	{
		/// <summary>
		/// Gets the common sub service adapter.
		/// </summary>
		/// <returns>The common sub service.</returns>
		/// <param name="type">This value should specify the adapter you want to use.</param>
		public static ICommonBackendSubService GetCommonServiceAdapter(String type = null)
		{
			if("Gamesparks".Equals(type))
			{
				return new GameSparks();
			}

			GameBackendService.LogMock("[CommonBackendSubServiceFactory] Using the mock adapter for the Common Sub-Service.");
			return new Mock();
		}
	}
}
