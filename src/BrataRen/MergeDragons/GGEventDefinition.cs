/*
 * Builds an event's runtime definition from a live-event object fetched remotely. The constructor
 * converts its Unix-second timestamps to UTC dates, reads the level name from the JSON custom
 * data, turns cumulative tier thresholds into reward tiers, and pushes the gacha unlock period and
 * gacha data into the static GGGachaManager. Reward queries index into that tier list, and
 * GetEventProgress maps a running currency total onto a tier. The countdown methods compare the
 * event dates with device UTC time shifted by the timer manager's remote delta, and the static
 * formatters turn the resulting spans into localized text.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BrataRen.Framework.Services.GameBackend.LiveEvent;

using I2.Loc;

using UnityEngine;

namespace BrataRen.MergeDragons
{
    public class GGEventDefinition
    {
        /// <summary>
        /// GetEventState tests these states in order. Countdown wins while the start is still
        /// ahead, so a start that falls after the end never reports Live.
        /// </summary>
        public enum EventState
        {
            Countdown,
            Live,
            Finished
        }

        public static string TEASER_IMAGE_NAME = "EasterEvent_Teaser";

        DateTime eventStart;             // Start date of the event
        DateTime eventEnd;               // End date of the event
        string levelId;
        string resourceIconId;
        string eventName;

        public Dictionary<int, string> currencyToPrefabNameDict;           // Event currency -> Prefab name mapping for UI

        private TimeSpan gachaUnlockPeriod = new TimeSpan( 3, 0, 0 );       // how long until the next gacha roll is available after the last gacha roll

        List<GGEventRewardTier> rewardTiers;

        /// <summary>
        /// Local reference of the data object that we retrieved remotely. Useful for filling out the next event definition.
        /// </summary>
        private LiveEventRO liveEventRO;

        /// <summary>
        /// The text is read from the localization table on each access, so it follows the active
        /// language.
        /// </summary>
        public static string EventName => ScriptLocalization.Script.Easter_Event_Name;

        /// <summary>
        /// Building a definition also overwrites shared gacha state in GGGachaManager, so the most
        /// recently constructed definition decides the gacha timing and data.
        /// </summary>
        public GGEventDefinition ( LiveEventRO liveEventRo )
        {
            // Timestamps are seconds since the Unix epoch, converted to UTC; for example, 86400
            // becomes 1970-01-02 00:00 UTC.
            eventStart = new DateTime ( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc ).AddSeconds ( liveEventRo.StartDateTimestamp );
            eventEnd = new DateTime ( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc ).AddSeconds ( liveEventRo.EndDateTimestamp );

            // JsonUtility maps JSON keys onto the fields of GGEventCustomData, so the level_name
            // key must match that field's name.
            var customDataObj = JsonUtility.FromJson<GGEventCustomData>(liveEventRo.CustomData);
            levelId = customDataObj.level_name;
            eventName = liveEventRo.Name;

            GGGachaManager.SetGachaUnlockPeriod ( gachaUnlockPeriod );

            resourceIconId = liveEventRo.ResourceIcon;
            InitRewards ( liveEventRo.RewardData );
            GGGachaManager.SetGachaDefinition ( liveEventRo.GachaData );

            // The dictionary is taken from the remote object as is, not built here.
            currencyToPrefabNameDict = liveEventRo.CurrencyToPrefabNameDict;

            liveEventRO = liveEventRo;

        }

        public string GetLevelId ()
        {
            return levelId;
        }

        public string GetResourceId ()
        {
            return resourceIconId;
        }

        public string GetEventName ()
        {
            return eventName;
        }

        /// <summary>
        /// Levels are the zero-based tier indexes, so valid levels run from 0 to this count minus
        /// one.
        /// </summary>
        public int GetMaxLevel ()
        {
            return rewardTiers.Count;
        }

        public DateTime GetEventEndTime ()
        {
            return eventEnd;
        }

        public long GetEventEndTimeEpoch ()
        {
            // Returns the raw seconds from the remote object rather than converting eventEnd back.
            return liveEventRO.EndDateTimestamp;
        }

        #region Rewards

        /// <summary>
        /// Remote tiers carry cumulative thresholds in ascending order; each tier stores the gap
        /// from the previous one. For example, thresholds 10, 25 and 50 give levels 0, 1 and 2 with
        /// pointsInTier 10, 15 and 25.
        /// </summary>
        void InitRewards ( LiveEventRewardRO rewardData )
        {
            var tierData = rewardData.Tiers;
            rewardTiers = new List<GGEventRewardTier> ();
            int levelCount = 0;
            int scoreThreshold = 0;

            foreach ( var tier in tierData )
            {
                var pointsForTier = tier.Tier - scoreThreshold;
                var t = new GGEventRewardTier ( levelCount, tier.Tier, tier.RewardObjectID, pointsForTier );
                rewardTiers.Add ( t );
                levelCount++;
                scoreThreshold = tier.Tier;
            }

        }

        /// <summary>
        /// Keys are points per collect, each mapped to a numbered prefab name starting at 1. Add
        /// throws if a key repeats.
        /// </summary>
        void GenerateDummyCurrencyToPrefabDict ()
        {
            currencyToPrefabNameDict = new Dictionary<int, string> ();

            int[] pointsPerCollect = new int[] { 1, 4, 15, 50, 175, 550, 1750, 5500, 20000, 75000 };
            for ( int i = 0; i < pointsPerCollect.Length; i++ )
            {
                currencyToPrefabNameDict.Add ( pointsPerCollect[i], "Event_SpaceDust_" + ( i + 1 ) + "_Root" );
            }
        }

        /// <summary>
        /// Thresholds double each step: 1, 2, 4 … 512, with gaps 1, 1, 2, 4 … 256. Only the first
        /// ten of the twelve ids are used.
        /// </summary>
        void GenerateDummyRewardTiers ()
        {
            rewardTiers = new List<GGEventRewardTier> ();

            List<string> dummyIds = new List<string> { "Treasure_Chest", "Treasure_Chest_2", "Treasure_Chest_3", "Treasure_Chest_4", "Home_Chest_1", "Home_Chest_2",
                                                        "Home_Chest_3", "Home_Chest_4", "Green_Tree_2", "Green_Tree_3", "Green_Tree_4", "Green_Tree_5" };
            // Generate some arbitrary reward tiers for testing
            int lastThreshold = 0;
            for ( int i = 0; i < 10; i++ )
            {
                int scoreThreshold = (int)Mathf.Pow ( 2, i );
                GGEventRewardTier t = new GGEventRewardTier ( i, scoreThreshold, dummyIds[i], scoreThreshold - lastThreshold );
                rewardTiers.Add ( t );
                lastThreshold = scoreThreshold;
            }

            int[] segments = GetRewardTierSegments ();
            for ( int i = 0; i < rewardTiers.Count; i++ )
                rewardTiers[i].pointsInTier = segments[i];
        }

        /// <summary>
        /// Both ends are inclusive, and indexes past the last tier are skipped. For example, (2, 4)
        /// on three tiers returns only tier 2. startLevel must not be negative.
        /// </summary>
        public List<GGEventRewardTier> GetRewardTiersBetween ( int startLevel, int endLevel )
        {
            var tiersBetween = new List<GGEventRewardTier> ();

            for ( int i = startLevel; i < endLevel + 1; i++ )
            {
                if ( i < rewardTiers.Count )
                {
                    tiersBetween.Add ( rewardTiers[i] );
                }
            }

            return tiersBetween;
        }

        /// <summary>
        /// Unlike GetRewardTiersBetween, endLevel is exclusive and there is no bounds check, so
        /// endLevel must not exceed the tier count.
        /// </summary>
        public List<string> GetRewardIdsBetween ( int startLevel, int endLevel )
        {
            var ids = new List<string> ();

            for ( int i = startLevel; i < endLevel; i++ )
            {
                ids.Add ( rewardTiers[i].rewardId );
            }

            return ids;
        }

        /// <summary>
        /// Returns null rather than throwing for any index outside the tier list.
        /// </summary>
        public GGEventRewardTier GetRewardTierAtIndex ( int index )
        {
            if ( index < 0 || index >= rewardTiers.Count ) return null;

            return rewardTiers[index];
        }

        /// <summary>
        /// Gets the new reward ids.
        /// </summary>
        /// <returns>The new reward ids.</returns>
        public string[] GetRewardsIds ()
        {
            var rewardIds = new string[rewardTiers.Count];

            for ( int i = 0; i < rewardTiers.Count; i++ )
            {
                rewardIds[i] = rewardTiers[i].rewardId;
            }

            return rewardIds;
        }

        /// <summary>
        /// The entries are per-tier gaps, not cumulative thresholds, in level order.
        /// </summary>
        public int[] GetRewardTierSegments ()
        {
            var segments = new int[rewardTiers.Count];

            for ( int i = 0; i < rewardTiers.Count; i++ )
            {
                segments[i] = rewardTiers[i].pointsInTier;
            }

            return segments;
        }

        #endregion

        #region Progress

        /// <summary>
        /// Gets the event progress.
        /// The value of event cuttency is aggregated before so the function doesn't have to calculate the sum
        /// of all the colelcts.
        /// </summary>
        /// <returns>ProgressData struct.</returns>
        /// <param name="eventCurrency">Event currency. The total amount of all the event currency dragons ever merged (so far).</param>
        public GGEventProgress GetEventProgress ( int eventCurrency )
        {
            GGEventProgress eventProgress = null;

            // Acts as a tier below level 0 with threshold 0, so the first segment is measured from
            // zero.
            GGEventRewardTier previousRewardTier = new GGEventRewardTier ( -1, 0, string.Empty, 0 );

            // Walks the tiers in threshold order and stops at the first tier not yet reached, or
            // at the last tier. With an empty tier list, the method returns null.
            foreach ( var tier in rewardTiers )
            {
                // If the event currency hasn't reached this tier threshold yet or when we arrive at the last tier
                if ( eventCurrency < tier.scoreThreshold || tier.level == rewardTiers.Count - 1 )
                {
                    var enteredTierIndex = tier.level;
                    var lsegmentSize = tier.scoreThreshold - previousRewardTier.scoreThreshold;
                    // With thresholds 10, 25 and 50 and a currency of 12: tier 0 is passed, then
                    // tier 1 matches, giving index 1, segment 15 and 2 points. A currency exactly
                    // equal to a threshold moves on to the next tier with 0 points.
                    var currentTierPoints = ( eventCurrency - previousRewardTier.scoreThreshold );
                    // Only the last tier can overshoot. With a currency of 60, the segment is 25
                    // and the points are 35, so the index becomes 3 (the tier count) and the
                    // points are capped at 25, which marks every tier as complete.
                    if ( currentTierPoints > lsegmentSize )
                    {
                        enteredTierIndex++;
                        currentTierPoints = lsegmentSize;
                    }
                    var rewardId = tier.rewardId;


                    eventProgress = new GGEventProgress ( enteredTierIndex, lsegmentSize, currentTierPoints, rewardId );

                    break;
                }

                previousRewardTier = tier;
            }

            return eventProgress;
        }

        #endregion

        #region Countdown

        /// <summary>
        /// Gets the amount of time to the start of the event.
        /// </summary>
        /// <returns>TimeSpan.</returns>
        public TimeSpan GetTimeUntilEventStarts ()
        {
            DateTime currentTime = DateTime.UtcNow;
            // Shifts device UTC by the timer manager's remote delta in seconds, so the countdown
            // follows the server's clock rather than the device's.
            currentTime = currentTime.AddSeconds ( GGServices.GetTimerManager ().RemoteLocalTimeDelta );
            // The result is positive before the start and negative once the start has passed.
            return eventStart - currentTime;
        }

        /// <summary>
        /// Gets the amount of time until the event is finished.
        /// </summary>
        /// <returns>TimeSpan.</returns>
        public TimeSpan GetTimeUntilEventEnds ()
        {
            DateTime currentTime = DateTime.UtcNow;
            currentTime = currentTime.AddSeconds ( GGServices.GetTimerManager ().RemoteLocalTimeDelta );
            return eventEnd - currentTime;
        }

        /// <summary>
        /// Gets the state of the event.
        /// </summary>
        /// <returns>The state of the event.</returns>
        public EventState GetEventState ()
        {
            // At the exact start instant the span is zero, so the event already counts as Live.
            if ( GetTimeUntilEventStarts () > TimeSpan.Zero )
                return EventState.Countdown;
            if ( GetTimeUntilEventEnds () > TimeSpan.Zero )
                return EventState.Live;

            return EventState.Finished;
        }

        public static string FormatTimeSpan ( TimeSpan timeSpan )
        {
            // Spans that have already passed show as zero seconds instead of a negative value.
            if ( timeSpan.Ticks < 0 )
                return string.Format(ScriptLocalization.Script.Time_Second_Plural, 0);

            // Only the two largest non-zero units are shown. For example, 1 day 3 hours 20 minutes
            // formats as days 1 and hours 3, and the minutes are dropped.
            if ( timeSpan.Days > 0 )
                return string.Format("{0}, {1}", string.Format(ScriptLocalization.Script.Time_Day_Plural, timeSpan.Days), string.Format(ScriptLocalization.Script.Time_Hour_Plural, timeSpan.Hours));

            if ( timeSpan.Hours > 0 )
                return string.Format("{0}, {1}", string.Format(ScriptLocalization.Script.Time_Hour_Plural, timeSpan.Hours), string.Format(ScriptLocalization.Script.Time_Minute_Plural, timeSpan.Minutes));

            if ( timeSpan.Minutes > 0 )
                return string.Format("{0}, {1}", string.Format(ScriptLocalization.Script.Time_Minute_Plural, timeSpan.Minutes), string.Format(ScriptLocalization.Script.Time_Second_Plural, timeSpan.Seconds));

            // This is reached for spans under one minute, and also for an exact zero span.
            return string.Format(ScriptLocalization.Script.Time_Second_Plural, timeSpan.Seconds);
        }

        public static string FormatTimeSpanWithUnits ( TimeSpan timeSpan )
        {
            // Spans that have already passed show as zero seconds.
            if ( timeSpan.Ticks < 0 )
                return string.Format(ScriptLocalization.Script.Time_Second_Unit, 0);

            // Days are folded into the hour count, e.g. 1 day 3 hours shows 27 hours. A span of
            // whole days with zero leftover hours also takes this branch.
            if ( timeSpan.Hours > 0 || timeSpan.Days > 0 )
                return string.Format("{0} {1}", string.Format(ScriptLocalization.Script.Time_Hour_Unit, timeSpan.Hours + ( timeSpan.Days * 24 )), string.Format(ScriptLocalization.Script.Time_Minute_Unit, timeSpan.Minutes));

            // This is reached only for spans under one hour, so minutes and seconds are shown, as
            // in 5 minutes 9 seconds.
            if ( timeSpan.Minutes > 0 )
                return string.Format("{0} {1}", string.Format(ScriptLocalization.Script.Time_Minute_Unit, timeSpan.Minutes), string.Format(ScriptLocalization.Script.Time_Second_Unit, timeSpan.Seconds));

            return string.Format(ScriptLocalization.Script.Time_Second_Unit, timeSpan.Seconds);
        }

        #endregion
    }
}
