/*
 * Turns gameplay, store, offer and progression moments into analytics events. Each public static
 * sender builds a fresh Dictionary of string keys to string values and fills it from its arguments
 * and from game singletons read at call time. It then hands the map and an event name to
 * GGAnalyticsManager.SendAnalyticsEvent. Private helpers append fixed groups of fields: item
 * details, premium pack details, the energy cap and amount, and a snapshot of progress,
 * currencies, frame rate and time. The two revenue methods instead build purchase receipt fields
 * and pass them to GGServices analytics. The class keeps no state, and since Dictionary.Add throws
 * on a repeated key, a sender must never add a key that one of its helpers also adds.
 */
using Facebook.Unity;
using BrataRen.Framework.GGAnalytics.SDK;
using BrataRen.Mergeforces.EventManaging;
using BrataRen.Mergeforces.Firebase;
using Mergeforces.GGLogging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing;

namespace BrataRen.MergeDragons
{
    /// <summary>
    /// Everything here is static except the empty constructor. The public constants let callers
    /// pass the step, type and offer values that the senders write into payloads exactly as given,
    /// with no checking against these lists.
    /// </summary>
    public class GGAnalyticsHelper
    {
        #region EVENT_NAMES
        /// <summary>
        /// The event name each sender passes as the first argument of SendAnalyticsEvent. One name
        /// can carry more than one payload shape: store_funnel is used by both SendStoreFunnelEvent
        /// (item fields) and SendStoreFunnelIAPEvent (pack fields).
        /// </summary>
        private const string EVENT_NAME__CAMP_QUEST = "camp_quest";
        private const string EVENT_NAME__CHEST = "chest";
        private const string EVENT_NAME__DESTROY = "destroy";
        private const string EVENT_NAME__DISCOVER = "discover";
        private const string EVENT_NAME__ECON_EARN = "econ_earn";
        private const string EVENT_NAME__ECON_SPEND = "econ_spend";
        private const string EVENT_NAME__END_GAME = "endgame";
        private const string EVENT_NAME__ID_MAPPING = "id_mapping";
        private const string EVENT_NAME__LEVEL_REWARD = "level_reward";
        private const string EVENT_NAME__MERGE = "merge";
        private const string EVENT_NAME__START = "start";
        private const string EVENT_NAME__CLOUD_FUNNEL = "fb_cloud_funnel";
        private const string EVENT_NAME__STORE_FUNNEL = "store_funnel";
        private const string EVENT_NAME__TUTORIAL_FUNNEL = "tutorial_funnel";
        private const string EVENT_NAME__UI = "ui";
        private const string EVENT_NAME__USE = "use";
        private const string EVENT_NAME__TIMEDOUT_REVENUE = "timedout_revenue";
        private const string EVENT_NAME__FACEBOOK_PROFILE = "fb_profile";
        private const string EVENT_NAME__REWARDED_FUNNEL = "rewarded_funnel";
        private const string EVENT_NAME__CLOUD_MIGRATE = "cloud_migrate";
        private const string EVENT_NAME__ALARM_FUNNEL = "alarm_funnel";
        private const string EVENT_NAME__EVENT_REWARD = "event_reward";
        private const string EVENT_NAME__EVENT_FUNNEL = "event_funnel";
        private const string EVENT_NAME__REWARD_CHESTS = "reward_chests";
        private const string EVENT_NAME__DAILY_QUEST = "daily_quest";
        private const string EVENT_NAME__LOAD_FAILED = "load_failed";
        private const string EVENT_NAME__OFFERS = "offers";
        private const string EVENT_NAME__CHALLENGE_FUNNEL = "challenge_funnel";
        private const string EVENT_NAME__PROGRESSION_DUPE_FUNNEL = "progression_dupe_funnel";
        private const string EVENT_NAME__EVENT_OVER_POPUP = "event_over_popup";
        private const string EVENT_NAME__EVENT_DOUBLE_POPUP = "event_double_popup";
        private const string EVENT_NAME__EVENT_NICKNAME = "nickname";
        private const string EVENT_NAME__SCORE_ATTACK_ENDGAME = "score_attack_endgame";
        private const string EVENT_NAME__SCORE_ATTACK_OBJECT = "score_attack_object";
        #endregion

        #region EVENT_DATA_KEYS
        /// <summary>
        /// Payload keys. Generic keys such as step, type, screen and level hold different kinds of
        /// value in different events, so the event name a payload was sent under is what gives a
        /// key its meaning.
        /// </summary>
        private const string EVENT_DATA_KEY__REWARDED_TYPE = "rewarded_type";
        private const string EVENT_DATA_KEY__USER_ID = "user_id";
        private const string EVENT_DATA_KEY__SESSION_INDEX = "s_index";
        private const string EVENT_DATA_KEY__SESSION_TIME = "s_time";
        private const string EVENT_DATA_KEY__APP_VERSION = "app_version";
        private const string EVENT_DATA_KEY__DRAGON_POWER = "d_power";
        private const string EVENT_DATA_KEY__QUEST_STARS = "q_stars";
        private const string EVENT_DATA_KEY__TOTAL_STARS = "total_stars";
        private const string EVENT_DATA_KEY__TIMESTAMP = "ms_timestamp";
        private const string EVENT_DATA_KEY__FPS = "fps";
        private const string EVENT_DATA_KEY__GEM_AMOUNT = "gem_amount";
        private const string EVENT_DATA_KEY__CHALICE_AMOUNT = "chalice_amount";
        /// <summary>
        /// The only camelCase key in this group. SendMergeEvent and SendEndLevelEvent both write it
        /// but format its value differently.
        /// </summary>
        private const string EVENT_DATA_KEY__ALL_HEALED = "allHealed";
        private const string EVENT_DATA_KEY__ADID = "adid";
        private const string EVENT_DATA_KEY__AMOUNT = "amount";
        private const string EVENT_DATA_KEY__COIN = "coin";
        private const string EVENT_DATA_KEY__COIN_EARNED = "coin_earned";
        private const string EVENT_DATA_KEY__COMBO = "combo";
        private const string EVENT_DATA_KEY__COMBO_COUNT = "combo_count";
        private const string EVENT_DATA_KEY__COUNT = "count";
        private const string EVENT_DATA_KEY__CURRENCY = "currency";
        private const string EVENT_DATA_KEY__DURATION = "duration";
        private const string EVENT_DATA_KEY__GAME_INDEX = "game_index";
        private const string EVENT_DATA_KEY__GEM = "gem";
        private const string EVENT_DATA_KEY__GEM_EARNED = "gem_earned";
        private const string EVENT_DATA_KEY__IDFA = "idfa";
        private const string EVENT_DATA_KEY__ITEM = "item";
        private const string EVENT_DATA_KEY__ITEM_INSTANCE_ID = "item_iid";
        private const string EVENT_DATA_KEY__ITEM_FAMILY_ID = "item_fid";
        private const string EVENT_DATA_KEY__ITEM_ID = "item_id";
        private const string EVENT_DATA_KEY__CHAIN_ORDER = "item_co";
        private const string EVENT_DATA_KEY__ITEM_LEVEL = "item_level";
        private const string EVENT_DATA_KEY__LEVEL = "level";
        private const string EVENT_DATA_KEY__LEVEL_INDEX = "level_index";
        private const string EVENT_DATA_KEY__LH_BOOST = "lh_boost";
        private const string EVENT_DATA_KEY__LH_END = "lh_end";
        private const string EVENT_DATA_KEY__LH_HEALED = "lh_healed";
        private const string EVENT_DATA_KEY__LH_HEART = "lh_heart";
        private const string EVENT_DATA_KEY__LH_MERGE = "lh_merge";
        private const string EVENT_DATA_KEY__MERGE_COUNT = "merge_count";
        private const string EVENT_DATA_KEY__MOVES_COUNT = "moves_count";
        private const string EVENT_DATA_KEY__ORDER_COUNT = "order_count";
        private const string EVENT_DATA_KEY__PRICE = "price";
        private const string EVENT_DATA_KEY__QUEST_1 = "quest_1";
        private const string EVENT_DATA_KEY__QUEST_2 = "quest_2";
        private const string EVENT_DATA_KEY__QUEST_3 = "quest_3";
        private const string EVENT_DATA_KEY__QUEST_ID = "quest_id";
        private const string EVENT_DATA_KEY__SCORE = "score";
        private const string EVENT_DATA_KEY__SCREEN = "screen";
        /// <summary>
        /// Written by the start and end level senders, which map the level's secret flag to success
        /// or fail.
        /// </summary>
        private const string EVENT_DATA_KEY__SECRET = "secret";
        private const string EVENT_DATA_KEY__STEP = "step";
        private const string EVENT_DATA_KEY__STONE = "stone";
        private const string EVENT_DATA_KEY__STORE_TYPE = "store_type";
        private const string EVENT_DATA_KEY__STONE_EARNED = "stone_earned";
        private const string EVENT_DATA_KEY__TAKEN = "taken";
        private const string EVENT_DATA_KEY__TYPE = "type";
        private const string EVENT_DATA_KEY__FACEBOOK_PROFILE = "fb_profile";
        private const string EVENT_DATA_KEY__EVENT_NAME = "event_name";
        private const string EVENT_DATA_KEY__TIER_ID = "tier_id";
        private const string EVENT_DATA_KEY__CHEST_TYPE = "chest_type";
        private const string EVENT_DATA_KEY__CHEST_ID = "chest_id";
        private const string EVENT_DATA_KEY__CHEST_ROOM_SLOT = "chest_slot";
        private const string EVENT_DATA_KEY__CHEST_COOLDOWN = "chest_cooldown";
        private const string EVENT_DATA_KEY__OFFER_TYPE = "offer_type";
        private const string EVENT_DATA_KEY__FRACTION_OF_TIER_COMPLETE = "fraction_of_tier_complete";
        private const string EVENT_DATA_KEY__SPIN_NUMBER = "spin_number";
        private const string EVENT_DATA_KEY__OBJECT_1 = "object_1";
        private const string EVENT_DATA_KEY__OBJECT_2 = "object_2";
        private const string EVENT_DATA_KEY__OBJECT_3 = "object_3";
        private const string EVENT_DATA_KEY__TOTAL_OBJECTS = "total_objects";
        private const string EVENT_DATA_KEY__NICKNAME = "nickname";
        private const string EVENT_DATA_KEY__SHOVELS_USED = "shovels_used";
        private const string EVENT_DATA_KEY__BOMBS_USED = "bombs_used";
        private const string EVENT_DATA_KEY__SWAPPERS_USED = "swappers_used";
        #endregion

