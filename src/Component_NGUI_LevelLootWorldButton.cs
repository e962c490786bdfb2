using UnityEngine;
using BrataRen.MergeDragons;

/// <summary>
/// A button on the HUD.  It will activate LootWorld, which then allows the user to reveal loot bundles / rewards from the current visit.  
/// 
/// It is up to other systems to hide / show this as desired (This is will be on the hud constantly - or probably never in this release)
/// </summary>
public class Component_NGUI_LevelLootWorldButton : MonoBehaviour
{
	public static Component_NGUI_LevelLootWorldButton Instance; 

    /// <summary>
    /// Awake hides the button at 0 as well as -1; only ShowIfHidden blanks the label at -1.
    /// </summary>
    public static int CurrentLevelRewardCount = -1;     // 0-based, -1 means don't show this button (no rewards existed)
    public UILabel m_labelCount;
    public Component_NGUI_UITransition m_transitionerForModal;

    public static void ClearLevelLootCount() { CurrentLevelRewardCount = 0; }

	// Unity Functions
	void Awake()
	{
		// Only the most recent instance is reachable through Instance; OnDestroy clears it.
		Instance = this;

        // will turn back on when there are rewards for user to collect (per event)
        if (CurrentLevelRewardCount < 1)
            gameObject.SetActive(false);
	}

	// Use this for initialization
	// Clound be Awake as well, trying to stay away from awake (unless this is used in other early init / function ordering dependediction)
	void Start () 
    {
        m_labelCount.text = CurrentLevelRewardCount.ToString();
	}
	
	// Events
    public void Event_Pressed()
    {
        // Analytics
        GGAnalyticsHelper.SendUIEvent("HUD", "LootWorldButton");

        // This will cause a parent orientation change - so should be at the end of a function normally
        m_transitionerForModal.Show();
    }


	// OnDestroy
	void OnDestroy()
	{
		Instance=null;
	}

    // Static management
    public static void ShowIfHidden()
    {
        // This will support the case where the item is not valid at the moment (disabled in sleep, etc.) - resulting in hide - but too fast to draw (everything still loading)
        //   - In this case it was not set to visible - even if there was loot
        if (Instance == null || Instance.gameObject == null)
            return;

        // Update Count
        // NOTE: could have called out an event that said "change" and let this class know as loot bundles were collected - but I didn't need it.  
        //           I just needed - max tasks, (count remaining), or nothing left (a check for existance)
        if (CurrentLevelRewardCount < 0)
            Instance.m_labelCount.text = string.Empty;
        else
            Instance.m_labelCount.text = CurrentLevelRewardCount.ToString();
        // End NOTE

        Instance.gameObject.SetActive(true);         // this will not effect running coroutines (nothing runs here, we are just activating the gameobject)

        // Animation - different than other's because we need to NOT pause the sleep automagically (via pausing and intermittently resuming)
        Tween.PunchScale(Instance.gameObject, "PunchRewardChestIconCount");
    }
}
