/*
 * Welcome popup for a competition: it shows the localized description and one reward preview per
 * slot, and it hands entry off to the event manager.
 */
using BrataRen.MergeDragons;
using BrataRen.MergeDragons.BrataRen.Game.EventsKind2;

public class Component_NGUI_ModalChallengeWelcome : UnityEngine.MonoBehaviour
{
    public UILabel Description;
    public Component_NGUI_CompetitionWelcomeRewardItem[] rewardItems;

    public void Init(LeaderboardReward[] leadboardRewards)
    {
        gameObject.SetActive(true);
        Description.text = string.Format(I2.Loc.ScriptLocalization.Script.Competition_Dec_2017_Welcome_Desc, I2.Loc.ScriptLocalization.Script.Competition_Dec_2017_Name);
        
        // Each rewardItems[i] is paired with leadboardRewards[i], so the reward array needs at
        // least as many entries as there are items.
        for (var i = 0; i < rewardItems.Length; i++)
            rewardItems[i].Init(leadboardRewards[i].object_id, leadboardRewards[i].quantity, true);
    }

    public void ClosePopup()
    {
        gameObject.SetActive(false);
    }

    public void OnEnterClicked()
    {
        Singleton<GGEventManager>.Instance.EnterCompetitionEvent();
    }
}