        #region EVENT_DATA_VALUES

        /// <summary>
        /// Fixed values written into payloads. Most senders set screen to camp or midg. Boolean
        /// flags such as secret, challenge, the three quests, allHealed at level end and taken are
        /// written as success or fail, never as true or false.
        /// </summary>
        private const string EVENT_DATA_VALUE__BUILD_SHOP = "build_shop";
        private const string EVENT_DATA_VALUE__BUY_ENERGY = "buy_energy";
        private const string EVENT_DATA_VALUE__BUY_COIN = "buy_coin";
        private const string EVENT_DATA_VALUE__BUY_ITEM = "buy_item";
        private const string EVENT_DATA_VALUE__BUY_ITEM_KALA = "buy_item_kala";
        private const string EVENT_DATA_VALUE__BUY_STONE = "buy_stone";
        private const string EVENT_DATA_VALUE__CAMP = "camp";
        private const string EVENT_DATA_VALUE__CANCEL = "cancel";
        private const string EVENT_DATA_VALUE__COIN = "coin";
        private const string EVENT_DATA_VALUE__COLLECT = "collect";
        private const string EVENT_DATA_VALUE__DAILY = "daily";
        private const string EVENT_DATA_VALUE__EGG_SHOP = "egg_shop";
        private const string EVENT_DATA_VALUE__ENERGY = "energy";
        private const string EVENT_DATA_VALUE__FAIL = "fail";
        private const string EVENT_DATA_VALUE__GEM = "gem";
        private const string EVENT_DATA_VALUE__IAP = "iap";
        private const string EVENT_DATA_VALUE__ITEM_CLICKED = "itemClicked";
        private const string EVENT_DATA_VALUE__LEAVE = "leave";
        private const string EVENT_DATA_VALUE__LEVEL_REWARD = "level_reward";
        private const string EVENT_DATA_VALUE__LOSE = "lose";
        /// <summary>
        /// The screen value for non-home levels and for events not tied to the camp, such as
        /// tutorial steps and cloud migration.
        /// </summary>
        private const string EVENT_DATA_VALUE__MID_GAME = "midg";
        private const string EVENT_DATA_VALUE__NEW_GAME = "newg";
        private const string EVENT_DATA_VALUE__PLAY_LEVEL = "play_level";
        private const string EVENT_DATA_VALUE__BUY_GACHA = "buy_gacha";
        private const string EVENT_DATA_VALUE__RESTART = "restart";
        private const string EVENT_DATA_VALUE__SELL = "sell";
        private const string EVENT_DATA_VALUE__SHOP = "shop";
        private const string EVENT_DATA_VALUE__SPEEDUP = "speedup";
        private const string EVENT_DATA_VALUE__STONE = "stone";
        private const string EVENT_DATA_VALUE__STORE_OPEN = "storeOpen";
        private const string EVENT_DATA_VALUE__SUCCESS = "success";
        private const string EVENT_DATA_VALUE__TIME_PASS = "time_pass";
        private const string EVENT_DATA_VALUE__UNLOCK = "unlock";
        private const string EVENT_DATA_VALUE__WAKE_UP = "wake_up";
        /// <summary>
        /// Screen names returned by GetCurrentScreenId. No sender in this class uses them directly;
        /// callers pass the result in as a screen argument.
        /// </summary>
        private const string EVENT_DATA_VALUE__SCREEN_IN_GAME = "in_game";
        private const string EVENT_DATA_VALUE__SCREEN_IN_CAMP = "in_camp";
        private const string EVENT_DATA_VALUE__SCREEN_WORLD_MAP = "map";
        private const string EVENT_DATA_VALUE__SCREEN_GAME_LOADER = "game_loader";
        private const string EVENT_DATA_VALUE__SCREEN_SCENE_SWITCH = "scene_switch";
        private const string EVENT_DATA_VALUE__BUY_TIME = "buy_time";
        private const string EVENT_DATA_VALUE__DOUBLE_REWARD = "double_reward";
        private const string EVENT_DATA_VALUE__DUPLICATE = "duplicate";

        /// <summary>
        /// Public so callers can pass it as the type argument of SendRewardedFunnelEvent. The
        /// sender writes whatever string it receives.
        /// </summary>
        public const string EVENT_DATA_VALUE__REWARDED_TYPE_WAKE_UP = "wake_up";
        public const string EVENT_DATA_VALUE__REWARDED_TYPE_CHALICE = "chalice";

        /// <summary>
        /// Step values for the rewarded funnel. Several share their text with the live event and
        /// offer groups below (visible, click, success). Once sent, they are told apart only by the
        /// event name.
        /// </summary>
        public const string EVENT_DATA_VALUE__REWARDED_STEP_VISIBLE = "visible";
        public const string EVENT_DATA_VALUE__REWARDED_STEP_CLICK = "click";
        public const string EVENT_DATA_VALUE__REWARDED_STEP_CONFIRM = "confirm";
        public const string EVENT_DATA_VALUE__REWARDED_STEP_CANCEL = "cancel";
        public const string EVENT_DATA_VALUE__REWARDED_STEP_SUCCESS = "success";

        /// <summary>
        /// Step values for SendEventFunnelEvent. confirm_okay and confirm_cancel differ in spelling
        /// from the rewarded funnel's confirm and cancel.
        /// </summary>
        public const string EVENT_DATA_VALUE__LIVE_EVENT_VISIBLE = "visible";
        public const string EVENT_DATA_VALUE__LIVE_EVENT_CLICK = "click";
        public const string EVENT_DATA_VALUE__LIVE_EVENT_PRE_EVENT = "pre_event";
        public const string EVENT_DATA_VALUE__LIVE_EVENT_CONFIRM_SUCCESS = "confirm_okay";
        public const string EVENT_DATA_VALUE__LIVE_EVENT_CONFIRM_CANCEL = "confirm_cancel";
        public const string EVENT_DATA_VALUE__LIVE_EVENT_OFFLINE = "offline";
        public const string EVENT_DATA_VALUE__LIVE_EVENT_SUCCESS = "success";
        public const string EVENT_DATA_VALUE__LIVE_EVENT_OVER = "over";

        /// <summary>
        /// Chest types and steps for SendRewardChestEvent, written under chest_type and step.
        /// </summary>
        public const string EVENT_DATA_VALUE__REWARD_CHEST_LOYALTY = "loyalty";
        public const string EVENT_DATA_VALUE__REWARD_CHEST_VICTORY = "victory";
        public const string EVENT_DATA_VALUE__REWARD_CHEST_RECEIVED = "received";
        public const string EVENT_DATA_VALUE__REWARD_CHEST_UNLOCK_STARTED = "unlock_started";
        public const string EVENT_DATA_VALUE__REWARD_CHEST_UNLOCK_SKIPPED = "unlock_skipped";
        public const string EVENT_DATA_VALUE__REWARD_CHEST_PURCHASED = "purchased";
        public const string EVENT_DATA_VALUE__REWARD_CHEST_COLLECTED = "collected";

        /// <summary>
        /// The first two are offer types, written under offer_type by SendTimedBundleEvent. The
        /// rest are its step values.
        /// </summary>
        public const string EVENT_DATA_VALUE__TIMED_OFFER_TYPE_STARTER_PACK = "starter_pack";
        public const string EVENT_DATA_VALUE__TIMED_OFFER_TYPE_TIMED_BUNDLE = "timed_bundle";
        public const string EVENT_DATA_VALUE__TIMED_OFFER_VISIBLE = "visible";
        public const string EVENT_DATA_VALUE__TIMED_OFFER_CLICK = "click";
        public const string EVENT_DATA_VALUE__TIMED_OFFER_PURCHASE_SUCCESS = "purchase_success";
        public const string EVENT_DATA_VALUE__TIMED_OFFER_EXPIRED = "expired";
        public const string EVENT_DATA_VALUE__TIMED_OFFER_PURCHASE_FAIL = "purchase_fail";
        #endregion

