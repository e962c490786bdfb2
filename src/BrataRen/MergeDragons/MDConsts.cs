/*
 * Central table of game-wide constants: unlock thresholds, an event pricing rate, spinner cost
 * tables, and string identifiers for store types, store and cloud funnel events, cloud screens,
 * settings keys, bundle ids, a persistence key and A/B test keys. Most values are const, so the
 * compiler copies them into each use site and code in another assembly only sees a change after it
 * is rebuilt. The arrays are static readonly instead, which fixes the reference but still lets any
 * caller assign elements that every other reader then sees.
 */
namespace BrataRen.MergeDragons {
	public static class MDConsts {
		public const string EVENT_UNLOCK_LEVEL = "Level_Grove_1";

		public const int GACHA_UNLOCK_THRESHOLD = 45;

		public const int SHOP_UNLOCK_THRESHOLD = 75;

		/// <summary>
		/// A float rate, so its product with a whole currency amount is generally fractional. For
		/// example, 10 units give about 1.5.
		/// </summary>
		public const float GEM_COST_PER_EVENT_CURRENCY_EVENT_OVER_OFFER = 0.15f;

		public const int NUMBER_OF_REWARDS_TO_UNLOCK_EVENT_OVER_OFFER = 3;

		/// <summary>
		/// The three values below are used as they stand here: MIN and MAX bound the range 0 to 5,
		/// and SLOT is 4, which lies inside it.
		/// </summary>
		public const int RIGGED_VICTORY_MIN = 0;

		public const int RIGGED_VICTORY_MAX = 5;

		public const int RIGGED_VICTORY_SLOT = 4;

		/// <summary>
		/// Six entries indexed from 0. Index 0 holds 170, and indices 1 to 5 double from 20 up to
		/// 320. Reading index 6 or beyond throws IndexOutOfRangeException.
		/// </summary>
		public static readonly int[] EVENT_DOUBLE_SPIN_COSTS = {170, 20, 40, 80, 160, 320};

		/// <summary>
		/// This table and the next both have six entries, the same length as the double-spin table,
		/// and both hold a cost of 0 at index 0.
		/// </summary>
		public static readonly int[] CHALLENGE_SPINNER_1_COSTS = {0, 3, 5, 7, 10, 12};

		public static readonly int[] CHALLENGE_SPINNER_2_COSTS = {0, 10, 20, 30, 40, 50};

		/// <summary>
		/// Store-type identifiers. The values are plain lowercase strings, and the three
		/// premium-land-2 variants differ only in their suffix, so any lookup or comparison has to
		/// match the exact text.
		/// </summary>
		public const string STORE_TYPE__EGG = "egg_shop";

		public const string STORE_TYPE__IAP = "iap";

		public const string STORE_TYPE__BUILD = "build_shop";

		public const string STORE_TYPE__SHOP = "shop";

		public const string STORE_TYPE__PREMIUM_LAND = "premium_land";

		public const string STORE_TYPE__PREMIUM_LAND_2 = "premium_land_2";

		public const string STORE_TYPE__PREMIUM_LAND_2a = "premium_land_2a";

		public const string STORE_TYPE__PREMIUM_LAND_2b = "premium_land_2b";

		public const string STORE_TYPE__STARTER_PACK = "starter_pack";

		public const string STORE_TYPE__GACHA = "gacha";

		public const string STORE_TYPE__EVENT_TIMED_OFFER = "event_offer";

		public const string STORE_TYPE__TIMEDBUNDLECHEST = "timedbundlechest";

		/// <summary>
		/// Store funnel event names in camelCase, unlike the snake_case store types above. Changing
		/// one changes the string that reaches any code comparing against or reporting it.
		/// </summary>
		public const string STORE_FUNNEL_EVENT_TYPE__STORE_OPEN = "storeOpen";

		public const string STORE_FUNNEL_EVENT_TYPE__ITEM_CLICKED = "itemClicked";

