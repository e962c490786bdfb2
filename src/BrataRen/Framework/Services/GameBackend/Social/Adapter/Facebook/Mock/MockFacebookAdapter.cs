/*
 * Fakes the Facebook adapter with fixed users, answering Connect and the friend list at once
 * through onSuccess and never calling onError.
 */
using System;
using System.Collections.Generic;

namespace BrataRen.Framework.Services.GameBackend.Social.Adapter.Facebook.Mock {

	public class MockFacebookAdapter :	ISocialAdapter, ISocial {

		public MockFacebookAdapter() {
		}

		#region Methods of ISocialAdapter

		public bool IsConnected { get; private set; }

		public void Connect(Action<ISocialUser> onSuccess, Action<GameBackendServiceException> onError) {
			// IsConnected stays false until the first Connect, and nothing here resets it.
			IsConnected = true;
			onSuccess(new SocialUser("1", "Player 1", true, "http://lorempixel.com/120/120/people/?1", false));
		}

		public void RequestGameFriendList(Action<ISocialUser[]> onSuccess, Action<GameBackendServiceException> onError) {
			// A new array is built on each call, so changing one result does not affect later
			// ones.
			onSuccess(
				new ISocialUser[] {
					new SocialUser( "2", "Player 2", true, "http://lorempixel.com/120/120/people/?2", true),
					new SocialUser( "3", "Player 4", true, "http://lorempixel.com/120/120/people/?3", false),
					new SocialUser( "4", "Player 4", true, "http://lorempixel.com/120/120/people/?4", false)
				}
			);
		}

		/// <summary>
		/// AppInvite only logs and never calls onSuccess or onError.
		/// </summary>
		public void AppInvite(Dictionary<string, object> options = null, Action<string[]> onSuccess = null, Action<GameBackendServiceException> onError = null) {
			GameBackendService.Log("Social Mock Adapter AppInvite() invoked.");
		}
		#endregion Methods of ISocialAdapter
	}
}
