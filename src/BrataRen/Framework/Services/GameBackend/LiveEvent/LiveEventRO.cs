/*
 * Holds the description of one live event as plain values: identity and text, an active flag and a
 * status, the target platform, app id and minimum app version, three timestamps, and the reward
 * and gacha objects it refers to. The parameterless constructor leaves every member at its
 * default. The full constructor copies each argument straight into its member without checking or
 * converting it.
 */
using System.Collections.Generic;
using BrataRen.Framework;
using BrataRen.Framework.Services;

namespace BrataRen.Framework.Services.GameBackend.LiveEvent
    {
    public class LiveEventRO
        {
        public LiveEventRO() { }
        /// <summary>
        /// Assigns each argument to its member one for one. The reward and gacha objects and the
        /// dictionary are stored by reference, so later changes the caller makes to them show
        /// through this object. The custom data string may be left out and is then null.
        /// </summary>
        public LiveEventRO(
                            string                        i_id,
                            string                        i_name,
                            string                        i_description,
                            bool                          i_isActive,
                            EnumLiveEventStatus           i_status,
                            string                        i_platform,
                            string                        i_appId,
                            string                        i_minAppVersion,
                            long                          i_startDateTimstamp,
                            long                          i_endDateTimestamp,
                            long                          i_teaserStartDateTimestamp,
                            LiveEventRewardRO             i_rewardData,
                            LiveEventGachaRO              i_gachaData,

                            string                        i_resourceIcon,
                            Dictionary<int, string>       i_currencyToPrefabNameDict,

                            string                        i_customData = null)
            {
            ID                          = i_id;
            Name                        = i_name;
            Description                 = i_description;
            IsActive                    = i_isActive;
            Status                      = i_status;
            Platform                    = i_platform;
            AppId                       = i_appId;
            MinAppVersion               = i_minAppVersion;
            TeaserStartDateTimestamp    = i_teaserStartDateTimestamp;
            // The start time comes from the argument spelled i_startDateTimstamp, which comes
            // before the end and teaser arguments in the parameter list even though it is assigned
            // after the teaser here.
            StartDateTimestamp          = i_startDateTimstamp;
            EndDateTimestamp            = i_endDateTimestamp;
            RewardData                  = i_rewardData;
            GachaData                   = i_gachaData;

            ResourceIcon                = i_resourceIcon;
            CurrencyToPrefabNameDict    = i_currencyToPrefabNameDict;

            CustomData                  = i_customData;
            }

        public string               ID                      { get; set; }
        public string               Name                    { get; set; }
        public string               Description             { get; set; }
        public bool                 IsActive                { get; set; }
        public EnumLiveEventStatus  Status                  { get; set; }
        public string               Platform                { get; set; }
        public string               AppId                   { get; set; }
        public string               MinAppVersion           { get; set; }
        public long                 TeaserStartDateTimestamp{ get; set; }
        public long                 StartDateTimestamp      { get; set; }
        public long                 EndDateTimestamp        { get; set; }
        public LiveEventRewardRO    RewardData              { get; set; }
        public LiveEventGachaRO     GachaData               { get; set; }

        /// <summary>
        /// Unlike the members above, these three are public fields rather than auto-properties, so
        /// code that enumerates only properties through reflection will not find them.
        /// </summary>
        public string ResourceIcon;
        /// <summary>
        /// Maps an integer key to a prefab name. It is null after the default constructor, or when
        /// null was passed.
        /// </summary>
        public Dictionary<int, string> CurrencyToPrefabNameDict;
		public string CustomData;
        }
    }