		public const string STORE_FUNNEL_EVENT_TYPE__CANCEL = "cancel";

		public const string STORE_FUNNEL_EVENT_TYPE__FAIL = "fail";

		public const string STORE_FUNNEL_EVENT_TYPE__SUCCESS = "success";

		public const string STORE_FUNNEL_EVENT_TYPE__ACHIEVE = "achieve";

		public const string STORE_FUNNEL_EVENT_TYPE__STARTER_PACK_CLICKED = "starterPackClicked";

		/// <summary>
		/// Cloud funnel event names. Several confirm and cancel steps come in pairs told apart only
		/// by a trailing 2, so each pair member is a separate value.
		/// </summary>
		public const string CLOUD_FUNNEL_EVENT_TYPE__OPEN_SETTINGS = "open";

		public const string CLOUD_FUNNEL_EVENT_TYPE__FB_CONNECT = "connect";

		public const string CLOUD_FUNNEL_EVENT_TYPE__FB_SUCCESS = "fb_success";

		public const string CLOUD_FUNNEL_EVENT_TYPE__FB_FAIL = "fb_fail";

		public const string CLOUD_FUNNEL_EVENT_TYPE__CLOUD_SUCCESS = "cloud_success";

		public const string CLOUD_FUNNEL_EVENT_TYPE__CLOUD_FAIL = "cloud_fail";

		public const string CLOUD_FUNNEL_EVENT_TYPE__GIFT_REWARDED = "claim_gift";

		public const string CLOUD_FUNNEL_EVENT_TYPE__CLOUD_LOGOUT = "cloud_logout";

		public const string CLOUD_FUNNEL_EVENT_TYPE__CLOUD_DEACTIVATE = "deactivate";

		public const string CLOUD_FUNNEL_EVENT_TYPE__REMOTE_SAVE_FOUND = "save_found";

		public const string CLOUD_FUNNEL_EVENT_TYPE__RETRIEVE_REMOTE_SAVE = "retrieve_save";

		public const string CLOUD_FUNNEL_EVENT_TYPE__RETRIEVE_REMOTE_SAVE_CONFIRM = "retrieve_save_confirm";

		public const string CLOUD_FUNNEL_EVENT_TYPE__RETRIEVE_REMOTE_SAVE_CONFIRM2 = "retrieve_save_confirm2";

		public const string CLOUD_FUNNEL_EVENT_TYPE__RETRIEVE_REMOTE_SAVE_CANCEL = "retrieve_save_cancel";

		public const string CLOUD_FUNNEL_EVENT_TYPE__RETRIEVE_REMOTE_SAVE_CANCEL2 = "retrieve_save_cancel2";

		public const string CLOUD_FUNNEL_EVENT_TYPE__RETRIEVE_REMOTE_SUCCESS = "retrieve_success";

		public const string CLOUD_FUNNEL_EVENT_TYPE__RETRIEVE_REMOTE_FAIL = "retrieve_fail";

		public const string CLOUD_FUNNEL_EVENT_TYPE__KEEP_LOCAL_SAVE = "keep_current";

		public const string CLOUD_FUNNEL_EVENT_TYPE__UPLOAD_LOCAL_TO_REMOTE = "upload_save";

		public const string CLOUD_FUNNEL_EVENT_TYPE__UPLOAD_LOCAL_TO_REMOTE_CONFIRM = "upload_save_confirm";

		public const string CLOUD_FUNNEL_EVENT_TYPE__UPLOAD_LOCAL_TO_REMOTE_CANCEL = "upload_save_cancel";

		public const string CLOUD_FUNNEL_EVENT_TYPE__DONT_UPLOAD_LOCAL_TO_REMOTE = "dont_upload";

		/// <summary>
		/// Screen names used by the cloud funnel. Only the first lacks the cloud_ prefix.
		/// </summary>
		public const string CLOUD_FUNNEL_SCREEN__MAP = "map";

