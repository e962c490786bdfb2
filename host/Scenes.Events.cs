// The event jobs' parts of the scenes the host builds (see Scenes.cs): the live event popups' reward disc
// prefab, which the scene's author set on every live event popup (Component_NGUI_ModalLiveEvent and the
// event-over and double-items popups built on it), with the popups' reward and progress bar containers shown;
// the competition reward wheel's icon prefab; in a level, the board's background picture, which an
// event level swaps for the event's own and rescales (it keeps its scale through the camera's zoom); the
// competition leaderboard's rows (one per place shown); the score puzzle's game-over banner with its script
// (its Next button opens the competition's reward wheel); the player-name dialog's text field, which
// shows what is typed on the name label.
using UnityEngine;

public static partial class Scenes
{
	const string k_rewardDiscPrefab = "NGUI_LiveEvent_RewardDisc";
	const string k_stickyRewardPrefab = "NGUI_StickyRewards_Item";

	/// <summary>
	/// The world map's live event popups, and the competition leaderboard's controller, which the map's
	/// leaderboard asks for the scores (the level scene has its own).
	/// </summary>
	static void MapEvents(GameObject ui, WorldMap_UIEventHandler handler)
	{
		RewardDiscs(ui);
		LeaderboardRows(ui);
		Root<BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGLeaderboardController>("GGLeaderboardController");
	}

	/// <summary>
	/// A level's live event popups (the entry popup, event over, double items), its competition leaderboard,
	/// the score puzzle's game-over banner and the player-name field, and the background.
	/// </summary>
	static void LevelEvents(GameObject ui, InLevel_UIEventHandler handler)
	{
		RewardDiscs(ui);
		LeaderboardRows(ui);
		BrataRen.MergeDragons.Components.GGCompetition.GGScorePuzzleBannerView overBanner = Child<BrataRen.MergeDragons.Components.GGCompetition.GGScorePuzzleBannerView>(handler.gameObject, "ScorePuzzleOverBanner");
		Wire(overBanner, 1);
		overBanner.gameObject.SetActive(false);
		handler.ScorePuzzleOverBanner = overBanner.gameObject;
		BrataRen.MergeDragons.Components.Component_NGUI_ModalCompetitionSetName setName = handler.CompetitionSetNameModal;
		setName.Input = Child<UIInput>(setName.gameObject, "Input");
		setName.PlayerName = Child<UILabel>(setName.Input.gameObject, "PlayerName");
		setName.Input.label = setName.PlayerName;
		handler.backgroundRenderer = Root<SpriteRenderer>("Background");
		handler.backgroundRenderer.gameObject.AddComponent<Component_MaintainScale>();
	}

	const int k_leaderboardRows = 5;

	/// <summary>
	/// The competition leaderboard's view, a part of its modal that shows with it, and its rows: a name and a
	/// score label, and the backdrops of the player's row and the others'.
	/// </summary>
	static void LeaderboardRows(GameObject ui)
	{
		foreach (GGLeaderboardView view in ui.GetComponentsInChildren<GGLeaderboardView>(true))
		{
			view.gameObject.SetActive(true);
			for (int i = view.items.Count; i < k_leaderboardRows; i++)
				view.items.Add((BrataRen.MergeDragons.Components.GGCompetition.GGCompetitionLeaderboardItem_View)
					Part(view, typeof(BrataRen.MergeDragons.Components.GGCompetition.GGCompetitionLeaderboardItem_View), "Row_" + (i + 1), 2, false));
		}
	}

	/// <summary>
	/// Every live event popup under the UI gets the reward disc prefab it instantiates for each tier, and shows
	/// its containers of discs and of the progress bar with it; the competition's reward wheels get the icon
	/// prefab they instantiate for each slot, in place of the blank parts made for them.
	/// </summary>
	static void RewardDiscs(GameObject ui)
	{
		UIWidget disc = Resources.Load<GameObject>(k_rewardDiscPrefab).GetComponent<UIWidget>();
		foreach (Component_NGUI_ModalLiveEvent popup in ui.GetComponentsInChildren<Component_NGUI_ModalLiveEvent>(true))
		{
			popup.rewardDiscPrefab = disc;
			popup.rewardsContainer.gameObject.SetActive(true);
			popup.progressContainer.gameObject.SetActive(true);
		}
		Component_NGUI_StickyRewards_Item icon = Resources.Load<Component_NGUI_StickyRewards_Item>(k_stickyRewardPrefab);
		foreach (Component_NGUI_ModalStickyRewards wheel in ui.GetComponentsInChildren<Component_NGUI_ModalStickyRewards>(true))
		{
			Object.Destroy(wheel.RewardItemPrefab.gameObject);
			Object.Destroy(wheel.RewardItemPrefabPremium.gameObject);
			wheel.RewardItemPrefab = wheel.RewardItemPrefabPremium = icon;
		}
	}
}