        #region STAMINA_KEYS
        /// <summary>
        /// Filled by addStaminaFields with the Energy currency's cap and its current amount.
        /// </summary>
        private const string EVENT_DATA_KEY__STAMINA_TOTAL = "stamina_total";
        private const string EVENT_DATA_KEY__STAMINA_LEFT = "stamina_left";
        #endregion

        #region CHALLENGE_FUNNEL
        /// <summary>
        /// Steps for SendChallengeFunnelEvent. The challenge key below is also written by the start
        /// and end level senders as a success or fail flag.
        /// </summary>
        public const string EVENT_DATA_VALUE__CHALLENGE_FUNNEL_START = "start";
        public const string EVENT_DATA_VALUE__CHALLENGE_FUNNEL_ADD_TIME = "add_time";
        public const string EVENT_DATA_VALUE__CHALLENGE_FUNNEL_STUCK = "stuck";
        public const string EVENT_DATA_VALUE__CHALLENGE_FUNNEL_VICTORY = "victory";
        private const string EVENT_DATA_KEY__CHALLENGE = "challenge";
        /// <summary>
        /// Carries SendChallengeFunnelEvent's float cooldown, formatted with the current culture.
        /// </summary>
        private const string EVENT_DATA_KEY__COOLDOWN = "cooldown";
        #endregion

        #region PROGRESSION_DUPE_FUNNEL
        /// <summary>
        /// Steps for SendProgressionDupeEvent, written under step.
        /// </summary>
        public const string EVENT_DATA_VALUE__PROGRESSION_DUPE_FUNNEL_VISIBLE = "visible";
        public const string EVENT_DATA_VALUE__PROGRESSION_DUPE_FUNNEL_CLICK = "click";
        public const string EVENT_DATA_VALUE__PROGRESSION_DUPE_FUNNEL_PURCHASE = "purchase";
        public const string EVENT_DATA_VALUE__PROGRESSION_DUPE_FUNNEL_EXPIRE = "expire";
        #endregion

        #region EVENT_DOUBLE_POPUP
        /// <summary>
        /// Steps for SendEventOverDoubleEvent, written under step.
        /// </summary>
        public const string EVENT_DATA_VALUE__EVENT_DOUBLE_SPIN = "spin";
        public const string EVENT_DATA_VALUE__EVENT_DOUBLE_RESPIN = "respin";
        public const string EVENT_DATA_VALUE__EVENT_DOUBLE_REJECT = "reject";
        public const string EVENT_DATA_VALUE__EVENT_DOUBLE_COLLECT = "collect";
        #endregion

        #region EVENT_OVER_POPUP
        /// <summary>
        /// A value a caller can pass as the step of SendEventOverPopupEvent, which otherwise takes
        /// i_wasOfferAccepted as free text.
        /// </summary>
        public const string EVENT_DATA_VALUE__EVENT_FINAL_ITEM = "final_item";
        #endregion

        /// <summary>
        /// Public values with no sender here that writes them, so they reach payloads only through
        /// caller-supplied strings such as a store type or event type.
        /// </summary>
        public const string EVENT_DATA_VALUE__HEART = "buy_heart";
        public const string EVENT_DATA_VALUE__SCORE_ATTACK = "score_attack";
        public const string EVENT_DATA_VALUE__BOOSTER = "booster";

        public const string EVENT_DATA_VALUE__STANDARD_SPINNER = "standard_spinner";
        public const string EVENT_DATA_VALUE__STANDARD_PREMIUM = "premium_spinner";

        /// <summary>
        /// Sets nothing up. All senders are static, so an instance carries no data and is not
        /// needed to send anything.
        /// </summary>
        public GGAnalyticsHelper()
        {
        }

        /// <summary>
        /// The smallest payload here: only the nickname key, with no screen, item or common fields.
        /// </summary>
        public static void SendNicknameEvent(string nickname)
        {
            Dictionary<string, string> eventDataMap = new Dictionary<string, string>();
            eventDataMap.Add(EVENT_DATA_KEY__NICKNAME, nickname);
            GGAnalyticsManager.SendAnalyticsEvent(EVENT_NAME__EVENT_NICKNAME, eventDataMap, true);
        }

        /// <summary>
        /// Seven keys with no screen value and no common snapshot. Integer counts are written with
        /// int.ToString.
        /// </summary>
        public static void SendScoreAttackEndgameEvent(string levelId, int levelIndex, int score, int duration, int shovelsUsed, int bombsUsed, int swappersUsed)
        {
            Dictionary<string, string> eventDataMap = new Dictionary<string, string>();
            eventDataMap.Add(EVENT_DATA_KEY__LEVEL, levelId);
            eventDataMap.Add(EVENT_DATA_KEY__LEVEL_INDEX, levelIndex.ToString());
            eventDataMap.Add(EVENT_DATA_KEY__SCORE, score.ToString());
            eventDataMap.Add(EVENT_DATA_KEY__DURATION, duration.ToString());
            eventDataMap.Add(EVENT_DATA_KEY__SHOVELS_USED, shovelsUsed.ToString());
            eventDataMap.Add(EVENT_DATA_KEY__BOMBS_USED, bombsUsed.ToString());
            eventDataMap.Add(EVENT_DATA_KEY__SWAPPERS_USED, swappersUsed.ToString());
            GGAnalyticsManager.SendAnalyticsEvent(EVENT_NAME__SCORE_ATTACK_ENDGAME, eventDataMap, true);
        }

        /// <summary>
        /// Adds the level id and index, then the six item fields. Passing a null definition still
        /// sends the event, with empty names and -1 numbers, as addItemFields describes.
        /// </summary>
        public static void SendScoreAttackObjects(string levelId, int levelIndex, MatchObjectDefinition i_objectDef, long i_itemIID)
        {
            Dictionary<string, string> eventDataMap = new Dictionary<string, string>();
            eventDataMap.Add(EVENT_DATA_KEY__LEVEL, levelId);
            eventDataMap.Add(EVENT_DATA_KEY__LEVEL_INDEX, levelIndex.ToString());
            addItemFields(eventDataMap, i_objectDef, i_itemIID);
            GGAnalyticsManager.SendAnalyticsEvent(EVENT_NAME__SCORE_ATTACK_OBJECT, eventDataMap, true);
        }

        /// <summary>
        /// The step key carries i_wasOfferAccepted exactly as the caller formats it. Currency is
        /// always gem, and price is the caller's gemAmount string, so any number formatting is the
        /// caller's job. A null i_objectDef still sends the event with default item fields.
        /// </summary>
        public static void SendEventOverPopupEvent(string i_wasOfferAccepted, MatchObjectDefinition i_objectDef, long i_itemIID, string i_fractionOfTierComplete, string gemAmount)
        {
            Dictionary<string, string> eventDataMap = new Dictionary<string, string>();
            eventDataMap.Add(EVENT_DATA_KEY__SCREEN, EVENT_DATA_VALUE__CAMP);
            eventDataMap.Add(EVENT_DATA_KEY__STEP, i_wasOfferAccepted);
            addItemFields(eventDataMap, i_objectDef, i_itemIID);
            eventDataMap.Add(EVENT_DATA_KEY__CURRENCY, EVENT_DATA_VALUE__GEM);
            eventDataMap.Add(EVENT_DATA_KEY__PRICE, gemAmount);
            eventDataMap.Add(EVENT_DATA_KEY__FRACTION_OF_TIER_COMPLETE, i_fractionOfTierComplete);
            GGAnalyticsManager.SendAnalyticsEvent(EVENT_NAME__EVENT_OVER_POPUP, eventDataMap, true);
        }

        /// <summary>
        /// Sends the first three doubled slots' indices, as many as there are (none for null).
        /// </summary>
        public static void SendEventOverDoubleEvent(string i_step, int[] i_objectIndices, int i_totalObjects, int i_spinNumber, string gemAmount)
        {
            Dictionary<string, string> eventDataMap = new Dictionary<string, string>();
            eventDataMap.Add(EVENT_DATA_KEY__SCREEN, EVENT_DATA_VALUE__CAMP);
            eventDataMap.Add(EVENT_DATA_KEY__STEP, i_step);
            // Pairs index i with key object_(i+1) and stops at whichever runs out first. For
            // example, indices {4, 7} give object_1 = 4 and object_2 = 7 with no object_3 key.
            // Five indices give only the first three.
            string[] objectKeys = { EVENT_DATA_KEY__OBJECT_1, EVENT_DATA_KEY__OBJECT_2, EVENT_DATA_KEY__OBJECT_3 };
            for (int i = 0; i < objectKeys.Length && i_objectIndices != null && i < i_objectIndices.Length; i++)
                eventDataMap.Add(objectKeys[i], i_objectIndices[i].ToString());
            // total_objects is sent as given, independently of how many object keys were added
            // above.
            eventDataMap.Add(EVENT_DATA_KEY__TOTAL_OBJECTS, i_totalObjects.ToString());
            eventDataMap.Add(EVENT_DATA_KEY__SPIN_NUMBER, i_spinNumber.ToString());
            eventDataMap.Add(EVENT_DATA_KEY__CURRENCY, EVENT_DATA_VALUE__GEM);
            eventDataMap.Add(EVENT_DATA_KEY__PRICE, gemAmount);
            GGAnalyticsManager.SendAnalyticsEvent(EVENT_NAME__EVENT_DOUBLE_POPUP, eventDataMap, true);
        }

