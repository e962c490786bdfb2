using System;

namespace BrataRen.Framework.Services.GameBackend.PlayerProfile
{
	/// <summary>
	/// The player's profile on the backend: display name, country, id mappings and segments.
	/// </summary>
	public interface IPlayerProfile
	{
		void SetDisplayName(string displayName, Action onSuccess, Action<GameBackendServiceException> onError);
		void SetDisplayName(string displayName, bool shouldBeUnique, Action onSuccess, Action<GameBackendServiceException> onError);
		void GetPlayerProfileData(Action<PlayerProfileData> onSuccess, Action<GameBackendServiceException> onError);
	}
}
