/*
 * Builds a hard-coded catalog of offer bundles, keeps a cached status for each one read from the
 * game database, and drives each bundle's lifetime through timers and a stat listener. Awake must
 * run before Start, because Start fills the dictionaries that Awake creates and then registers the
 * "hometotalstar" listener. When that stat equals a timed bundle's threshold,
 * statValueChangeListener can drop a chest into the world, write READY for the bundle and start
 * its timer. When the timer reports expiry, timerListener writes EXPIRED and stops the timer.
 * CreateLootContentsFromBundle copies a bundle's item entries into a chest object's loot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BrataRen.MergeDragons
{
    public class BundleManager : IBundleManager
    {
        /// <summary>
        /// Bundle definitions keyed by ID. AddBundle replaces any entry with the same ID, so the
        /// last definition added wins.
        /// </summary>
        private Dictionary<string, BundleData> bundleMap;
        /// <summary>
        /// Cached status per bundle ID. Only AddBundle and constructBundleStatusMap change it.
        /// Database writes made by the stat and timer listeners are not reflected here until
        /// RefreshBundleData runs or the bundle is added again.
        /// </summary>
        private Dictionary<string, BundleStatus> bundleStatusMap;

        public BundleManager()
        {            
        }

        /// <summary>
        /// Every method except GetBundle and GetBundleStatus uses the maps without a null check, so
        /// calling Start, AddBundle or StartBundleTimer before Awake throws a
        /// NullReferenceException.
        /// </summary>
        public void Awake()
        {                        
            this.bundleMap = new Dictionary<string, BundleData>();
            this.bundleStatusMap = new Dictionary<string, BundleStatus>();
        }

        /// <summary>
        /// The status map is built from the bundle map's keys, so constructBundleMap must run
        /// first. With the StatsManager in this document, calling Start a second time registers the
        /// stat listener a second time.
        /// </summary>
        public void Start()
        {            
            constructBundleMap();
            constructBundleStatusMap();
            constructStatListenerData();
        }

        public void Destroy()
        {                
        }
        
        /// <summary>
        /// Null bundles and bundles with an empty ID are ignored. The Remove calls are needed
        /// because Dictionary.Add throws on a duplicate key. The status is read from the database
        /// on each add, so re-adding a bundle picks up its stored status. Keys are stored exactly
        /// as given, while the lookups below lower-case the id first.
        /// </summary>
        public void AddBundle(BundleData i_bundle)
        {
            if (i_bundle != null && !string.IsNullOrEmpty(i_bundle.ID))
            {
                if (this.bundleMap.ContainsKey(i_bundle.ID))
                    this.bundleMap.Remove(i_bundle.ID);

                this.bundleMap.Add(i_bundle.ID, i_bundle);

                if (this.bundleStatusMap.ContainsKey(i_bundle.ID))
                    this.bundleStatusMap.Remove(i_bundle.ID);

                this.bundleStatusMap.Add(i_bundle.ID, resolveBundleStatus(i_bundle.ID));
            }
        }

        public BundleData GetBundle(string i_bundleId)
        {
            BundleData bundleData = null;
            // Lower-casing happens before the empty check, so a null id throws here instead of
            // returning null. For example, "TimedBundleChest_1" finds the entry stored as
            // "timedbundlechest_1". An unknown id returns null.
            i_bundleId = i_bundleId.ToLower();
            if (!string.IsNullOrEmpty(i_bundleId) && this.bundleMap != null && this.bundleMap.ContainsKey(i_bundleId))
                bundleData = this.bundleMap[i_bundleId];            

            return bundleData;
        }

        /// <summary>
        /// Uses the same lower-casing as GetBundle, so a null id throws. An unknown id, or a status
        /// map that has not been built yet, reports EXPIRED rather than the database default READY.
        /// </summary>
        public BundleStatus GetBundleStatus(string i_bundleId)
        {
            i_bundleId = i_bundleId.ToLower();
            BundleStatus status = BundleStatus.EXPIRED;
            if (!string.IsNullOrEmpty(i_bundleId) && this.bundleStatusMap != null && this.bundleStatusMap.ContainsKey(i_bundleId))
                status = this.bundleStatusMap[i_bundleId];

            return status;
        }

        /// <summary>
        /// Rebuilds both maps from scratch and re-reads every status from the database. Unlike
        /// Start, it does not register the stat listener again.
        /// </summary>
        public void RefreshBundleData()
        {
            constructBundleMap();
            constructBundleStatusMap();
        }

        /// <summary>
        /// The lookup uses the id exactly as given, with no lower-casing, and an unknown id is
        /// silently ignored. Passing i_listen as false starts the timer without timerListener, so
        /// when that timer expires nothing here writes EXPIRED.
        /// </summary>
        public void StartBundleTimer(string i_bundleID, bool i_listen = true)
        {
            if (!string.IsNullOrEmpty(i_bundleID) && this.bundleMap.ContainsKey(i_bundleID))
            {                
                BundleData bundle = this.bundleMap[i_bundleID];
                // The TimeSpan round trip converts the config's expire seconds to a whole-second
                // double. For example, 600 becomes 600.0, and the -1 used by the free starter
                // bundles becomes -1.0.
                GGServices.GetTimerManager().AddTimer(new TimerData(bundle.ID, DateTime.UtcNow, new TimeSpan(0, 0, (int)bundle.Config.ExpireSeconds).TotalSeconds, false), true);

                if (i_listen)
                {
                    Debug.Log(">>>>>>>>>>>>> ADd listener > " + i_bundleID);
                    GGServices.GetTimerManager().AddListener(i_bundleID, timerListener);
                }

                Debug.Log(">>>>>>>>>>>>> StartBundleTimer > " + i_bundleID);
            }
        }

        /// <summary>
        /// Does not check bundleMap, so any non-empty id is passed to the timer manager. It does
        /// not write a status itself.
        /// </summary>
        public void StopBundleTimer(string i_bundleID)
        {
            if (!string.IsNullOrEmpty(i_bundleID))            
            {
                GGServices.GetTimerManager().StopTimer(i_bundleID);
                Debug.Log(">>>>>>>>>>>>> StopBundleTimer > " + i_bundleID);
            }
        }        

        /// <summary>
        /// Clears the map and re-adds the fixed catalog. Each AddBundle call also caches that
        /// bundle's status. The hard-coded starter ids are already lower case, so GetBundle's
        /// lower-casing still finds them.
        /// </summary>
        private void constructBundleMap()
        {
            this.bundleMap.Clear();

            // Starter Pack
            BundleData bundleData = new BundleData("starter_pack_bundle",                                                       // id
                                                 null,                                                             // title
                                                 null,                                                             // description
                                                 BundleType.STARTER_BUNDLE,                                        // type
                                                 new BundleConfig(BundlePurchaseType.IAP, 0,                        // config [purchase type, gem_cost, iap_category, iap_item_id, expire_duration, expired_bundle_id]
                                                                  "starter_pack", null, 600, "starter_pack_expired_bundle"),
                                                 new BundleEnableConfig(BundleEnableAction.STATIC_ON_MAP,                              // enable_action
                                                                        BundleEnableRuleType.MANUALLY_TRIGGERED,                       // enable_rule_type
                                                                        null, null),       // enable_rule_data [stat_id, stat_value]
                                                                        null);                                                // bundle items

            // Each AddBundleItem call adds one entry, so repeated lines give repeated items. This
            // pack lists two Crimson nests, one gold storage, three Pegasus nests and one GEM
            // entry.
            bundleData.AddBundleItem(new BundleItem("Dragon_Crimson_Nest", BundleItemType.IN_GAME_ITEM, 0));
            bundleData.AddBundleItem(new BundleItem("Dragon_Crimson_Nest", BundleItemType.IN_GAME_ITEM, 0));
            bundleData.AddBundleItem(new BundleItem("GoldStorage_5", BundleItemType.IN_GAME_ITEM, 0));
            bundleData.AddBundleItem(new BundleItem("Dragon_Pegasus_Nest", BundleItemType.IN_GAME_ITEM, 0));
            bundleData.AddBundleItem(new BundleItem("Dragon_Pegasus_Nest", BundleItemType.IN_GAME_ITEM, 0));
            bundleData.AddBundleItem(new BundleItem("Dragon_Pegasus_Nest", BundleItemType.IN_GAME_ITEM, 0));
            bundleData.AddBundleItem(new BundleItem("Premium_2_Root", BundleItemType.GEM, 250));
            AddBundle(bundleData);
            // Starter Pack Expired
            bundleData = new BundleData("starter_pack_expired_bundle", null, null, BundleType.STARTER_BUNDLE,
                                        new BundleConfig(BundlePurchaseType.FREE, 0, null, null, -1, null),                           // config [purchase type, gem_cost, iap_category, iap_item_id, expire_duration, expired_bundle_id]
                                        new BundleEnableConfig(BundleEnableAction.STATIC_ON_MAP, BundleEnableRuleType.MANUALLY_TRIGGERED,        // enable_action, enable_rule_type
                                                               null, null),       // enable_rule_data [stat_id, stat_value]
                                                               null);                                                         // bundle items
            bundleData.AddBundleItem(new BundleItem("Bones 1", BundleItemType.IN_GAME_ITEM, 0));
            bundleData.AddBundleItem(new BundleItem("Bones 1", BundleItemType.IN_GAME_ITEM, 0));
            bundleData.AddBundleItem(new BundleItem("Bones 1", BundleItemType.IN_GAME_ITEM, 0));
            bundleData.AddBundleItem(new BundleItem("Bones 1", BundleItemType.IN_GAME_ITEM, 0));
            bundleData.AddBundleItem(new BundleItem("NullSkull1", BundleItemType.IN_GAME_ITEM, 0));
            bundleData.AddBundleItem(new BundleItem("NullSkull2", BundleItemType.IN_GAME_ITEM, 0));
            AddBundle(bundleData);

            // Starter pack GoldChest
            bundleData = new BundleData("starter_pack_goldchest_bundle", null, null, BundleType.STARTER_BUNDLE,
                                        new BundleConfig(BundlePurchaseType.FREE, 0, null, null, -1, null),                           // config [purchase type, gem_cost, iap_category, iap_item_id, expire_duration, expired_bundle_id]
                                        new BundleEnableConfig(BundleEnableAction.STATIC_ON_MAP, BundleEnableRuleType.MANUALLY_TRIGGERED,        // enable_action, enable_rule_type
                                                               null, null),       // enable_rule_data [stat_id, stat_value]
                                                               null);                                                         // bundle items
            bundleData.AddBundleItem(new BundleItem("Magic_Coin_4_Root", BundleItemType.IN_GAME_ITEM, 0));
            bundleData.AddBundleItem(new BundleItem("Dragon_Pegasus_0", BundleItemType.IN_GAME_ITEM, 0));
            bundleData.AddBundleItem(new BundleItem("Dragon_Grass_Chest", BundleItemType.IN_GAME_ITEM, 0));
            // The vault is included only if the flag is set when the map is built, so a change to
            // the flag takes effect on the next RefreshBundleData.
            if (MergeDragonsAppConfig.STARTER_PACK_ENABLED)
            {
                bundleData.AddBundleItem(new BundleItem("Gold_Vault_1", BundleItemType.IN_GAME_ITEM, 0));
            }
            AddBundle(bundleData);

            // Timed chest bundles
            BundleItem[] items = new BundleItem[] { new BundleItem("Dreamflower_5", BundleItemType.IN_GAME_ITEM, 0),
                                                    new BundleItem("Dragon_Grass_Nest", BundleItemType.IN_GAME_ITEM, 0),
                                                    new BundleItem("Dragon_Grass_Nest", BundleItemType.IN_GAME_ITEM, 0),
                                                    new BundleItem("Dragon_Grass_Nest", BundleItemType.IN_GAME_ITEM, 0),
                                                    new BundleItem("Dragon_Grass_Nest", BundleItemType.IN_GAME_ITEM, 0),
                                                    new BundleItem("Dragon_Butterfly_1_Root", BundleItemType.IN_GAME_ITEM, 0),
                                                    new BundleItem("MonsterHouse_4", BundleItemType.IN_GAME_ITEM, 0)};                                                                       
            // The arguments are the id, the expire duration in seconds, the exact hometotalstar
            // value that enables the chest, the items, the purchase type and the gem cost. Here
            // the duration is 20 * 60 = 1200 seconds and the threshold is 10. The thresholds
            // across the nine chests run 10, 25, 40, 62, 95, 130, 148, 176 and 201.
            AddTimedBundle("TimedBundleChest_1", 20 * 60, 10, items, BundlePurchaseType.GEM, 100);

            items = new BundleItem[] { new BundleItem("Green_Tree_4", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Green_Nest", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Green_Nest", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Green_Nest", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Green_Nest", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Green_Nest", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Green_Nest", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Pegasus_1_Root", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("ChestOfStones_1", BundleItemType.IN_GAME_ITEM, 0)};                                                                        
            // The duration here is 1 * 60 * 60 = 3600 seconds, enabled at 25 stars, for 250 gems.
            AddTimedBundle("TimedBundleChest_2", 1 * 60 * 60, 25, items, BundlePurchaseType.GEM, 250);

            items = new BundleItem[] { new BundleItem("PileOfRiches_2", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Crimson_Nest", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Crimson_Nest", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Crimson_Nest", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Crimson_Nest", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Butterfly_1_Root", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("GoldStorage_5", BundleItemType.IN_GAME_ITEM, 0)};                                                                        
            AddTimedBundle("TimedBundleChest_3", 15 * 60, 40, items, BundlePurchaseType.GEM, 150);

            items = new BundleItem[] { new BundleItem("Dragon_Moon_0", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Moon_0", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Moon_0", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Rock_Nest", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Rock_Nest", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Rock_Nest", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Rock_Nest", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Pegasus_1_Root", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("StoneStorage_5", BundleItemType.IN_GAME_ITEM, 0)};                                                                        
            AddTimedBundle("TimedBundleChest_4", 9 * 60, 62, items, BundlePurchaseType.GEM, 150);

            items = new BundleItem[] { new BundleItem("Dragon_Skeleton_0", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Skeleton_0", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Skeleton_0", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Spotted_Nest", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Spotted_Nest", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Spotted_Nest", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Spotted_Nest", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Butterfly_2_Root", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("CloudyMountain_1", BundleItemType.IN_GAME_ITEM, 0)};                                                                        
            AddTimedBundle("TimedBundleChest_5", 45 * 60, 95, items, BundlePurchaseType.GEM, 250);

            items = new BundleItem[] { new BundleItem("Dragon_Wood_0", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Wood_0", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Wood_0", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Sharp_Nest", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Sharp_Nest", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Sharp_Nest", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Sharp_Nest", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Pegasus_1_Root", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Idol_Kattryx", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Idol_Kattryx", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Idol_Kattryx", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Idol_Kattryx", BundleItemType.IN_GAME_ITEM, 0)};                                                                        
            AddTimedBundle("TimedBundleChest_6", 2 * 60 * 60, 130, items, BundlePurchaseType.GEM, 150);

            items = new BundleItem[] { new BundleItem("Dragon_Nature_0", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Nature_0", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Nature_0", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Nature_0", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Nature_0", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Tribal_Nest", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Tribal_Nest", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Tribal_Nest", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Tribal_Nest", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_MidasDuck_2_Root", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Idol_Gromblin", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Idol_Gromblin", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Idol_Gromblin", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Idol_Gromblin", BundleItemType.IN_GAME_ITEM, 0)};                                                                        
            AddTimedBundle("TimedBundleChest_7", 11 * 60, 148, items, BundlePurchaseType.GEM, 300);

            items = new BundleItem[] { new BundleItem("Dragon_Sun_0", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Sun_0", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Sun_0", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Cosmos_Nest", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Cosmos_Nest", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Cosmos_Nest", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Cosmos_Nest", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Cosmos_Nest", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_MidasDuck_2_Root", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Mystery_Egg_1_Nest", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Mystery_Egg_1_Nest", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Mystery_Egg_1_Nest", BundleItemType.IN_GAME_ITEM, 0)};                                                                        
            AddTimedBundle("TimedBundleChest_8", 25 * 60, 176, items, BundlePurchaseType.GEM, 250);

            items = new BundleItem[] { new BundleItem("Dragon_Ice_0", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Ice_0", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Ice_0", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Sentinal_Nest", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Life_2_Root", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Fallen_Star_4", BundleItemType.IN_GAME_ITEM, 0)};                                                                        
            // The duration here is 200 * 60 = 12000 seconds, the longest of the timed chests,
            // enabled at 201 stars.
            AddTimedBundle("TimedBundleChest_9", 200 * 60, 201, items, BundlePurchaseType.GEM, 400);            


            items = new BundleItem[] { new BundleItem("Dragon_Ice_0", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Ice_0", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Ice_0", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Sentinal_Nest", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Dragon_Life_2_Root", BundleItemType.IN_GAME_ITEM, 0),
                                        new BundleItem("Fallen_Star_4", BundleItemType.IN_GAME_ITEM, 0)}; 
            // Lists the same items as the ninth chest, but with a 120 second duration and an empty
            // stat id. The stat listener skips bundles with an empty stat key, so this one never
            // starts from a stat change.
            AddManuallyTriggeredBundle("remotetimedbundle_test", 2 * 60, items, BundlePurchaseType.GEM, 150);
        }

        /// <summary>
        /// The stored ID and the third config argument are lower-cased, while the fourth keeps the
        /// caller's casing. Items are added in array order, and a null array throws in the foreach.
        /// </summary>
        private void AddManuallyTriggeredBundle(string bundleId, int duration, BundleItem[] items, BundlePurchaseType purchaseType, int gemCost = 0)
        {                       
            BundleData bundleData = new BundleData(bundleId.ToLower(), string.Empty, null, BundleType.ENABLE_BY_RULE,
                                        new BundleConfig(purchaseType, gemCost, bundleId.ToLower(), bundleId, duration, null),                           // config [purchase type, gem_cost, iap_category, iap_item_id, expire_duration, expired_bundle_id]
                                        new BundleEnableConfig(BundleEnableAction.STATIC_ON_MAP,                              // enable_action
                                                            BundleEnableRuleType.MANUALLY_TRIGGERED,                       // enable_rule_type
                                                            String.Empty, 0), null);                                          // enable_rule_data [stat_id, stat_value]

            foreach (BundleItem item in items)
                bundleData.AddBundleItem(item);

            AddBundle(bundleData);            
        }

        /// <summary>
        /// Builds the same layout as AddManuallyTriggeredBundle, but with FALL_FROM_SKY and a
        /// CAMP_STARS rule keyed on "hometotalstar". For example, "TimedBundleChest_1" is stored as
        /// "timedbundlechest_1", while the fourth config argument stays "TimedBundleChest_1".
        /// </summary>
        private void AddTimedBundle(string bundleId, int duration, int starsToSpawn, BundleItem[] items, BundlePurchaseType purchaseType, int gemCost = 0)
        {                       
            BundleData bundleData = new BundleData(bundleId.ToLower(), string.Empty, null, BundleType.ENABLE_BY_RULE,
                                        new BundleConfig(purchaseType, gemCost, bundleId.ToLower(), bundleId, duration, null),                           // config [purchase type, gem_cost, iap_category, iap_item_id, expire_duration, expired_bundle_id]
                                        new BundleEnableConfig(BundleEnableAction.FALL_FROM_SKY,                              // enable_action
                                                            BundleEnableRuleType.CAMP_STARS,                               // enable_rule_type
                                                            "hometotalstar", starsToSpawn), null);                          // enable_rule_data [stat_id, stat_value]

            foreach (BundleItem item in items)
                bundleData.AddBundleItem(item);
            
            AddBundle(bundleData);                        
        }

        /// <summary>
        /// Replaces the statuses AddBundle cached during the rebuild with fresh database reads. Any
        /// status entry whose bundle is no longer in bundleMap is dropped.
        /// </summary>
        private void constructBundleStatusMap()
        {
            this.bundleStatusMap.Clear();

            foreach (string key in this.bundleMap.Keys)
            {
                this.bundleStatusMap.Add(key, resolveBundleStatus(key));
            }
        }
        
        private BundleStatus resolveBundleStatus(string i_id)
        {
            // Reads the key "bundlestatus/" plus the id, for example
            // "bundlestatus/timedbundlechest_1". When nothing is stored it defaults to READY. The
            // stored int is cast to BundleStatus with no range check.
            return (BundleStatus)GGServices.GetDB().GetInt("bundlestatus/" + i_id, (int)BundleStatus.READY);
        }

        private void constructStatListenerData()
        {
            // Only this one stat is tracked. It is the stat key that every AddTimedBundle call
            // writes into its enable config.
            GGServices.GetStatsManager().TrackStat("hometotalstar", statValueChangeListener);
        }

        /// <summary>
        /// Called by the stats manager with the key and the new boxed value. It acts only when gem
        /// chests are enabled or the premium state is nonzero.
        /// </summary>
        private void statValueChangeListener(string i_statKey, object i_statValue)
        {
            if (MergeDragonsAppConfig.TIMED_BUNDLE_CHESTS_ENABLED || MergeDragonsAppConfig.PREMIUM_TIMED_BUNDLE_CHESTS_STATE != 0)
            {
                // Gem chests take priority: IAP is matched only when the gem flag is off. Every
                // timed chest built in constructBundleMap is GEM, so with only the premium state
                // set, none of them match.
                BundlePurchaseType bundlePurchaseType = MergeDragonsAppConfig.TIMED_BUNDLE_CHESTS_ENABLED ? BundlePurchaseType.GEM : BundlePurchaseType.IAP;

                if (this.bundleMap != null && this.bundleMap.Count > 0)
                {
                    foreach (BundleData bundle in this.bundleMap.Values)
                    {
                        // The threshold test is exact equality, not at-least. A bundle fires only
                        // when the stat lands on its value, so jumping from 9 to 11 never enables
                        // the 10-star chest. The (int) cast of i_statValue requires a boxed int
                        // and throws InvalidCastException otherwise.
                        if (bundle.Type == BundleType.ENABLE_BY_RULE && bundle.EnableConfig != null &&
                            !string.IsNullOrEmpty(bundle.EnableConfig.StatKey) && i_statKey.Equals(bundle.EnableConfig.StatKey) &&
                            (int)bundle.EnableConfig.StatValue == (int)i_statValue && bundlePurchaseType == bundle.Config.PurchaseType)
                        {
                            Debug.Log("---- ENABLE ----- " + bundle.ID + " [" + i_statKey + " =  " + (int)i_statValue + "]");

                            if (bundle.EnableConfig.EnableAction == BundleEnableAction.FALL_FROM_SKY)
                            {
                                // Spawns the prefab named by the config's in-game item id in a
                                // free cell, with an earth-impact particle, and plays the
                                // star-impact sound at the chest's root.
                                GameObject prefab = PrefabDB.GetPrefab(bundle.Config.InGameItemID);
                                var chest = DrawnObject.CreateInFreeCell(prefab, PrefabDB.GetPrefab("ParticleRoot_EarthImpact"), true, true, false, default(Vector3), -0.5f);
                                Singleton<AudioManager>.Instance.PlayAt(Singleton<AudioManager>.Instance.SFX_StarImpact, chest.Root);
                            }

                            // READY is written under the bare bundle id, not the "bundlestatus/"
                            // key that resolveBundleStatus reads, and bundleStatusMap is left
                            // unchanged. The timer then starts with timerListener attached.
                            GGServices.GetDB().SetInt(bundle.ID, (int)BundleStatus.READY, false);
                            this.StartBundleTimer(bundle.ID);
                        }
                    }
                }
            }
        }

        public void CreateLootContentsFromBundle(BundleData i_bundleData, DrawnObject i_bundleChestDrawnObject)
        {
            // The chest is tagged with the bundle id before anything else. Any loot already in the
            // chest is cleared, so repeated calls do not accumulate items.
            i_bundleChestDrawnObject.AssignedBundleID = i_bundleData.ID;
            if (i_bundleChestDrawnObject.CustomLootBundle.HasLoot)
                i_bundleChestDrawnObject.CustomLootBundle.Clear();


            if (i_bundleData != null && i_bundleData.BundleItems != null && i_bundleData.BundleItems.Count > 0)
            {
                for (int i = 0; i < i_bundleData.BundleItems.Count; i++)
                {
                    // Only IN_GAME_ITEM and MONSTER entries become loot, one per entry, so listed
                    // duplicates give duplicate loot. GEM entries, such as the starter pack's, are
                    // skipped.
                    if (i_bundleData.BundleItems[i].Type == BundleItemType.IN_GAME_ITEM || i_bundleData.BundleItems[i].Type == BundleItemType.MONSTER)
                        i_bundleChestDrawnObject.CustomLootBundle.AddLoot(PrefabDB.GetPrefab(i_bundleData.BundleItems[i].BundleItemID));
                }
            }
        }

        /// <summary>
        /// Called by the timer manager with status updates, and only EXPIRED is acted on.
        /// </summary>
        private void timerListener(string i_timerID, double i_duration, double i_remaining, EnumTimerStatus i_timerStatus)
        {
            Debug.Log("----->>>>>>>>>>>>>>>>>> timerID: " + i_timerID + " - duration: " + i_duration + " - remaining: " + i_remaining + " - timerStatus: " + i_timerStatus);

            if (i_timerStatus == EnumTimerStatus.EXPIRED)
            {
                // EXPIRED is written under the bare timer id, which is the same key the stat
                // listener uses for READY.
                GGServices.GetDB().SetInt(i_timerID, (int)BundleStatus.EXPIRED, false);

                // The timer is fetched before StopBundleTimer runs, so its remaining time can be
                // sent with the event.
                TimerData timer = GGServices.GetTimerManager().GetTimer(i_timerID);
                // Every id starting with "starter_pack" is reported under the single label
                // "starter_pack". All other bundles report their own timer id.
                if (i_timerID.StartsWith("starter_pack"))
                    GGAnalyticsHelper.SendTimedBundleEvent("starter_pack", "expired", "starter_pack", timer.RemainingTime);
                else
                    GGAnalyticsHelper.SendTimedBundleEvent("timed_bundle", "expired", i_timerID, timer.RemainingTime);

                this.StopBundleTimer(i_timerID);
            }
        }
    }
}
