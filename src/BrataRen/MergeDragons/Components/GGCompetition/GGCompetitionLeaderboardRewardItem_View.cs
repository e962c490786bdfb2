using UnityEngine;

namespace BrataRen.MergeDragons.Components.GGCompetition
{
	/// <summary>
	/// One reward tier of the competition leaderboard (diamond down to bronze): the reward's icon
	/// and count, shown once the leaderboard has filled them in.
	/// </summary>
	public class GGCompetitionLeaderboardRewardItem_View : MonoBehaviour
	{
		public int tier;
		public Component_NGUI_DrawnObjectIcon icon;
		public UILabel multiplier;

		public void Init()
		{
			gameObject.SetActive( true );
			if( icon != null )
				icon.gameObject.SetActive( icon.HasDrawnObject );
		}
	}
}
