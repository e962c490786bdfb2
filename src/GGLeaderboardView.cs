/*
 * Drives the competition leaderboard panel. Init starts a coroutine that waits half a second, asks
 * GGLeaderboardController for the scores of the given key, and fills the five tier reward views
 * from the event's leaderboard rewards. The score callback writes rankings into the row views in
 * order and pads rows past the last ranking with dashes. Meanwhile, Update rewrites the timer
 * label every frame from the competition state.
 */
using System.Collections;
using System.Collections.Generic;
using BrataRen.Framework.Services.GameBackend.LeaderboardSystem;
using UnityEngine;
using Components = BrataRen.MergeDragons.Components;

public class GGLeaderboardView : MonoBehaviour {

	private const float k_waitBeforeleaderboardRefresh = 0.5f;
	private const string k_EmptyField = "---";

	public Components.GGCompetition.GGCompetitionLeaderboardRewardItem_View diamondReward;
	public Components.GGCompetition.GGCompetitionLeaderboardRewardItem_View platinumReward;
	public Components.GGCompetition.GGCompetitionLeaderboardRewardItem_View goldReward;
	public Components.GGCompetition.GGCompetitionLeaderboardRewardItem_View silverReward;
	public Components.GGCompetition.GGCompetitionLeaderboardRewardItem_View bronzeReward;

	public UILabel timer;

	/// <summary>
	/// Row views in display order, where row i shows ranking i.
	/// </summary>
	public List<Components.GGCompetition.GGCompetitionLeaderboardItem_View> items = new List<Components.GGCompetition.GGCompetitionLeaderboardItem_View>();

	public GGLeaderboardView() {
	}

	public void Init(string leaderboardKey) {
		StartCoroutine (UpdateLeaderboard (leaderboardKey));
	}

	void Update () {
		// Only the Live and Finished states write the label; any other state leaves the previous
		// text in place.
		switch (Singleton<BrataRen.MergeDragons.GGEventManager>.Instance.GetCompetitionDefinition().GetCompetitionState()) {
		case BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGCompetitionDefinition.CompetitionState.Live:
			timer.text = BrataRen.MergeDragons.GGEventDefinition.FormatTimeSpan(Singleton<BrataRen.MergeDragons.GGEventManager>.Instance.GetCompetitionDefinition().GetTimeUntilEventEnds());
			break;
		case BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGCompetitionDefinition.CompetitionState.Finished:
			timer.text = I2.Loc.ScriptLocalization.Script.Competition_Dec_2017_Leadeboard_Final_Results; 
			break;
		default:
			break;
		}
	}

	private void UpdateAwards() {
		for(int i = 0; i < BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGCompetitionDefinitionUtils.GetLeaderboardRewards().Length; i++) {
			BrataRen.MergeDragons.BrataRen.Game.EventsKind2.LeaderboardReward leaderboardReward = BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGCompetitionDefinitionUtils.GetLeaderboardRewards()[i];
			Components.GGCompetition.GGCompetitionLeaderboardRewardItem_View rewardView;
			// Tiers 0–4 map from Diamond to Bronze, and any unknown tier falls back to the bronze
			// view.
			switch(leaderboardReward.tier) {
			case 0:
				rewardView = diamondReward;
				break;
			case 1:
				rewardView = platinumReward;
				break;
			case 2:
				rewardView = goldReward;
				break;
			case 3:
				rewardView = silverReward;
				break;
			case 4:
				rewardView = bronzeReward;
				break;
			default:
				rewardView = bronzeReward;
				break;
			}
			rewardView.tier = leaderboardReward.tier;
			DrawnObject.CreateIcon_ForNGUI (PrefabDB.GetPrefab (leaderboardReward.object_id), rewardView.icon, false, true);
			rewardView.multiplier.text = string.Format ("x{0}", leaderboardReward.quantity);
			rewardView.Init ();
		}
	}

	private IEnumerator UpdateLeaderboard(string leaderboardKey) {
		// The request is issued only after the delay. UpdateAwards runs right after the request
		// call returns and does not wait for the callback.
		yield return new WaitForSeconds (k_waitBeforeleaderboardRefresh);
		BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGLeaderboardController.Instance.GetLeaderboardScores(leaderboardKey, OnGetScoresSuccessCallback);
		UpdateAwards ();
	}

	private void OnGetScoresSuccessCallback(ILeaderboard leaderboard){
		// A null leaderboard leaves every row as it was.
		if (leaderboard == null) {
			return;
		}
		for(int i = 0; i < items.Count; i++) {
			Components.GGCompetition.GGCompetitionLeaderboardItem_View item = items[i];
			// A null row view ends the whole loop, so the rows after it keep their old text.
			if(item == null)
				return;
			// The test i+1 <= Count is the same as i < Count. With 3 rankings and 5 rows, rows 0–2
			// show players and rows 3–4 show "---".
			if (i+1 <= leaderboard.Rankings.Count) {
				Ranking ranking = leaderboard.Rankings [i];
				item.labelName.text = ranking.PlayerName;
				item.labelScore.text = string.Format ("{0}", ranking.Score);
				// Exactly one of the two backgrounds is active, so the local player's row stands
				// out.
				if(ranking.ItIsMe){
					item.bgPlayer.SetActive(true);
					item.bgNormal.SetActive(false);
				}
				else{
					item.bgPlayer.SetActive(false);
					item.bgNormal.SetActive(true);
				}
			} else {
				item.labelName.text = k_EmptyField;
				item.labelScore.text = k_EmptyField;
			}
		}
	}
}
