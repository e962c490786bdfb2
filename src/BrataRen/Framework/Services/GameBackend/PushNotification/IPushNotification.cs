using System;

namespace BrataRen.Framework.Services.GameBackend.PushNotification
{
	/// <summary>
	/// Registers the device's push id with the backend, which answers with its registration id.
	/// </summary>
	public interface IPushNotification
	{
		void RegisterClient(string pushId, Action<string> onSuccess, Action<GameBackendServiceException> onError);
	}
}
