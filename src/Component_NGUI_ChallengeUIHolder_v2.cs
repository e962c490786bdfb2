/*
 * Fills the three-tier challenge panel. The Rewards array needs at least three entries.
 */
using UnityEngine;

public class Component_NGUI_ChallengeUIHolder_v2 : MonoBehaviour
{
    public UILabel ChallengeTimeLimit;
    public Component_NGUI_ChallengeReward[] Rewards;

    public void Init(LevelData currentLevelData)
    {
        int timesWon = currentLevelData.TimesWon;
        for (int i = 0; i < 3; i++)
        {
            MatchObjectDefinition challengeReward = currentLevelData.GetChallengeReward(i);
            // Tier i is shown as earned once the level has been won more than i times.
            Rewards[i].Init(challengeReward, timesWon > i, (int)currentLevelData.GetChallengeTimeLimit(i));
        }
        // The header shows the limit for tier index timesWon, so after one win it shows the second
        // tier's limit.
        ChallengeTimeLimit.text = string.Format("{0} {1}", I2.Loc.ScriptLocalization.Script.Time_Limit, Component_NGUI_LevelTimer.FormatTimeSpan(currentLevelData.GetChallengeTimeLimit(timesWon)));
    }
}
