/*
 * Fills one reward list row from a MatchObjectDefinition: icon, name, level, description, rarity
 * and tier stars. When the reward is not enabled, text goes grey, the red X shows instead of the
 * green check, and tier-only labels appear.
 */
using UnityEngine;
using I2.Loc;

public class Component_NGUI_RewardScrollItem : MonoBehaviour
{
	// === Setup ============================================================================================
	public UIButton m_button;
	public Component_NGUI_DrawnObjectIcon m_drawnRewardItemIcon;
	public UILabel m_itemName;
	public UILabel m_itemLevel;
	public UILabel m_itemDesc;
	public UILabel m_rarity;
	public GameObject m_redX;
	public GameObject m_greenCheck;
	public UILabel m_eliteOnly;
	public UILabel m_exaltedOnly;
	public GameObject m_eliteStars;
	public GameObject m_exaltedStars;
	
	// === Internal Stuff ===================================================================================
	// -- Functions --
	public void SetInfo (MatchObjectDefinition def, RewardTierID tier, bool enabled)
	{
		// SetInfo only switches objects on, so it relies on the check, X, stars and tier labels
		// starting inactive. A second call with a different enabled value leaves both the check
		// and the X active.
		m_button.isEnabled = enabled;
		if(enabled) m_greenCheck.SetActive(true);
		else m_redX.SetActive(true);
		
		// Set drawn icon info
		DrawnObject.CreateIcon_ForNGUI(def.Prefab, m_drawnRewardItemIcon, true);
		// Set Name Text
		m_itemName.text = def.Name;
		// Enabled rows use the rarity colour and shadow colour. Disabled rows turn grey and have
		// their label effect removed.
		m_itemName.color = enabled ? def.Rarity.TextColor : Color.grey;
		if(!enabled) m_itemName.effectStyle = UILabel.Effect.None;
		else m_itemName.effectColor = def.Rarity.TextShadowColor;
		// Set Level Text
		m_itemLevel.text = !def.HasVisibleLevel ? string.Empty : ScriptLocalization.Script.ObjectLevelLabel+" "+def.VisibleLevel;
		// Level and description are only recoloured when disabled, so enabled rows keep their
		// prefab colours.
		if(!enabled) m_itemLevel.color = Color.grey;
		// Set Description Text
		m_itemDesc.text = def.DescriptionShort_Base;
		if(!enabled) m_itemDesc.color = Color.grey;
		// Set Rarity Text
		def.Rarity.FormatRarityLabel(m_rarity, def.Rarity.Name);
		// Stars
		if(tier == RewardTierID.Elite) m_eliteStars.SetActive(true);
		else if(tier == RewardTierID.Exalted) m_exaltedStars.SetActive(true);
		// Labels
		if(tier == RewardTierID.Elite && !enabled) m_eliteOnly.gameObject.SetActive(true);
		else if(tier == RewardTierID.Exalted && !enabled) m_exaltedOnly.gameObject.SetActive(true);
	}
}
