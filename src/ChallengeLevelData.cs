/// <summary>
/// Holds one challenge level's reward, duplicate cost in gems, difficulty and base time limits,
/// filled from a spreadsheet row by the constructor or directly through Init. TimeLimit scales the
/// base time by the static Variant, read once from MergeDragonsAppConfig when the type is first
/// used, so later setting changes don't reach it.
/// </summary>
public class ChallengeLevelData
{
    public MatchObjectDefinition Reward;
    public int RewardDupeCostGems;
    public ChallengeLevelDifficultyID Difficulty;
    private float m_timeLimit;
    private float m_v1TimeLimit;
    public static ChallengeLevelV2VariantID Variant = BrataRen.MergeDragons.MergeDragonsAppConfig.CHALLENGE_LEVEL_VARIANT;

    public ChallengeLevelData() { }

    public ChallengeLevelData(ExcelRow row, string challengeIndex, float timeLimit, ChallengeLevelDifficultyID difficulty, float v1TimeLimit)
    {
        // Columns are named by suffixing the index: with "2" it reads "Challenge Reward 2" and
        // "Reward Dupe Cost Gems 2"; the casts throw if a cell holds another type.
        Init(timeLimit, (string)row["Challenge Reward " + challengeIndex], (int)row["Reward Dupe Cost Gems " + challengeIndex], difficulty, v1TimeLimit);
    }

    public float TimeLimit
    {
        get 
        {
            if (Variant == ChallengeLevelV2VariantID.Variant2_Normal)
            {
                // With a base of 100 s: Variant2_Normal gives 125; Variant3_Harder gives 75, 85 or
                // 90 for Level1–3; Variant4 gives 125 only at Level1.
                return UnityEngine.Mathf.Round(m_timeLimit * 1.25f);
            }
            else if (Variant == ChallengeLevelV2VariantID.Variant4_EasierFirstPartOnly)
            {
                if (Difficulty == ChallengeLevelDifficultyID.Level1)
                    return UnityEngine.Mathf.Round(m_timeLimit * 1.25f);
                else
                    return m_timeLimit;
            }
            else if (Variant == ChallengeLevelV2VariantID.Variant3_Harder)
            {
                if (Difficulty == ChallengeLevelDifficultyID.Level1)
                    return UnityEngine.Mathf.Round(m_timeLimit * 0.75f);
                else if (Difficulty == ChallengeLevelDifficultyID.Level2)
                    return UnityEngine.Mathf.Round(m_timeLimit * 0.85f);
                else if (Difficulty == ChallengeLevelDifficultyID.Level3)
                    return UnityEngine.Mathf.Round(m_timeLimit * 0.9f);
                else
                {
                    GuiManager.ErrorMessage("Unknown Challenge Time Difficulty ID: " + Difficulty);
                    return m_timeLimit;
                }
            }
            else if (Variant == ChallengeLevelV2VariantID.Variant5_V1TimesPlus2Levels)
            {
                if (Difficulty == ChallengeLevelDifficultyID.Level1)
                    return m_v1TimeLimit;
                else
                    return m_timeLimit;
            }
            // Any other variant uses the base limit unchanged.
            return m_timeLimit;
        }
    }

    public void Init(float timeLimitSeconds, string rewardID, int rewardDupeCost, ChallengeLevelDifficultyID difficulty, float v1TimeLimit)
    {
        this.m_timeLimit = timeLimitSeconds;
        this.m_v1TimeLimit = v1TimeLimit;
        this.Difficulty = difficulty;

        // A missing reward id reports an error and leaves Reward null, but the gem cost is still
        // stored.
        if (!MatchObjectDefinition.Definitions.ContainsKey(rewardID))
        {
            GuiManager.ErrorMessage("Challenge Level Data cannot find reward by ID: " + rewardID);
        }
        else
            this.Reward = MatchObjectDefinition.Definitions[rewardID];
        this.RewardDupeCostGems = rewardDupeCost;        
    }

}
