/*
 * Tracks alarm-clock bonuses: it decides when one spawns on the board as the star count passes
 * fixed goals, records purchases, and keeps the sleep reduction they grant. All state lives in
 * static fields that OnLoad fills from player save data and OnSave writes back, so OnLoad must run
 * before the spawn or purchase paths read it. OnStarCountUpdated and OnEnterHome both go through
 * CanSpawnAlarm and GetAwardingStarGoals and then call SpawnFor, which marks each goal as used so
 * it is not awarded again. OnPurchaseAlarm and OnAlarmsMerge change the reduction and save at
 * once.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BrataRen.MergeDragons
{
    public static class GGAlarmClockManager
    {
		/// <summary>
		/// GetSleepReduction returns this value; OnPurchaseAlarm sets it to 15 per distinct
		/// purchase and OnAlarmsMerge sets it to 50.
		/// </summary>
		private static int totalSleepReduction = 0;

        /// <summary>
        /// Three purchasable alarms, kept in order; GetNextAlarmClock returns the first eligible
        /// one, and the count of three caps how many can be bought or be on the board at once.
        /// </summary>
        private static readonly List<GGAlarmClock> alarmClocks = new List<GGAlarmClock>
        {
            new GGAlarmClock("alarm_bonus_1", "alarm_bonus_1", "Alarm_Bonus_0", 15, 30 * 60, 75),
            new GGAlarmClock("alarm_bonus_2", "alarm_bonus_2", "Alarm_Bonus_0", 15, 2 * 60 * 60, 25),
            new GGAlarmClock("alarm_bonus_3", "alarm_bonus_3", "Alarm_Bonus_0", 15, 24 * 60 * 60, 0)
        };

        public static void OnLoad(SaveData_PlayerData playerData)
        {
            // Copying into new sets drops any duplicate entries in the saved lists.
            spawnedStarGoals = new HashSet<int>(playerData.spawnedStarGoals);
            purchasedAlarmIds = new HashSet<string>(playerData.purchasedAlarmIds);
            totalSleepReduction = playerData.totalSleepReduction;
        }

        public static void OnSave(SaveData_PlayerData playerData)
        {
            playerData.spawnedStarGoals = spawnedStarGoals.ToList();
            playerData.purchasedAlarmIds = purchasedAlarmIds.ToList();
            playerData.totalSleepReduction = totalSleepReduction;
        }

        /// <summary>
		/// Retrieve the first alarm clock that has not yet been purchased and is not currently a building on the board.
		/// </summary>
		public static GGAlarmClock GetNextAlarmClock()
        {
            // Skips entries whose store id is in purchasedAlarmIds, then those already attached to
            // a bonus on a board cell, and returns null when none are left; Except compares by the
            // type's own equality and also removes duplicates.
            return alarmClocks
                .Where((a) => !purchasedAlarmIds.Contains(a.iapId)) // Never Purchased
                .Except(
                    from a in GetAlarmBonusesOnBoard()
                    where a.alarmClock != null
                    select a.alarmClock
                ) // Not already on the board
                .FirstOrDefault();
        }

        /// <summary>
        /// Star thresholds in ascending order; each can award at most one alarm, and
        /// GetAwardingStarGoals takes them from the front, so lower goals are served first.
        /// </summary>
        private static readonly List<int> starGoals = new List<int>
        {
            10, 15, 22, 40, 55, 70, 125, 135, 145
        };

        /// <summary>
        /// Known alarm bonus purchased
        /// </summary>
        private static HashSet<string> purchasedAlarmIds = new HashSet<string>();

        /// <summary>
        /// Alarms already spawned for a star goal
        /// </summary>
        private static HashSet<int> spawnedStarGoals = new HashSet<int>();

        public static GGAlarmClock GetAlarmClockWithId(string id)
        {
            return alarmClocks.FirstOrDefault(a => a.id.Equals(id));
        }

        public static GGAlarmClock GetAlarmClockWithStoreId(string storeId)
        {
            return alarmClocks.FirstOrDefault(a => a.iapId.Equals(storeId));
        }

        /// <summary>
		/// Callback to evaluate if a new alarm clock should spawn.
        /// Should be called after the star count is updated.
		/// </summary>
		public static void OnStarCountUpdated()
        {
            // The guards run in this order and each one ends the call: spawning needs the feature
            // on, a home area and room for another alarm.
            if (!IsEnabled())
                return;

            if (!IsInHome())
                return;

            if (!CanSpawnAlarm())
                return;

            var goals = GetAwardingStarGoals(GetStarCount());
            foreach (var goal in goals)
                SpawnFor(goal);
        }

        private static IEnumerable<int> GetAwardingStarGoals(int starCount)
        {
            var boardAlarmsCount = GetAlarmBonusCountOnBoard();
            var purchasedAlarmsCount = purchasedAlarmIds.Count;
            // Room left is three minus the alarms on the board (orbs included) and the alarms
            // bought, kept between 0 and 3. For example, one on the board and one bought leaves 1,
            // so with 30 stars and goal 10 already spawned only goal 15 is returned, not 22.
            var remainingAlarmsCount = Mathf.Clamp(alarmClocks.Count - (boardAlarmsCount + purchasedAlarmsCount), 0, 3);
            return starGoals
                .Where((s) => s <= starCount)
                .Except(spawnedStarGoals)
                .Take(remainingAlarmsCount);
        }

        /// <summary>
        /// True if the clock and bonus features are enabled.
        /// </summary>
        private static bool IsEnabled()
        {
            return MergeDragonsAppConfig.ALARM_BONUSES_ENABLED;
        }

        private static bool HasRemainingAlarms()
        {
            return purchasedAlarmIds.Count < alarmClocks.Count;
        }

        private static bool HasRemainingStarGoals()
        {
            return spawnedStarGoals.Count < starGoals.Count;
        }

        private static bool CanSpawnAlarm()
        {
            // Spawning stops once every alarm is bought, every goal is used, or three alarm
            // bonuses are on the board or in orbs.
            return HasRemainingAlarms() && HasRemainingStarGoals() && GetAlarmBonusCountOnBoard() < 3;
        }

        /// <summary>
        /// Called when the player enters the home scene
        /// </summary>
        public static void OnEnterHome()
        {
            if (!IsEnabled())
                return;
            
            if (!CanSpawnAlarm())
                return;

            var stars = GetStarCount();
            // Every goal except the last three that the current stars already reach is marked as
            // spawned without creating an alarm, so here only the last three goals can award one;
            // for example, with 130 stars goals 10 to 70 are marked and goal 125 spawns an alarm.
            var thresholds = from g in starGoals.Take(starGoals.Count - 3)
                             where g <= stars && !spawnedStarGoals.Contains(g)
                             select g;
            foreach (var th in thresholds)
                spawnedStarGoals.Add(th);

            var goals = GetAwardingStarGoals(stars);
            foreach (var goal in goals)
                SpawnFor(goal);
        }

        /// <summary>
		/// Called upon successful purchase of an alarm.
		/// </summary>
		public static void OnPurchaseAlarm(string alarmStoreId)
        {
            // Expects alarmStoreId to match one of the entries; the entry's id, not its store id,
            // is what gets recorded.
            var alarmClock = GetAlarmClockWithStoreId(alarmStoreId);
            purchasedAlarmIds.Add(alarmClock.id);
            // Recomputed from the size of the set, so buying the same id again adds nothing; for
            // example, two distinct purchases give 30.
            totalSleepReduction = purchasedAlarmIds.Count * 15;
            // Saved before the board is touched, so the record does not depend on being in a home
            // area.
            GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());
            if (IsInHome())
            {
                // In a home area the board bonus tied to this alarm, if there is one on a cell, is
                // removed, and an Alarm_Bonus_1 object is placed in a free cell with the impact
                // particle.
                var bonus = GetInGameAlarmBonusWithId(alarmClock.id);
                if (bonus != null) bonus.drawnObject.DestroyDrawnObject();
                const string altName = "Alarm_Bonus_1";
                var particle = PrefabDB.GetPrefab("ParticleRoot_EarthImpact");
                var prefab = PrefabDB.GetPrefab(altName);
                DrawnObject.CreateInFreeCell(prefab, particle, true, true, false, default(Vector3), -0.5f);
            }

            Modal_TimedBonus.Event_PurchaseSuccess(alarmClock);
        }

        /// <summary>
        /// Try to find an existing alarm bonus on the board
        /// </summary>
        /// <returns>null if not found.</returns>
        private static Component_AlarmBonus GetInGameAlarmBonusWithId(string alarmId)
        {
            foreach (var bonus in GetAlarmBonusesOnBoard())
            {
                if (bonus.alarmClock != null && bonus.alarmClock.id.Equals(alarmId))
                    return bonus;
            }

            return null;
        }

        private static int GetAlarmBonusCountOnBoard()
        {
            // Counts bonuses on cells plus orbs that hold one, so alarms waiting in orbs also
            // count toward the limit of three.
            return GetAlarmBonusesOnBoard().Count() + GetAlarmBonusesInsideOrbs().Count();
        }

        private static IEnumerable<Component_AlarmBonus> GetAlarmBonusesOnBoard()
        {
            // Unity's FindObjectsOfType scans the loaded scene for active components on every
            // call; only those flagged isOnCell are kept.
            return from a in Object.FindObjectsOfType<Component_AlarmBonus>()
                   where a.isOnCell
                   select a;
        }

        /// <summary>
		/// Return all alarm bonuses currently stored in orbs on the board.
		/// </summary>
		public static IEnumerable<DrawnObject> GetAlarmBonusesInsideOrbs()
        {
            // Keeps orbs whose DrawnObject carries custom loot whose first prefab is named
            // Alarm_Bonus_0, the same prefab that SpawnFor creates.
            return from obj in Object.FindObjectsOfType<LootOrb>()
                   select obj.GetComponent<DrawnObject>()
                       into obj
                   where obj.HasCustomLoot
                   select obj
                       into obj
                   where obj.CustomLootBundle.GetPrefabAtIndex(0).name.Equals("Alarm_Bonus_0")
                   select obj;
        }

        /// <summary>
		/// Callback to evaluate if alarms merged
		/// </summary>
		public static void OnAlarmsMerge()
        {
            // Replaces the purchase-based value with a fixed 50 instead of adding to it, then
            // saves at once.
            totalSleepReduction = 50;
            GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());
        }

        public static int GetSleepReduction()
        {
            return totalSleepReduction;
        }

        private static bool IsInHome()
        {
            return Game.InAHomeArea; 
        }

        private static int GetStarCount()
        {
            return Game.Instance.CurrentLevel.Data.GoalsCompleteInAllChains; 
        }

        private static void SpawnFor(int starGoal)
        {
            // The goal is recorded first, and this set keeps GetAwardingStarGoals from returning
            // it again; the new object then gets the star-impact sound at its root.
            spawnedStarGoals.Add(starGoal);
            const string name = "Alarm_Bonus_0";
            var impact = PrefabDB.GetPrefab("ParticleRoot_EarthImpact");
            var prefab = PrefabDB.GetPrefab(name);
            var obj = DrawnObject.CreateInFreeCell(prefab, impact, true, true, false, default(Vector3), -0.5f);
            Singleton<AudioManager>.Instance.PlayAt(Singleton<AudioManager>.Instance.SFX_StarImpact, obj.Root);
        }
    }
}
