/*
 * Reads one quest definition from a spreadsheet row by column header. The reward and bonus loot
 * IDs are resolved to LootTable objects once, at load time.
 */
namespace BrataRen.MergeDragons
{
  public class DailyQuestData
  {
    public string questId;
    public RangeI levelRange;
    public int weight;
    public string requestedItemId;
    public RangeI requestItemCount;
    public string rewardLootID;
    public LootTable rewardLootTable;
    public int rewardItemCount;
    public float bonusChance;
    public string bonusLootID;
    public LootTable bonusLootTable;
    public int bonusItemCount;

    public DailyQuestData(ExcelRow excelRow)
    {
      questId = (string)excelRow["Quest ID"];
      levelRange = (RangeI)excelRow["Level Range"];
      weight = (int)excelRow["Weight"];
      requestedItemId = (string)excelRow["Requested Item ID"];
      // This is a range, not a count, and a concrete requested amount is drawn from it for each
      // rolled quest.
      requestItemCount = (RangeI)excelRow["Requested Amount Range"];
      rewardLootID = (string)excelRow["Reward 1 ID"];
      rewardLootTable = Globals.TryGetLoot(rewardLootID);
      rewardItemCount = (int)excelRow["Reward 1 Amount"];
      // The value is kept as read from the sheet, and DailyQuestActiveInfo multiplies it by 100
      // when a quest is rolled.
      bonusChance = (float)excelRow["Bonus Chance"];
      bonusLootID = (string)excelRow["Bonus Reward ID"];
      bonusLootTable = Globals.TryGetLoot(bonusLootID);
      bonusItemCount = (int)excelRow["Bonus Reward Amount"];
    }
  }
}
