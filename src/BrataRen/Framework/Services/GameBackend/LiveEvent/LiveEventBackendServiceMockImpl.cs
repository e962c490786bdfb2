using System;
using UnityEngine;

namespace BrataRen.Framework.Services.GameBackend.LiveEvent {
	/// <summary>
	/// Every method here is empty and never calls onSuccess or onError, so anything waiting on a
	/// callback waits forever.
	/// </summary>
	public class LiveEventBackendServiceMockImpl : ILiveEventBackendService {
		public LiveEventBackendServiceMockImpl() {}

		#region Methods of ILiveEventBackendService

		public void GetLiveEvent(string i_id, Action<LiveEventRO> onSuccess, Action<GameBackendServiceException> onError) {
		}

		public void GetActiveLiveEvent(Action<LiveEventRO> onSuccess, Action<GameBackendServiceException> onError) {
		}

		public void IsLiveEventActive(string i_id, Action<bool> onSuccess, Action<GameBackendServiceException> onError) {
		}

		#endregion Methods of ILiveEventBackendService
	}
}
