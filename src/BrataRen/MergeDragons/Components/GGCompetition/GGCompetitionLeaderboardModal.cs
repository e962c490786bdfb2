/*
 * Opens and closes a leaderboard view through a transition; a static handle to the last enabled
 * modal lets other code close it without holding a reference.
 */
using UnityEngine;



namespace BrataRen.MergeDragons.Components.GGCompetition
{
	public class GGCompetitionLeaderboardModal : MonoBehaviour {
		static private GGCompetitionLeaderboardModal Instance;
		
		public GGLeaderboardView View;
		public Component_NGUI_UITransition m_transitioner;

		void OnEnable()
		{
			Instance = this;
		}
		
		public void Show(string leaderboardKey)
		{
			m_transitioner.Show();
			View.Init(leaderboardKey);
		}
		
		public void Hide()
		{
			m_transitioner.Hide();
		}

		public static void CloseWindow()
		{
			if(Instance != null)
			{
				Instance.Hide();
			}
		}
	}
}
