/*
 * Fills the single-reward challenge panel from the level's challenge data: the reward icon, the
 * reward description, and the localized time limit.
 */
using UnityEngine;

public class Component_NGUI_ChallengeUIHolder_v1 : MonoBehaviour
{
    public UILabel RewardHeader;

    public UILabel ChallengeTimeLimit;
    public UILabel RewardDescription;
    public Component_NGUI_DrawnObjectIcon RewardIcon;

    public void Init(LevelData currentLevelData)
    {
        MatchObjectDefinition challengeReward = currentLevelData.GetChallengeV2Data().Reward;
        DrawnObject.CreateIcon_ForNGUI(PrefabDB.GetPrefab(challengeReward.PrefabName), RewardIcon, false, false, RenderQueueModifierID.FRONT);
        string rewardDescription;
        // A monster reward adds a second line with the localized dragon-power label and value, in
        // the form "Name\n(label value)". Other rewards show only their name.
        if (challengeReward.IsAMonsterDef)
            rewardDescription = string.Format("{0}\n({1} {2})", challengeReward.Name, I2.Loc.ScriptLocalization.Script.DragonPower, challengeReward.AsMonsterDef.DragonPower);
        else
            rewardDescription = challengeReward.Name;
        RewardDescription.text = rewardDescription;
        ChallengeTimeLimit.text = I2.Loc.ScriptLocalization.Script.Time_Limit + " " + Component_NGUI_LevelTimer.FormatTimeSpan(currentLevelData.GetChallengeV2Data().TimeLimit);
    }
}
