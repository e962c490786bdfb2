using System;
using System.Linq;

using UnityEngine;

using BrataRen.MergeDragons;

/// <summary>
/// Loads and holds the level data, and tallies the stars earned across levels and home areas.
/// </summary>
public class LevelDataManager
{
    #region Constants / Fields

    private const string k_DataResourceFileName = "_Data_Levels";
    private const string k_LevelDataTabName = "Levels";

    /// <summary>
    /// Shared static store keyed by level id; every tally below walks these values.
    /// </summary>
    public static UberDictionary<string, LevelData> LevelData = new UberDictionary<string, LevelData>("LevelData", "LevelDataManager.cs");

    public static int TotalLevelStarsEarned = 0;
    public static int TotalLevelStarsPossible = 0;
    public static int TotalHomeStarsEarned = 0;
    public static int TotalHomeStarsPossible = 0;

    /// <summary>
    /// The level id that rewards are unlocked on.
    /// </summary>
    public const string LevelIDThatRewardsUnlockOn = "Level_Grasslands_3";

    /// <summary>
    /// When the player has 0 stars, they don't get to choose from more than 2 pick-and-choose-rewards.
    /// This constant stores a reference to that.
    /// </summary>
    public const int k_minPickAndChooseRewardsAllowed = 2;

    /// <summary>
    /// Max number of Pick and Choose rewards we ever intend to show.
    /// This is just a place to put some level of control on the max rewards shown.
    /// </summary>
    public const int k_maxPickAndChooseRewardsAllowed = 10;

    #region Global Stats

    public static bool AwaitingMasteryUpgradePopup = false;

    #endregion

    #endregion

    #region Initialization

    public LevelDataManager()
    {
    }

    #endregion

    #region Properties

    public static int TotalStarsEarned
    {
        get { return TotalLevelStarsEarned + TotalHomeStarsEarned; }
    }

    public static int TotalStarsPossible
    {
        get { return TotalLevelStarsPossible + TotalHomeStarsPossible; }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Loads all the level data from our resource file name.
    /// </summary>
    public static void LoadLevelData()
    {
        LoadSheet(k_LevelDataTabName);
        
        // Mastery is not checked on load, so loading never triggers a level-up popup.
        ReTallyNumStarsEarned(false);
    }

    /// <summary>
    /// Clears the level data.
    /// Loads all the level data from our active save file.
    /// </summary>
    public static void ReloadFromSave()
    {
        // Cleared before reloading because Add on an existing key would collide with ids already
        // present.
        LevelData.Clear();

        LoadSheet(k_LevelDataTabName);
        ReTallyNumStarsEarned(false);
    }

    internal static void SaveFileJustUpdated()
    {
        // Only this path compares mastery before and after, so a save update can raise the mastery
        // popup.
        ReTallyNumStarsEarned(true);
    }

    #endregion

    #region Private Static Methods

    private static void LoadSheet(string sheetName)
    {
        ExcelTextDatabase source = new ExcelTextDatabase(k_DataResourceFileName, sheetName);
        string levelId;
        foreach (ExcelRow row in source.Rows)
        {
            levelId = row["Level ID"].String();

            // Rows without an id are skipped as blank spreadsheet lines.
            if (levelId == string.Empty)
            {
                continue;
            }

            LevelData.Add(levelId, new LevelData(row));
        }
    }

    /// <summary>
    /// In almost every instance, you want to know if you've won at least once (as opposed to ever having completed at least one boss look for)
    /// since the first level of the boss battle goes to completion.  But if its a boss level, then ever having completed may also be valueable.
    /// </summary>
    /// <returns>
    /// The total number of Level that you've won at least once.  Note that this is won and don't care if you have or haven't completed all associated
    /// degrade chain boss battle goals.  Just that you've won each level.</returns>
    public static int GetNumLevelsWon()
    {
        int numLevelsWon = 0;
        foreach (LevelData val in LevelData.Values)
        {
            if (val.EverCompleted)
            {
                numLevelsWon++;
            }
        }

        return numLevelsWon;
    }

    public static void ReTallyNumStarsEarned(bool checkForMasteryUpgrade)
    {
        int levelMastery = 0;
        // Mastery must be read before the totals are recounted, since the comparison needs the old
        // star total.
        if (checkForMasteryUpgrade && MergeDragonsAppConfig.IS_NEW_DRAGON_SLEEPING_ACTIVE)
            levelMastery = SleepingTimeData.GetMasteryLevel(TotalStarsEarned);

        int sumOfStarsEarnedInAllLevels = 0;
        int numHomeStars = 0;

        foreach (LevelData each in LevelData.Values)
        {
            // The home the player is currently in is counted from live goal progress, because its
            // stored stats may lag behind. Other homes use saved stats; homes without stats fall
            // to the level branch.
            if (each.IsAHomeArea && Game.InAHomeArea && Game.Instance.CurrentLevel.ID == each.LevelID)
                numHomeStars += Game.Instance.CurrentLevel.Data.GoalsCompleteInAllChains;
            else if (each.IsAHomeArea && each.HomeStats != null)
                numHomeStars += each.HomeStats.m_starsEarned;
            else
                sumOfStarsEarnedInAllLevels += each.CombinedStarTotal;
        }

        TotalLevelStarsEarned = sumOfStarsEarnedInAllLevels;
        TotalHomeStarsEarned = numHomeStars;

        if (checkForMasteryUpgrade && MergeDragonsAppConfig.IS_NEW_DRAGON_SLEEPING_ACTIVE)
        {
            int newLevelMastery = SleepingTimeData.GetMasteryLevel(TotalStarsEarned);
            if (newLevelMastery > levelMastery)
            {
                GGDragonSleepingController.AwakeAllDragons();

                // Outside a home the popup is deferred through the flag so it can be shown later.
                if (Game.InAHomeArea)
                {
                    Singleton<InLevel_UIEventHandler>.Instance.ShowMasteryLevelUp();
                    Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_MasteryLevelUp, 1f);
                }
                else AwaitingMasteryUpgradePopup = true;
            }
        }
    }

