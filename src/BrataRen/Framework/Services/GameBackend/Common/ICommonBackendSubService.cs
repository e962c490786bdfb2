using System;

namespace BrataRen.Framework.Services.GameBackend.Common
{
	/// <summary>
	/// Backend calls shared by every game: the server's time and the app's remote settings.
	/// </summary>
	public interface ICommonBackendSubService
	{
		/// <summary>
		/// Reports the payload back with the server time in seconds and in milliseconds.
		/// </summary>
		void GetCurrentServerUTC(string i_callbackPayload, Action<string, double?, double?> onSuccess, Action<GameBackendServiceException> onError);
	}
}
