using System;
using Newtonsoft.Json;
using UnityEngine;

namespace BrataRen.Framework.Services.GameBackend.LiveEvent {
	/// <summary>
	/// The mock backend serves the live event record that the project ships (Resources/LiveEvent),
	/// read as the GameSparks adapter reads the server's answer; without one, the active live event
	/// is answered at once through onError, so the start, which waits on it, goes on. The other
	/// methods are empty and never call back.
	/// </summary>
	public class LiveEventBackendServiceMockImpl : ILiveEventBackendService {
		public LiveEventBackendServiceMockImpl() {}

		#region Methods of ILiveEventBackendService

		public void GetLiveEvent(string i_id, Action<LiveEventRO> onSuccess, Action<GameBackendServiceException> onError) {
		}

		public void GetActiveLiveEvent(Action<LiveEventRO> onSuccess, Action<GameBackendServiceException> onError) {
			TextAsset record = Resources.Load<TextAsset>("LiveEvent");
			if (record == null) {
				onError(new GameBackendServiceException("The mock backend has no active live event."));
				return;
			}
			onSuccess(JsonConvert.DeserializeObject<LiveEventRO>(record.text));
		}

		public void IsLiveEventActive(string i_id, Action<bool> onSuccess, Action<GameBackendServiceException> onError) {
		}

		#endregion Methods of ILiveEventBackendService
	}
}
