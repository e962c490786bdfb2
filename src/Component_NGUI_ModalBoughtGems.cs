/*
 * Shows a modal confirming a gem purchase. ShowFor fills the body with the pack's gem count, draws
 * the pack icon, spawns the pack's particles over a widget and then transitions in. Event_Hide
 * sends an analytics event and transitions out.
 */
using UnityEngine;
using I2.Loc;

public class Component_NGUI_ModalBoughtGems : MonoBehaviour
{
	public		UILabel							BodyText;
				PremiumCurrencyPackDefinition	m_premiumPackDef;
	public		Component_NGUI_UITransition		m_transitioner;
	public		Component_NGUI_DrawnObjectIcon	m_iconContainer;
	public		UIWidget						WidgetToCreateParticlesOver;



	// 1.0 -----------------------------------
	public void ShowFor(PremiumCurrencyPackDefinition def)
	{
		m_premiumPackDef		= def;

		string text					= ScriptLocalization.Script.Dialog_BoughtGems_Body;

		// For example, a body of "You got {0} gems!" and a NumberOfGems of 500 gives "You got 500
		// gems!".
		text						= text.Replace("{0}", def.NumberOfGems.ToString());
		
		BodyText.text				= text;

		Debug.Log ("premium pack definition icon prefab : " + def.IconPrefab);
		DrawnObject.CreateIcon_ForNGUI(def.IconPrefab, m_iconContainer, false);
		
		Globals.CreateParticlesOverUI(def.ParticlesOnGotGemsDialog.name, WidgetToCreateParticlesOver, WidgetToCreateParticlesOver.gameObject);

		m_transitioner.Show();
	}

	public void Event_Hide()
	{
		BrataRen.MergeDragons.GGAnalyticsHelper.SendUIEvent("BoughtGems", "Hide");

		m_transitioner.Hide();
	}
	// 1.0 -----------------------------------
}
