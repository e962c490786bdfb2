/*
 * Drives an event progress bar: a row of tier indicators, a slider with a "val/outOf" label, the
 * currency icon and the next reward icon. AnimateIncrease tweens a fractional level and, each
 * frame, feeds the indicator, slider and label setters. When the tween crosses a whole level, it
 * pauses the tween for a reward modal, which resumes it through the tween id stored in a field.
 */
using System.Collections.Generic;
using BrataRen.MergeDragons;
using I2.Loc;
using UnityEngine;
using Script = I2.Loc.ScriptLocalization.Script;

public class Component_NGUI_EventBar : Singleton<Component_NGUI_EventBar>
{
	public UILabel progressLabel;
	public UISlider uiSlider;
	public UISprite[] progressIndicators;
	public UISprite resourceIcon;
	public Component_NGUI_DrawnObjectIcon nextReward;
	public string indicator_circle_unfilled_name;
	public string indicator_circle_filled_name;
	public string indicator_star_unfilled_name;
	public string indicator_star_filled_name;

	private int fullWidth;
	private int tweenId;

	void Awake()
	{
		resourceIcon.gameObject.SetActive( false );
		nextReward.gameObject.SetActive( false );
	}

	public void SetEventCurrencyIcon(string resourceIconId)
	{
		resourceIcon.gameObject.SetActive( !string.IsNullOrEmpty( resourceIconId ) );
		if( resourceIcon.gameObject.activeSelf )
			resourceIcon.spriteName = resourceIconId;
	}

	public void SetReward(string nextRewardId)
	{
		nextReward.gameObject.SetActive( !string.IsNullOrEmpty( nextRewardId ) );
		if( nextReward.gameObject.activeSelf )
			DrawnObject.CreateIcon_ForNGUI( PrefabDB.GetPrefab( nextRewardId ), nextReward );
	}

	public void SetOverallRewardProgress( int val )
	{
		// Indicators below val are filled. With five indicators and val 2, slots 0 and 1 are
		// filled circles, 2 and 3 are unfilled circles, and slot 4 is an unfilled star.
		for(int i = 0; i < progressIndicators.Length; i++)
			progressIndicators[i].spriteName = GetSpriteName( i, val );
	}

	public void SetCurrentRewardProgress(int val, int outOf)
	{
		SetBarFraction( (float)val / (float)outOf);
		progressLabel.text = string.Format( "{0}/{1}", val, outOf );
	}

	private void SetBarFraction(float fraction)
	{
		uiSlider.value = Mathf.Clamp01( fraction );
	}

	public void AnimateIncrease(int oldProgressInTier, int newProgressInTier, List<GGEventRewardTier> tiersComplete)
	{
		// A level is the tier's level plus the fraction of its points. A first tier at level 2
		// with 5 of 10 points gives 2.5; a last tier at level 3 with 4 of 8 gives 3.5.
		var startLevel = tiersComplete[0].level + (float)oldProgressInTier / (float)tiersComplete[0].pointsInTier;
		var endLevel = tiersComplete[tiersComplete.Count - 1].level + (float)newProgressInTier / (float)tiersComplete[tiersComplete.Count - 1].pointsInTier;

		// Duration grows by 0.3 s per whole level crossed, so 2.5 to 3.5 gives 0.3 + 1 * 0.3 = 0.6
		// s.
		var animSpeed = 0.3f + (Mathf.Floor( endLevel - startLevel ) * 0.3f);

		var tween = LeanTween.value( startLevel, endLevel, animSpeed );
		tweenId = tween.id;

		int level = (int)startLevel;
		GGEventRewardTier rewardTier = null;
		tween.setOnUpdate( (value) => {
			int actualLevel = (int)value;

			// Indexing by level minus the start level treats the list as one entry per consecutive
			// level, beginning at the first entry's level, and the list must not be empty.
			rewardTier = tiersComplete[level - (int)startLevel];
			if (actualLevel > level) {
				level = actualLevel;
				SetOverallRewardProgress( actualLevel );
				ShowRewardReceived( rewardTier.rewardId );

				// The completed tier's reward was just shown; this index points at the tier now in
				// progress, and past the list's end the previous tier stays in use for the bar.
				int rewardIndex = level - (int)startLevel;
				if (rewardIndex < tiersComplete.Count) {
					rewardTier = tiersComplete[rewardIndex];
					SetReward( rewardTier.rewardId );
				}
			}

			var valueInTier = value - (float)level;
			var tierProgress = Mathf.RoundToInt( valueInTier * rewardTier.pointsInTier );
			SetCurrentRewardProgress( tierProgress, rewardTier.pointsInTier );
			SetBarFraction( valueInTier );
		});
	}

	private void ShowRewardReceived(string rewardId)
	{
		LeanTween.pause( tweenId );

		var reward = MatchObjectDefinition.Definitions[rewardId];
		GuiManager.ShowModal_1Button( Script.Event_Reward_Title, string.Format( Script.Event_Reward_Description, 1, reward.Name ), Script.Button_Okay, true, rewardId, true, () => LeanTween.resume( tweenId ) );
	}

	private string GetSpriteName(int index, int progress)
	{
		return index >= progress ? GetUnfilledSprite( index ) : GetFilledSprite( index );
	}

	private string GetUnfilledSprite(int index)
	{
		return IsStar( index ) ? indicator_star_unfilled_name : indicator_circle_unfilled_name;
	}

	private string GetFilledSprite(int index)
	{
		return IsStar( index ) ? indicator_star_filled_name : indicator_circle_filled_name;
	}

	private bool IsStar(int index)
	{
		return index == progressIndicators.Length - 1;
	}
}
