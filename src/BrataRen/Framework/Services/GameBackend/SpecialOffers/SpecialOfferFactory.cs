namespace BrataRen.Framework.Services.GameBackend.SpecialOffers
{
	using String = System.String;

	using GameSparksSpecialOfferService = GameBackend.SpecialOffers.GameSparksAdapter.GameSparksSpecialOfferService;
	using MockSpecialOfferService = GameBackend.SpecialOffers.Mock.MockSpecialOfferService;
	public static class SpecialOfferFactory
	{
		/// <summary>
		/// Gets the special offer service adapter.
		/// </summary>
		/// <returns>The special offer service adapter.</returns>
		/// <param name="type">This value should specify the adapter you want to use.</param>
		public static ISpecialOfferService GetSpecialOfferServiceAdapter(String type = null)
		{
			if("Gamesparks".Equals(type))
			{
				return new GameSparksSpecialOfferService();
			}

			GameBackendService.LogMock ("[SpecialOfferFactory] Using the mock adapter for the special offer service.");
			return new MockSpecialOfferService();
		}
	}
}
