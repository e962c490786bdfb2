/*
 * Takes a set of screenshots with the game frozen and some HUD hidden, then puts things back.
 * Start sets timeScale to zero and hides the discovery button, score label, scroll lock button and
 * discuss button, recording which were active. Update starts the ScreenshotHelper capture once and
 * waits while it reports shots in progress. It then restores timeScale, shows the recorded UI
 * again and destroys this component.
 */
using UnityEngine;

public class ScreenshotSetCapture : MonoBehaviour 
{
	private int step = 0;
	private bool m_unhideDiscovery;
	private bool m_unhideScore;
	private bool m_unhideDiscuss;
	private bool m_unhideScrollLock;

	void Start () 
	{
		// Update still runs at zero timeScale, so the capture sequence proceeds while gameplay is
		// paused.
		Time.timeScale = 0.0f;
		HideSomeUI();
	}
	
	void Update () 
	{
		if( ScreenshotHelper.instance.IsTakingShots )
			return;

		if( step == 0 )
		{
			ScreenshotHelper.instance.GetScreenShots();
			step++;
		}
		else if( step > 0 )
		{
			Time.timeScale = 1.0f;
			ShowSomeUI();
			Destroy( this );
		}
		
	}

	void HideSomeUI()
	{
		if( Game.InLevelOrHome )
		{
			m_unhideDiscovery = Singleton<InLevel_UIEventHandler>.Instance.DiscoveryHudButtonObj.activeSelf;
			Singleton<InLevel_UIEventHandler>.Instance.DiscoveryHudButtonObj.SetActive( false );
			
			m_unhideScore = Singleton<InLevel_UIEventHandler>.Instance.ScoreLabel.gameObject.activeSelf;
			Singleton<InLevel_UIEventHandler>.Instance.ScoreLabel.gameObject.SetActive( false );
			
			m_unhideScrollLock = Singleton<InLevel_UIEventHandler>.Instance.ScrollLockButton.gameObject.activeSelf;
			Singleton<InLevel_UIEventHandler>.Instance.ScrollLockButton.gameObject.SetActive( false );
		}

		if( Game.InLevelOrHome || Game.InWorld )
		{
			m_unhideDiscuss = Singleton<Discuss_Button>.Instance.ButtonContainerObj.activeSelf;
			Singleton<Discuss_Button>.Instance.ButtonContainerObj.SetActive( false );
		}
	}

	void ShowSomeUI()
	{
		if( Game.InLevelOrHome )
		{
			// Only elements that were active before hiding are re-enabled, so ones that were
			// already hidden stay hidden.
			if( m_unhideDiscovery )
				Singleton<InLevel_UIEventHandler>.Instance.DiscoveryHudButtonObj.SetActive( true );
			
			if( m_unhideScore )
				Singleton<InLevel_UIEventHandler>.Instance.ScoreLabel.gameObject.SetActive( true );
			
			if( m_unhideScrollLock )
				Singleton<InLevel_UIEventHandler>.Instance.ScrollLockButton.gameObject.SetActive( true );
		}

		if( Game.InLevelOrHome || Game.InWorld )
		{
			if( m_unhideDiscuss )
				Singleton<Discuss_Button>.Instance.ButtonContainerObj.SetActive( true );
		}
	}
}
