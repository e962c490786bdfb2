/*
 * Runs the event gacha from a static tier definition, which is either set from outside or filled
 * with random test data on the first purchase, and which maps small, medium and large tiers to a
 * cost, reward ranges and weighted entries. Free openings of the small tier are gated by a timer
 * stored as a file time in the current event's save data and compared against server-adjusted
 * time. TryPurchaseGacha checks affordability and asks for confirmation unless the opening is
 * free. It then either charges or resets the timer, rolls currency and weighted rewards into a
 * loot bundle, and spawns a chest holding it. All state is static and shared by every caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrataRen.Framework.Services.GameBackend.LiveEvent;
using BrataRen.MergeDragons;
using I2.Loc;
using UnityEngine;
using Random = UnityEngine.Random;

namespace BrataRen.MergeDragons
{
    public class GGGachaManager
    {
        public enum GachaLevel
        {
            Small,
            Medium,
            Large,
        }

        /// <summary>
        /// Stays null until SetGachaDefinition or the first TryPurchaseGacha, which falls back to
        /// the generated test definition.
        /// </summary>
        private static LiveEventGachaRO gachaDefinition;

        public static void SetGachaDefinition(LiveEventGachaRO gachaDefinition)
        {
            GGGachaManager.gachaDefinition = gachaDefinition;
        }

        public static LiveEventGachaRO GetGachaDefinition()
        {
            return gachaDefinition;
        }

        /// <summary>
        /// Builds one test tier and registers that same object under all three keys, so small,
        /// medium and large share cost 5 and identical items; each call rerolls the item list.
        /// </summary>
        public static LiveEventGachaRO GenerateDummyGachaDefinition()
        {
            LiveEventGachaRO obj = new LiveEventGachaRO();

            var items = new string[]
                {"Dreamflower_2", "Magic_Coin_1_Root", "Dragon_Tribal_0", "Life_Orb_3_Root", "RainbowFlower_Seeds"};
            var item = new LiveEventGachaTierRO()
            {
                PrefabName = "Event_Space_Chest_1",
                Cost = 5,
                MinResource = 5,
                MaxResource = 15,
                MinRewards = 2,
                MaxRewards = 3,
                Items = GenerateDummyItems(items, 5),
            };
            obj.GachaTierMap = new Dictionary<string, LiveEventGachaTierRO>();
            obj.GachaTierMap["small"] = item;
            obj.GachaTierMap["medium"] = item;
            obj.GachaTierMap["large"] = item;

            return obj;
        }

        private static LiveEventGachaEntryRO[] GenerateDummyItems(string[] items, int size)
        {
            LiveEventGachaEntryRO[] result = new LiveEventGachaEntryRO[size];
            for (int i = 0; i < size; i++)
            {
                LiveEventGachaEntryRO obj = new LiveEventGachaEntryRO();
                // Unity's integer Random.Range excludes its upper bound, so quantity is 1 to 3,
                // weight is 5 to 19 and the index always lands inside items.
                obj.Quantity = Random.Range(1, 4);
                obj.Weight = Random.Range(5, 20);
                obj.RewardId = items[Random.Range(0, items.Length)];
                result[i] = obj;
            }

            return result;
        }

        /// <summary>
        /// The Gacha timer, expressed in DateTime, of the last non-premium Gacha Purchase. 
        /// </summary>
        private static System.DateTime GetTimeOfLastFreeGacha()
        {
            // The save field holds a UTC Windows file time written by ResetGachaTimer with
            // ToFileTimeUtc, so it is read back with the matching FromFileTimeUtc.
            return System.DateTime.FromFileTimeUtc(Singleton<GGEventManager>.Instance.GetEventSaveDataForCurrentEvent().m_timeOfLastFreeGacha);

        }

        /// <summary>
        /// Used for debug purposes, probably already not needed after adding this panel to the debug menu in Cheats_Economy class.
        /// </summary>
        private static TimeSpan gachaUnlockPeriod;
        /// <summary>
        /// Until this is called the period is TimeSpan.Zero, so any positive elapsed time passes
        /// IsGachaFree's timer check.
        /// </summary>
        public static void SetGachaUnlockPeriod(TimeSpan gachaUnlockPeriod)
        {
            GGGachaManager.gachaUnlockPeriod = gachaUnlockPeriod;
        }

        /// <summary>
        /// Sets the Gacha timer to now (or actually UtcNow.)
        /// </summary>
        public static void ResetGachaTimer()
        {
            // Stores server-adjusted now (UtcNow plus RemoteLocalTimeDelta seconds) so that
            // IsGachaFree and the countdown measure against the same clock; the player data is
            // saved at once so the reset persists.
            Singleton<GGEventManager>.Instance.GetEventSaveDataForCurrentEvent().m_timeOfLastFreeGacha = (System.DateTime.UtcNow.AddSeconds(GGServices.GetTimerManager().RemoteLocalTimeDelta)).ToFileTimeUtc();
            GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());
        }

        /// <summary>
        /// Returns whether or not the next free gacha opening is unlocked. 
        /// </summary>
        public static bool IsGachaFree()
        {
            // For example, with a 4 h period and the last free opening 3 h ago, elapsed is 3 h and
            // the period check below returns false.
            var gachaFreeTimeElapsed = System.DateTime.UtcNow.AddSeconds(GGServices.GetTimerManager().RemoteLocalTimeDelta) - GetTimeOfLastFreeGacha();
            if (Singleton<GGEventManager>.Instance.GetCurrentEvent() == null) return false;
            // Returns false whenever the stored time lies after the current event's end time,
            // regardless of the period.
            if (GetTimeOfLastFreeGacha() > Singleton<GGEventManager>.Instance.GetCurrentEvent().GetEventEndTime()) return false;
            if (gachaFreeTimeElapsed > gachaUnlockPeriod) return true;
            return false;
        }

        /// <summary>
        /// Get the "Xm Ys" remaining countdown text from the Gacha timer.
        /// </summary>
        public static string GetGachaCountdownText()
        {
            // Countdown is the period minus the elapsed time: a 10 min period with 7 min 30 s
            // elapsed leaves 2 min 30 s for the formatted label, and a negative result shows the
            // free label instead; no current-event check is made here.
            var countdown = gachaUnlockPeriod - (System.DateTime.UtcNow.AddSeconds(GGServices.GetTimerManager().RemoteLocalTimeDelta) - GetTimeOfLastFreeGacha());
            // time expressed as Xm Ys remainder
            if (countdown.Ticks < 0)
                return ScriptLocalization.Script.Event_Gacha_Free_Label;
            else
                return string.Format(ScriptLocalization.Script.Event_Gacha_Free_In, GGEventDefinition.FormatTimeSpan(countdown));
        }


        public static void TryPurchaseGacha(GachaLevel gachaLevel, Action<bool> onComplete)
        {
            // Later calls reuse this same generated definition because it is stored in the shared
            // field.
            if (gachaDefinition == null)
                gachaDefinition = GenerateDummyGachaDefinition();

            LiveEventGachaTierRO gachaTier = null;
            // Only the small tier can be free; medium and large always cost premium currency.
            bool isFree = IsGachaFree() && gachaLevel == GachaLevel.Small;
            switch (gachaLevel)
            {
                case GachaLevel.Small:
                {
                    // The tier map must hold the keys small, medium and large, since a missing key
                    // throws from the dictionary indexer.
                    gachaTier = gachaDefinition.GachaTierMap["small"];
                    break;
                }

                case GachaLevel.Medium:
                {
                    gachaTier = gachaDefinition.GachaTierMap["medium"];
                    break;
                }

                case GachaLevel.Large:
                {
                    gachaTier = gachaDefinition.GachaTierMap["large"];
                    break;
                }
            }

            // Early check before any dialog opens; it is repeated inside OnPurchaseConfirmed
            // because the balance and the timer can change while the confirmation modal is open.
            if (!isFree && !Currencies.CanAfford(CurrencyID.Premium, gachaTier.Cost))
            {
                Currencies.ShowNotEnoughPremiumCurrency();
                onComplete(false);
                return;
            }

            Action OnPurchaseConfirmed = () =>
            {
                // Recomputed at confirmation time, so the free state is taken as it stands when
                // the player confirms, not when the dialog opened.
                isFree = IsGachaFree() && gachaLevel == GachaLevel.Small;
                if (!isFree && !Currencies.CanAfford(CurrencyID.Premium, gachaTier.Cost))
                {
                    Currencies.ShowNotEnoughPremiumCurrency();
                    onComplete(false);
                    return;
                }

                // CHARGE THE PURCHASE
                if (!isFree)
                    Currencies.Charge(CurrencyID.Premium, (gachaTier.Cost));
                else
                    ResetGachaTimer();

                // DECIDE WHAT CURRENCY TO GIVE
                int currencyRewardAmount = Random.Range(gachaTier.MinResource, gachaTier.MaxResource + 1);
                // The currency roll above adds 1 to MaxResource because the integer Random.Range
                // excludes its max, so MinResource 5 and MaxResource 15 give 5 to 15. This path
                // relies on a current event, whose currency-to-prefab map splits that amount into
                // prefabs.
                var event_ = Singleton<GGEventManager>.Instance.GetCurrentEvent();
                var currencyRewardPrefabNames = GetCurrencyRewards(event_.currencyToPrefabNameDict, currencyRewardAmount);

                // GIVE OTHER REWARDS

                int rewardAmount = Random.Range(gachaTier.MinRewards, gachaTier.MaxRewards + 1);
                string rewardId;
                int rewardQuantity;
                // Runs MinRewards to MaxRewards draws, inclusive for the same +1 reason; each draw
                // appends its reward id Quantity times, so two draws of quantity 3 and 1 add four
                // ids.
                for (int i = 0; i < rewardAmount; i++)
                {
                    GetRewardsFromGachaEntries(gachaTier.Items, out rewardId, out rewardQuantity);
                    for (int j = 0; j < rewardQuantity; j++)
                        currencyRewardPrefabNames.Add(rewardId);
                }

                // GENERATE "LOOT TABLE" FROM REWARDS
                LootBundle loot = new LootBundle();
                // Every collected id becomes one loot entry in the chest's custom bundle, currency
                // prefabs first and then rewards.
                foreach (string prefabName in currencyRewardPrefabNames)
                {
                    loot.AddLoot(PrefabDB.GetPrefab(prefabName));
                }

                // GENERATE CHEST; GIVE IT LOOT
                DrawnObject chest = DrawnObject.CreateInFreeCell(PrefabDB.GetPrefab(gachaTier.PrefabName),
                    PrefabDB.GetPrefab("ParticleRoot_ShopBuyImpact"), true, true, true);
                chest.CustomLootBundle = loot;

                // Show Unlocked Text
                FloatingText.CreateInfoText("+" + chest.Definition.Name + "!", InfoTextColorID.Green, chest,
                    TextAppearLocationID.Right);

                // Audio
                Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_Moon_GachaHit, 1f);

                // Camera
                CameraManager.Instance.SetFollowTarget(chest);

                // Analytics records a spend of 0 for a free opening and the tier cost otherwise.
                GGAnalyticsHelper.SendEconSpendEvent(CurrencyID.Premium, EnumEconSpendType.BUY_GACHA,
                    Game.Instance.CurrentLevel.Data.LevelID, chest.Definition, chest.GetInstanceID(),
                    isFree ? 0 : gachaTier.Cost);

                onComplete(true);
            };

            // A free small opening skips the confirmation modal and runs the confirmed path at
            // once.
            if (IsGachaFree() && gachaLevel == GachaLevel.Small)
            {
                OnPurchaseConfirmed();
                return;
            }

            string header = ScriptLocalization.Script.Dialog_ConfirmPurchase_Header;
            string body = ScriptLocalization.Script.Dialog_ConfirmPurchase_Body;
            // The {NAME} placeholder in the localized body is replaced with the chest prefab's
            // display name.
            body = body.Replace("{NAME}",
                MatchObjectDefinition.Definitions[gachaTier.PrefabName].Name);

            // OnPurchaseConfirmed is handed to the modal, so charging and reward generation happen
            // only on confirmation; this method itself makes no onComplete call if that action
            // never runs.
            GuiManager.ShowModal_PurchaseConfirmation(header, body,
                CurrencyID.Premium, gachaTier.Cost,
                true, OnPurchaseConfirmed, null, gachaTier.PrefabName, true);
        }

        /// <summary>
        /// ASSUMPTION: weights are sorted in ascending order
        /// </summary>
        private static void GetRewardsFromGachaEntries(LiveEventGachaEntryRO[] gachaEntries, out string rewardId, out int quantity)
        {
            // Cumulative-weight pick: rand is floor(Random.value * total), and the first entry
            // whose running sum reaches rand wins. With weights 5 and 10 (total 15), rand 0 to 5
            // picks the first entry and 6 to 15 picks the second.
            int totalWeight = 0;
            foreach (var entry in gachaEntries)
                totalWeight += entry.Weight;
            int rand = (int) Mathf.Floor(Random.value * totalWeight);

            totalWeight = 0;
            foreach (var entry in gachaEntries)
            {
                totalWeight += entry.Weight;
                if (totalWeight >= rand)
                {
                    rewardId = entry.RewardId;
                    quantity = entry.Quantity;
                    return;
                }
            }
            // Reached only when no running sum reaches rand, as with an empty array (total 0, rand
            // 0, no loop pass); the caller then adds zero copies.
            rewardId = string.Empty;
            quantity = 0;
        }

        /// <summary>
        /// EX: targetCurrency = 12;
        /// EX: currencyToPrefabDict = {1: Dragon_Tribal_0, 5: Magic_Coin_5_Root, 10: Magic_Coin_10_Root}
        /// GOAL: return (Magic_Coin_5_Root x1) + (Dragon_Tribal_0 x2)
        /// </summary>
        private static List<string> GetCurrencyRewards(Dictionary<int, string> currencyToPrefabDict, int targetCurrency)
        {
            List<string> rewards = new List<string>();
            // Keys are taken in reverse of the dictionary's enumeration order and treated as
            // denominations, largest first when they enumerate in ascending order; each key is a
            // divisor, so a key of 0 throws.
            int[] keys = currencyToPrefabDict.Keys.Reverse().ToArray();
            foreach (int i in keys)
            {
                // Greedy split: for a target of 12 with keys 10, 5 and 1, this adds one 10 prefab,
                // no 5 prefab and then two 1 prefabs; any remainder below the smallest key is
                // dropped.
                int quantity = targetCurrency / i;
                for (int j = 0; j < quantity; j++)
                    rewards.Add(currencyToPrefabDict[i]);
                targetCurrency = targetCurrency % i;
            }

            return rewards;
        }
    }
}