        /// <summary>
        /// Sent under progression_dupe_funnel with the item fields. The cooldown shares the
        /// chest_cooldown key with the reward chest and timed bundle events.
        /// </summary>
        public static void SendProgressionDupeEvent(string i_step, MatchObjectDefinition i_objectDef, long i_itemIID, double cooldown, long gemAmount = -1)
        {
            Dictionary<string, string> eventDataMap = new Dictionary<string, string>();
            eventDataMap.Add(EVENT_DATA_KEY__SCREEN, EVENT_DATA_VALUE__CAMP);
            eventDataMap.Add(EVENT_DATA_KEY__STEP, i_step);
            addItemFields(eventDataMap, i_objectDef, i_itemIID);
            eventDataMap.Add(EVENT_DATA_KEY__CURRENCY, EVENT_DATA_VALUE__GEM);
            // The default of -1 marks "no price", so the price key is left out entirely. A gem
            // amount of 0 still sends price = 0. Currency is written as gem either way, so a
            // payload can name a currency without a price.
            if (gemAmount >= 0)
            {
                eventDataMap.Add(EVENT_DATA_KEY__PRICE, gemAmount.ToString());
            }
            // double.ToString uses the current culture, so 1.5 seconds can arrive as "1,5" on a
            // device whose culture uses a decimal comma.
            eventDataMap.Add(EVENT_DATA_KEY__CHEST_COOLDOWN, cooldown.ToString());
            GGAnalyticsManager.SendAnalyticsEvent(EVENT_NAME__PROGRESSION_DUPE_FUNNEL, eventDataMap, true);
        }

        /// <summary>
        /// Sent under the offers event name with chest_type fixed to duplicate. The offer type goes
        /// under offer_type and the id under chest_id. The cooldown double is formatted with the
        /// current culture.
        /// </summary>
        public static void SendTimedBundleEvent(string i_offerType, string i_step, string i_chestId, double cooldown)
        {
            Dictionary<string, string> eventDataMap = new Dictionary<string, string>();
            eventDataMap.Add(EVENT_DATA_KEY__SCREEN, EVENT_DATA_VALUE__CAMP);
            eventDataMap.Add(EVENT_DATA_KEY__STEP, i_step);
            eventDataMap.Add(EVENT_DATA_KEY__CHEST_TYPE, EVENT_DATA_VALUE__DUPLICATE);
            eventDataMap.Add(EVENT_DATA_KEY__OFFER_TYPE, i_offerType);
            eventDataMap.Add(EVENT_DATA_KEY__CHEST_ID, i_chestId);
            eventDataMap.Add(EVENT_DATA_KEY__CHEST_COOLDOWN, cooldown.ToString());
            GGAnalyticsManager.SendAnalyticsEvent(EVENT_NAME__OFFERS, eventDataMap, true);
        }

        /// <summary>
        /// Only the level id is sent, under the level key.
        /// </summary>
        public static void SendLoadFailedEvent(string i_levelId)
        {
            Dictionary<string, string> eventDataMap = new Dictionary<string, string>();
            eventDataMap.Add(EVENT_DATA_KEY__LEVEL, i_levelId);
            GGAnalyticsManager.SendAnalyticsEvent(EVENT_NAME__LOAD_FAILED, eventDataMap, true);
        }

        /// <summary>
        /// Slot and cooldown are integers, so unlike the double cooldowns elsewhere, their text
        /// does not depend on culture.
        /// </summary>
        public static void SendRewardChestEvent(string i_chestType, string i_step, string i_chestId, int i_chest_room_slot, int i_cooldown)
        {
            Dictionary<string, string> eventDataMap = new Dictionary<string, string>();
            eventDataMap.Add(EVENT_DATA_KEY__SCREEN, EVENT_DATA_VALUE__CAMP);
            eventDataMap.Add(EVENT_DATA_KEY__STEP, i_step);
            eventDataMap.Add(EVENT_DATA_KEY__CHEST_TYPE, i_chestType);
            eventDataMap.Add(EVENT_DATA_KEY__CHEST_ID, i_chestId);
            eventDataMap.Add(EVENT_DATA_KEY__CHEST_ROOM_SLOT, i_chest_room_slot.ToString());
            eventDataMap.Add(EVENT_DATA_KEY__CHEST_COOLDOWN, i_cooldown.ToString());
            GGAnalyticsManager.SendAnalyticsEvent(EVENT_NAME__REWARD_CHESTS, eventDataMap, true);
        }

        /// <summary>
        /// Sent with screen fixed to camp. The quest id and step are written as given.
        /// </summary>
        public static void SendDailyQuestEvent(string i_questId, string i_step)
        {
            Dictionary<string, string> eventDataMap = new Dictionary<string, string>();
            eventDataMap.Add(EVENT_DATA_KEY__SCREEN, EVENT_DATA_VALUE__CAMP);
            eventDataMap.Add(EVENT_DATA_KEY__STEP, i_step);
            eventDataMap.Add(EVENT_DATA_KEY__QUEST_ID, i_questId);
            GGAnalyticsManager.SendAnalyticsEvent(EVENT_NAME__DAILY_QUEST, eventDataMap, true);
        }


        /// <summary>
        /// i_eventName goes under event_name, so it names the live event inside the payload, while
        /// the analytics event name stays event_funnel.
        /// </summary>
        public static void SendEventFunnelEvent(string i_eventName, string i_step)
        {
            Dictionary<string, string> eventDataMap = new Dictionary<string, string>();
            eventDataMap.Add(EVENT_DATA_KEY__SCREEN, EVENT_DATA_VALUE__CAMP);
            eventDataMap.Add(EVENT_DATA_KEY__STEP, i_step);
            eventDataMap.Add(EVENT_DATA_KEY__EVENT_NAME, i_eventName);
            GGAnalyticsManager.SendAnalyticsEvent(EVENT_NAME__EVENT_FUNNEL, eventDataMap, true);
        }

        /// <summary>
        /// i_objectDef must not be null here. Its ChainID is read directly for chest_id before
        /// addItemFields gets the chance to substitute defaults. The instance id is left at its -1
        /// default.
        /// </summary>
        public static void SendEventRewardEvent(string i_eventName, string i_tierId, MatchObjectDefinition i_objectDef)
        {
            Dictionary<string, string> eventDataMap = new Dictionary<string, string>();
            eventDataMap.Add(EVENT_DATA_KEY__SCREEN, EVENT_DATA_VALUE__CAMP);
            eventDataMap.Add(EVENT_DATA_KEY__EVENT_NAME, i_eventName);
            eventDataMap.Add(EVENT_DATA_KEY__TIER_ID, i_tierId);
            eventDataMap.Add(EVENT_DATA_KEY__CHEST_ID, i_objectDef.ChainID.ToString());
            addItemFields(eventDataMap, i_objectDef);
            GGAnalyticsManager.SendAnalyticsEvent(EVENT_NAME__EVENT_REWARD, eventDataMap, true);
        }

        /// <summary>
        /// The device id is written under user_id and the second id under fb_profile. Screen is
        /// fixed to midg.
        /// </summary>
        public static void SendCloudMigrateEvent(string i_deviceId, string i_fbId)
        {
            Dictionary<string, string> eventDataMap = new Dictionary<string, string>();
            eventDataMap.Add(EVENT_DATA_KEY__SCREEN, EVENT_DATA_VALUE__MID_GAME);
            eventDataMap.Add(EVENT_DATA_KEY__USER_ID, i_deviceId);
            eventDataMap.Add(EVENT_DATA_KEY__FACEBOOK_PROFILE, i_fbId);
            GGAnalyticsManager.SendAnalyticsEvent(EVENT_NAME__CLOUD_MIGRATE, eventDataMap, true);
        }

        /// <summary>
        /// alarm_id and alarm_index are written as literal keys with no matching constants. The
        /// alarm index arrives as a string, so formatting it is the caller's job.
        /// </summary>
        public static void SendAlarmFunnelEvent(string i_type, string i_alarmId, string i_alarmIndex)
        {
            Dictionary<string, string> eventDataMap = new Dictionary<string, string>();
            eventDataMap.Add(EVENT_DATA_KEY__SCREEN, EVENT_DATA_VALUE__CAMP);
            eventDataMap.Add(EVENT_DATA_KEY__TYPE, i_type);
            eventDataMap.Add("alarm_id", i_alarmId);
            eventDataMap.Add("alarm_index", i_alarmIndex);
            GGAnalyticsManager.SendAnalyticsEvent(EVENT_NAME__ALARM_FUNNEL, eventDataMap, true);
        }

        /// <summary>
        /// The type goes under rewarded_type rather than the generic type key used by most other
        /// funnels.
        /// </summary>
        public static void SendRewardedFunnelEvent(string i_type, string i_step)
        {
            Dictionary<string, string> eventDataMap = new Dictionary<string, string>();
            eventDataMap.Add(EVENT_DATA_KEY__SCREEN, EVENT_DATA_VALUE__CAMP);
            eventDataMap.Add(EVENT_DATA_KEY__REWARDED_TYPE, i_type);
            eventDataMap.Add(EVENT_DATA_KEY__STEP, i_step);
            GGAnalyticsManager.SendAnalyticsEvent(EVENT_NAME__REWARDED_FUNNEL, eventDataMap, true);
        }

