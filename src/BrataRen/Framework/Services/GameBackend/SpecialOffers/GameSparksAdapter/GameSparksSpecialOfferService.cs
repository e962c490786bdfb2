/*
 * Fetches the player's current special offer from GameSparks and keeps the last parsed offer in a
 * static cache. When getFromCacheWhenPossible is true and an offer is cached, it answers at once.
 * Otherwise it checks authentication and the Servogram user ID, sends a getSpecialOffer event and
 * parses result.data into a SpecialOffer.
 */
using System;
using GameSparks.Api.Requests;
using GameSparks.Core;
using BrataRen.Framework.Services.User;
using UnityEngine;

namespace BrataRen.Framework.Services.GameBackend.SpecialOffers.GameSparksAdapter {

	internal class GameSparksSpecialOfferService : ISpecialOfferService {

		/// <summary>
		/// Because this field is static, one cached offer serves every instance. Only a successful
		/// parse replaces it, and a reply with no offer leaves the previous one in place.
		/// </summary>
		private static SpecialOffer _specialOffer;

		public void GetSpecialOffer(Action<SpecialOffer> onSuccess, Action<GameBackendServiceException> onError, bool getFromCacheWhenPossible = true) {
			if (getFromCacheWhenPossible && _specialOffer != null) {
				GameBackendService.Log("[GameSparksSpecialOfferService] Using the special offer data from cache");
				onSuccess( _specialOffer );
				return;
			}

			if ( !GS.Authenticated ) {
				onError(new GameBackendServiceException("You are not authenticated to the GameSparks service. You must complete the authentication to continue."));
				return;
			}

			string servogramUserID = _getServogramUserID();
			if (servogramUserID == null) {
				onError(new GameBackendServiceException("Failed to get special offers, because Servogram User ID could not be get from the user service."));
				return;
			}

			// The platform attribute is always "android", whatever device runs the code.
			var platformId = "android";

			LogEventRequest request = new LogEventRequest();
			request.SetEventKey("getSpecialOffer")
				.SetEventAttribute("servogramUserID", servogramUserID)
				.SetEventAttribute("platform", platformId)
				.Send(response => {
					if (!response.HasErrors) {
						// Any exception while reading or parsing the reply goes to onError with
						// its message. This includes exceptions from SpecialOffer.Parse and from
						// onSuccess itself.
						try {
							var offerData = response.ScriptData.GetGSData("result").GetGSData("data");
							if (offerData == null) {
								// result for specialOffer GameSparks event may be null, if there is no offer for the user
								GameBackendService.Log("[GameSparksSpecialOfferService] No available special offers.");
								onSuccess( null );
							} else {
								_specialOffer = SpecialOffer.Parse(offerData.JSON);
								onSuccess( _specialOffer );
							}
						}
						catch (Exception ex) {
							onError( new GameBackendServiceException("Could not read response of GetSpecialOffer. Error details: " + ex.Message) );
						}
					} else {
						onError(new GameBackendServiceException("Could not get special offers. Error details: " + response.Errors.JSON, response.Errors.JSON));
					} 
				});
		}

		private string _getServogramUserID() {
			string result;
			try {
				result = ServiceLocator.Instance.GetService<IUserService>().GetUserID();
			}
			catch (Exception ex) {
				GameBackendService.Log("Could not get the Servogram User ID from the UserService. Error details: " + ex.Message);
				return null;
			}
			return result;			
		}
	}
}
