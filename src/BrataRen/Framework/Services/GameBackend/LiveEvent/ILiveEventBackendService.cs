using System;

namespace BrataRen.Framework.Services.GameBackend.LiveEvent
{
	/// <summary>
	/// Reads live events from the backend.
	/// </summary>
	public interface ILiveEventBackendService
	{
		void GetActiveLiveEvent(Action<LiveEventRO> onSuccess, Action<GameBackendServiceException> onError);
	}
}
