/*
 * A code-entry modal that switches child mode on or off. On enable, it clears the input, shows
 * directions for the current mode and generates a four-digit code shown as localized number words.
 * A matching entry flips Game.ChildModeOn, refreshes the premium purchase button, shows a
 * confirmation modal, tracks the change and plays a sound. A wrong entry makes a new code and
 * shows an error text.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;

public class Modal_ChildModeToggle : MonoBehaviour
{
	// === Setup ==================================================================
	public Component_NGUI_UITransition m_transitioner;
	public UILabel m_headerLabel;
	public UILabel m_bodyLabel;
	public UILabel m_codeLabel;
	public UIInput m_input;

	// === Members ================================================================
	private string m_code = "-1";
	/// <summary>
	/// Shared by all instances and built once on first enable, so the number words are those of the
	/// language active at that time.
	/// </summary>
	private static Dictionary<int, string> Digits;
	
	// === Monobehaviour Functions ================================================
	void OnEnable ()
	{
		m_input.label.text = "";
		if(Digits == null)
			InitDigits();
		SetInfo();
	}
	
	#region Setup
	private void InitDigits()
	{
		Dictionary<int, string> digits = new Dictionary<int, string>();
		digits.Add(1, ScriptLocalization.Script.Number_1);
		digits.Add(2, ScriptLocalization.Script.Number_2);
		digits.Add(3, ScriptLocalization.Script.Number_3);
		digits.Add(4, ScriptLocalization.Script.Number_4);
		digits.Add(5, ScriptLocalization.Script.Number_5);
		digits.Add(6, ScriptLocalization.Script.Number_6);
		digits.Add(7, ScriptLocalization.Script.Number_7);
		digits.Add(8, ScriptLocalization.Script.Number_8);
		digits.Add(9, ScriptLocalization.Script.Number_9);
		digits.Add(0, ScriptLocalization.Script.Number_0);

		Digits = digits;
	}

	private void SetInfo ()
	{
		m_bodyLabel.text = Game.ChildModeOn ? ScriptLocalization.Script.Dialog_ChildMode_Directions_Disable : ScriptLocalization.Script.Dialog_ChildMode_Directions_Enable;
		m_headerLabel.text = Game.ChildModeOn ? ScriptLocalization.Script.ChildMode_Disable : ScriptLocalization.Script.ChildMode_Enable;
		GenerateNewCode();
	}
	
	private void GenerateNewCode ()
	{
		// Each digit is drawn with bounds 0 and Digits.Count - 1, which is 9 for the ten entries.
		int digit1 = Globals.RandomInt(0, Digits.Count-1);
		int digit2 = Globals.RandomInt(0, Digits.Count-1);
		int digit3 = Globals.RandomInt(0, Digits.Count-1);
		int digit4 = Globals.RandomInt(0, Digits.Count-1);
		// The stored code is the plain digits, while the label shows the words. For example,
		// digits 3, 0, 7, 1 store "3071" and show the words for three, zero, seven, one.
		m_code = digit1.ToString()+digit2.ToString()+digit3.ToString()+digit4.ToString();
		
		m_codeLabel.text = Digits[digit1]+" "+Digits[digit2]+" "+Digits[digit3]+" "+Digits[digit4];
	}
	#endregion Setup
	
	// === NGUI Event Handling ====================================================
	public void TryEnterValidCode ()
	{
		// Spaces are removed before comparing, so "30 71" also matches "3071".
		string currentEntry = m_input.label.text.Replace(" ", string.Empty);
		if(currentEntry == m_code) ValidCodeEntered();
		else InvalidCodeEntered();
	}
	
	private void ValidCodeEntered ()
	{
		m_transitioner.Hide();
		// The direction depends on the current setting, so the same valid code disables child mode
		// when it is on and enables it when it is off.
		if(Game.ChildModeOn) DisableChildMode();
		else EnableChildMode();
	}
	
	private void DisableChildMode ()
	{
		Game.ChildModeOn = false;
		Component_NGUI_PremiumPurchaseButton.Instance.UpdateStatusForCurrentChildMode();
		GuiManager.ShowModal_1Button(ScriptLocalization.Script.Dialog_DisableChildMode_Title, ScriptLocalization.Script.Dialog_DisableChildMode_Body);
		Track.SettingChanged("Child Mode", false);

		AudioManager.Instance.Play(AudioManager.Instance.SFX_OptionToggleOn, 1f);
	}
	
	private void EnableChildMode ()
	{
		Game.ChildModeOn = true;
		Component_NGUI_PremiumPurchaseButton.Instance.UpdateStatusForCurrentChildMode();
		GuiManager.ShowModal_1Button(ScriptLocalization.Script.Dialog_EnableChildMode_Title, ScriptLocalization.Script.Dialog_EnableChildMode_Body);
		Track.SettingChanged("Child Mode", true);

		AudioManager.Instance.Play(AudioManager.Instance.SFX_OptionToggleOff, 1f);
	}
	
	private void InvalidCodeEntered ()
	{
		// A wrong entry always gets a fresh code, so the old one cannot be retried.
		GenerateNewCode();
		m_input.value = string.Empty;
		m_bodyLabel.text = ScriptLocalization.Script.ChildMode_IncorrectCode;
	}
	
	public void ClosePressed()
	{
		m_transitioner.Hide();
	}
}
