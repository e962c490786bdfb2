/*
 * Each frame inside a type-2 score-puzzle event area, finds the score threshold that the current
 * level's points have reached and writes it, plus one, into the spinner label. Unless the
 * threshold is 4, it also writes that threshold's required score.
 */
using UnityEngine;

using BrataRen.MergeDragons;
using LitJson;
using I2.Loc;

using BrataRen.MergeDragons.BrataRen.Game.EventsKind2;

public class Component_Competition_ScoreThreshold : MonoBehaviour
{
	public UILabel labelNextAt;
	public UILabel labelSpinnerRewards;
	public UILabel labelScoreAmount;

	void Update()
	{
		if(Game.InAnEventArea_Type2_ScorePuzzle)
		{
			var eventStatus = Singleton<GGEventManager>.Instance.GetCurrentCompetitionSaveData();
			var currentThreshold = GGCompetitionDefinitionUtils.GetLevelFromScore(Singleton<GGEventManager>.Instance.GetCompetitionDefinition().GetEventData().level_thresholds, Game.Instance.CurrentLevel.Points);

			// The displayed threshold is one above the index. For example, index 2 shows 3, and
			// the score label then shows level_thresholds[2].
			labelSpinnerRewards.text = ScriptLocalization.Script.Competition_Dec_2017_Level_Score_Threshold1.Replace("{0}", (currentThreshold + 1).ToString());

			if(currentThreshold == 4)
			{
				labelScoreAmount.gameObject.SetActive(false);
				labelNextAt.gameObject.SetActive(false);
			}
			else
			{
				labelScoreAmount.text = Singleton<GGEventManager>.Instance.GetCompetitionDefinition().GetEventData().level_thresholds[currentThreshold].ToString();
			}
		}
	}
}
