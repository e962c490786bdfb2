/*
 * Returns a new Android push notification implementation on every call, with no check of the
 * running platform.
 */
using UnityEngine;

namespace BrataRen.Framework.PushNotification
{
    public static class PushNotificationService
    {
        public static IPushNotification GetPlatformService()
        {
            return new PushNotificationServicePlatformAndroid();
        }
    }
}
