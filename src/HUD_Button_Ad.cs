/*
 * A singleton HUD button that offers a rewarded ad. On Start it picks one random reward prefab
 * from the inspector list. Pressing it records when the dialog was shown, opens a two-button
 * confirmation focused on the mystery-egg category, and refreshes HUD visibility. Confirming calls
 * AdManager with a newly chosen random reward, which can differ from the one picked at Start.
 * WantsToShow relies entirely on AdManager's criteria.
 */
using UnityEngine;
using BrataRen.MergeDragons;

public class HUD_Button_Ad : Singleton<HUD_Button_Ad>
{
	// set up in inspector
	public GameObject[] PossibleRewardPrefabs;
	public Component_NGUI_DrawnObjectIcon m_drawnButtonIcon;

	// set up at run-time
	[HideInInspector]
	public GameObject m_prefabForCurrentReward;

	// ------------------------------------------------------------------
	// PUBLIC PROPERTIES
 
    public bool WantsToShow { get { return AdManager.MeetsCriteriaForShowingAd(); } }

	public static GameObject AdButtonObj
	{
		get
		{
			// Returns null instead of touching Instance when no instance exists.
			if(!Exists) return null;
			return Instance.gameObject;
		}
	}

	// ------------------------------------------------------------------

    void Start()
    {
		SetPrefabForReward();
	}

	private void SetPrefabForReward()
	{
		// A null or empty list leaves the current reward prefab unchanged.
		if(PossibleRewardPrefabs == null || PossibleRewardPrefabs.Length == 0) return;

		m_prefabForCurrentReward = Globals.RandomElement(PossibleRewardPrefabs);
	}

	private void RefreshButtonRewardIcon()
	{
		if (m_prefabForCurrentReward != null)
		{
			DrawnObject.CreateIcon_ForNGUI(m_prefabForCurrentReward, m_drawnButtonIcon, true);
			
			if(!m_drawnButtonIcon.enabled)
				m_drawnButtonIcon.enabled = true;
		}
	}

	// ------------------------------------------------------------------
	// UI EVENTS
	public void Event_Pressed()
	{
        BrataRen.MergeDragons.GGAnalyticsHelper.SendUIEvent("HUD", "Ad");

		// The time is stamped before the dialog appears, whichever button the player then picks.
		InnerMetrics.MostRecentAdDialog = TimeStamp.Current;
		GuiManager.ShowModal_2Button(I2.Loc.ScriptLocalization.Script.Dialog_WatchAdConfirm_Title,
										I2.Loc.ScriptLocalization.Script.Dialog_WatchAdConfirm_Body,
										I2.Loc.ScriptLocalization.Script.Button_WatchForEgg,
										I2.Loc.ScriptLocalization.Script.Button_HideThis,
										Event_TriggerAd, null, Event_DialogClosed
										, focalObjectPrefabName : "Category_MysteryEggs_Root");
		HUDButtonSpotManager.Instance.UpdateButtonVisibility();
	}

	private void Event_DialogClosed()
	{
	}

	public void Event_TriggerAd()
	{
		GameObject rewardToPass = Globals.RandomElement (PossibleRewardPrefabs);
        GameObject revealProgressObj = null; // left for backward compatibility
        AdManager.TryShowRewardedAd(rewardToPass, revealProgressObj);
	}
}
