/*
 * Drives a two-state scroll-lock HUD toggle. Each state shows one object of each of four pairs
 * (arrows, lock, border, label), stores itself in Game.Instance.ScrollLock_SavedState and punches
 * the label that is now visible. Init_LevelLoaded re-applies the saved state when a level loads,
 * and Event_ButtonPressed flips it and then picks a sound from the new value.
 */
using UnityEngine;

public class Component_NGUI_Button_ScrollLock : MonoBehaviour {

	public	GameObject						Obj_LockBright;
	public	GameObject						Obj_LockDark;

	public	GameObject						Obj_ArrowsLight;
	public	GameObject						Obj_ArrowsDark;

	public	GameObject						Obj_BorderLocked;
	public	GameObject						Obj_BorderUnlocked;

	public	GameObject						Obj_LabelLocked;
	public	GameObject						Obj_LabelUnlocked;
	
	// 1.0 -----------------------------------
	
	internal void Init_LevelLoaded()
	{
		// The saved value is re-applied through the normal path so the visuals match it; the
		// button is then hidden in score-puzzle event areas, after the state has already been set.
		SetScrollLockState( Game.Instance.ScrollLock_SavedState );
		
		if( Game.InAnEventArea_Type2_ScorePuzzle )
			this.gameObject.SetActive(false);
	}
	
	
	public void SetScrollLockState(bool setScrollLockActive)
	{
		if( setScrollLockActive )
			ActivateScrollLock();
		else
			DeactivateScrollLock();
	}
	
	//nguiButtonOnClick
	public void Event_ButtonPressed()
	{
		BrataRen.MergeDragons.GGAnalyticsHelper.SendUIEvent("HUD", "ScrollLockButton");

		// The state is read before it is written, so a saved true leads to DeactivateScrollLock,
		// which stores false.
		SetScrollLockState( !Game.Instance.ScrollLock_SavedState );
		
		TomeTip.ShowGameTip(GameTipTypeID.Tip_ScreenDragLock);

		BouncingArrow.Disable(HelpArrowTypeID.ScrollLock);
		
		// The state was already flipped above, so this test sees the value that was just set, not
		// the one the player pressed from.
		if(Game.Instance.ScrollLock_SavedState)
			Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_OptionToggleOff);
		else
			Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_OptionToggleOn);
	}

	private void ActivateScrollLock()
	{
		Obj_ArrowsDark.SetActive(true);
		Obj_ArrowsLight.SetActive(false);
		
		Obj_LockBright.SetActive(true);
		Obj_LockDark.SetActive(false);

		Obj_BorderLocked.SetActive(true);
		Obj_BorderUnlocked.SetActive(false);
		
		Obj_LabelLocked.SetActive(true);
		Obj_LabelUnlocked.SetActive(false);
		
		// Both state methods write the flag themselves, so any call to SetScrollLockState keeps
		// the saved value in step with what is shown.
		Game.Instance.ScrollLock_SavedState = true;
		
		Tween.PunchScale( Obj_LabelLocked, "ScrollLock_Active", 0.65f );
	}
	
	private void DeactivateScrollLock()
	{
		Obj_ArrowsDark.SetActive(false);
		Obj_ArrowsLight.SetActive(true);
		
		Obj_LockBright.SetActive(false);
		Obj_LockDark.SetActive(true);

		Obj_BorderLocked.SetActive(false);
		Obj_BorderUnlocked.SetActive(true);
		
		Obj_LabelLocked.SetActive(false);
		Obj_LabelUnlocked.SetActive(true);
		
		Game.Instance.ScrollLock_SavedState = false;
		
		Tween.PunchScale( Obj_LabelUnlocked, "ScrollLock_DeActive", 0.65f );
	}
	// 1.0 -----------------------------------
}
