namespace BrataRen.MergeDragons
{
    /// <summary>
    /// Game specific events to log in adjust
    /// </summary>
    public static class AdjustEvents
    {
        #region Constants

        public const string EVENT__DAY_30 = "event_day_30";
        public const string EVENT__DAY_7 = "event_day_7";
        public const string EVENT__FIRST_PURCHASE = "event_first_purchase";
        public const string EVENT__LEVEL_10_COMPLETE = "event_level_10_complete";
        public const string EVENT__LEVEL_20_COMPLETE = "event_level_20_complete";
        public const string EVENT__LEVEL_30_COMPLETE = "event_level_30_complete";
        public const string EVENT__LEVEL_100_COMPLETE = "event_level_100_complete";

        #endregion

        #region Level IDs

        // We are defining level ids to be one level before the actual level we want to track as we
        // are tracking the completion of a level
        private const string ID_LEVEL_10 = "Level_Grasslands_6";
        private const string ID_LEVEL_20 = "Level_Outskirts_6";
        private const string ID_LEVEL_30 = "Level_Grove_7";
        private const string ID_LEVEL_100 = "Level_Isles_2";

        #endregion

        /// <summary>
        /// Called on every app launch.
        /// </summary>
        public static void OnLaunch()
        {
            // Logging event_day_7 - logged on launch after 7th day
            var timeInSeconds = TimeStamp.Current - InnerMetrics.FirstSession;
            // Seconds are truncated to int and turned into days; 7.5 days is 648000 seconds.
            var timeSpan      = new System.TimeSpan(0, 0, (int)timeInSeconds);
            var timeInDays    = timeSpan.TotalDays;
            // The upper bound means a player who first launches after day 8 never sends this
            // event, and the flag keeps it to one send.
            if (!InnerMetrics.eventSentDay7 && timeInDays >= 7 && timeInDays < 8)
            {
                GGServices.GetAnalytics().TrackEvent(EVENT__DAY_7);
                InnerMetrics.eventSentDay7 = true;
            }

            // Logging event_day_30 - logged on launch after 30th day
            if (!InnerMetrics.eventSentDay30 && timeInDays >= 30 && timeInDays < 31)
            {
                GGServices.GetAnalytics().TrackEvent(EVENT__DAY_30);
                InnerMetrics.eventSentDay30 = true;
            }
        }

        /// <summary>
        /// Called after a purchase has been validated.
        /// </summary>
        public static void OnPurchase()
        {
            // The flag stops a resend, and the count check limits it to the first purchase, so a
            // later purchase never sends it.
            if(!InnerMetrics.eventSentFirstPurchase && InnerMetrics.NumPurchasesMade == 1)
            {
                GGServices.GetAnalytics().TrackEvent(EVENT__FIRST_PURCHASE);
                InnerMetrics.eventSentFirstPurchase = true;
            }
        }

        /// <summary>
        /// Called when a level win popup is shown.
        /// </summary>
        public static void OnLevelComplete(string levelId)
        {
            // Checked against the id of the level before the tracked one, as noted above; every
            // milestone flag is checked on its own, so one call can send more than one event.
            if (!InnerMetrics.eventSentLevel10Complete && levelId.Equals(ID_LEVEL_10))
            {
                GGServices.GetAnalytics().TrackEvent(EVENT__LEVEL_10_COMPLETE);
                InnerMetrics.eventSentLevel10Complete = true;
            }

            if (!InnerMetrics.eventSentLevel20Complete && levelId.Equals(ID_LEVEL_20))
            {
                GGServices.GetAnalytics().TrackEvent(EVENT__LEVEL_20_COMPLETE);
                InnerMetrics.eventSentLevel20Complete = true;
            }

            if (!InnerMetrics.eventSentLevel30Complete && levelId.Equals(ID_LEVEL_30))
            {
                GGServices.GetAnalytics().TrackEvent(EVENT__LEVEL_30_COMPLETE);
                InnerMetrics.eventSentLevel30Complete = true;
            }

            if (!InnerMetrics.eventSentLevel100Complete && levelId.Equals(ID_LEVEL_100))
            {
                GGServices.GetAnalytics().TrackEvent(EVENT__LEVEL_100_COMPLETE);
                InnerMetrics.eventSentLevel100Complete = true;
            }
        }
    }
}
