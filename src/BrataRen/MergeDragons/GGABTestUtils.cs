using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using BrataRen.Framework.Context;
using BrataRen.Framework.Services.ABTest;

namespace BrataRen.MergeDragons
{
    /// <summary>
    /// Moves the A/B test variant data into the game's settings context ("mdsettingsctx"), where
    /// MergeDragonsAppConfig, Currencies, Billing and the store read it. The variant data of the
    /// last successful registration is kept in the local database, so a launch without the A/B
    /// service still gets the variant the player is in.
    /// </summary>
    public static class GGABTestUtils
    {
        private const string PERSISTENCY_KEY__AB_TEST_VARIANT_DATA = "md__abtestvariantdata";

        /// <summary>
        /// Receipt verification policy while nothing else sets one: 2, the asynchronous policy that
        /// Billing also falls back to (the purchase is credited and its receipt verified
        /// alongside; a failed verification is recorded in InnerMetrics).
        /// </summary>
        private const int DEFAULT_IAP_VERIFICATION_POLICY = 2;

        private enum SettingType
        {
            Bool,
            Int,
            ChaliceData
        }

        /// <summary>
        /// A/B test data key, settings key and value type of each setting that a test can set.
        /// </summary>
        private static readonly List<KeyValuePair<string, KeyValuePair<string, SettingType>>> testSettings = new List<KeyValuePair<string, KeyValuePair<string, SettingType>>>()
        {
            Setting(MDConsts.AB_TEST_KEY__STARTER_PACK_ENABLED, MDConsts.SETTINGS__KEY__STARTER_PACK_ENABLED, SettingType.Bool),
            Setting(MDConsts.AB_TEST_KEY__PREMIUM_LAND_ENABLED, MDConsts.SETTINGS__KEY__PREMIUM_LAND_ENABLED, SettingType.Bool),
            Setting(MDConsts.AB_TEST_KEY__LOCAL_NOTIF_ENABLED, MDConsts.SETTINGS__KEY__LOCAL_NOTIF_ENABLED, SettingType.Bool),
            Setting(MDConsts.AB_TEST_KEY__REWARDED_VIDEO_ENABLED, MDConsts.SETTINGS__KEY__REWARDED_VIDEO_ENABLED, SettingType.Bool),
            Setting(MDConsts.AB_TEST_KEY__CHALICE_DATA, MDConsts.SETTINGS__KEY__CHALICE_DATA, SettingType.ChaliceData),
            Setting(MDConsts.AB_TEST_KEY__ALARM_BONUSES_ENABLED, MDConsts.SETTINGS__KEY__ALARM_BONUSES_ENABLED, SettingType.Bool),
            Setting(MDConsts.AB_TEST_KEY__RETENTION_CHESTS_ENABLED, MDConsts.SETTINGS__KEY__RETENTION_CHESTS_ENABLED, SettingType.Bool),
            Setting(MDConsts.AB_TEST_KEY__QUEST_ENABLED, MDConsts.SETTINGS__KEY__QUEST_ENABLED, SettingType.Bool),
            Setting(MDConsts.AB_TEST_KEY__TIMED_BUNDLES_ENABLED, MDConsts.SETTINGS__KEY__TIMED_BUNDLES_ENABLED, SettingType.Bool),
            Setting(MDConsts.AB_TEST_KEY__PREMIUM_TIMED_BUNDLE_CHESTS_STATE, MDConsts.SETTINGS__KEY__PREMIUM_TIMED_BUNDLE_CHESTS_STATE, SettingType.Int),
            Setting(MDConsts.AB_TEST_KEY__CHALLENGE_LEVELS_ENABLED, MDConsts.SETTINGS__KEY__CHALLENGE_LEVELS_ENABLED, SettingType.Bool),
            Setting(MDConsts.AB_TEST_KEY__PREMIUM_LAND_2_STATE, MDConsts.SETTINGS__KEY__PREMIUM_LAND_2_STATE, SettingType.Int),
            Setting(MDConsts.AB_TEST_KEY__PREMIUM_SHOP_2_STATE, MDConsts.SETTINGS__KEY__PREMIUM_SHOP_2_STATE, SettingType.Int),
            Setting(MDConsts.AB_TEST_KEY__CHALLENGE_VERSION_2, MDConsts.SETTINGS__KEY__CHALLENGE_LEVEL_2_VARIANT, SettingType.Int),
            Setting(MDConsts.AB_TEST_KEY__DRAGON_SLEEPING_VARIANT, MDConsts.SETTINGS__KEY__DRAGON_SLEEPING_VARIANT, SettingType.Int),
            Setting(MDConsts.AB_TEST_KEY__LOCKED_CHEST_MERGE_VARIANT, MDConsts.SETTINGS__KEY__LOCKED_CHEST_MERGE_VARIANT, SettingType.Int),
            Setting(MDConsts.AB_TEST_KEY__PURPLE_STAR_DROP_RATE, MDConsts.SETTINGS__KEY__PURPLE_STAR_DROP_RATE, SettingType.Int),
            Setting(MDConsts.AB_TEST_KEY__INITIAL_GEM_AMOUNT, MDConsts.SETTINGS__KEY__INITIAL_GEM_AMOUNT, SettingType.Int),
        };

