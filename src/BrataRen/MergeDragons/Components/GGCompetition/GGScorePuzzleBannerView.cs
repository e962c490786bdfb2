/*
 * Shows the current and best score on the score-puzzle banner. Next opens the competition rewards
 * and hides the level-complete headline and the score container.
 */
using UnityEngine;

namespace BrataRen.MergeDragons.Components.GGCompetition
{
	public class GGScorePuzzleBannerView : MonoBehaviour {


		public UILabel currentScore;
		public UILabel bestScore;
		public GameObject newRecord;
		

		public void Show(int Score, int BestScore)
		{
			newRecord.SetActive(false);

			currentScore.text = Score.ToString ();
			bestScore.text = BestScore.ToString ();

			// The record marker is cleared first and shown only when the two scores are equal. For
			// example, Show(120, 120) shows it and Show(90, 120) does not.
			if (Score == BestScore) 
			{
				newRecord.SetActive(true);
			} 

		}

	    // === NGUI Event Handling ========================================================================
	    public void OnNextClicked()
	    {
	        InLevel_UIEventHandler.Instance.CompetitionRewards.Show();
	        InLevel_UIEventHandler.Instance.Headline_LevelCompleteBanner.SetActive(false);
	        InLevel_UIEventHandler.Instance.Win_AllScoreContainer.gameObject.SetActive(false);

	    }


	}
}
