/*
 * Static feature switches and A/B settings. Some getters return fixed values, while others read a
 * value stored in the Context singleton under "mdsettingsctx" with an "sttg/" key, falling back to
 * false, 0 or null when it is absent. Nothing is cached, so each access queries Context again. A
 * challenge-level variant and the dragon-sleeping version are decoded further: the variant is
 * shifted to an enum, and the sleeping version is split into a sleeping-time variant and a
 * work-capacity variant.
 */
using BrataRen.Framework.Context;

namespace BrataRen.MergeDragons
{
    public static class MergeDragonsAppConfig
    {
        public const string APPLICATION_ID_SERVOGRAM = "YOUR_SERVOGRAM_APP_ID";
        public const string APPLICATION_TOKEN_ADJUST = "YOUR_ADJUST_APP_TOKEN";

        public static bool PREMIUM_LAND_ENABLED { get { return true; } }
        public static bool STARTER_PACK_ENABLED { get { return true; } }
        public static bool LOCAL_NOTIFICATIONS_ENABLED { get { return true; } }
        public static bool REWARDED_VIDEO_ENABLED { get {
                // The null check comes first because unboxing null to bool throws
                // NullReferenceException; a stored value of another type would still throw
                // InvalidCastException on the cast.
                if (Context.GetInstance().GetData("mdsettingsctx", "sttg/rewardedenabled") != null)
                    return (bool)Context.GetInstance().GetData("mdsettingsctx", "sttg/rewardedenabled");
                return false;
            } }

        public static bool ALARM_BONUSES_ENABLED
        {
            get
            {
                if (Context.GetInstance().GetData("mdsettingsctx", "sttg/alarmbonusenabled") != null)
                    return (bool)Context.GetInstance().GetData("mdsettingsctx", "sttg/alarmbonusenabled");
                return false;
            }
        }

        public static ChaliceTestData CUSTOM_CHALICE_DATA
        {
            get
            {
                if (Context.GetInstance().GetData("mdsettingsctx", "sttg/chalicedata") != null)
                    return (ChaliceTestData)Context.GetInstance().GetData("mdsettingsctx", "sttg/chalicedata");
                // Absent data yields null, so callers must handle a missing ChaliceTestData.
                return null;
            }
        }

        public static bool RETENTION_CHESTS_ENABLED { get { return true; } }
        public static bool DAILY_QUEST_ENABLED { get { return true; } }
        public static bool TIMED_BUNDLE_CHESTS_ENABLED {
            get
            {
                if (Context.GetInstance().GetData("mdsettingsctx", "sttg/timedchestbundlesenabled") != null)
                    return (bool)Context.GetInstance().GetData("mdsettingsctx", "sttg/timedchestbundlesenabled");
                return false;
            }
        }

        public static int PREMIUM_TIMED_BUNDLE_CHESTS_STATE
        {
            get {
                if (Context.GetInstance().GetData("mdsettingsctx", "sttg/premiumtimedbundlecheststate") != null)
                    return (int)Context.GetInstance().GetData("mdsettingsctx", "sttg/premiumtimedbundlecheststate");
                // Missing setting yields state 0.
                return 0;
            }
        }

        public static bool CHALLENGE_LEVELS_ENABLED { get { return true; } }
        public static int PREMIUM_LAND_2_STATE { get { return 2; } }
        public static int PREMIUM_SHOP_2_STATE { get { return 1; } }
        /// <summary>
        /// Named values for PREMIUM_SHOP_2_STATE; its fixed 1 matches the icon-only constant.
        /// </summary>
        public const int K_PREMIUM_SHOP_2_STATE_0_NONE = 0;
        public const int K_PREMIUM_SHOP_2_STATE_1_ICON_ONLY = 1;
        /// <summary>
        /// Active for any non-zero stored variant; a missing setting gives 0 and so inactive.
        /// </summary>
        public static bool CHALLENGE_LEVEL_VERSION_2_ACTIVE { get { return CHALLENGE_LEVEL_VERSION_2_VARIANT != 0; } }
        public static int CHALLENGE_LEVEL_VERSION_2_VARIANT
        {
            get {
                if (Context.GetInstance().GetData("mdsettingsctx", "sttg/challengeversion2") != null)
                    return (int)Context.GetInstance().GetData("mdsettingsctx", "sttg/challengeversion2");
                return 0;
            }
        }
        public static ChallengeLevelV2VariantID CHALLENGE_LEVEL_VARIANT
        {
            get {
                if (CHALLENGE_LEVEL_VERSION_2_ACTIVE)
                    return (ChallengeLevelV2VariantID)(CHALLENGE_LEVEL_VERSION_2_VARIANT - 1);
                return ChallengeLevelV2VariantID.Variant2_Normal;
            }
        }

