using System;

namespace BrataRen.Framework.Services.GameBackend.Authentication
{
	/// <summary>
	/// Signs the device in to the game backend.
	/// </summary>
	public interface IAuthentication
	{
		bool IsAuthenticated { get; }

		void Authenticate(Action onSuccess, Action<GameBackendServiceException> onError);

		/// <summary>
		/// Reports (isActive, reason); reason is null for an active player.
		/// </summary>
		void IsPlayerActive(Action<bool, string> onSuccess, Action<GameBackendServiceException> onError);
	}
}
