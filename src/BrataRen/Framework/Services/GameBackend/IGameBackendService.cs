using System;
using BrataRen.Framework.Services.GameBackend.Authentication;
using BrataRen.Framework.Services.GameBackend.LeaderboardSystem;
using BrataRen.Framework.Services.GameBackend.LiveEvent;
using BrataRen.Framework.Services.GameBackend.Persistency;
using BrataRen.Framework.Services.GameBackend.PushNotification;

namespace BrataRen.Framework.Services.GameBackend
{
	/// <summary>
	/// The game backend: authentication, the player's remote data, leaderboards, live events and
	/// push registration, each through the adapter the context chose.
	/// </summary>
	public interface IGameBackendService : IAuthentication, IPersistedDatabase
	{
		bool IsAvailable { get; }

		void GetLeaderboard(string leaderboardName, Action<ILeaderboard> onSuccess, Action<GameBackendServiceException> onError, int leaderboardIndex = 0, bool isAroundMeLeaderboard = false, bool isSocial = false);
		ILiveEventBackendService GetLiveEventBackendService();
		IPushNotification GetPushNotificationService();

		void AddListener(GameBackendServiceEvent anEvent, Action listener);
		void RemoveListener(GameBackendServiceEvent anEvent, Action listener);
	}
}
