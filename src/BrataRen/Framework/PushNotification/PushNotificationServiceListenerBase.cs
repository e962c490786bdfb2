/*
 * Base for MonoBehaviour listeners that pass a received push token to the one callback stored by
 * Init; tokens arriving before Init are dropped.
 */
using UnityEngine;


namespace BrataRen.Framework.PushNotification
{
	public abstract class PushNotificationServiceListenerBase : MonoBehaviour
	{
		private TokenReceivedHandler callback = null;

		internal void Init (TokenReceivedHandler callback)
		{
			this.callback = callback;
		}

		protected void OnTokenReceived (string token)
		{
			if (null != callback)
			{
				this.callback(token);
			}
		}

		internal delegate void TokenReceivedHandler(string token);
	}
}