    public static int GetTotalDragonPowerInAllCamps()
    {
        int powerInAllCamps = 0;
        foreach (LevelData each in LevelData.Values)
        {
            if (each.IsAHomeArea && each.HomeStats != null)
                powerInAllCamps += each.HomeStats.m_dragonPower;
        }
        return powerInAllCamps;
    }

    public static string GetIdOfBestHome()
    {
        // Fallback id when no home has stats.
        string bestHomeId = "MonsterHouse_1";
        // In a home or level, the best home is computed live; otherwise it comes from the first
        // home with saved stats.
        if (Game.InAHomeArea || Game.GameState == GameStateID.InLevel)
            bestHomeId = GGDragonSleepingController.CalculateIdOfBestHome();
        else
        {
            foreach (LevelData each in LevelData.Values)
            {
                if (each.IsAHomeArea && each.HomeStats != null)
                {
                    bestHomeId = each.HomeStats.m_bestHomeId;
                    break;
                }
            }
        }

        return bestHomeId;
    }

    public static int GetBestHomeDiscount()
    {
        int sleepDiscount = 0;
        if (Game.InAHomeArea || Game.GameState == GameStateID.InLevel)
        {
            string bestHomeId = GetIdOfBestHome();
            // The discount is stored in the definition's third float register and truncated to an
            // int.
            sleepDiscount = (int)MatchObjectDefinition.Definitions[bestHomeId].FloatRegister3;
        }
        else
        {
            foreach (LevelData each in LevelData.Values)
            {
                if (each.IsAHomeArea && each.HomeStats != null)
                {
                    sleepDiscount = each.HomeStats.m_homeSleepDiscount;
                    break;
                }
            }
        }

        return sleepDiscount;
    }

    /// <summary>
    /// Have you completed "Grasslands 3" yet?  Doesn't matter if level you were on was when your rewards unlocked.
    /// </summary>
    /// <returns>True if you can look at the reward screen.</returns>
    public static bool UnlockedRewardsYet()
    {
        // A missing entry reports an error but still unlocks rewards, so bad data never locks the
        // player out.
        if(!LevelData.ContainsKey(LevelIDThatRewardsUnlockOn))
        {
            GuiManager.ErrorMessage("Could not find Level ID Level_Grasslands_3 in the LevelData dictionary.");
            return true;
        }

        // Being in the unlocking level counts as unlocked before it is marked completed.
        if (Game.InLevelOrHome && Game.Instance.CurrentLevel.ID == LevelIDThatRewardsUnlockOn)
            return true;

        return LevelData[LevelIDThatRewardsUnlockOn].EverCompleted;
    }

    /// <summary>
    /// From the pick and choose rewards spreadsheet, this function determines how many choices to present to the player in this round
    /// of the Pick and Choose reward game.
    /// </summary>
    /// <returns>The number of rewards to pick.</returns>
    public static int GetNumPickAndChooseRewardsAllowed()
    {
        // See spreadsheet for Pick and Choose Rewards
        if (TotalStarsEarned < 1) return k_minPickAndChooseRewardsAllowed;
        else if (TotalStarsEarned < 25) return 3;
        else if (TotalStarsEarned < 50) return 4;
        else if (TotalStarsEarned < 75) return 5;
        else if (TotalStarsEarned < 100) return 6;
        else if (TotalStarsEarned < 150) return 7;
        else if (TotalStarsEarned < 200) return 8;
        else if (TotalStarsEarned < 300) return 9;

        // Return an absolute max amount of Pick and Choose rewards we ever are going to present.
        // Originally, this was meant to protect against game breakers where there just isn't enough
        // room on the screen to make choices on Pick and Choose Screen (auto-fit resource cells were 
        // 1/n width and this would get through all decimal precision as n gets bigger)
        return k_maxPickAndChooseRewardsAllowed;
    }

    #endregion

    #region Indexer

    /// <summary>
    /// Index into the dictionary of LevelData.  Shortcut accessor.
    /// </summary>
    /// <param name="indexer">Level ID</param>
    /// <returns>The level data, or null if the level has no data.</returns>
    public LevelData this[string indexer]
    {
        get
        {
            // Returns null with an error message instead of throwing on an unknown id.
            if (LevelData.ContainsKey(indexer)) return LevelData[indexer];
            GuiManager.ErrorMessage("Trying to access data for a level [" + indexer + "] that doesn't have data.");
            return null;
        }
    }

    #endregion
}
