/*
 * Reports whether Google Play services can be used on the current Android activity, and on Start
 * attaches a token listener after the base start logic has run. Register and Awake do nothing, and
 * HasPermission always reports true.
 */
using System;
using UnityEngine;

namespace BrataRen.Framework.PushNotification
{
	public class PushNotificationServicePlatformAndroid : PushNotificationServiceBase
	{
        public GameObject permissionListenerGo;

		public PushNotificationServicePlatformAndroid() {}

		public override void Register() {}
		
		/**
		 * This method checks the google play service version compatibility and availability.
		 */
        public override bool IsAvailable()
		{
			try
			{
                AndroidJavaClass googleApiAvailabilityClass = new AndroidJavaClass ("com.google.android.gms.common.GoogleApiAvailability");
                AndroidJavaObject googleApiAvailability = googleApiAvailabilityClass.CallStatic<AndroidJavaObject> ("getInstance");

                AndroidJavaClass UnityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
                AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");

                // The availability check needs an Android context, which is why the current
                // activity is fetched from UnityPlayer first.
                int errorCode = googleApiAvailability.Call<int> ("isGooglePlayServicesAvailable", currentActivity);
			
				// Only these four codes mean unavailable. For example, a result of 0 falls to
				// default and returns true, while 1, 3, 9 or 16 return false.
				switch(errorCode)
				{
				case 1:		// SERVICE_MISSING
				case 3:		// SERVICE_DISABLED
				case 9:		// SERVICE_INVALID
				case 16:	// API_UNAVAILABLE
					return false;
				default:	// OTHER
					break;
				}
				
				return true;
			}
			catch(Exception e)
			{
				// Any exception from the Java bridge is logged and reported as unavailable instead
				// of propagating to the caller.
				Debug.Log("[PushService] Error occured while checking google play services availability: " + e.Message); 
				return false;
			}
		}

		public override bool HasPermission(){
			return true;
		}

		public override void Awake() 
		{
		}
		
		public override void Start()
		{
			base.Start();
            this.InstantiateTokenListener<PushNotificationServicePlatformAndroidListener>("FirebaseInstanceIDService");
		}
    }
}