		public const string CLOUD_FUNNEL_SCREEN__SETTINGS = "cloud_settings";

		public const string CLOUD_FUNNEL_SCREEN__SAVE_FOUND = "cloud_save_found";

		public const string CLOUD_FUNNEL_SCREEN__UPLOAD_CHOICE = "cloud_upload_choice";

		/// <summary>
		/// Context key for the settings group. Every settings key that follows starts with the same
		/// "sttg/" prefix.
		/// </summary>
		public const string SETTINGS__CONTEXT_KEY = "mdsettingsctx";

		public const string SETTINGS__KEY__IAP_VERIFICATION_POLICY = "sttg/iapvpolicy";

		public const string SETTINGS__KEY__IAP_ACTIVE_ITEMS_FILTER_ENABLED = "sttg/iapitemfilterenabled";

		public const string SETTINGS__KEY__IAP_ACTIVE_ITEMS_LIST = "sttg/iapactiveilist";

		public const string SETTINGS__KEY__STARTER_PACK_ENABLED = "sttg/starterpackenabled";

		public const string SETTINGS__KEY__PREMIUM_LAND_ENABLED = "sttg/premiumlandenabled";

		public const string SETTINGS__KEY__LOCAL_NOTIF_ENABLED = "sttg/localnotifenabled";

		public const string SETTINGS__KEY__REWARDED_VIDEO_ENABLED = "sttg/rewardedenabled";

		public const string SETTINGS__KEY__CHALICE_DATA = "sttg/chalicedata";

		public const string SETTINGS__KEY__ALARM_BONUSES_ENABLED = "sttg/alarmbonusenabled";

		public const string SETTINGS__KEY__RETENTION_CHESTS_ENABLED = "sttg/retentionchestsenabled";

		public const string SETTINGS__KEY__QUEST_ENABLED = "sttg/questenabled";

		public const string SETTINGS__KEY__TIMED_BUNDLES_ENABLED = "sttg/timedchestbundlesenabled";

		public const string SETTINGS__KEY__PREMIUM_TIMED_BUNDLE_CHESTS_STATE = "sttg/premiumtimedbundlecheststate";

		public const string SETTINGS__KEY__CHALLENGE_LEVELS_ENABLED = "sttg/challengelevelsenabled";

		public const string SETTINGS__KEY__PREMIUM_LAND_2_STATE = "sttg/premiumland2state";

		public const string SETTINGS__KEY__PREMIUM_SHOP_2_STATE = "sttg/premiumshop2state";

		public const string SETTINGS__KEY__CHALLENGE_LEVEL_2_VARIANT = "sttg/challengeversion2";

		public const string SETTINGS__KEY__DRAGON_SLEEPING_VARIANT = "sttg/dragonsleepingversion";

		public const string SETTINGS__KEY__LOCKED_CHEST_MERGE_VARIANT = "sttg/lockedchestmerge";

		public const string SETTINGS__KEY__PURPLE_STAR_DROP_RATE = "sttg/purplestardroprate";

		public const string SETTINGS__KEY__INITIAL_GEM_AMOUNT = "sttg/initialgemamount";

		/// <summary>
		/// Unlike the bundle ids below, this value ends with a slash.
		/// </summary>
		public const string BUNDLE__STATUS_KEY = "bundlestatus/";

		public const string BUNDLE__STARTER_PACK__ID = "starter_pack_bundle";

		public const string BUNDLE__STARTER_PACK__PREMIUM_PACK_ID = "starter_pack";

		public const string BUNDLE__STARTER_PACK_EXPIRED__ID = "starter_pack_expired_bundle";

		public const string BUNDLE__STARTER_PACK_GOLDCHEST__ID = "starter_pack_goldchest_bundle";

		/// <summary>
		/// The nine timed bundle ids differ only in their final digit, 1 through 9.
		/// </summary>
		public const string BUNDLE__TIMED_BUNDLE_1__ID = "TimedBundleChest_1";

