/*
 * Shows the player's mastery tier on a HUD bar. Every frame, Update derives the tier and in-tier
 * progress from the total star count and passes them to SetInfo, which other panels also call
 * directly. A click opens the mastery info panel through the home-area or world-map UI handler.
 */
using UnityEngine;

public class Component_NGUI_MasteryHUD : MonoBehaviour
{
	public UILabel MasteryValue;
	public UILabel MasteryProgress;
	public UISprite ProgressFill;

	void Update()
	{
		int masteryLevel;
		int progressInTier;
		int pointsInTier;
		SleepingTimeData.GetMasteryLevelDataFromStarCount(LevelDataManager.TotalStarsEarned, out masteryLevel, out progressInTier, out pointsInTier);
		SetInfo(masteryLevel, progressInTier, pointsInTier);
	}

	public void SetInfo(int masteryLevel, int progressInTier, int pointsInTier)
	{
		// The tier is shown one-based, so a masteryLevel of 0 displays as "1".
		MasteryValue.text = (masteryLevel + 1).ToString();
		MasteryProgress.text = string.Format("{0}/{1}", progressInTier , pointsInTier);
		float perc = Mathf.Clamp01((float)progressInTier / (float)pointsInTier);
		// At full progress the fill is 146 wide; for example, 30 of 60 points gives 0.5 and a
		// width of 73.
		ProgressFill.width = (int)(perc * 146);
	}

	public void OnMasteryHUDClicked()
	{
		if (Game.InAHomeArea)
			Singleton< InLevel_UIEventHandler >.Instance.ShowMasteryInfoPanel();
		else
			Singleton< WorldMap_UIEventHandler >.Instance.ShowMasteryInfoPanel();
	}
}
