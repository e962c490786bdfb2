using System.Collections.Generic;
using BrataRen.MergeDragons;
using Mergeforces.GGLogging;

namespace BrataRen.Mergeforces.EventManaging
{
    /// <summary>
    /// Hands the game's named analytics events to the analytics service registered in GGServices.
    /// </summary>
    public static class GGAnalyticsManager
    {
        /// <summary>
        /// With i_sendToServer the event goes to every analytics adapter of the service (which
        /// drops it while the service is not ready); without it the event is only written to the
        /// game log.
        /// </summary>
        public static void SendAnalyticsEvent(string i_eventName, Dictionary<string, string> i_eventData, bool i_sendToServer)
        {
            if (i_sendToServer)
                GGServices.GetAnalytics().TrackEvent(i_eventName, i_eventData);
            else
                MFLog.Log("Analytics event '" + i_eventName + "' not sent: " + GGJson.Serialize(i_eventData));
        }
    }
}
