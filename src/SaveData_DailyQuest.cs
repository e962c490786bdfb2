/*
 * Holds the daily-quest save state and converts it to and from a binary stream. Write emits a
 * format number, the global counters and flags, and then the current quest's fields only when
 * hasActiveQuest is set. Read consumes the same values in the same order, because the stream
 * carries no field names and must be read back exactly as it was written.
 */
using UnityEngine;

public class SaveData_DailyQuest
{
    public const int Format = 1;

    // global status

    public int numOfTimesPlayerEnteredCamp;
    public int numOfQuestsCompleted;
    public bool isEnabled;
    public bool hasFeature;
    public bool playerHasLookedAtQuest;

    public long lastRefreshTime;
    public string previousQuestId;

    public bool hasActiveQuest;

    // current quest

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

    // ========================================================================
    public SaveData_DailyQuest() { }

    /// <summary>
    /// Builds the object straight from a stream positioned at the start of a record that Write
    /// produced.
    /// </summary>
    public SaveData_DailyQuest(GGBinaryReader r)
    {
        Read(r);
    }

    public void Write(GGBinaryWriter w)
    {
        w.Write(Format);

        w.Write(numOfTimesPlayerEnteredCamp);
        w.Write(numOfQuestsCompleted);
        w.Write(isEnabled);
        w.Write(hasFeature);
        w.Write(playerHasLookedAtQuest);

        w.Write(lastRefreshTime);
        w.Write(previousQuestId);

        w.Write(hasActiveQuest);

        // With no active quest the record ends here, so questId through bonusItemCount are neither
        // written nor restored on reading; a freshly read object keeps them at null or zero.
        if(hasActiveQuest)
        {
            w.Write(questId);
            w.Write(questTextKey);
            w.Write(requestedItemId);
            w.Write(requestedItemCount);
            w.Write(collectedItemCount);

            w.Write(rewardedItemId);
            w.Write(rewardItemCount);

            w.Write(bonusChance);
            w.Write(bonusItemId);
            w.Write(bonusItemCount);
        }
    }

    /// <summary>
    /// The first int is the format number that Write puts first; reading it moves the stream past
    /// it so the following reads line up with the fields.
    /// </summary>
    public void Read(GGBinaryReader r)
    {
        int format = r.Read<int>();

        numOfTimesPlayerEnteredCamp = r.Read<int>();
        numOfQuestsCompleted = r.Read<int>();
        isEnabled = r.Read<bool>();
        hasFeature = r.Read<bool>();
        playerHasLookedAtQuest = r.Read<bool>();

        lastRefreshTime = r.Read<long>();
        previousQuestId = r.Read<string>();

        hasActiveQuest = r.Read<bool>();

        if(hasActiveQuest)
        {
            questId = r.Read<string>();
            questTextKey = r.Read<string>();
            requestedItemId = r.Read<string>();
            requestedItemCount = r.Read<int>();
            collectedItemCount = r.Read<int>();

            rewardedItemId = r.Read<string>();
            rewardItemCount = r.Read<int>();

            bonusChance = r.Read<float>();
            bonusItemId = r.Read<string>();
            bonusItemCount = r.Read<int>();
        }
    }
}
