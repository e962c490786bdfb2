/*
 * Holds a tier table loaded from a sheet. Each row gives a star threshold along with action
 * counts, sleep times and gem skip costs for each variant. Rows stay in sheet order, and the
 * lookups assume the thresholds rise from row to row. The mastery level is the number of rows
 * whose threshold is at or below the star count. The values for a star count come from the first
 * row whose threshold is above it, or from the last row. LoadData must run before any query.
 */
using System.Collections.Generic;

public class SleepingTimeData
{
   public enum SleepingTimeVariant
   {
      Low,
      Mid,
      High
   }

   public enum WorkCapacityVariant
   {
      VeryLow,
      Low,
      Mid,
      High
   }

   private const string k_DataResourceFileName = "_Data_SleepingTime";
   private const string k_LevelDataTabName = "SleepingTime";

   /// <summary>
   /// This stays null until LoadData runs.
   /// </summary>
   private static List<SleepingTimeData> _sleepingTimeData;

   public int StarThreshold;
   public int VeryLowActionCount;
   public int LowActionCount;
   public int MidActionCount;
   public int HighActionCount;
   public int LowSleepingTime;
   public int MidSleepingTime;
   public int HighSleepingTime;
   public int VeryLowGemSkipCost;
   public int LowGemSkipCost;
   public int MidGemSkipCost;
   public int HighGemSkipCost;
   
   public SleepingTimeData(ExcelRow row)
   {
      StarThreshold = (int)row["STAR AMOUNT"];
      VeryLowActionCount = (int)row["VERY LOW ACTION COUNT"];
      LowActionCount = (int)row["LOW ACTION COUNT"];
      MidActionCount = (int)row["MID ACTION COUNT"];
      HighActionCount = (int)row["HIGH ACTION COUNT"];
      LowSleepingTime = (int)row["LOW SLEEP TIME"];
      MidSleepingTime = (int)row["MID SLEEP TIME"];
      HighSleepingTime = (int)row["HIGH SLEEP TIME"];
      VeryLowGemSkipCost = (int)row["VERY LOW COST"];
      LowGemSkipCost = (int)row["LOW COST"];
      MidGemSkipCost = (int)row["MID COST"];
      HighGemSkipCost = (int)row["HIGH COST"];
   }
   
   /// <summary>
   /// With thresholds 0, 10 and 25, a count of 12 passes 0 and 10, giving level 2, progress 12-10 =
   /// 2 and pointsInTier 25-10 = 15. A count of 30 passes every row, giving level 3, progress 5 and
   /// pointsInTier 0.
   /// </summary>
   public static void GetMasteryLevelDataFromStarCount(int starCount, out int masteryLevel, out int progressInTier, out int pointsInTier)
   {
      int lastThreshold = 0;
      int currentThreshold = 0;
      int prevThreshold = 0;
      masteryLevel = 0;
      foreach (SleepingTimeData data in _sleepingTimeData)
      {
         currentThreshold = data.StarThreshold;
         if (data.StarThreshold > starCount)
            break;
            
         prevThreshold = data.StarThreshold;
         masteryLevel++;
      }
      progressInTier = starCount - prevThreshold;
      pointsInTier = currentThreshold - prevThreshold;
   }

   /// <summary>
   /// Counts the rows whose threshold is at or below the star count. With thresholds 0, 10 and 25,
   /// a count of 10 gives 2.
   /// </summary>
   public static int GetMasteryLevel(int starCount)
   {
      int level = 0;
      foreach (SleepingTimeData data in _sleepingTimeData)
      {
         if (data.StarThreshold > starCount)
            break;

         level++;
      }
      return level;
   }

   public static int GetSleepingTimeAtStarCount(int starCount, SleepingTimeVariant sleepingTimeVariant)
   {
      // The row is chosen by GetDataAtStarCount, and a variant outside the switch returns 0.
      SleepingTimeData data = GetDataAtStarCount(starCount);
      int sleepingTime = 0;
      switch (sleepingTimeVariant)
      {
         case SleepingTimeVariant.Low:
            sleepingTime = data.LowSleepingTime;
            break;
         case SleepingTimeVariant.Mid:
            sleepingTime = data.MidSleepingTime;
            break;
         case SleepingTimeVariant.High:
            sleepingTime = data.HighSleepingTime;
            break;
      }
      return sleepingTime;
   }

   public static int GetBaseWorkCapacityAtMasteryLevel(int masteryLevel, WorkCapacityVariant workCapacityVariant)
   {
      // The list is indexed directly, so a level of 2 reads the third row. That matches
      // GetDataAtStarCount for the same stars, as long as the level is below the row count.
      return GetActionCount(_sleepingTimeData[masteryLevel], workCapacityVariant);
   }

   public static int GetBaseWorkCapacityAtStarCount(int starCount, WorkCapacityVariant workCapacityVariant)
   {
      return GetActionCount(GetDataAtStarCount(starCount), workCapacityVariant);
   }

   private static int GetActionCount(SleepingTimeData data, WorkCapacityVariant workCapacityVariant)
   {
      int actionCount = 0;
      switch (workCapacityVariant)
      {
         case WorkCapacityVariant.VeryLow:
            actionCount = data.VeryLowActionCount;
            break;
         case WorkCapacityVariant.Low:
            actionCount = data.LowActionCount;
            break;
         case WorkCapacityVariant.Mid:
            actionCount = data.MidActionCount;
            break;
         case WorkCapacityVariant.High:
            actionCount = data.HighActionCount;
            break;
      }
      return actionCount;
   }

   public static int GetGemSkipCost(int starCount, WorkCapacityVariant workCapacityVariant)
   {
      SleepingTimeData data = GetDataAtStarCount(starCount);
      // The value starts at the VeryLow cost, so an unmatched variant returns that cost.
      int cost = data.VeryLowGemSkipCost;
      switch (workCapacityVariant)
      {
         case WorkCapacityVariant.VeryLow:
            cost = data.VeryLowGemSkipCost;
            break;
         case WorkCapacityVariant.Low:
            cost = data.LowGemSkipCost;
            break;
         case WorkCapacityVariant.Mid:
            cost = data.MidGemSkipCost;
            break;
         case WorkCapacityVariant.High:
            cost = data.HighGemSkipCost;
            break;
      }
      return cost;
   }

   // first tier whose threshold is above the star count, or the last tier
   private static SleepingTimeData GetDataAtStarCount(int starCount)
   {
      // With thresholds 0, 10 and 25, counts of 10 and 12 both pick the 25 row, because the test
      // is strictly greater. A count of 30 falls back to the last row. An empty table fails at the
      // fallback index.
      SleepingTimeData found = null;
      foreach (SleepingTimeData data in _sleepingTimeData)
      {
         if (data.StarThreshold > starCount)
         {
            found = data;
            break;
         }
      }

      if (found == null)
         found = _sleepingTimeData[_sleepingTimeData.Count - 1];

      return found;
   }

   public static void LoadData()
   {
      ExcelTextDatabase r_excel = new ExcelTextDatabase(k_DataResourceFileName, k_LevelDataTabName);
      // A new list replaces the old one, so reloading does not duplicate rows. Every row is
      // parsed, with none skipped.
      _sleepingTimeData = new List<SleepingTimeData>();
      foreach (ExcelRow r_row in r_excel.Rows)
         _sleepingTimeData.Add(new SleepingTimeData(r_row));
   }
}
