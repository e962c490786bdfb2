using UnityEngine;
using BrataRen.MergeDragons;
using Helpshift;

/// <summary>
/// The new, "correct(ish)" animated red pip that goes on top of the Help button to illuminate the player
/// when they have new messages.
/// </summary>

public class HUD_HelpshiftMailPip : MonoBehaviour {
	private UISprite[] renderers;

	void Start()
	{
		// Children are gathered once here, so sprites added later are not toggled.
		renderers = GetComponentsInChildren<UISprite>();
		HideSprites();

		Singleton<GGHelpshiftDelegate>.Instance.SubscribeToNotificationCountChange(Event_HasNumberOfMessagesChanged);
		PollForMessages();
	}

	void OnDestroy()
	{
		Singleton<GGHelpshiftDelegate>.Instance.UnsubscribeToNotificationCountChange(Event_HasNumberOfMessagesChanged);
	}

	public void Event_HasNumberOfMessagesChanged(int numMessages)
	{
		// Any count of zero or less, including an unparsable one, hides the pip.
		Event_HasMessagesPollCompleted(numMessages > 0);
	}

	public void Event_HasMessagesPollCompleted(bool hasMessages)
	{
		if (hasMessages)
		{
			ShowSprites();						// Show them, but keep this behavior attached to the object, so we get the animation going for the pip.
		}
		else
		{
			HideSprites();

			// Once hidden the pip stops listening, so a later message cannot show it again until
			// the object is recreated.
			Destroy(this);					// Turn off this behaviors entirely.
		}
	}

	void PollForMessages()
	{
		// The reply arrives asynchronously through the delegate subscription above, so subscribing
		// must come first.
		HelpshiftSdk.getInstance().getNotificationCount(true);
	}

	void HideSprites()
	{
		ToggleSprites(false);
	}

	void ShowSprites()
	{
		ToggleSprites(true);
	}

	private void ToggleSprites(bool on)
	{
		if (renderers == null)
		{
			Destroy(this);
			return;
		}

		foreach (UISprite sprite in renderers)
			sprite.enabled = on;
	}

}
