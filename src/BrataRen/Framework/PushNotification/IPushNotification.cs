using BrataRen.Framework.Services;

namespace BrataRen.Framework.PushNotification
{
	/// <summary>
	/// The device's push notification service: asks for a push token and keeps it registered
	/// with the game backend.
	/// </summary>
	public interface IPushNotification : IService
	{
		void Register();
		bool HasPermission();
	}
}
