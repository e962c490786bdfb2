using UnityEngine;
using BrataRen.MergeDragons;
using Helpshift;

/// <summary>
/// Helpshift delegate.
/// This class is used by the SDK to send callbacks
/// to the app.
/// </summary>
public class GGHelpshiftDelegate : Singleton<GGHelpshiftDelegate>
{
#region Public
	/// <summary>
	/// Called by Helpshift SDK when a new conversation is started by the user.
	/// </summary>
	/// <param name="newConversationMessage">The new conversation message.</param>
	public void newConversationStarted(string newConversationMessage)
	{
		GGServices.GetPushNotification().Register();
	}

	/// <summary>
	/// Called by Helpshift SDK when a new notification count is received.
	/// </summary>
	/// <param name="countString">The new notification count.</param>
	public void didReceiveNotificationCount(string countString)
	{
		// A missing or unparsable count string leaves count at 0, since TryParse overwrites the -1
		// on failure; subscribers then see no messages.
		int count = -1;
		int.TryParse(countString, out count);

		if(null != onNotificationCountChanged)
		{
			onNotificationCountChanged(count);
		}
	}

	/// <summary>
	/// Called by Helpshift SDK when the user session is ended.
	/// </summary>
	public void helpshiftSessionEnded()
	{
		Debug.Log ("Helpshit Session Ended");
		// Asking for the count again after a session lets badges refresh; the reply comes back
		// through didReceiveNotificationCount.
		HelpshiftSdk.getInstance ().getNotificationCount (true);
	}
#endregion

	public void SubscribeToNotificationCountChange(System.Action<int> callback)
	{
		// Subscribers must unsubscribe with the same delegate instance, or the delegate keeps
		// holding them after they are destroyed.
		onNotificationCountChanged += callback;
	}

	public void UnsubscribeToNotificationCountChange(System.Action<int> callback)
	{
		onNotificationCountChanged -= callback;
	}

#region Private
	private System.Action<int> onNotificationCountChanged = null;
#endregion
}