        /// <summary>
        /// Sent under fb_cloud_funnel. Unlike most senders, it takes the screen from the caller
        /// instead of fixing it.
        /// </summary>
        public static void SendCloudSaveEvent(string i_type, string i_screen)
        {
            Dictionary<string, string> eventDataMap = new Dictionary<string, string>();
            eventDataMap.Add(EVENT_DATA_KEY__SCREEN, i_screen);
            eventDataMap.Add(EVENT_DATA_KEY__TYPE, i_type);
            GGAnalyticsManager.SendAnalyticsEvent(EVENT_NAME__CLOUD_FUNNEL, eventDataMap, true);
        }

        /// <summary>
        /// The button name is stored under the type key and the caller's screen under screen.
        /// </summary>
        public static void SendUIEvent(string i_activeScreen, string i_buttonName)
        {
            Dictionary<string, string> eventDataMap = new Dictionary<string, string>();
            eventDataMap.Add(EVENT_DATA_KEY__SCREEN, i_activeScreen);
            eventDataMap.Add(EVENT_DATA_KEY__TYPE, i_buttonName);
            GGAnalyticsManager.SendAnalyticsEvent(EVENT_NAME__UI, eventDataMap, true);
        }

        /// <summary>
        /// The tutorial step is an integer, written with int.ToString. Screen is always midg,
        /// whatever level the tutorial runs in.
        /// </summary>
        public static void SendTutorialEvent(string i_level, string i_item, int i_step)
        {
            Dictionary<string, string> eventDataMap = new Dictionary<string, string>();
            eventDataMap.Add(EVENT_DATA_KEY__SCREEN, EVENT_DATA_VALUE__MID_GAME);
            eventDataMap.Add(EVENT_DATA_KEY__LEVEL, i_level);
            eventDataMap.Add(EVENT_DATA_KEY__ITEM, i_item);
            eventDataMap.Add(EVENT_DATA_KEY__STEP, i_step.ToString());
            GGAnalyticsManager.SendAnalyticsEvent(EVENT_NAME__TUTORIAL_FUNNEL, eventDataMap, true);
        }

        /// <summary>
        /// Besides the arguments, this reads the heal and merge counters from LevelCounter.Instance
        /// and the all-healed flag from LevelUtils.Stats at the moment of sending. The values
        /// therefore describe the level state at the time of the call, so calling it before or
        /// after the counters are updated changes what is sent.
        /// </summary>
        public static void SendMergeEvent(string i_level, MatchObjectDefinition i_objectDef, long i_itemIID, int i_mergeObjetCount, int i_comboIndex, bool isHomeLevel)
        {
            Dictionary<string, string> eventDataMap = new Dictionary<string, string>();
            eventDataMap.Add(EVENT_DATA_KEY__SCREEN, isHomeLevel ? EVENT_DATA_VALUE__CAMP : EVENT_DATA_VALUE__MID_GAME);
            eventDataMap.Add(EVENT_DATA_KEY__LEVEL, i_level);
            addItemFields(eventDataMap, i_objectDef, i_itemIID);
            // Formatted with ToString rather than mapped to success or fail, so this key's value
            // differs in form from the one SendEndLevelEvent writes for the same key.
            eventDataMap.Add(EVENT_DATA_KEY__ALL_HEALED, LevelUtils.Stats.allTilesHealed.ToString());
            eventDataMap.Add(EVENT_DATA_KEY__LH_MERGE, LevelCounter.Instance.mergeHealCount.ToString());
            eventDataMap.Add(EVENT_DATA_KEY__LH_HEART, LevelCounter.Instance.heartHealCount.ToString());
            eventDataMap.Add(EVENT_DATA_KEY__LH_BOOST, LevelCounter.Instance.boosterHealCount.ToString());
            eventDataMap.Add(EVENT_DATA_KEY__LH_END, LevelCounter.Instance.autoHealCount.ToString());
            eventDataMap.Add(EVENT_DATA_KEY__MERGE_COUNT, LevelCounter.Instance.mergeCount.ToString());
            // combo carries the combo index and count carries the number of objects merged. Both
            // come from arguments, not from LevelCounter.
            eventDataMap.Add(EVENT_DATA_KEY__COMBO, i_comboIndex.ToString());
            eventDataMap.Add(EVENT_DATA_KEY__COUNT, i_mergeObjetCount.ToString());
            // The stamina fields come last. Their two keys appear nowhere else in this map.
            addStaminaFields(eventDataMap);
            GGAnalyticsManager.SendAnalyticsEvent(EVENT_NAME__MERGE, eventDataMap, true);
        }

        /// <summary>
        /// Adds the energy cap and the current energy amount.
        /// </summary>
        private static void addStaminaFields(Dictionary<string, string> eventDataMap)
        {
            // Example: a cap of 100 with 37 energy left gives stamina_total = 100 and stamina_left
            // = 37. Both values are read at send time.
            int max = Currencies.CurrencyCaps[CurrencyID.Energy];
            int amount = Currencies.GetCurrencyAmount(CurrencyID.Energy);
            eventDataMap.Add(EVENT_DATA_KEY__STAMINA_TOTAL, max.ToString());
            eventDataMap.Add(EVENT_DATA_KEY__STAMINA_LEFT, amount.ToString());
        }

        /// <summary>
        /// Written keys include screen, type (newg for a new game, restart otherwise), level,
        /// indices, currencies, the secret and challenge flags, session values, stamina and the
        /// common snapshot. i_levelWon is not written.
        /// </summary>
        public static void SendStartLevelEvent(bool i_isHomeLevel, bool i_newGame, string i_level, int i_levelWon, int i_levelPlayed, int i_totalLevelsPlayed, int i_currentCoin, int i_currentGem, int i_currentStone, bool i_isSecret, bool i_isChallenge)
        {
            Dictionary<string, string> eventDataMap = new Dictionary<string, string>();
            eventDataMap.Add(EVENT_DATA_KEY__SCREEN, i_isHomeLevel ? EVENT_DATA_VALUE__CAMP : EVENT_DATA_VALUE__MID_GAME);
            eventDataMap.Add(EVENT_DATA_KEY__TYPE, i_newGame ? EVENT_DATA_VALUE__NEW_GAME : EVENT_DATA_VALUE__RESTART);
            eventDataMap.Add(EVENT_DATA_KEY__LEVEL, i_level);
            // game_index gets the total number of levels played and level_index gets the per-level
            // play count. SendEndLevelEvent uses the same mapping, so the two events can be
            // matched.
            eventDataMap.Add(EVENT_DATA_KEY__GAME_INDEX, i_totalLevelsPlayed.ToString());
            eventDataMap.Add(EVENT_DATA_KEY__LEVEL_INDEX, i_levelPlayed.ToString());
            eventDataMap.Add(EVENT_DATA_KEY__COIN, i_currentCoin.ToString());
            eventDataMap.Add(EVENT_DATA_KEY__GEM, i_currentGem.ToString());
            eventDataMap.Add(EVENT_DATA_KEY__STONE, i_currentStone.ToString());
            eventDataMap.Add(EVENT_DATA_KEY__SECRET, i_isSecret ? EVENT_DATA_VALUE__SUCCESS : EVENT_DATA_VALUE__FAIL);
            eventDataMap.Add(EVENT_DATA_KEY__CHALLENGE, i_isChallenge ? EVENT_DATA_VALUE__SUCCESS : EVENT_DATA_VALUE__FAIL);
            // Session time and index are read from Game.Instance when the event is sent, not when
            // the level began.
            eventDataMap.Add(EVENT_DATA_KEY__SESSION_TIME, Game.Instance.GetSessionTime().ToString());
            eventDataMap.Add(EVENT_DATA_KEY__SESSION_INDEX, Game.Instance.GetCurrentSessionIndex().ToString());
            // The order is fixed by key uniqueness, not by dependency. addStaminaFields and
            // addCommonFields write disjoint keys, and neither overlaps the keys added above.
            addStaminaFields(eventDataMap);
            addCommonFields(eventDataMap);
            GGAnalyticsManager.SendAnalyticsEvent(EVENT_NAME__START, eventDataMap, true);
        }

