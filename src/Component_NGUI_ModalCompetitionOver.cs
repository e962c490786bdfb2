/*
 * Fetches the finished competition's leaderboard, finds the player's rank and grants the reward
 * for that rank. It then shows the result in this popup. _isLocked blocks a second Init until the
 * popup is closed, or until the player turns out not to be ranked. _onSuccess runs in both
 * outcomes.
 */
using System;
using BrataRen.Framework.Services.GameBackend.LeaderboardSystem;
using BrataRen.MergeDragons;
using BrataRen.MergeDragons.Components;
using UnityEngine;

public class Component_NGUI_ModalCompetitionOver : MonoBehaviour
{
    public Component_NGUI_CompetitionWelcomeRewardItem RewardItem;

    private string _eventJson;
    private Action _onSuccess;
    private bool _isLocked;

    public void Init(string leaderboardId, string eventJson, Action onSuccess)
    {
        // Calls made while a lookup or a display is in progress are ignored.
        if(_isLocked) return;
        _isLocked = true;
        _onSuccess = onSuccess;
        _eventJson = eventJson;
        Singleton<BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGLeaderboardController>.Instance.GetLeaderboardScores(leaderboardId, OnLeaderboardConnectSuccess);
    }

    private void OnLeaderboardConnectSuccess(ILeaderboard leaderboard)
    {
        var rankings = leaderboard.Rankings;
        var myindex = -1;
        // The loop does not stop at a match, so if several entries were marked ItIsMe, the last
        // one would win.
        for (var i = 0; i < rankings.Count; i++)
        {
            if (rankings[i].ItIsMe)
                myindex = i;
        }
            
        // If the player is not on the leaderboard, the popup stays hidden and the lock is released
        // at once.
        if (myindex < 0)
        {
            _isLocked = false;
            _onSuccess();
            return;
        }

        gameObject.SetActive(true);
            

        var eventData = JsonUtility.FromJson<BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGEventCustomData2>(_eventJson);

        // myindex is the 0-based position in Rankings, so the top entry looks up rank 0.
        var reward = BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGCompetitionDefinitionUtils.GetRewardFromRank(eventData.leaderboard_rewards, myindex);
        // give rewards from leadboardRewards
        for (var j = 0; j < reward.quantity; j++)
            SaveLoad.AddItemToSavedBringHomeRewards(reward.object_id);

        _onSuccess();
        Init(reward.object_id, reward.quantity, myindex, reward.tier);
    }

    private void Init(string rewardId, int itemCount, int position, int level)
    {
        RewardItem.InitForEventOver(rewardId, itemCount, position, level);
    }

    public void OnCloseClicked()
    {
        gameObject.SetActive(false);
        BrataRen.MergeDragons.Components.GGCompetition.GGCompetitionLeaderboardModal.CloseWindow();
        _isLocked = false;
    }

    public void OnOkClicked()
    {
        gameObject.SetActive(false);
        BrataRen.MergeDragons.Components.GGCompetition.GGCompetitionLeaderboardModal.CloseWindow();
        _isLocked = false;
    }
}
