/*
 * Each MatchDragons_ method fills the shared m_event dictionary with its parameters and then sends
 * it under a fixed name through Unity Analytics CustomEvent. The dictionary is cleared after every
 * attempt, whether or not anything was sent, so no parameters carry over between events. Sending
 * is skipped in the editor and when tracking is disabled. A TooManyRequests result raises a flag
 * that only Level_Load checks, and unsuspending the app lowers it again.
 */
using BrataRen.MergeDragons;
using UnityEngine;
using UnityEngine.Analytics;

public static class UnityCustomEventSender
{
    public static void MatchDragons_LevelWon_FirstTime(string levelID)
    {
        m_event["level_id"] = levelID;
        SendCurrentEventData("LevelFirstWin");
    }

    public static void MatchDragons_Home_Unfog(string fogID)
    {
        m_event["fog_id"] = fogID;
        m_event["dragon_power_have"] = Monster.TotalDragonPower;
        SendCurrentEventData("Unfog_Home");
    }

    public static void MatchDragons_SpendGems(string spendOnID, int spendAmount)
    {
        // Zero or negative spends are dropped before any parameter is set.
        if (spendAmount <= 0)
            return;
        m_event["category"] = spendOnID;
        m_event["gems"] = spendAmount;
        SendCurrentEventData("Spend_Gems");
    }

    public static void MatchDragons_ItemBoughtForGems(string itemID)
    {
        m_event["item_bought"] = itemID;
        SendCurrentEventData("Premium_Item_Purchase");
    }

    public static void MatchDragons_Rating_PreDialog(string response)
    {
        m_event["response"] = response;
        SendCurrentEventData("Rating_PreResponse");
    }

    public static void MatchDragons_RatingDialog(string response)
    {
        m_event["response"] = response;
        SendCurrentEventData("Rating_Response");
    }

    public static void MatchDragons_UnirateError(string error)
    {
        m_event["error_type"] = error;
        SendCurrentEventData("Rating_Error");
    }

    public static void MatchDragons_LoadLevel(string levelID, bool success)
    {
        // Only this event stops after a rate-limit response. The other events keep trying.
        if (TooManyRequestsReached)
            return;
        
        m_event["level_id"] = levelID;
        // The flag is sent as text: false becomes "error" and true becomes "success".
        m_event["result"] = (!success) ? "error" : "success";
        SendCurrentEventData("Level_Load");
    }

    public static void MatchDragons_GemPurchase(int purchaseNumberOfAllTime, int numGemsPurchasedThisTime)
    {
        m_event["purchase_number"] = purchaseNumberOfAllTime;
        m_event["gems_bought"] = numGemsPurchasedThisTime;
        SendCurrentEventData("Num_Purchases");
    }

    // --------

    static UberDictionary<string, object> m_event = new UberDictionary<string, object>("m_event", "UnityCustomEventSender.cs");
    
    /// <summary>
    /// Set when analytics rejects an event as too many requests, and cleared only in
    /// Application_UnSuspended.
    /// </summary>
    public static bool TooManyRequestsReached = false;

    public static void Application_UnSuspended()
    {
        TooManyRequestsReached = false;
    }

    static void SendCurrentEventData(string eventName)
    {
        bool sendLog = true;
        if (Track.Disabled)
            sendLog = false;
        if (Application.isEditor)
            sendLog = false;

        if (sendLog)
        {
            AnalyticsResult result = Analytics.CustomEvent(eventName, m_event);
            if (result == AnalyticsResult.TooManyRequests)
                TooManyRequestsReached = true;
        }

        // Clearing runs even when sending was skipped, so the next event starts with no
        // parameters.
        m_event.Clear();
    }
}
