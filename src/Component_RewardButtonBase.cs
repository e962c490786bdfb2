/*
 * Holds inspector references for a reward button's widgets: button, drawn icons, rarity, item list
 * and cost labels, and checkmark widgets. It has no behaviour of its own.
 */
using UnityEngine;

public class Component_RewardButtonBase : MonoBehaviour
{
	// === Components =============================================================
	public UIButton m_button;
	public Component_NGUI_DrawnObjectIcon m_treasureIcon;
	public Component_NGUI_DrawnObjectIcon m_drawnCurrencyIcon;
	public UILabel m_label_bestItemRarity;
	public UILabel m_label_itemList;
	public UILabel m_cost;
	public GameObject m_checkmark;
	public UIWidget m_check;
	public UIWidget m_checkShadow;
}
