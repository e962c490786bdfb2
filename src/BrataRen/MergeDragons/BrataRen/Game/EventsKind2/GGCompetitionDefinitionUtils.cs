/*
 * Picks competition-event rewards and spinner items from the event data held by the GGEventManager
 * singleton. A leaderboard rank is matched to the first reward whose ranking_required is above it.
 * Every item generator uses the same weighted draw: sum the weights, draw a random float up to
 * that total, then walk the candidates with a running sum until it exceeds the draw. Standard
 * spinner slots are also filtered by the level the score reaches in the thresholds, while premium
 * slots ignore level.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

namespace BrataRen.MergeDragons.BrataRen.Game.EventsKind2 {
	public class GGCompetitionDefinitionUtils {
		public GGCompetitionDefinitionUtils () {

		}
			
		public static LeaderboardReward[] GetLeaderboardRewards() {
			GGCompetitionDefinition competitionDefinition = Singleton<GGEventManager>.Instance.GetCompetitionDefinition ();
			return competitionDefinition.GetEventData().leaderboard_rewards;
		}

		/// <summary>
		/// Expects rewards sorted by ascending ranking_required, and the comparison is strict. With
		/// thresholds 3, 10, 50, rank 2 gets the first entry and rank 3 or 5 gets the second. Any
		/// rank of 50 or more logs a warning and returns null.
		/// </summary>
		public static LeaderboardReward GetRewardFromRank(LeaderboardReward[] leaderboardRewards, int ranking) {
			for (int i = 0; i < leaderboardRewards.Length; i++) {
				if (ranking < leaderboardRewards [i].ranking_required) {
					return leaderboardRewards [i];
				}
			}
			Debug.LogWarningFormat ("No rewards found for player at rank: {0}", ranking);
			return null;
		}

		public static string GenerateLevelItem() {
			GGCompetitionDefinition competitionDefinition = Singleton<GGEventManager>.Instance.GetCompetitionDefinition ();
			List<GeneratorItem> items = new List<GeneratorItem> ();
			float totalWeight = 0f;
			foreach (GeneratorItem item in competitionDefinition.GetEventData().generator_items) {
				items.Add (item);
				totalWeight += item.weight;
			}
			// With no generator items the total is 0 and the loop below selects nothing, so the
			// empty string is returned.
			float randomWeight = Random.Range (0f, totalWeight);
			totalWeight = 0f;
			string selectedItem = string.Empty;


			// Example: weights 1, 3, 6 give a total of 10. A draw of 2.5 is first exceeded at
			// running sum 4, so the second item wins, and each item wins with chance weight
			// divided by total.
			foreach (GeneratorItem item in items) {
				totalWeight += item.weight;
				if (totalWeight > randomWeight) {
					selectedItem = item.object_id;
					break;
				}
			}
			Debug.Log ("GeneratedItem: " + selectedItem);
			return selectedItem;
		}

        public static string[] GenerateStandardSpinnerItems(GGEventCustomData2 data, int score)
        {
            SpinnerItem[] items = data.standard_spinner_items;

            string[] itemsAtSlots = new string[GGCompetitionDefinition.NUMBER_OF_SPINNER_ITEMS];
            // GetLevelFromScore returns a zero-based index, and both it and the slot index are
            // shifted by one before matching. Level 0 therefore matches items with level 1, and
            // array index 0 matches slot 1.
            int level = GetLevelFromScore(data.level_thresholds, score);
            for (int i = 0; i < itemsAtSlots.Length; i++)
            {
                itemsAtSlots[i] = GetItemAtLevelAndSlot(items, level + 1, i + 1);
            }

            return itemsAtSlots;
        }

        public static string[] GeneratePremiumSpinnerItems(GGEventCustomData2 data)
        {
            SpinnerItem[] items = data.premium_spinner_items;

            string[] itemsAtSlots = new string[GGCompetitionDefinition.NUMBER_OF_SPINNER_ITEMS];
            for (int i = 0; i < itemsAtSlots.Length; i++)
            {
                // Level -1 makes GetItemAtLevelAndSlot accept every level, so only the slot
                // filters premium items.
                itemsAtSlots[i] = GetItemAtLevelAndSlot(items, -1, i + 1);
            }

            return itemsAtSlots;
        }

        private static string GetItemAtLevelAndSlot(SpinnerItem[] items, int level, int slot)
        {
            List<SpinnerItem> itemsAtLevelAndSlot = new List<SpinnerItem>();
            float totalWeight = 0;
            foreach (SpinnerItem item in items)
            {
                // An item qualifies when its slot matches and one of three holds: its level equals
                // the requested one, the request is -1, or the item's own level is -1, which marks
                // it as valid at every level.
                if (item.slot == slot)
                    if (item.level == level || level == -1 || item.level == -1)
                    {
                        itemsAtLevelAndSlot.Add(item);
                        totalWeight += item.weight;
                    }
            }

            float randomWeight = Random.Range(0f, totalWeight);
            totalWeight = 0f;

            string selectedItem = string.Empty;

            foreach (var itemAtSlot in itemsAtLevelAndSlot)
            {
                totalWeight += itemAtSlot.weight;
                if (totalWeight > randomWeight)
                {
                    selectedItem = itemAtSlot.object_id;
                    break;
                }
            }
            Debug.LogFormat("SelectedItem {0}, level {1}, RandomWeight {2}, Total Weight {3}, Slot{4}", selectedItem, level, randomWeight, totalWeight, slot);

            // Nothing is selected when no item fits the slot or the matching weights total zero.
            // The fixed fallback id then keeps the slot from ever being empty.
            if (string.IsNullOrEmpty(selectedItem))
            {
                Debug.LogWarning(string.Format("Item not generated at slot: {0}", slot));
                selectedItem = "Dreamflower_3";
            }

            return selectedItem;
        }

        /// <summary>
        /// Returns the index of the first threshold the score is below, and the last index when the
        /// score reaches them all. With thresholds 100, 300, 600, score 50 gives 0, 250 gives 1 and
        /// 700 gives 2. An empty array gives -1.
        /// </summary>
        public static int GetLevelFromScore(int[] thresholds, int score) {
			int selectedLevel = thresholds.Length - 1;
			for (int i = 0; i < thresholds.Length; i++) {
				if (score < thresholds[i]) {
					selectedLevel = i;
					break;
				}
			}
			return selectedLevel;
		}

		public static LootBundle GetGeneratorLootBundle(){
			

			LootBundle newLootBundle = new LootBundle();
			// Each of the three items is an independent GenerateLevelItem draw, so the bundle can
			// hold duplicates.
			int itemsInRewardsChest = 3;
			for (int i = 0; i < itemsInRewardsChest; i++) {
				newLootBundle.AddLoot (PrefabDB.GetPrefab (GenerateLevelItem ()));
			}

			return newLootBundle;
		}
	}
}
