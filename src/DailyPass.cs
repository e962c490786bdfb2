/*
 * Tracks a purchased daily gem subscription as a single static Instance. A purchase or a load
 * creates it. HasGemsToCollectToday first subtracts missed days and then decides whether today's
 * gems are still due, and TryGiveTodaysGems credits them and advances the counters.
 * GetSaveDataObject drops expired passes, so loading then leaves Instance null.
 */
using System;

public class DailyPass
{
  public static DailyPass Instance;

  public int GemsPerDay;
  public int TotalDaysStartedWith;
  public int DaysCollected;
  public int DaysLeftToCollect;
  public DateTime CreationTime;
  public DateTime LastCollectedTime;
  public DateTime LastUpdatedTime;

  /// <summary>
  /// Example: a 30-day pass with 10 days collected and 15 days left gives 5 missed days.
  /// </summary>
  public int DaysMissed { get { return TotalDaysStartedWith - DaysCollected - DaysLeftToCollect; } }
  public bool CollectedToday
  {
    get
    {
      if (DaysCollected == 0)
        return false;

      return Globals.IsToday(LastCollectedTime);
    }
  }

  // This object gets created when a DailyPass is purchased
  private DailyPass() { }
  /// <summary>
  /// Both counters start at the subscription length. LastCollectedTime keeps its default, but
  /// CollectedToday returns false because DaysCollected is 0.
  /// </summary>
  private DailyPass(PremiumCurrencyPackDefinition def)
  {
    GemsPerDay = def.NumberOfGems;
    TotalDaysStartedWith = def.SubscriptionDays;
    DaysLeftToCollect = def.SubscriptionDays;
    DaysCollected = 0;
    CreationTime = DateTime.Now;
    LastUpdatedTime = DateTime.Now;
  }

  public static void NewDailyPassPurchased(PremiumCurrencyPackDefinition def)
  {
    if (Instance != null)
    {
      GuiManager.ErrorMessage("New Daily Pass purchased while there is an existing one still. This should not be possible.");
      return;
    }

    // The error is reported, but the pass is still created from def.
    if (!def.IsSubscription)
      GuiManager.ErrorMessage("Trying to init a Daily Pass with a PremiumCurrencyDef that isn't a subscription.");

    Instance = new DailyPass(def);

    BrataRen.MergeDragons.GGAnalyticsHelper.SendStoreFunnelIAPEvent("iap", "success", def,
      Game.GameState != GameStateID.WorldMap ? "in_game" : "map");

    ShowDailyGemsCollectedDialogAndTryGiveGems();
  }

  public static bool HasGemsToCollectToday()
  {
    if (Instance == null)
      return false;

    // This is checked before missed days are updated, so a pass already collected today returns
    // false without touching the counters.
    if (Instance.CollectedToday)
      return false;

    Instance.UpdateMissedDays();

    if (Instance.DaysLeftToCollect <= 0)
      return false;

    return true;
  }

  public static void ShowDailyGemsCollectedDialogAndTryGiveGems()
  {
    if (Instance == null)
      return;

    Instance.TryGiveTodaysGems();

    if (Game.InWorld)
      Singleton<WorldMap_UIEventHandler>.Instance.Modal_CollectDailyGems.Show();
    else if (Game.InLevelOrHome)
      Singleton<InLevel_UIEventHandler>.Instance.Modal_CollectDailyGems.Show();
    //don't show in the other levels
  }

  public void TryGiveTodaysGems()
  {
    // This goes through the static Instance check, which also applies missed days before any gems
    // are given.
    if (!HasGemsToCollectToday())
      return;

    Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_CollectDailyGems, 1);

    Currencies.Credit(CurrencyID.Premium, GemsPerDay,
      BrataRen.MergeDragons.EnumEconEarnType.DAILY);

    DaysCollected++;
    DaysLeftToCollect--;
    LastCollectedTime = DateTime.Now;
    LastUpdatedTime = DateTime.Now;
  }

  private void UpdateMissedDays()
  {
    // Example: if DaysAgo reports 3, two whole days were skipped and DaysLeftToCollect drops by 2,
    // while a value of 0 or 1 changes nothing. DaysLeftToCollect can fall below zero, and callers
    // treat that as expired.
    var daysAgoDiff = Globals.DaysAgo(LastUpdatedTime) - 1;
    if (daysAgoDiff <= 0)
      return;

    DaysLeftToCollect -= daysAgoDiff;
    LastUpdatedTime = DateTime.Now;
  }

  public static void Debug_ClearDailyPass()
  {
    Instance = null;
  }
  public static void Debug_SetDaysLeft(int numDaysLeft)
  {
    if (Instance == null)
      return;

    Instance.DaysLeftToCollect = numDaysLeft;
  }
  public static void Debug_SetTodayAsNotCollected()
  {
    if (Instance == null)
      return;

    if (!HasGemsToCollectToday())
      Instance.LastCollectedTime = DateTime.Now.AddDays(-1); //set last collected day to yesterday
  }

  public static SaveData_DailyPass GetSaveDataObject()
  {
    if (Instance == null)
      return null;

    if (Instance.DaysLeftToCollect <= 0)
      return null;

    // set data object here
    var data = new SaveData_DailyPass();
    data.GemsPerDay = Instance.GemsPerDay;
    data.TotalDaysStartedWith = Instance.TotalDaysStartedWith;
    data.DaysCollected = Instance.DaysCollected;
    data.DaysLeftToCollect = Instance.DaysLeftToCollect;
    data.CreationTime = Instance.CreationTime;
    data.LastCollectedTime = Instance.LastCollectedTime;
    data.LastUpdatedTime = Instance.LastUpdatedTime;

    return data;
  }

  public static void InitFromSaveData(SaveData_DailyPass data)
  {
    if (data == null)
      return;

    Instance = new DailyPass();
    Instance.GemsPerDay = data.GemsPerDay;
    Instance.TotalDaysStartedWith = data.TotalDaysStartedWith;
    Instance.DaysCollected = data.DaysCollected;
    Instance.DaysLeftToCollect = data.DaysLeftToCollect;
    Instance.CreationTime = data.CreationTime;
    Instance.LastCollectedTime = data.LastCollectedTime;
    Instance.LastUpdatedTime = data.LastUpdatedTime;

    // Applies the days missed while the game was closed, straight after loading.
    Instance.UpdateMissedDays();
  }
}
