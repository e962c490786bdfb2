using UnityEngine;

namespace BrataRen.MergeDragons.Components.GGCompetition
{
	/// <summary>
	/// One row of the competition leaderboard: a player's name and score, on the highlighted
	/// background when the row is the player's own.
	/// </summary>
	public class GGCompetitionLeaderboardItem_View : MonoBehaviour
	{
		public UILabel labelName;
		public UILabel labelScore;
		public GameObject bgPlayer;
		public GameObject bgNormal;
	}
}
