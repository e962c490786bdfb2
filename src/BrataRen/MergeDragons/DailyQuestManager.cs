/*
 * Manages the daily quest: it loads quest definitions from spreadsheet rows, keeps the quest state
 * (new or restored from save), and drives the quest from unlocking through delivery to reward.
 * OnEnterCamp is the entry point. It counts camp visits, unlocks the feature and spawns the ship
 * once the requirement is met, and later swaps in a new quest after the daily refresh time passes.
 * ChooseNewQuest filters the definitions by the player's level progress, leaves out the previous
 * quest, and makes a weighted random pick. Delivery moves live requested items from the camp to
 * the ship, and CompleteQuest hands out the rewards and clears the active quest. Most accessors
 * read activeQuestInfo, so they need HasQuest to be true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BrataRen.MergeDragons
{

    public class DailyQuestManager
    {
        /// <summary>
        /// Builds fresh state from the enabled flag in the app config. Each row becomes one
        /// definition in both allData and dataById, so two rows with the same questId make
        /// Dictionary.Add throw.
        /// </summary>
        public DailyQuestManager(ExcelTextDatabase excelData)
        {
            quest = new DailyQuest(MergeDragonsAppConfig.DAILY_QUEST_ENABLED);

            foreach (ExcelRow row in excelData.Rows)
            {
                DailyQuestData data = new DailyQuestData(row);
                allData.Add(data);
                dataById.Add(data.questId, data);

            }
        }

        /// <summary>
        /// Restores quest state from a save but rebuilds the definitions from the spreadsheet, so
        /// saved quest ids must still match rows in it.
        /// </summary>
        public DailyQuestManager(ExcelTextDatabase excelData, SaveData_DailyQuest saveData)
        {
            quest = new DailyQuest(saveData);

            foreach (ExcelRow row in excelData.Rows)
            {
                DailyQuestData data = new DailyQuestData(row);
                allData.Add(data);
                dataById.Add(data.questId, data);

            }
        }

        public const string DATA_FILE_NAME = "_Data_DailyQuests";
        public const string DATA_TAB_NAME = "DailyQuests";
        /// <summary>
        /// Number of camp entries needed before CanEnable can return true. Because OnEnterCamp
        /// increments the counter before checking, the quest unlocks on the second entry.
        /// </summary>
        private const int DAILY_QUEST_CAMP_ENTRY_REQUIREMENT = 2;
        /// <summary>
        /// Local hour of day at which quests refresh; GetNextRefreshTime uses it.
        /// </summary>
        private const int DAILY_QUEST_REFRESH_TIME = 7;
        public DailyQuest quest { get; private set; }
        private readonly static Vector3 k_KalaSpawnPoint = new Vector3(5.6f, 5.9f, 0f);

        /// <summary>
        /// One key is picked uniformly for each new quest; GetQuestText prefixes it with "Script/".
        /// </summary>
        private readonly static string[] QUEST_TEXT_KEYS = new string[]
                                            {
                                                "Daily_Quest_Giver_Intro_01",
                                                "Daily_Quest_Giver_Intro_02",
                                                "Daily_Quest_Giver_Intro_03",
                                                "Daily_Quest_Giver_Intro_04",
                                                "Daily_Quest_Giver_Intro_05",
                                                "Daily_Quest_Giver_Intro_06",
                                                "Daily_Quest_Giver_Intro_07",
                                                "Daily_Quest_Giver_Intro_08",
                                                "Daily_Quest_Giver_Intro_09",
                                                "Daily_Quest_Giver_Intro_10",
                                            };
        /// <summary>
        /// Order matters: allData[0] is the fallback quest in ChooseNewQuest, and a copy of this
        /// list sets the iteration order for the weighted pick.
        /// </summary>
        private readonly List<DailyQuestData> allData = new List<DailyQuestData>();
        private readonly Dictionary<string, DailyQuestData> dataById = new Dictionary<string, DailyQuestData>();


        #region Existance
        public bool IsEnabled()
        {
            return quest.isEnabled;
        }

        /// <summary>
        /// Both the visit count and the quest's hasFeature flag must allow it.
        /// </summary>
        public bool CanEnable()
        {
            return quest.numOfTimesPlayerEnteredCamp >= DAILY_QUEST_CAMP_ENTRY_REQUIREMENT && quest.hasFeature;
        }


        public void Enable()
        {
            quest.isEnabled = true;
        }

        /// <summary>
        /// On unlock, the order is: enable, spawn ship, pick a quest, regenerate shop items, then
        /// send analytics. The analytics call reads activeQuestInfo, so it must come after
        /// ChooseNewQuest.
        /// </summary>
        public void OnEnterCamp()
        {
            quest.numOfTimesPlayerEnteredCamp++;
            if (!IsEnabled())
            {
                if (CanEnable())
                {
                    Enable();
                    SpawnShip();
                    ChooseNewQuest();
                    Component_NGUI_TimedShopMenu.GenerateItemsForSmartTimedShop();
                    GGAnalyticsHelper.SendDailyQuestEvent(quest.activeQuestInfo.questId, "visible");

                }
            }
            else
            {
                // After unlock, shop items are regenerated only when a new quest is picked;
                // otherwise they are restored from save.
                if (ShouldRefresh())
                {
                    ChooseNewQuest();
                    Component_NGUI_TimedShopMenu.GenerateItemsForSmartTimedShop();
                }
                else
                {
                    Component_NGUI_TimedShopMenu.LoadItemsForSmartTimedShopFromSave();
                }
            }
        }

        private void SpawnShip()
        {
            DrawnObject ship = DrawnObject.Create("Kala_Ship");


            ship.SetRootPosition(k_KalaSpawnPoint);
            ship.Root.GetComponent<Component_DailyQuest_Ship>().SpawnAnimation();

        }
        #endregion
        #region Quest Refresh

        /// <summary>
        /// A lastRefreshTime of 1970-01-01 marks state that has never refreshed. Otherwise a
        /// refresh is due once now is past 07:00 on the calendar day after the last refresh. For
        /// example, a refresh at 15:00 is next due at 07:00 the next day, and so is one made at
        /// 03:00, 28 hours later.
        /// </summary>
        public bool ShouldRefresh()
        {

            if (quest.lastRefreshTime == new DateTime(1970, 1, 1))
                return true;

            DateTime now = DateTime.Now;
            DateTime lastRefresh = quest.lastRefreshTime;
            if (now > GetNextRefreshTime())
                return true;

            return false;
        }
        #endregion
        #region Timer
        /// <summary>
        /// Returns TimeSpan.MinValue when lastRefreshTime is later than now, as after a clock
        /// change. The result goes negative when the refresh time has passed but no refresh has
        /// happened yet.
        /// </summary>
        public TimeSpan GetTimeRemaining()
        {
            DateTime now = DateTime.Now;
            DateTime lastRefresh = quest.lastRefreshTime;
            if (now > lastRefresh)
                return GetNextRefreshTime() - now;
            else
                return TimeSpan.MinValue;
        }

        /// <summary>
        /// Keeps only the date of the day after the last refresh and fixes the time at
        /// DAILY_QUEST_REFRESH_TIME.
        /// </summary>
        private DateTime GetNextRefreshTime()
        {
            DateTime nextDayStart = quest.lastRefreshTime.AddDays(1);
            return new DateTime(nextDayStart.Year, nextDayStart.Month, nextDayStart.Day, DAILY_QUEST_REFRESH_TIME, 0, 0, DateTimeKind.Local);
        }
        #endregion
        #region Notifications
        public bool ShouldShowNotLookedIndicator()
        {
            return !quest.playerHasLookedAtQuest;
        }

        public bool ShouldShowProgressIndicator()
        {
            return quest.playerHasLookedAtQuest;
        }

        /// <summary>
        /// HasQuest comes first so that IsCompleted and the camp count are never evaluated on a
        /// null activeQuestInfo.
        /// </summary>
        public bool ShouldShowCollectItemsButton()
        {
            return HasQuest() && !IsCompleted() && GetCountOfRequestedItemAvailableInCamp() > 0;
        }

        public bool ShouldShowCompleteQuestButton()
        {
            return HasQuest() && IsCompleted();
        }
        #endregion
        #region In Camp Methods
        /// <summary>
        /// Requires an active quest. It clears the not-looked indicator until the next
        /// ChooseNewQuest sets the flag back to false.
        /// </summary>
        public void OnQuestPopupOpen()
        {
            quest.playerHasLookedAtQuest = true;
            GGAnalyticsHelper.SendDailyQuestEvent(quest.activeQuestInfo.questId, "click");
        }

        public void OnTap()
        {
            if (Singleton<InLevel_UIEventHandler>.Exists)
            {
                Singleton<InLevel_UIEventHandler>.Instance.DailyQuestModal.Show();
            }
        }
        #endregion
        #region Quest Selction/Creation
        public bool HasQuest()
        {
            return quest.activeQuestInfo != null;
        }

        /// <summary>
        /// An active quest still in place here is reported as timed out and remembered as the
        /// previous one. After CompleteQuest, activeQuestInfo is already null and previousQuestId
        /// is already set.
        /// </summary>
        public DailyQuestActiveInfo ChooseNewQuest()
        {
            if (HasQuest())
            {
                GGAnalyticsHelper.SendDailyQuestEvent(quest.activeQuestInfo.questId, "time_out");
                quest.previousQuestId = quest.activeQuestInfo.questId;
            }


            List<DailyQuestData> possibleQuestPool = new List<DailyQuestData>(allData);

            //removes quests the player can't access given their progress in levels.
            possibleQuestPool = possibleQuestPool.Where(d => d.levelRange.Contains(LevelDataManager.GetNumLevelsWon())).ToList();

            //removes the quest the player had last time if it isn't the only viable option.
            if (!string.IsNullOrEmpty(quest.previousQuestId) && possibleQuestPool.Count > 1)
            {
                // The previous id must be a key in dataById. Remove does nothing if that quest was
                // already filtered out by level range.
                possibleQuestPool.Remove(dataById[quest.previousQuestId]);
            }

            //one more check to insure that you always have a quest to assigne, just in case level progression didn't fill pool as planned.
            if (possibleQuestPool.Count == 0)
            {
                // Needs at least one row in allData; the fallback ignores level range.
                possibleQuestPool.Add(allData[0]);
            }

            // The new quest starts a fresh refresh cycle and shows as not looked at.
            quest.activeQuestInfo = new DailyQuestActiveInfo(GetRandomQuest(possibleQuestPool), QUEST_TEXT_KEYS[UnityEngine.Random.Range(0, QUEST_TEXT_KEYS.Length)]);


            quest.lastRefreshTime = DateTime.Now;
            quest.playerHasLookedAtQuest = false;
            return quest.activeQuestInfo;

        }

        /// <summary>
        /// Weighted pick: a number in [0, sum of weights) is reduced by each weight until it falls
        /// below one. With weights 3, 1 and 6 (sum 10), a roll of 5 becomes 2 after the first
        /// entry, then 1 after the second, and 1 &lt; 6 picks the third. If every weight is zero,
        /// no entry passes the check and null is returned.
        /// </summary>
        private DailyQuestData GetRandomQuest(List<DailyQuestData> pool)
        {
            int sumOfWeights = pool.Sum(q => q.weight);
            int randomChoice = UnityEngine.Random.Range(0, sumOfWeights);

            foreach (DailyQuestData qd in pool)
            {
                if (randomChoice < qd.weight)
                {

                    return qd;
                }

                randomChoice = randomChoice - qd.weight;
            }

            return null;
        }
        #endregion
        #region Quest Delivery

        public int GetRemainingItemCount()
        {
            return quest.activeQuestInfo.requestedItemCount - quest.activeQuestInfo.collectedItemCount;
        }

        public int GetRequestItemCount()
        {
            return quest.activeQuestInfo.requestedItemCount;
        }

        public int GetCollectedItemCount()
        {
            return quest.activeQuestInfo.collectedItemCount;
        }

        public bool IsCompleted()
        {
            return quest.activeQuestInfo.collectedItemCount >= quest.activeQuestInfo.requestedItemCount;
        }
        #endregion
        #region Helper Methods (Many of these Could use Refinement)

        public string GetQuestText()
        {
            return "Script/" + quest.activeQuestInfo.questTextKey;
        }

        public string GetRequestedItemName()
        {
            return GetItemDefinition(quest.activeQuestInfo.requestedItemId).Name;
        }

        public MatchObjectDefinition GetRequestedItemDefinition()
        {
            return GetItemDefinition(quest.activeQuestInfo.requestedItemId);
        }

        public MatchObjectDefinition GetRewardItemDefinition()
        {
            return GetItemDefinition(quest.activeQuestInfo.rewardedItemId);
        }

        public int GetRequestedItemLevel()
        {
            return GetItemDefinition(quest.activeQuestInfo.requestedItemId).VisibleLevel;
        }

        public string GetRewardItemName()
        {


            return GetItemDefinition(quest.activeQuestInfo.rewardedItemId).Name;
        }

        public int GetRewardItemLevel()
        {
            return GetItemDefinition(quest.activeQuestInfo.rewardedItemId).VisibleLevel;
        }

        public int GetRewardItemCount()
        {
            return quest.activeQuestInfo.rewardItemCount;
        }


        /// <summary>
        /// bonusChance is compared as a percentage in ThrowDiceForBonus; here it is rounded for
        /// display.
        /// </summary>
        public int GetBonusChance()
        {

            return Mathf.RoundToInt(quest.activeQuestInfo.bonusChance);


        }

        public int GetNumOfHelp()
        {
            return quest.numOfQuestsCompleted;
        }

        public string GetTimeRemainingFormatted()
        {
            return GGEventDefinition.FormatTimeSpan(GetTimeRemaining());
        }

        public GameObject GetRequestItemPrefab()
        {
            return GetItemDefinition(quest.activeQuestInfo.requestedItemId).Prefab;
        }

        public GameObject GetRewardItemPrefab()
        {
            return GetItemDefinition(quest.activeQuestInfo.rewardedItemId).Prefab;
        }

        /// <summary>
        /// The ship counts as visible when at least one drawn object with the ship's definition
        /// exists.
        /// </summary>
        public bool IsVisible()
        {
            MatchObjectDefinition def = GetItemDefinition("Kala_Ship");

            return DrawnObject.DrawnObjectLists.ContainsKey(def) && DrawnObject.DrawnObjectLists[def].Count > 0;
        }

        /// <summary>
        /// Returns the first ship object and assumes one exists.
        /// </summary>
        public DrawnObject GetShip()
        {
            MatchObjectDefinition def = GetItemDefinition("Kala_Ship");
            return DrawnObject.DrawnObjectLists[def][0];
        }


        /// <summary>
        /// Counts requested items still alive in the camp, capped at what the quest still needs.
        /// For example, with 5 in camp, 4 requested and 1 collected, this returns 3.
        /// </summary>
        public int GetCountOfRequestedItemAvailableInCamp()
        {
            MatchObjectDefinition def = GetItemDefinition(quest.activeQuestInfo.requestedItemId);

            if (!DrawnObject.DrawnObjectLists.ContainsKey(def))
                return 0;

            List<DrawnObject> objs = DrawnObject.DrawnObjectLists[def].Where(d => !d.Dead).ToList();

            return Mathf.Clamp(objs.Count, 0, GetRemainingItemCount());

        }


        /// <summary>
        /// The count, the ship and the list of live items are captured before the optional 0.5
        /// second delay that lets the modal hide, so the delayed collection works on this snapshot.
        /// The list is ordered the same way as the counted items, so the first `collectedCount`
        /// entries are all live.
        /// </summary>
        public void CollectAvailableItemsFromCamp()
        {

            int collectedCount = Mathf.Min(GetCountOfRequestedItemAvailableInCamp(), GetRemainingItemCount());

            DrawnObject kalaShip = GetShip();
            MatchObjectDefinition def = GetItemDefinition(quest.activeQuestInfo.requestedItemId);

            List<DrawnObject> objs = DrawnObject.DrawnObjectLists[def].Where(d => !d.Dead).ToList();


            if (Singleton<InLevel_UIEventHandler>.Exists && Singleton<InLevel_UIEventHandler>.Instance.DailyQuestModal.gameObject.activeSelf)
            {
                Singleton<InLevel_UIEventHandler>.Instance.DailyQuestModal.Hide();

                LeanTween.delayedCall(.5f, () =>
               {
                   CollectItems(collectedCount, kalaShip, objs);
               });
            }
            else
            {
                CollectItems(collectedCount, kalaShip, objs);
            }

        }

        /// <summary>
        /// Each item gets a trail effect and tweens to the ship over 1 second. collectedItemCount
        /// rises only when each tween finishes, so IsCompleted turns true when the last item lands.
        /// The completion sound plays on every landing after the count reaches the request.
        /// </summary>
        private void CollectItems(int count, DrawnObject ship, List<DrawnObject> objs)
        {
            for (int i = 0; i < count; i++)
            {
                DrawnObject obj = objs[i];
                GameObject trail = Globals.CreateFromPrefab("ItemTrailFX");
                trail.transform.SetParent(obj.Root.transform);
                trail.transform.localPosition = Vector3.zero;

                LeanTween.move(obj.Root, ship.DrawnCenter, 1f).setEase(LeanTweenType.easeInOutCubic).setOnComplete(() =>
                {
                    obj.DestroyDrawnObject();
                    quest.activeQuestInfo.collectedItemCount++;
                    Globals.CreateFromPrefabAt("ItemHitFX", ship.DrawnCenter);
                    Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_Kala_ItemHitsShip, 1f);
                    if (IsCompleted())
                        Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_Kala_QuestConditionComplete, 1f);
                });
            }
        }

        /// <summary>
        /// One rucksack swoops from the ship to a free cell, holding rewardItemCount copies of the
        /// reward item, looked up by the name of the reward prefab. A second rucksack holds the
        /// bonus items if the roll succeeds. Analytics is sent before activeQuestInfo is cleared,
        /// because it reads the quest id. After this, HasQuest is false until the next refresh
        /// picks a quest.
        /// </summary>
        public void CompleteQuest()
        {
            if (Singleton<InLevel_UIEventHandler>.Exists && Singleton<InLevel_UIEventHandler>.Instance.DailyQuestModal.gameObject.activeSelf)
                Singleton<InLevel_UIEventHandler>.Instance.DailyQuestModal.Hide();

            DrawnObject obj = DrawnObject.CreateAtPointAndSwoopToFreeCell("QuestGiver_Rucksack", GetShip().DrawnCenter);
            obj.CustomLootBundle.Clear();
            for (int i = 0; i < quest.activeQuestInfo.rewardItemCount; i++)
            {
                obj.CustomLootBundle.AddLoot(DrawnObject.Create_SaveData(MatchObjectDefinition.Definitions[GetRewardItemPrefab().name]));
            }

            if (ThrowDiceForBonus())
            {
                DrawnObject bonusObj = DrawnObject.CreateAtPointAndSwoopToFreeCell("QuestGiver_Rucksack_Bonus", GetShip().DrawnCenter);
                bonusObj.CustomLootBundle.Clear();
                for (int i = 0; i < quest.activeQuestInfo.bonusItemCount; i++)
                    bonusObj.CustomLootBundle.AddLoot(DrawnObject.Create_SaveData(MatchObjectDefinition.Definitions[quest.activeQuestInfo.bonusItemId]));

            }

            GGAnalyticsHelper.SendDailyQuestEvent(quest.activeQuestInfo.questId, "collect");

            Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_Kala_TapCollectReward, 1f);
            quest.numOfQuestsCompleted++;
            quest.previousQuestId = quest.activeQuestInfo.questId;
            quest.activeQuestInfo = null;
        }

        /// <summary>
        /// Range(0, 100) yields 0 to 99, so a bonusChance of 25 succeeds on 25 of 100 values. A
        /// value of 0 or less never succeeds, and 100 or more always does.
        /// </summary>
        public bool ThrowDiceForBonus()
        {
            return UnityEngine.Random.Range(0, 100) < quest.activeQuestInfo.bonusChance;
        }


        #endregion



        private MatchObjectDefinition GetItemDefinition(string objId)
        {
            return MatchObjectDefinition.Definitions[objId];

        }

        /// <summary>
        /// Delegates to the quest state, which holds everything that is saved; the definitions are
        /// rebuilt from the spreadsheet on load.
        /// </summary>
        public SaveData_DailyQuest GetSaveDataObject()
        {
            return quest.GetSaveDataObject();
        }
    }
}
