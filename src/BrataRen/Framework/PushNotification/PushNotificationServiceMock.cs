/*
 * Stands in for push notifications where no real service exists: lifecycle methods do nothing,
 * Register only logs, and every query reports not registered, unavailable and no permission.
 */
using UnityEngine;

namespace BrataRen.Framework.PushNotification
{
    public class PushNotificationServiceMock : IPushNotification
    {
        public PushNotificationServiceMock()
        {
        }

        public void Awake()
        {
        }

        public void Start()
        {
        }

        public void Destroy()
        {
        }

        public void Register()
        {
            Debug.Log("[PushService] [Mock] Registering for push notification");
        }

        public bool IsRegistered()
        {
            return false;
        }

        public bool IsAvailable()
        {
            return false;
        }

        public bool HasPermission()
        {
            return false;
        }

        public string GetToken()
        {
            // Callers must handle a null token, because this service never has one.
            return null;
        }
    }
}
