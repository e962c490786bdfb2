using System;
using UnityEngine;

namespace BrataRen.Framework.Services.GameBackend.LiveEvent {
	/// <summary>
	/// The mock backend has no live events: every lookup answers at once, through onError or as
	/// not active, so callers waiting on a callback go on.
	/// </summary>
	public class LiveEventBackendServiceMockImpl : ILiveEventBackendService {
		public LiveEventBackendServiceMockImpl() {}

		#region Methods of ILiveEventBackendService

		public void GetLiveEvent(string i_id, Action<LiveEventRO> onSuccess, Action<GameBackendServiceException> onError) {
			onError(new GameBackendServiceException("The mock backend has no live event " + i_id + "."));
		}

		public void GetActiveLiveEvent(Action<LiveEventRO> onSuccess, Action<GameBackendServiceException> onError) {
			onError(new GameBackendServiceException("The mock backend has no active live event."));
		}

		public void IsLiveEventActive(string i_id, Action<bool> onSuccess, Action<GameBackendServiceException> onError) {
			onSuccess(false);
		}

		#endregion Methods of ILiveEventBackendService
	}
}
