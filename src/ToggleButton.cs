/*
 * Two-state button that swaps between an on and an off sprite and shows localized text for the
 * current state, keeping that state in m_isOn.
 */
using UnityEngine;
using I2.Loc;

public class ToggleButton : MonoBehaviour
{
    public GameObject m_buttonSpriteOn;
    public GameObject m_buttonSpriteOff;
    public UILabel m_text;

    public string OnText;
    public string OffText;
    public bool ShowElipsisAfterText;
    private bool m_isOn;
    public bool isOn {get{ return m_isOn;}}
    
    public bool Off {get{ return ! m_isOn;}}
    public bool ToggleOnPress = true;

    public void Event_ToggledByUIButton()
    {
        // With ToggleOnPress off, presses from the UI button do nothing, while Turn, TurnOn and
        // TurnOff still change the state.
        if (!ToggleOnPress)
            return;
        if (m_isOn)
            TurnOff();
        else
            TurnOn();
    }

    public void Turn(bool turnOn)
    {
        if (turnOn)
            TurnOn();
        else
            TurnOff();
    }

    public void TurnOn()
    {
        m_buttonSpriteOff.SetActive(false);
        m_buttonSpriteOn.SetActive(true);
        // OnText and OffText are localization terms; with ShowElipsisAfterText set, the translated
        // text gets three dots appended.
        m_text.text = ScriptLocalization.Get(OnText);
        if (ShowElipsisAfterText)
            m_text.text += "...";
        m_isOn = true;
    }

    public void TurnOff()
    {
        m_buttonSpriteOff.SetActive(true);
        m_buttonSpriteOn.SetActive(false);
        m_text.text = ScriptLocalization.Get(OffText);
        if (ShowElipsisAfterText)
            m_text.text += "...";
        m_isOn = false;
    }
}
