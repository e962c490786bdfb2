/*
 * Tracks a player's daily-quest state and converts it to and from SaveData_DailyQuest. Loading
 * copies the flat save fields in and rebuilds a DailyQuestActiveInfo only when the save marks a
 * quest as active. Saving copies the same fields back and flattens the active quest's fields into
 * the save object, so a field added here must be handled in both directions.
 */
using System;

namespace BrataRen.MergeDragons
{
  public class DailyQuest
  {
    public int numOfTimesPlayerEnteredCamp;
    public int numOfQuestsCompleted;
    public bool isEnabled;
    public bool hasFeature;
    public bool playerHasLookedAtQuest;
    public DailyQuestActiveInfo activeQuestInfo;
    /// <summary>
    /// This default is used until a save is loaded. It is a valid file time, which ToFileTime needs
    /// when saving.
    /// </summary>
    public DateTime lastRefreshTime = new DateTime(1970, 1, 1);
    public string previousQuestId = string.Empty;

    public DailyQuest(bool hasFeature)
    {
      this.hasFeature = hasFeature;
    }

    public DailyQuest(SaveData_DailyQuest saveData)
    {
      // Loading from a save always sets hasFeature to true, and the saved hasFeature value is not
      // read here.
      hasFeature = true;
      numOfTimesPlayerEnteredCamp = saveData.numOfTimesPlayerEnteredCamp;
      numOfQuestsCompleted = saveData.numOfQuestsCompleted;
      isEnabled = saveData.isEnabled;
      playerHasLookedAtQuest = saveData.playerHasLookedAtQuest;
      // The save stores this time as a Windows file time (a long). It is converted back to local
      // time here and produced by ToFileTime when saving.
      lastRefreshTime = DateTime.FromFileTime(saveData.lastRefreshTime);
      previousQuestId = saveData.previousQuestId;

      if (saveData.hasActiveQuest)
        activeQuestInfo = new DailyQuestActiveInfo(saveData);
    }

    public SaveData_DailyQuest GetSaveDataObject()
    {
      var data = new SaveData_DailyQuest();
      data.numOfTimesPlayerEnteredCamp = numOfTimesPlayerEnteredCamp;
      data.numOfQuestsCompleted = numOfQuestsCompleted;
      data.isEnabled = isEnabled;
      data.hasFeature = hasFeature;
      data.playerHasLookedAtQuest = playerHasLookedAtQuest;
      data.lastRefreshTime = lastRefreshTime.ToFileTime();
      data.previousQuestId = previousQuestId;
      // A null activeQuestInfo gives hasActiveQuest = false, and the quest fields below then keep
      // their defaults.
      data.hasActiveQuest = activeQuestInfo != null;

      if (data.hasActiveQuest)
      {
        data.questId = activeQuestInfo.questId;
        data.questTextKey = activeQuestInfo.questTextKey;
        data.requestedItemId = activeQuestInfo.requestedItemId;
        data.requestedItemCount = activeQuestInfo.requestedItemCount;
        data.collectedItemCount = activeQuestInfo.collectedItemCount;
        data.rewardedItemId = activeQuestInfo.rewardedItemId;
        data.rewardItemCount = activeQuestInfo.rewardItemCount;
        data.bonusChance = activeQuestInfo.bonusChance;
        data.bonusItemId = activeQuestInfo.bonusItemId;
        data.bonusItemCount = activeQuestInfo.bonusItemCount;
      }

      return data;
    }

    public override string ToString()
    {
      return string.Format("NumOfTimesPlayerEnteredCamp: {0}, NumOfQuestsCompleted: {1}, IsEnabled: {2}, PlayerHasLookedAtQuest: {3}, LastRefreshTime: {4}, ActiveQuestInfo: {5}, PreviousQuestId: {6}",
        numOfTimesPlayerEnteredCamp, numOfQuestsCompleted, isEnabled, playerHasLookedAtQuest, lastRefreshTime, activeQuestInfo, previousQuestId);
    }
  }
}
