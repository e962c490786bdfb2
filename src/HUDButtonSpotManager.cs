/*
 * Picks one of three HUD buttons (daily gems, ad, discovery) to fill a shared screen spot by fixed
 * priority, and activates or deactivates their game objects to match.
 */
using UnityEngine;


public class HUDButtonSpotManager : Singleton<HUDButtonSpotManager>
{
    public bool DailyGemsWantsToShow { get { return DailyPass.HasGemsToCollectToday(); } }
    /// <summary>
    /// Returns false when no discovery button instance exists, instead of querying it.
    /// </summary>
    public bool DiscoveryButtonWantsToShow
    {
        get
        {
            if (HUD_Button_Discovery.Instance == null)
                return false;

            return HUD_Button_Discovery.Instance.WantsToShow();
        }
    }
    public bool AdButtonWantsToShow { get { return Singleton<HUD_Button_Ad>.Exists && Singleton<HUD_Button_Ad>.Instance.WantsToShow; } }

    public GameObject DailyGemsButtonObj { get { return Component_NGUI_DailyPassHudButton.DailyPassButtonObj; } }
    public GameObject AdButtonObj { get { return HUD_Button_Ad.AdButtonObj; } }
    public GameObject DiscoveryButtonObj { get { return HUD_Button_Discovery.DiscoveryButtonObj; } }

    /// <summary>
    /// Priority runs daily gems, then ad, then discovery, and the first that wants to show is
    /// picked. Example: ad and discovery both want to show → Ad.
    /// </summary>
    public HUDButtonSharedSpotIDs GetButtonThatShouldBeShowing()
    {
        if (DailyGemsWantsToShow) return HUDButtonSharedSpotIDs.DailyGems;
        if (AdButtonWantsToShow) return HUDButtonSharedSpotIDs.Ad;
        if (DiscoveryButtonWantsToShow) return HUDButtonSharedSpotIDs.Discovery;

        return HUDButtonSharedSpotIDs.NONE;
    }

    public bool ShouldShow(HUDButtonSharedSpotIDs buttonID)
    {
        if (buttonID == GetButtonThatShouldBeShowing())
            return true;

        return false;
    }

    /// <summary>
    /// A null button object is skipped. Each remaining one is active only if it is the picked
    /// button, so all end inactive when NONE is picked. Priority is re-evaluated for each of the
    /// three buttons.
    /// </summary>
    public void UpdateButtonVisibility()
    {
        if (DailyGemsButtonObj != null)
            DailyGemsButtonObj.SetActive(ShouldShow(HUDButtonSharedSpotIDs.DailyGems));

        if (AdButtonObj != null)
            AdButtonObj.SetActive(ShouldShow(HUDButtonSharedSpotIDs.Ad));

        if (DiscoveryButtonObj != null)
            DiscoveryButtonObj.SetActive(ShouldShow(HUDButtonSharedSpotIDs.Discovery));
    }

    /// <summary>
    /// Turns off all three regardless of priority; the next UpdateButtonVisibility call can show
    /// one again.
    /// </summary>
    public void HideAll()
    {
        if (DailyGemsButtonObj != null)
            DailyGemsButtonObj.SetActive(false);

        if (AdButtonObj != null)
            AdButtonObj.SetActive(false);

        if (DiscoveryButtonObj != null)
            DiscoveryButtonObj.SetActive(false);
    }
}