		public const string BUNDLE__TIMED_BUNDLE_2__ID = "TimedBundleChest_2";

		public const string BUNDLE__TIMED_BUNDLE_3__ID = "TimedBundleChest_3";

		public const string BUNDLE__TIMED_BUNDLE_4__ID = "TimedBundleChest_4";

		public const string BUNDLE__TIMED_BUNDLE_5__ID = "TimedBundleChest_5";

		public const string BUNDLE__TIMED_BUNDLE_6__ID = "TimedBundleChest_6";

		public const string BUNDLE__TIMED_BUNDLE_7__ID = "TimedBundleChest_7";

		public const string BUNDLE__TIMED_BUNDLE_8__ID = "TimedBundleChest_8";

		public const string BUNDLE__TIMED_BUNDLE_9__ID = "TimedBundleChest_9";


		public const string BUNDLE__TIMED_REMOTE_TEST_ID = "remotetimedbundle_test";

		public const string BUNDLE__PREMIUM_BUNDLE_TEST__ID = "PremiumBundleTest_1";
		
		/// <summary>
		/// Persistence key kept apart from the settings and bundle groups. Changing its text
		/// changes the key under which timer manager data is looked up.
		/// </summary>
		public const string PERSISTENCY_KEY__TIMER_MANAGER_DATA = "md__timermanager";

		/// <summary>
		/// A/B test keys. Most settings keys above have an A/B key with the same name suffix, but
		/// the three IAP settings keys have none, and the challenge variant key uses a different
		/// suffix here.
		/// </summary>
		public const string AB_TEST_KEY__STARTER_PACK_ENABLED = "sp_enabled";

		public const string AB_TEST_KEY__PREMIUM_LAND_ENABLED = "pl_enabled";

		public const string AB_TEST_KEY__LOCAL_NOTIF_ENABLED = "ln_enabled";

		public const string AB_TEST_KEY__REWARDED_VIDEO_ENABLED = "rv_enabled";

		public const string AB_TEST_KEY__CHALICE_DATA = "chalice_data";

		public const string AB_TEST_KEY__ALARM_BONUSES_ENABLED = "abonus_enabled";

		public const string AB_TEST_KEY__RETENTION_CHESTS_ENABLED = "retention_chests_enabled";

		public const string AB_TEST_KEY__QUEST_ENABLED = "dq_enabled";

		public const string AB_TEST_KEY__TIMED_BUNDLES_ENABLED = "timed_bundle_chests_enabled";

		public const string AB_TEST_KEY__PREMIUM_TIMED_BUNDLE_CHESTS_STATE = "premium_timed_bundle_chests_state";

		public const string AB_TEST_KEY__CHALLENGE_LEVELS_ENABLED = "challenge_levels_enabled";

		public const string AB_TEST_KEY__PREMIUM_LAND_2_STATE = "premium_land_2_state";

		public const string AB_TEST_KEY__PREMIUM_SHOP_2_STATE = "premium_shop_2_state";

		public const string AB_TEST_KEY__CHALLENGE_VERSION_2 = "challenge_version_2";

		public const string AB_TEST_KEY__DRAGON_SLEEPING_VARIANT = "dragon_sleeping_variant";

		public const string AB_TEST_KEY__LOCKED_CHEST_MERGE_VARIANT = "local_chest_merge_variant";

		public const string AB_TEST_KEY__PURPLE_STAR_DROP_RATE = "purple_star_drop_rate";

		public const string AB_TEST_KEY__INITIAL_GEM_AMOUNT = "initial_gem_amount";

		/// <summary>
		/// Two string values shared by callers: the literal "default" and the key for IAP A/B test
		/// tags.
		/// </summary>
		public const string TAG_FIELD_DEFAULT = "default";

		public const string IAP_AB_TEST_DATA_KEY = "iap_tags";
	}
}