        private static KeyValuePair<string, KeyValuePair<string, SettingType>> Setting(string i_testKey, string i_settingsKey, SettingType i_type)
        {
            return new KeyValuePair<string, KeyValuePair<string, SettingType>>(i_testKey, new KeyValuePair<string, SettingType>(i_settingsKey, i_type));
        }

        /// <summary>
        /// Fills the settings context from the variant data kept by the last registration, or with
        /// the defaults alone when there is none.
        /// </summary>
        public static void ReadPersistedABTestConfigToContext()
        {
            string variantData = GGServices.GetDB().GetString(PERSISTENCY_KEY__AB_TEST_VARIANT_DATA, null);
            LoadToContext(ParseVariantData(variantData));
        }

        /// <summary>
        /// Called when the A/B service registered the player: keeps the variant data of the test
        /// the player is now in and puts it into the settings context.
        /// </summary>
        public static void PersistAndLoadToContextABTestConfigOnRegisterSuccess()
        {
            // The A/B service puts the test the player is in into its context before it reports
            // the registration.
            ABTestInstanceData testInstance = Context.GetInstance().GetData(ABTestService.CONTEXT_NAME, ABTestService.CONTEXT_KEY__CURRENT_TEST_INSTANCE) as ABTestInstanceData;
            string variantData = testInstance != null ? testInstance.VariandDataAsStr : null;

            if (variantData != null)
                GGServices.GetDB().SetString(PERSISTENCY_KEY__AB_TEST_VARIANT_DATA, variantData, true);
            else
                GGServices.GetDB().Remove(PERSISTENCY_KEY__AB_TEST_VARIANT_DATA);

            LoadToContext(ParseVariantData(variantData));
        }

        private static JObject ParseVariantData(string i_variantData)
        {
            if (string.IsNullOrEmpty(i_variantData))
                return null;

            try
            {
                return JObject.Parse(i_variantData);
            }
            catch (JsonException e)
            {
                Debug.LogError("[ABTest] Could not read the variant data: " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// Each setting the data has is set; one it lacks is removed, so the readers fall back to
        /// their own defaults. A value of the wrong type is logged and left out.
        /// </summary>
        private static void LoadToContext(JObject i_variantData)
        {
            Context context = Context.GetInstance();
            context.CreateContext(MDConsts.SETTINGS__CONTEXT_KEY);

            if (!context.ContainsData(MDConsts.SETTINGS__CONTEXT_KEY, MDConsts.SETTINGS__KEY__IAP_VERIFICATION_POLICY))
                context.PutData(MDConsts.SETTINGS__CONTEXT_KEY, MDConsts.SETTINGS__KEY__IAP_VERIFICATION_POLICY, DEFAULT_IAP_VERIFICATION_POLICY);

            foreach (KeyValuePair<string, KeyValuePair<string, SettingType>> setting in testSettings)
            {
                string settingsKey = setting.Value.Key;
                JToken token = i_variantData != null ? i_variantData[setting.Key] : null;
                object value = (token != null && token.Type != JTokenType.Null) ? ReadValue(token, setting.Value.Value, setting.Key) : null;

                if (value != null)
                    context.PutData(MDConsts.SETTINGS__CONTEXT_KEY, settingsKey, value, true);
                else
                    context.RemoveData(MDConsts.SETTINGS__CONTEXT_KEY, settingsKey);
            }

            List<string> iapTags = i_variantData != null ? ReadTags(i_variantData[MDConsts.IAP_AB_TEST_DATA_KEY]) : null;
            if (iapTags != null)
                context.PutData(MDConsts.SETTINGS__CONTEXT_KEY, MDConsts.IAP_AB_TEST_DATA_KEY, iapTags, true);
            else
                context.RemoveData(MDConsts.SETTINGS__CONTEXT_KEY, MDConsts.IAP_AB_TEST_DATA_KEY);
        }

        private static object ReadValue(JToken i_token, SettingType i_type, string i_testKey)
        {
            try
            {
                switch (i_type)
                {
                    case SettingType.Bool:
                        return i_token.ToObject<bool>();
                    case SettingType.Int:
                        return i_token.ToObject<int>();
                    case SettingType.ChaliceData:
                        // The data may come as an object or as JSON text.
                        if (i_token.Type == JTokenType.String)
                            return JsonConvert.DeserializeObject<ChaliceTestData>(i_token.ToObject<string>());
                        return i_token.ToObject<ChaliceTestData>();
                }
            }
            catch (Exception e)
            {
                Debug.LogError("[ABTest] Value of '" + i_testKey + "' is not a " + i_type + ": " + e.Message);
            }

            return null;
        }

        /// <summary>
        /// The IAP tags come as a list, or as one text with the tags separated by commas.
        /// </summary>
        private static List<string> ReadTags(JToken i_token)
        {
            if (i_token == null || i_token.Type == JTokenType.Null)
                return null;

            List<string> tags = new List<string>();
            if (i_token.Type == JTokenType.Array)
            {
                foreach (JToken tag in i_token)
                    tags.Add(tag.ToString().Trim());
            }
            else
            {
                foreach (string tag in i_token.ToString().Split(','))
                    tags.Add(tag.Trim());
            }

            tags.RemoveAll(string.IsNullOrEmpty);
            return tags.Count > 0 ? tags : null;
        }
    }
}
