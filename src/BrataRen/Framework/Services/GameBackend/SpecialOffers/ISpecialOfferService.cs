using System;

namespace BrataRen.Framework.Services.GameBackend.SpecialOffers
{
	/// <summary>
	/// Gives the special offer the backend assigned to the player, or null when there is none.
	/// </summary>
	public interface ISpecialOfferService
	{
		void GetSpecialOffer(Action<SpecialOffer> onSuccess, Action<GameBackendServiceException> onError, bool getFromCacheWhenPossible = true);
	}
}
