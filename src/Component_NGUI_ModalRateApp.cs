/*
 * Runs the rate-the-app modal. Start writes the "+55" reward label, stretches the backdrop across
 * the modal panel and draws the dragon icon. The Yes, No and Remind Me buttons each send an
 * analytics event, send a message to the UniRate instance, record tracking and hide the modal. Yes
 * and No also hide the world map's rate button, and the close box acts as Remind Me.
 */
using UnityEngine;
using BrataRen.MergeDragons;

public class Component_NGUI_ModalRateApp : MonoBehaviour
{
	#region UI Members

	public Component_NGUI_UITransition		m_uiTransitioner;
	
	public UISprite							m_screenBackdrop;
	
	public Component_NGUI_DrawnObjectIcon 	m_dragonIcon;
	public Component_NGUI_DrawnObjectIcon	m_premiumIcon;
	public UILabel							m_rewardAmountLabel;

	#endregion




	#region Constants	

	const int k_RATE_REWARD = 55;

	#endregion

	void Start()
	{
		m_rewardAmountLabel.text = "+" + k_RATE_REWARD.ToString();
		
		GuiManager.StretchBackdropSpriteAcrossScreen( m_screenBackdrop, Singleton<UIPanelManager>.Instance.ModalPanel.transform );
			
		// The dragon is drawn only if the icon holds no drawn object yet.
		if( !m_dragonIcon.HasDrawnObject )
			DrawnObject.CreateIcon_ForNGUI( PrefabDB.GetPrefab( "Dragon_Crimson_1_Root" ), m_dragonIcon, true );
	}

	public void Show()
	{
		m_uiTransitioner.Show();
	}
	
	public void Hide()
	{
		m_uiTransitioner.Hide();
	}


	/// <summary>
	/// The rate button exists only on the world map, so in any other game state this just logs an
	/// error.
	/// </summary>
	void HideRateButton()
	{
		if( Game.GameState == GameStateID.WorldMap )
			Singleton<WorldMap_UIEventHandler>.Instance.HideRateButton();
		else
			GuiManager.ErrorMessage( "UniRate Dialog was up and the Rate button was pressed, but we aren't in the World Map?" );
	}

	public void Event_Button_No()
	{
		GGAnalyticsHelper.SendUIEvent( "RateApp", "No" );
		
		HideRateButton();
		UniRate.Instance.SendMessage("UniRateUserDeclinedPrompt");
		Track.RatingPopUp_Never();
		Hide();
	}
	
	public void Event_Button_Yes()
	{
		GGAnalyticsHelper.SendUIEvent( "RateApp", "Yes" );
		
		HideRateButton();
		UniRate.Instance.SendMessage("UniRateUserWantToRate");
		Track.RatingPopUp_Okay();
		Hide();
		// The success dialog opens after the rate modal starts hiding.
		GuiManager.ShowModal_1Button( I2.Loc.ScriptLocalization.Script.Dialog_Rate_Success_Title, I2.Loc.ScriptLocalization.Script.Dialog_Rate_Success_Body );
	}
	
	public void Event_Button_RemindMe()
	{
		GGAnalyticsHelper.SendUIEvent( "RateApp", "RemindMe" );

		UniRate.Instance.SendMessage("UniRateUserWantRemind");
		Track.RatingPopUp_RemindMe();
		Hide();
	}
	
	public void Event_CloseBoxPressed()
	{
		Event_Button_RemindMe();
	}	
}
