/*
 * Runs the in-level options modal, which offers world map, camp, reset and close choices. Start
 * greys out the camp button when there is no recent home ID. Show softens the music and, inside a
 * score puzzle event area, hides the body text and the reset button. The world and camp handlers
 * first save score puzzle stats or record the current level for the back path, then request the
 * load. They set m_suppressMusicFadeIn before calling Hide, so Hide skips the music fade-in.
 */
using UnityEngine;

using BrataRen.MergeDragons;
using BrataRen.MergeDragons.BrataRen.Game.EventsKind2;

public class Component_NGUI_ModalLevelOptions : MonoBehaviour {
	
	public Component_NGUI_UITransition m_uiTransitioner;
	
	public UISprite m_screenBackdrop;

	public UIButton m_buttonLoadHome;
	public UIButton m_buttonReset;
	public UISprite m_buttonLoadHome_arrowSprite;

	public UILabel m_buttonLoadHomeLabel;
	public UILabel m_buttonResetLabel;

	public UILabel m_labelBody;
	
	/// <summary>
	/// Nothing here resets this flag to false, so once it is set every later Hide skips the
	/// fade-in.
	/// </summary>
	private bool m_suppressMusicFadeIn = false;

	void Start(){
		GuiManager.StretchBackdropSpriteAcrossScreen(m_screenBackdrop, Singleton<UIPanelManager>.Instance.ModalPanel.transform);
		
		// With no recorded home, the camp button is disabled, its arrow hidden and its label
		// greyed.
		if(Game.Instance.m_mostRecentHomeID == string.Empty){
			m_buttonLoadHome.isEnabled = false;
			m_buttonLoadHome_arrowSprite.enabled = false;
			m_buttonLoadHomeLabel.color = Color.gray;
		}
	}

	/// <summary>
	/// Only disabling has an effect: passing true changes nothing, so a button disabled once stays
	/// disabled.
	/// </summary>
	public void SetResetButtonEnabled(bool isEnabled){
		if(!isEnabled){
			m_buttonReset.isEnabled = isEnabled;
			m_buttonResetLabel.color = Color.gray;
		}
	}
	
	public void Show(){
		MusicManager.AudioPlayer.FadeToSoft(1f);
		
		m_uiTransitioner.Show();
		
		// In score puzzle areas the body text is made transparent and the reset button is removed.
		if(Game.InAnEventArea_Type2_ScorePuzzle){
			m_labelBody.alpha = 0f;
			m_buttonReset.gameObject.SetActive(false);
		}
	}
	public void Hide(){
		if(!m_suppressMusicFadeIn)
			MusicManager.AudioPlayer.FadeIn(1f, false);
		
		m_uiTransitioner.Hide();
	}
	
	public void Event_WorldButtonPressed(){
		GGAnalyticsHelper.SendUIEvent("LevelOptions", "WorldButton");
		// Score puzzles save their stats before leaving; other levels push their ID onto the back
		// path instead.
		if(Game.InAnEventArea_Type2_ScorePuzzle){
			Singleton<GGScorePuzzleLevelController>.Instance.SaveStatsBeforeAbort();
		}else{
			AndroidBackPathItem.AddLevel(Game.Instance.CurrentLevel.Data.LevelID);
		}
		Game.Instance.Request_LoadWorldMap();
		// Set before Hide so the music stays soft while the world map loads.
		m_suppressMusicFadeIn = true;
		Hide();
	}
	public void Event_CampButtonPressed(){
		GGAnalyticsHelper.SendUIEvent("LevelOptions", "CampButton");
		if(Game.InAnEventArea_Type2_ScorePuzzle){
			Singleton<GGScorePuzzleLevelController>.Instance.SaveStatsBeforeAbort();
		}else{
			AndroidBackPathItem.AddLevel(Game.Instance.CurrentLevel.Data.LevelID);
		}
		Game.Instance.Request_LoadHome(false);
		m_suppressMusicFadeIn = true;
		Hide();
	}
	
	public void Event_ResetLevelButtonPressed(){
		GGAnalyticsHelper.SendUIEvent("LevelOptions", "ResetLevelButton");
		GuiManager.ShowModal_2Button(I2.Loc.ScriptLocalization.Script.Dialog_ResetLevel_Title, I2.Loc.ScriptLocalization.Script.Dialog_ResetLevel_Body, I2.Loc.ScriptLocalization.Script.Button_Reset, true, Event_ResetLevelConfirmed);
		// Hide runs as soon as the dialog opens, before any confirmation. The flag set in the
		// confirm callback therefore only affects later Hide calls.
		Hide();
	}
	
	public void Event_ResetLevelConfirmed(){
		Game.Instance.CurrentLevel.SetState(LevelStateID.Resetting);
		m_suppressMusicFadeIn = true;
	}
	public void Event_CloseBoxPressed(){
		GGAnalyticsHelper.SendUIEvent("LevelOptions", "Close");
		Hide();
	}
	
}