        public static bool IS_NEW_DRAGON_SLEEPING_ACTIVE { get { return DRAGON_SLEEPING_VERSION != 0; } }
        /// <summary>
        /// Versions 1–12 form a grid: (version − 1) % 3 picks Low, Mid or High sleeping time, and
        /// (version − 1) / 3 picks the work capacity in GetWorkCapacityVariant. Version 8 gives Mid
        /// sleeping time and Mid capacity. Each comparison re-reads the setting through Context.
        /// </summary>
        public static SleepingTimeData.SleepingTimeVariant GetSleepingTimeVariant()
        {
            if (DRAGON_SLEEPING_VERSION == 1 || DRAGON_SLEEPING_VERSION == 4 || DRAGON_SLEEPING_VERSION == 7 || DRAGON_SLEEPING_VERSION == 10)
                return SleepingTimeData.SleepingTimeVariant.Low;
            else if (DRAGON_SLEEPING_VERSION == 2 || DRAGON_SLEEPING_VERSION == 5 || DRAGON_SLEEPING_VERSION == 8 || DRAGON_SLEEPING_VERSION == 11)
                return SleepingTimeData.SleepingTimeVariant.Mid;
            else if (DRAGON_SLEEPING_VERSION == 3 || DRAGON_SLEEPING_VERSION == 6 || DRAGON_SLEEPING_VERSION == 9 || DRAGON_SLEEPING_VERSION == 12)
                return SleepingTimeData.SleepingTimeVariant.High;
            else
                UnityEngine.Debug.LogError("Sleeping time variant not defined for version: " + DRAGON_SLEEPING_VERSION);
            // Any other version, including 0 when the setting is missing, logs an error and falls
            // back to High.
            return SleepingTimeData.SleepingTimeVariant.High;
        }

        public static SleepingTimeData.WorkCapacityVariant GetWorkCapacityVariant()
        {
            if (DRAGON_SLEEPING_VERSION == 1 || DRAGON_SLEEPING_VERSION == 2 || DRAGON_SLEEPING_VERSION == 3)
                return SleepingTimeData.WorkCapacityVariant.VeryLow;
            else if (DRAGON_SLEEPING_VERSION == 4 || DRAGON_SLEEPING_VERSION == 5 || DRAGON_SLEEPING_VERSION == 6)
                return SleepingTimeData.WorkCapacityVariant.Low;
            else if (DRAGON_SLEEPING_VERSION == 7 || DRAGON_SLEEPING_VERSION == 8 || DRAGON_SLEEPING_VERSION == 9)
                return SleepingTimeData.WorkCapacityVariant.Mid;
            else if (DRAGON_SLEEPING_VERSION == 10 || DRAGON_SLEEPING_VERSION == 11 || DRAGON_SLEEPING_VERSION == 12)
                return SleepingTimeData.WorkCapacityVariant.High;
            else
            {
                UnityEngine.Debug.LogError("Work capacity variant not defined for version: " + DRAGON_SLEEPING_VERSION);
            }
            // Out-of-range versions log an error and fall back to Low, not VeryLow.
            return SleepingTimeData.WorkCapacityVariant.Low;
        }

        public static int DRAGON_SLEEPING_VERSION {
            get {
                // Missing setting yields 0, which IS_NEW_DRAGON_SLEEPING_ACTIVE treats as off.
                if (Context.GetInstance().GetData("mdsettingsctx", "sttg/dragonsleepingversion") != null)
                    return (int)Context.GetInstance().GetData("mdsettingsctx", "sttg/dragonsleepingversion");
                return 0;
            }
        }

        public static int LOCKED_CHEST_MERGE_VERSION {
            get
            {
                if (Context.GetInstance().GetData("mdsettingsctx", "sttg/lockedchestmerge") != null)
                    return (int)Context.GetInstance().GetData("mdsettingsctx", "sttg/lockedchestmerge");
                // Missing setting yields version 0.
                return 0;
            }
        }

        public static int PURPLE_STARS_AB_TEST {
            get
            {
                if (Context.GetInstance().GetData("mdsettingsctx", "sttg/purplestardroprate") != null)
                    return (int)Context.GetInstance().GetData("mdsettingsctx", "sttg/purplestardroprate");
                // Missing setting yields 0.
                return 0;
            }
        }
    }
}
