/*
 * On enable, shows whether child mode is on and sets the toggle button's text to enable or
 * disable. The toggle button hides this modal and shows the code-entry modal that actually changes
 * the setting.
 */
using UnityEngine;
using I2.Loc;

public class Modal_ChildModeEntry : MonoBehaviour
{
	// === Setup ==================================================================
	public Component_NGUI_UITransition m_transitioner;
	public UILabel m_currentSettingLabel;
	public UILabel m_toggleButtonText;
	public Component_NGUI_UITransition m_childModeToggleTransitioner;
	
	// === Monobehaviour Functions ================================================
	void OnEnable ()
	{
		SetInfo();
	}
	
	private void SetInfo ()
	{
		// The setting word is wrapped as "- On -" or "- Off -" and put into the {0} slot of the
		// localized template.
		string currentSetting = Game.ChildModeOn ? "- "+ScriptLocalization.Script.On+" -" : "- "+ScriptLocalization.Script.Off+" -";
		string currentSettingTemplate = ScriptLocalization.Script.ChildMode_CurrentSetting;
		m_currentSettingLabel.text = currentSettingTemplate.Replace("{0}", currentSetting);
		m_toggleButtonText.text = Game.ChildModeOn ? ScriptLocalization.Script.Button_Disable : ScriptLocalization.Script.Button_Enable;
	}
	
	// === NGUI Event Handling ====================================================
	public void TogglePressed()
	{
		// This modal is hidden and the code-entry modal is shown, so only one is visible.
		m_transitioner.Hide();
		m_childModeToggleTransitioner.Show();
	}

	public void ClosePressed()
	{
		m_transitioner.Hide();
	}
}
