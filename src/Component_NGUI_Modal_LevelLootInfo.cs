/*
 * Level loot info dialog that, on each enable, shows the current level's reward count and
 * substitutes it for "{0}" in the localized body text.
 */
using UnityEngine;

public class Component_NGUI_Modal_LevelLootInfo : MonoBehaviour
{
    public UILabel m_labelCount;
    public UILabel m_labelBody;
    public Component_NGUI_UITransition m_transitioner;

    void OnEnable()
    {
        var currTxtBody = I2.Loc.ScriptLocalization.Script.Dialog_LevelLootInfo_Body;
        m_labelCount.text = Component_NGUI_LevelLootWorldButton.CurrentLevelRewardCount.ToString();
        m_labelBody.text = currTxtBody.Replace("{0}", m_labelCount.text);
    }

    public void Event_Close()
        => m_transitioner.Hide();
}