        /// <summary>
        /// Sends the end-of-level record. A status other than SUCCESS is reported as lose. The float
        /// duration is formatted with the current culture.
        /// </summary>
        public static void SendEndLevelEvent(EnumLevelEndStatus i_levelEndState, string i_level, int i_levelPlayed,
            int i_totalLevelsPlayed, float i_duration, int i_score, int i_mergeCount, int i_movesCount,
            int i_orderCount, int i_comboCount, bool i_quest1Completed, bool i_quest2Completed, bool i_quest3Completed,
            int i_coinsEarned, int i_gemsEarned, int i_stonesEarned, int i_noOfTilesHealedByMerge,
            int i_noOfTilesHealedByHearts, int i_noOfTilesHealedByBoosters,
            int i_noOfTilesHealedAutomaticallyAtEnd, bool i_allHealed,
            bool i_isSecret, bool i_isHomeLevel, bool i_isChallengeLevel)
        {
            // Computed before the map is built and written near the end under the literal
            // challenge key.
            string isChallenge = i_isChallengeLevel ? GGAnalyticsHelper.EVENT_DATA_VALUE__SUCCESS : GGAnalyticsHelper.EVENT_DATA_VALUE__FAIL;
            Dictionary<string, string> eventDataMap = new Dictionary<string, string>();
            eventDataMap.Add(EVENT_DATA_KEY__SCREEN, i_isHomeLevel ? EVENT_DATA_VALUE__CAMP : EVENT_DATA_VALUE__MID_GAME);
            // win is a literal with no constant. The lose value comes from the shared constant.
            eventDataMap.Add(EVENT_DATA_KEY__TYPE, i_levelEndState == EnumLevelEndStatus.SUCCESS ? "win" : EVENT_DATA_VALUE__LOSE);
            eventDataMap.Add(EVENT_DATA_KEY__LEVEL, i_level);
            eventDataMap.Add(EVENT_DATA_KEY__GAME_INDEX, i_totalLevelsPlayed.ToString());
            eventDataMap.Add(EVENT_DATA_KEY__LEVEL_INDEX, i_levelPlayed.ToString());
            eventDataMap.Add(EVENT_DATA_KEY__DURATION, i_duration.ToString());
            eventDataMap.Add(EVENT_DATA_KEY__SCORE, i_score.ToString());
            eventDataMap.Add(EVENT_DATA_KEY__MERGE_COUNT, i_mergeCount.ToString());
            eventDataMap.Add(EVENT_DATA_KEY__MOVES_COUNT, i_movesCount.ToString());
            eventDataMap.Add(EVENT_DATA_KEY__ORDER_COUNT, i_orderCount.ToString());
            eventDataMap.Add(EVENT_DATA_KEY__COMBO_COUNT, i_comboCount.ToString());
            eventDataMap.Add(EVENT_DATA_KEY__QUEST_1, i_quest1Completed ? EVENT_DATA_VALUE__SUCCESS : EVENT_DATA_VALUE__FAIL);
            eventDataMap.Add(EVENT_DATA_KEY__QUEST_2, i_quest2Completed ? EVENT_DATA_VALUE__SUCCESS : EVENT_DATA_VALUE__FAIL);
            eventDataMap.Add(EVENT_DATA_KEY__QUEST_3, i_quest3Completed ? EVENT_DATA_VALUE__SUCCESS : EVENT_DATA_VALUE__FAIL);
            eventDataMap.Add(EVENT_DATA_KEY__COIN_EARNED, i_coinsEarned.ToString());
            eventDataMap.Add(EVENT_DATA_KEY__GEM_EARNED, i_gemsEarned.ToString());
            eventDataMap.Add(EVENT_DATA_KEY__STONE_EARNED, i_stonesEarned.ToString());
            // The four heal counts come from the arguments here, whereas SendMergeEvent reads the
            // same keys from LevelCounter.Instance.
            eventDataMap.Add(EVENT_DATA_KEY__LH_BOOST, i_noOfTilesHealedByBoosters.ToString());
            eventDataMap.Add(EVENT_DATA_KEY__LH_HEART, i_noOfTilesHealedByHearts.ToString());
            eventDataMap.Add(EVENT_DATA_KEY__LH_MERGE, i_noOfTilesHealedByMerge.ToString());
            eventDataMap.Add(EVENT_DATA_KEY__LH_END, i_noOfTilesHealedAutomaticallyAtEnd.ToString());
            eventDataMap.Add(EVENT_DATA_KEY__ALL_HEALED, i_allHealed ? EVENT_DATA_VALUE__SUCCESS : EVENT_DATA_VALUE__FAIL);
            // The literals equal the SUCCESS and FAIL constants, so payloads match the other
            // flags. Changing those constants would not change these two strings.
            eventDataMap.Add(EVENT_DATA_KEY__SECRET, i_isSecret ? "success" : "fail");
            eventDataMap.Add(EVENT_DATA_KEY__SESSION_TIME, Game.Instance.GetSessionTime().ToString());
            eventDataMap.Add(EVENT_DATA_KEY__SESSION_INDEX, Game.Instance.GetCurrentSessionIndex().ToString());

            // This literal equals EVENT_DATA_KEY__CHALLENGE. Renaming the constant would leave
            // this key unchanged.
            eventDataMap.Add("challenge", isChallenge);
            // Added last. No key written above may repeat one of the seven common keys, because
            // Dictionary.Add would throw before anything is sent.
            addCommonFields(eventDataMap);
            GGAnalyticsManager.SendAnalyticsEvent(EVENT_NAME__END_GAME, eventDataMap, true);
        }

        /// <summary>
        /// Builds a revenue record from a completed store purchase and passes it to GGServices
        /// analytics rather than GGAnalyticsManager. If either argument is null, it returns without
        /// logging or sending anything.
        /// </summary>
        public static void SendRevenueEvent(PremiumCurrencyPackDefinition i_premiumPackDef, Product i_product)
        {
            Dictionary<string, string> eventDataMap;
            if (i_premiumPackDef != null && i_product != null)
            {
                // localizedPrice is scaled to hundredths and converted with rounding. For example,
                // 4.99 becomes 499 and 0.995 becomes 100, because Convert.ToInt32 rounds a half to
                // the even integer. A result beyond the int range throws OverflowException.
                int cost = Convert.ToInt32(i_product.metadata.localizedPrice * 100);
                // When the receipt cannot be resolved, the call returns null and no event is
                // built. The else branch below only logs.
                UnityReceiptObject unityReceipt = GGIAPStoreHelper.ResolveUnityReceiptObject(i_product.receipt);
                if(unityReceipt != null)
                {
                    // Both fields default to empty strings, so the map always has receipt and
                    // signature keys. They are filled only when an Android receipt is present.
                    string eventReceipt = string.Empty;
                    string eventSignature = string.Empty;
                    // The purchase token needs both the Android receipt and its parsed JSON
                    // object. The signature below needs only the receipt.
                    if (unityReceipt.androidReceipt != null && unityReceipt.androidReceipt.jsonObject != null)
                    {
                        eventReceipt = unityReceipt.androidReceipt.jsonObject.purchaseToken;
                    }
                    if (unityReceipt.androidReceipt != null)
                    {
                        eventSignature = unityReceipt.androidReceipt.Signature;
                    }

                    // Seven purchase fields from the product. The pack fields follow, adding item,
                    // item_level, item_fid and item_iid.
                    eventDataMap = new Dictionary<string, string>()
                    {
                        {"transactionID", i_product.transactionID},
                        {"isoCurrencyCode", i_product.metadata.isoCurrencyCode},
                        {"productId", i_product.definition.id},
                        {"productStoreId", i_product.definition.storeSpecificId},
                        {"productType", i_product.definition.type.ToString()},
                        {"receipt", eventReceipt},
                        {"signature", eventSignature },
                    };

                    addPackFields(eventDataMap, i_premiumPackDef);
                    // The cost in hundredths is passed separately from the map, along with the
                    // fixed string argument.
                    GGServices.GetAnalytics().CreateServerRevenueEvent("BrasaBex", cost, eventDataMap);
                }
                else
                {
                    // Only a log line is written here; no event is sent on either platform. The
                    // message depends on the configured platform.
                    if (GameConfiguration.Instance.platform == Platform.Android)
                    {
                        MFLog.Log("Couldn't resolve revenue receipt from product.");
                    }
                    else
                    {
                        MFLog.Log("Non-Android platform specific code was called: sending Revenue event.");
                    }
                }
            }
        }

        /// <summary>
        /// Builds the same map as SendRevenueEvent, so changes to the fields should be made in
        /// both. The result is returned as JSON instead of being sent. It returns null when either
        /// argument is null or the receipt cannot be resolved.
        /// </summary>
        public static string CreateServerRevenueEvent(PremiumCurrencyPackDefinition i_premiumPackDef, Product i_product)
        {
            string jsonString = null;
            if (i_premiumPackDef != null && i_product != null)
            {
                int cost = Convert.ToInt32(i_product.metadata.localizedPrice * 100);
                UnityReceiptObject unityReceipt = GGIAPStoreHelper.ResolveUnityReceiptObject(i_product.receipt);
                if (unityReceipt != null)
                {
                    String eventReceipt = string.Empty;
                    String eventSignature = string.Empty;
                    if (unityReceipt.androidReceipt != null && unityReceipt.androidReceipt.jsonObject != null)
                    {
                        eventReceipt = unityReceipt.androidReceipt.jsonObject.purchaseToken;
                    }
                    if (unityReceipt.androidReceipt != null)
                    {
                        eventSignature = unityReceipt.androidReceipt.Signature;
                    }

                    Dictionary<string, string> eventDataMap = new Dictionary<string, string>()
                    {
                        {"transactionID", i_product.transactionID},
                        {"isoCurrencyCode", i_product.metadata.isoCurrencyCode},
                        {"productId", i_product.definition.id},
                        {"productStoreId", i_product.definition.storeSpecificId},
                        {"productType", i_product.definition.type.ToString()},
                        {"receipt", eventReceipt},
                        {"signature", eventSignature },
                    };

                    addPackFields(eventDataMap, i_premiumPackDef);
                    // The as cast yields null when the returned object is not an Event. Json.NET
                    // then serializes it to the text null rather than returning a null reference.
                    Event analyticsEvent = GGServices.GetAnalytics().CreateServerRevenueEvent("BrasaBex", cost, eventDataMap) as Event;
                    jsonString = JsonConvert.SerializeObject(analyticsEvent);
                }
            }
            // Null here means no event could be built. Callers must tell this apart from the
            // serialized text null described above.
            return jsonString;
        }

