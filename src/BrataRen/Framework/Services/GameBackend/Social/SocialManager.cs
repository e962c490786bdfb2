/*
 * Forwards each social call to the adapter given at construction, answering through onError
 * instead when that adapter is null.
 */
using System;
using System.Collections.Generic;

namespace BrataRen.Framework.Services.GameBackend.Social {
	public class SocialManager : ISocial {

		/// <summary>
		/// Set once in the constructor and never replaced. A null adapter is accepted here and is
		/// only caught by Connect, RequestGameFriendList and AppInvite.
		/// </summary>
		private ISocialAdapter _socialAdapter;
		public SocialManager(ISocialAdapter adapter) {
			_socialAdapter = adapter;
		}

		public ISocialAdapter Adapter {
			get {
				return _socialAdapter;
			}
		}

		public bool IsConnected {
			get {
				return _socialAdapter.IsConnected;
			}
		}

		/// <summary>
		/// The callbacks pass straight through, so the adapter decides when and whether they run.
		/// </summary>
		public void Connect(Action<ISocialUser> onSuccess, Action<GameBackendServiceException> onError) {
			if (_socialAdapter == null) {
				onError( new GameBackendServiceException("[SocialManager] Social Adapter is not set, so cannot connect user.") );
				return;
			}
			_socialAdapter.Connect( onSuccess, onError );
		}
		public void RequestGameFriendList(Action<ISocialUser[]> onSuccess, Action<GameBackendServiceException> onError) {
			if (_socialAdapter == null) {
				onError( new GameBackendServiceException("[SocialManager] Social Adapter is not set, so cannot request game friends list.") );
				return;
			}
			_socialAdapter.RequestGameFriendList(onSuccess, onError);
		}

		public void AppInvite(Dictionary<string, object> options=null, Action<string[]> onSuccess=null, Action<GameBackendServiceException> onError=null) {
			if (_socialAdapter == null) {
				onError( new GameBackendServiceException("[SocialManager] Social Adapter is not set, so cannot send app invite.") );
				return;
			}
			((ISocial)_socialAdapter).AppInvite(options, onSuccess, onError);
		}
	}
}
