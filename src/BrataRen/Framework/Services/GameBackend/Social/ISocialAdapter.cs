using System;

namespace BrataRen.Framework.Services.GameBackend.Social
{
	/// <summary>
	/// Connects the backend player with one social network.
	/// </summary>
	public interface ISocialAdapter
	{
		bool IsConnected { get; }

		void Connect(Action<ISocialUser> onSuccess, Action<GameBackendServiceException> onError);
		void RequestGameFriendList(Action<ISocialUser[]> onSuccess, Action<GameBackendServiceException> onError);
	}
}