        /// <summary>
        /// The earn type enum is written with its ToString name. The currency is mapped by
        /// getCurrencyStrValue, which gives an empty string for currencies it does not list.
        /// </summary>
        public static void SendEconEarnEvent(CurrencyID i_currency, EnumEconEarnType i_earnType, string i_levelID, MatchObjectDefinition i_objectDef, long i_itemIID, int i_amount)
        {
            Dictionary<string, string> eventDataMap = new Dictionary<string, string>();
            // A level id that contains Game.INHOUSE_LEVEL_UMBRELLA is reported as camp, and any
            // other id is midg. A null id is tested safely and also gives midg, and the level key
            // then holds a null value, which Dictionary allows.
            eventDataMap.Add(EVENT_DATA_KEY__SCREEN, (i_levelID != null && i_levelID.Contains(Game.INHOUSE_LEVEL_UMBRELLA)) ? EVENT_DATA_VALUE__CAMP : EVENT_DATA_VALUE__MID_GAME);
            eventDataMap.Add(EVENT_DATA_KEY__LEVEL, i_levelID);
            eventDataMap.Add(EVENT_DATA_KEY__AMOUNT, i_amount.ToString());
            eventDataMap.Add(EVENT_DATA_KEY__CURRENCY, getCurrencyStrValue(i_currency));
            eventDataMap.Add(EVENT_DATA_KEY__TYPE, i_earnType.ToString());
            addItemFields(eventDataMap, i_objectDef, i_itemIID);
            GGAnalyticsManager.SendAnalyticsEvent(EVENT_NAME__ECON_EARN, eventDataMap, true);
        }

        /// <summary>
        /// Mirrors SendEconEarnEvent key for key, with the spend type enum name under type.
        /// </summary>
        public static void SendEconSpendEvent(CurrencyID i_currency, EnumEconSpendType i_spendType, string i_levelID, MatchObjectDefinition i_objectDef, long i_itemIID, int i_amount)
        {
            Dictionary<string, string> eventDataMap = new Dictionary<string, string>();
            eventDataMap.Add(EVENT_DATA_KEY__SCREEN, (i_levelID != null && i_levelID.Contains(Game.INHOUSE_LEVEL_UMBRELLA)) ? EVENT_DATA_VALUE__CAMP : EVENT_DATA_VALUE__MID_GAME);
            eventDataMap.Add(EVENT_DATA_KEY__LEVEL, i_levelID);
            eventDataMap.Add(EVENT_DATA_KEY__AMOUNT, i_amount.ToString());
            eventDataMap.Add(EVENT_DATA_KEY__CURRENCY, getCurrencyStrValue(i_currency));
            eventDataMap.Add(EVENT_DATA_KEY__TYPE, i_spendType.ToString());
            addItemFields(eventDataMap, i_objectDef, i_itemIID);
            GGAnalyticsManager.SendAnalyticsEvent(EVENT_NAME__ECON_SPEND, eventDataMap, true);
        }

        /// <summary>
        /// i_takeHome is written under taken as success or fail. The price is in the currency named
        /// by getCurrencyStrValue.
        /// </summary>
        public static void SendLevelRewardEvent(string i_levelID, MatchObjectDefinition i_objectDef, long i_itemIID, bool i_takeHome, CurrencyID i_currency, int i_price)
        {
            Dictionary<string, string> eventDataMap = new Dictionary<string, string>();
            // Unlike the econ senders, this tests the literal inhouse, with no null check first. A
            // null level id throws NullReferenceException before anything is sent.
            eventDataMap.Add(EVENT_DATA_KEY__SCREEN, i_levelID.Contains("inhouse") ? EVENT_DATA_VALUE__CAMP : EVENT_DATA_VALUE__MID_GAME);
            eventDataMap.Add(EVENT_DATA_KEY__LEVEL, i_levelID);
            addItemFields(eventDataMap, i_objectDef, i_itemIID);
            eventDataMap.Add(EVENT_DATA_KEY__TAKEN, i_takeHome ? EVENT_DATA_VALUE__SUCCESS : EVENT_DATA_VALUE__FAIL);
            eventDataMap.Add(EVENT_DATA_KEY__CURRENCY, getCurrencyStrValue(i_currency));
            eventDataMap.Add(EVENT_DATA_KEY__PRICE, i_price.ToString());
            GGAnalyticsManager.SendAnalyticsEvent(EVENT_NAME__LEVEL_REWARD, eventDataMap, true);
        }

        /// <summary>
        /// Uses item fields. Its IAP sibling below sends the same event name with pack fields,
        /// which lack the item_id and item_co keys.
        /// </summary>
        public static void SendStoreFunnelEvent(string i_storeType, string i_eventType, MatchObjectDefinition i_objectDef, long i_itemIID, string i_screen)
        {
            Dictionary<string, string> eventDataMap = new Dictionary<string, string>();
            eventDataMap.Add(EVENT_DATA_KEY__SCREEN, i_screen);
            eventDataMap.Add(EVENT_DATA_KEY__STORE_TYPE, i_storeType);
            eventDataMap.Add(EVENT_DATA_KEY__TYPE, i_eventType);
            addItemFields(eventDataMap, i_objectDef, i_itemIID);
            GGAnalyticsManager.SendAnalyticsEvent(EVENT_NAME__STORE_FUNNEL, eventDataMap, true);
        }

        /// <summary>
        /// The pack fields replace the item fields. A null pack still sends the event, with an
        /// empty item name and -1 level.
        /// </summary>
        public static void SendStoreFunnelIAPEvent(string i_storeType, string i_eventType, PremiumCurrencyPackDefinition i_packDef, string i_screen)
        {
            Dictionary<string, string> eventDataMap = new Dictionary<string, string>();
            eventDataMap.Add(EVENT_DATA_KEY__SCREEN, i_screen);
            eventDataMap.Add(EVENT_DATA_KEY__STORE_TYPE, i_storeType);
            eventDataMap.Add(EVENT_DATA_KEY__TYPE, i_eventType);
            addPackFields(eventDataMap, i_packDef);
            GGAnalyticsManager.SendAnalyticsEvent(EVENT_NAME__STORE_FUNNEL, eventDataMap, true);
        }

        /// <summary>
        /// Only the level and the six item fields are sent, with no screen key.
        /// </summary>
        public static void SendDestroyItemEvent(string i_level, MatchObjectDefinition i_objectDef, long i_itemIID)
        {
            Dictionary<string, string> eventDataMap = new Dictionary<string, string>();
            eventDataMap.Add(EVENT_DATA_KEY__LEVEL, i_level);
            addItemFields(eventDataMap, i_objectDef, i_itemIID);
            GGAnalyticsManager.SendAnalyticsEvent(EVENT_NAME__DESTROY, eventDataMap, true);
        }

        /// <summary>
        /// Same shape as SendDestroyItemEvent, sent under discover.
        /// </summary>
        public static void SendDiscoverEvent(string i_level, MatchObjectDefinition i_objectDef, long i_itemIID)
        {
            Dictionary<string, string> eventDataMap = new Dictionary<string, string>();
            eventDataMap.Add(EVENT_DATA_KEY__LEVEL, i_level);
            addItemFields(eventDataMap, i_objectDef, i_itemIID);
            GGAnalyticsManager.SendAnalyticsEvent(EVENT_NAME__DISCOVER, eventDataMap, true);
        }

        /// <summary>
        /// Adds the caller's event type under type, besides the level and item fields.
        /// </summary>
        public static void SendChestEvent(string i_eventType, string i_level, MatchObjectDefinition i_objectDef, long i_itemIID)
        {
            Dictionary<string, string> eventDataMap = new Dictionary<string, string>();
            eventDataMap.Add(EVENT_DATA_KEY__LEVEL, i_level);
            eventDataMap.Add(EVENT_DATA_KEY__TYPE, i_eventType);
            addItemFields(eventDataMap, i_objectDef, i_itemIID);
            GGAnalyticsManager.SendAnalyticsEvent(EVENT_NAME__CHEST, eventDataMap, true);
        }

        /// <summary>
        /// Screen is camp for a home level and midg otherwise, matching SendMergeEvent.
        /// </summary>
        public static void SendUseEvent(string i_level, MatchObjectDefinition i_objectDef, long i_itemIID, bool isHomeLevel)
        {
            Dictionary<string, string> eventDataMap = new Dictionary<string, string>();
            eventDataMap.Add(EVENT_DATA_KEY__SCREEN, isHomeLevel ? EVENT_DATA_VALUE__CAMP : EVENT_DATA_VALUE__MID_GAME);
            eventDataMap.Add(EVENT_DATA_KEY__LEVEL, i_level);
            addItemFields(eventDataMap, i_objectDef, i_itemIID);
            GGAnalyticsManager.SendAnalyticsEvent(EVENT_NAME__USE, eventDataMap, true);
        }

        /// <summary>
        /// The caller's profile data goes under fb_profile unchanged.
        /// </summary>
        public static void SendFacebookProfileEvent(String i_facebookProfileData)
        {
            Dictionary<string, string> eventDataMap = new Dictionary<string, string>();
            // Screen is camp only while GGUIManager reports the Settings screen as active. Sending
            // from any other screen gives midg.
            eventDataMap.Add(EVENT_DATA_KEY__SCREEN, GGUIManager.Instance.IsActiveScreen(GGUIManager.ScreenId.Settings) ? EVENT_DATA_VALUE__CAMP : EVENT_DATA_VALUE__MID_GAME);
            eventDataMap.Add(EVENT_DATA_KEY__FACEBOOK_PROFILE, i_facebookProfileData);
            GGAnalyticsManager.SendAnalyticsEvent(EVENT_NAME__FACEBOOK_PROFILE, eventDataMap, true);
        }
        
