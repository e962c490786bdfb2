/*
 * Shows a premium-pack shortcut on the world map only once at least 30 level stars are earned. A
 * tap logs a UI event and opens the premium currency menu.
 */
using UnityEngine;

public class Component_NGUI_WorldPremiumShortcut : MonoBehaviour
{
	// === Constants ==============================================================
	static int k_LEVEL_STARS_TO_UNLOCK = 30;
	
	// === Setup ==================================================================
	public Component_NGUI_DrawnObjectIcon m_mainIcon;
	
	// === Monobehaviour Functions ================================================
	// Use this for initialization
	void Awake ()
	{
		// Hiding in Awake also means Start does not run while the object stays inactive.
		if (LevelDataManager.TotalLevelStarsEarned < k_LEVEL_STARS_TO_UNLOCK)
			gameObject.SetActive (false);
	}
	
	void Start ()
	{
		// The icon is drawn only if none exists yet, so a pre-set icon is kept.
		if(!m_mainIcon.HasDrawnObject)
			DrawnObject.CreateIcon_ForNGUI(PrefabDB.GetPrefab("PremiumPack_Large"), m_mainIcon, false);
	}
	
	// === User Input Event Handling ==============================================
	public void Event_Tapped()
	{
		BrataRen.MergeDragons.GGAnalyticsHelper.SendUIEvent("World", "PremiumShortcut");
		Component_NGUI_PremiumCurrencyMenu.TriggerMenu(false);
	}
}
