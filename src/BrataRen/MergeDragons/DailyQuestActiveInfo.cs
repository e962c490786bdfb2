/*
 * Describes the quest currently offered to the player. The first constructor rolls a new quest
 * from DailyQuestData, picking a random requested count and random reward and bonus items. The
 * second restores an already-rolled quest from a save, so the rolls are not repeated after
 * loading.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BrataRen.MergeDragons
{
  public class DailyQuestActiveInfo
  {
    public string questId;
    public string questTextKey;
    public string requestedItemId;
    public int requestedItemCount;
    public int collectedItemCount;
    public string rewardedItemId;
    public int rewardItemCount;
    public float bonusChance;
    public string bonusItemId;
    public int bonusItemCount;

    public DailyQuestActiveInfo(DailyQuestData data, string questTextKey)
    {
      this.questTextKey = questTextKey;
      questId = data.questId;
      requestedItemId = data.requestedItemId;
      requestedItemCount = data.requestItemCount.Random();
      rewardedItemId = GetRandomLootItem(data.rewardLootTable);
      rewardItemCount = data.rewardItemCount;
      // This value is stored as a percentage, so a data value of 0.25 becomes 25. The save path
      // copies the scaled value back unchanged.
      bonusChance = data.bonusChance * 100f;
      bonusItemId = GetRandomLootItem(data.bonusLootTable);
      bonusItemCount = data.bonusItemCount;
    }

    public DailyQuestActiveInfo(SaveData_DailyQuest saveData)
    {
      questId = saveData.questId;
      questTextKey = saveData.questTextKey;
      requestedItemId = saveData.requestedItemId;
      requestedItemCount = saveData.requestedItemCount;
      collectedItemCount = saveData.collectedItemCount;
      rewardedItemId = saveData.rewardedItemId;
      rewardItemCount = saveData.rewardItemCount;
      bonusChance = saveData.bonusChance;
      bonusItemId = saveData.bonusItemId;
      bonusItemCount = saveData.bonusItemCount;
    }

    public override string ToString()
    {
      return string.Format("QuestId: {0}, QuestTextKey: {1}, RequestedItemId: {2}, RequestedItemCount: {3}, CollectedItemCount: {4}, RewardedItemId: {5}, RewardItemCount: {6}, BonusChance: {7}, BonusItemId: {8}, BonusItemCount: {9}",
        questId, questTextKey, requestedItemId, requestedItemCount, collectedItemCount, rewardedItemId, rewardItemCount, bonusChance, bonusItemId, bonusItemCount);
    }

    private string GetRandomLootItem(LootTable lootTable)
    {
      List<GameObject> loots = lootTable.GetAllLoots();
      // Random.Range with int arguments excludes the upper bound, so the index runs from 0 to
      // Count - 1. The item ID is the chosen prefab's name, and the table must hold at least one
      // loot.
      return loots[Random.Range(0, loots.Count)].name;
    }
  }
}