        /// <summary>
        /// Sent with screen fixed to camp. The caller's level name goes under level and the step
        /// under step.
        /// </summary>
        public static void SendChallengeFunnelEvent(string i_levelName, string i_step, float cooldown)
        {
            Dictionary<string, string> eventDataMap = new Dictionary<string, string>();
            eventDataMap.Add(EVENT_DATA_KEY__SCREEN, EVENT_DATA_VALUE__CAMP);
            eventDataMap.Add(EVENT_DATA_KEY__LEVEL, i_levelName);
            eventDataMap.Add(EVENT_DATA_KEY__STEP, i_step);
            // float.ToString uses the current culture, so the decimal separator can differ between
            // devices.
            eventDataMap.Add(EVENT_DATA_KEY__COOLDOWN, cooldown.ToString());
            GGAnalyticsManager.SendAnalyticsEvent(EVENT_NAME__CHALLENGE_FUNNEL, eventDataMap, true);
        }
        
        /// <summary>
        /// Maps the current scene to a screen name for callers that pass a screen argument. Scenes
        /// not listed give an empty string rather than throwing.
        /// </summary>
        public static string GetCurrentScreenId()
        {
            switch (Game.Instance.m_currentScene)
            {
                case SceneID.Scene_WorldMap:
                    return EVENT_DATA_VALUE__SCREEN_WORLD_MAP;
                case SceneID.GAME_LOADER:
                    return EVENT_DATA_VALUE__SCREEN_GAME_LOADER;
                case SceneID.SCENE_SWITCH:
                    return EVENT_DATA_VALUE__SCREEN_SCENE_SWITCH;
                // The level scene is split by Game.InAHomeArea: in_camp inside a home area and
                // in_game otherwise.
                case SceneID.Scene_Level:
                    if (Game.InAHomeArea)
                        return EVENT_DATA_VALUE__SCREEN_IN_CAMP;
                    return EVENT_DATA_VALUE__SCREEN_IN_GAME;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Appends seven snapshot keys read when the event is sent: d_power, q_stars, total_stars,
        /// ms_timestamp, fps, chalice_amount and gem_amount. Only the start and end level senders
        /// call it.
        /// </summary>
        private static void addCommonFields(Dictionary<string, string> i_eventDataMap)
        {
            if (i_eventDataMap == null)
                i_eventDataMap = new Dictionary<string, string>();

            // Dragon power and quest stars come from Monster helpers, and total stars from
            // LevelDataManager.
            int dragonPower = Monster.TryGetCampDragonPower();
            int questStars = Monster.TryGetCampTotalStars();
            int totalStars = LevelDataManager.TotalStarsEarned;
            // The timestamp counts milliseconds since the Unix epoch (UTC). One second adds 1,000.
            long timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            string fps = GGUtils.GetFramesPerSecond();
            int gemAmount = Currencies.GetCurrencyAmount(CurrencyID.Premium);
            int energyAmount = Currencies.GetCurrencyAmount(CurrencyID.Energy);

            i_eventDataMap.Add(EVENT_DATA_KEY__DRAGON_POWER, dragonPower.ToString());
            i_eventDataMap.Add(EVENT_DATA_KEY__QUEST_STARS, questStars.ToString());
            i_eventDataMap.Add(EVENT_DATA_KEY__TOTAL_STARS, totalStars.ToString());
            i_eventDataMap.Add(EVENT_DATA_KEY__TIMESTAMP, timestamp.ToString());
            // A null frame rate string is written as an empty string, so the fps key never holds
            // null.
            i_eventDataMap.Add(EVENT_DATA_KEY__FPS, String.IsNullOrEmpty(fps) ? string.Empty : fps);
            // chalice_amount carries the Energy currency amount, so in a start level payload it
            // matches stamina_left read moments earlier.
            i_eventDataMap.Add(EVENT_DATA_KEY__CHALICE_AMOUNT, energyAmount.ToString());
            // gem_amount is the Premium currency balance, the same currency getCurrencyStrValue
            // reports as gem.
            i_eventDataMap.Add(EVENT_DATA_KEY__GEM_AMOUNT, gemAmount.ToString());
        }

        /// <summary>
        /// Adds four item keys for a premium pack: item, item_level, item_fid and item_iid. Unlike
        /// addItemFields, it adds no item_id or item_co.
        /// </summary>
        private static void addPackFields(Dictionary<string, string> i_eventDataMap, PremiumCurrencyPackDefinition i_packDef)
        {
            if (i_eventDataMap == null)
                i_eventDataMap = new Dictionary<string, string>();

            string itemEventName = string.Empty;
            int itemLevel = -1;
            long itemIID = -1;
            string itemFamilyId = string.Empty;
            if (i_packDef != null)
            {
                // Spaces are removed from the store name, so "Gem Pack 1" becomes GemPack1. A null
                // or empty name gives an empty string.
                itemEventName = String.IsNullOrEmpty(i_packDef.DebugAnalyticsStoreItemName) ? string.Empty : i_packDef.DebugAnalyticsStoreItemName.Replace(" ", "");
                // A present pack reports level 0 and a fixed family id. A null pack keeps -1 and
                // an empty family.
                itemLevel = 0;
                itemFamilyId = "PremiumCurrencyPack";
            }

            i_eventDataMap.Add(EVENT_DATA_KEY__ITEM, itemEventName);
            i_eventDataMap.Add(EVENT_DATA_KEY__ITEM_LEVEL, itemLevel.ToString());
            i_eventDataMap.Add(EVENT_DATA_KEY__ITEM_FAMILY_ID, itemFamilyId);
            // The instance id is never set in this method, so item_iid is always -1 for packs.
            i_eventDataMap.Add(EVENT_DATA_KEY__ITEM_INSTANCE_ID, itemIID.ToString());
        }

        /// <summary>
        /// The instance id defaults to -1. Even when the caller passes one, it is reported only if
        /// the definition is non-null.
        /// </summary>
        private static void addItemFields(Dictionary<string, string> i_eventDataMap, MatchObjectDefinition i_objectDef, long i_objectIID = -1)
        {
            if (i_eventDataMap == null)
                i_eventDataMap = new Dictionary<string, string>();

            string itemEventName = String.Empty;
            int itemLevel = -1;
            long itemIID = -1;
            string itemFamily = String.Empty;
            string itemID = String.Empty;
            int itemChainOrder = -1;

            // With a null definition, every field keeps its default: empty strings and -1 numbers.
            // The six keys are still added, so payload shapes stay the same.
            if (i_objectDef != null)
            {
                // Only space characters are removed, so "Stone Bridge" becomes StoneBridge. Null
                // and empty names both become an empty string.
                itemEventName = String.IsNullOrEmpty(i_objectDef.EnglishName) ? string.Empty : i_objectDef.EnglishName.Replace(" ", "");
                itemLevel = i_objectDef.ItemLevel;
                itemIID = i_objectIID;
                itemFamily = String.IsNullOrEmpty(i_objectDef.EnglishChainName) ? string.Empty : i_objectDef.EnglishChainName.Replace(" ", "");
                // The prefab name is kept as is, spaces included, unlike the two English names
                // above.
                itemID = String.IsNullOrEmpty(i_objectDef.PrefabName) ? string.Empty : i_objectDef.PrefabName;
                itemChainOrder = i_objectDef.ChainPosition;
            }

            // These six keys must not already be in the map. Every caller adds its own fields
            // under other keys.
            i_eventDataMap.Add(EVENT_DATA_KEY__ITEM, itemEventName);
            i_eventDataMap.Add(EVENT_DATA_KEY__ITEM_LEVEL, itemLevel.ToString());
            i_eventDataMap.Add(EVENT_DATA_KEY__ITEM_FAMILY_ID, itemFamily);
            i_eventDataMap.Add(EVENT_DATA_KEY__ITEM_INSTANCE_ID, itemIID.ToString());
            i_eventDataMap.Add(EVENT_DATA_KEY__ITEM_ID, itemID);
            i_eventDataMap.Add(EVENT_DATA_KEY__CHAIN_ORDER, itemChainOrder.ToString());
        }

        /// <summary>
        /// Maps a currency to its payload name. Emblems is reported as coin and Premium as gem.
        /// </summary>
        private static string getCurrencyStrValue(CurrencyID i_currency)
        {
            string currencyType = string.Empty;
            switch (i_currency)
            {
                case CurrencyID.Emblems:
                    currencyType = EVENT_DATA_VALUE__COIN;
                    break;
                case CurrencyID.Energy:
                    currencyType = EVENT_DATA_VALUE__ENERGY;
                    break;
                case CurrencyID.Premium:
                    currencyType = EVENT_DATA_VALUE__GEM;
                    break;
                case CurrencyID.Stone:
                    currencyType = EVENT_DATA_VALUE__STONE;
                    break;
                // hearts is a literal with no constant in this class.
                case CurrencyID.Life:
                    currencyType = "hearts";
                    break;
            }

            // Currencies not listed give an empty string, so the currency key is still written,
            // just with an empty value.
            return currencyType;
        }
    }
}
