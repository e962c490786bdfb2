/*
 * Returns a fixed special offer parsed from an embedded JSON sample on every call, ignoring the
 * cache flag and never calling onError.
 */
using System;
using UnityEngine;

namespace BrataRen.Framework.Services.GameBackend.SpecialOffers.Mock {

	internal class MockSpecialOfferService : ISpecialOfferService {

		/// <summary>
		/// The sample is parsed again on each call, so every caller gets a new SpecialOffer, and
		/// its data field is null.
		/// </summary>
		private const string _exampleResponse = @"
{
    ""title"": ""test title"",
    ""description"": ""test description"",
    ""data"": null,
    ""imageUrl"": ""https://cdn.example/image/crm/56.png"",
    ""startTime"": 1501113600,
    ""endTime"": 1504223700,
    ""offerKey"": ""94785fbc-a2f0-4983-955e-2c21d7e0b741"",
    ""duration"": 86400,
    ""productID"": ""xlarge""
}
";

		public void GetSpecialOffer(Action<SpecialOffer> onSuccess, Action<GameBackendServiceException> onError, bool getFromCacheWhenPossible = true) {
			onSuccess( SpecialOffer.Parse(_exampleResponse) );
		}
	}
}
