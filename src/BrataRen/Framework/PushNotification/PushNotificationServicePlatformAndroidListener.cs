/*
 * Android token listener whose onTokenRefresh hands a refreshed push token to the base listener's
 * OnTokenReceived.
 */
namespace BrataRen.Framework.PushNotification {
	public class PushNotificationServicePlatformAndroidListener : PushNotificationServiceListenerBase {

		public PushNotificationServicePlatformAndroidListener () {
			
		}

		public void onTokenRefresh(string refreshedToken) {
			this.OnTokenReceived(refreshedToken);
		}

	}
}
