/*
 * Stands in for the GameSparks profile with an in-memory display name and a fixed country, ID
 * mappings and segments, answering every call at once through onSuccess.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BrataRen.Framework.Services.GameBackend.PlayerProfile.Mock {

	public class MockPlayerProfile :	IPlayerProfile {
		/// <summary>
		/// Starts as "You" until SetDisplayName replaces it. Both overloads store the name the same
		/// way and ignore shouldBeUnique, and GetPlayerProfileData returns the latest value.
		/// </summary>
		private string _displayName = "You";

		#region Methods of IPlayerProfile

		public void SetDisplayName(string displayName, Action onSuccess, Action<GameBackendServiceException> onError) {
			_displayName = displayName;
			onSuccess();
		}

		public void SetDisplayName(string displayName, bool shouldBeUnique, Action onSuccess, Action<GameBackendServiceException> onError) {
			_displayName = displayName;
			onSuccess();
		}

		public void GetPlayerProfileData(Action<PlayerProfileData> onSuccess, Action<GameBackendServiceException> onError) {
			onSuccess(new PlayerProfileData(
				_displayName,
				"TR",
				new Dictionary<string, string>() {
					{ "servogramUserID", "00000000000000000000000000000001" },
					{ "facebookUserID", "00000000" }
				},
				new Dictionary<string, string>() {
					{ "D1", "D1" }
				}
			));
		}

		#endregion Methods of IPlayerProfile
	}
}
