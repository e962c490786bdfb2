using System;

namespace BrataRen.Framework.Services.GameBackend.LiveEvent
{
	/// <summary>
	/// Reads live events from the backend.
	/// </summary>
	public interface ILiveEventBackendService
	{
		void GetLiveEvent(string i_id, Action<LiveEventRO> onSuccess, Action<GameBackendServiceException> onError);
		void GetActiveLiveEvent(Action<LiveEventRO> onSuccess, Action<GameBackendServiceException> onError);
		void IsLiveEventActive(string i_id, Action<bool> onSuccess, Action<GameBackendServiceException> onError);
	}
}
