/*
 * Fills a mastery popup that has two layouts. The five-argument Init shows the level-up layout
 * with old and new stamina values, and the four-argument Init shows the plain info layout with one
 * stamina value. Both fill the embedded HUD bar, set a localized title, switch the layout through
 * SetUIAsLevelUp and then fill the star tallies.
 */
using UnityEngine;
using BrataRen.MergeDragons;

public class Component_NGUI_ModalMastery : MonoBehaviour
{
	public UILabel Title;
	public Component_NGUI_MasteryHUD Component_NGUI_MasteryHUD;
	public GameObject LevelUpDetail;
	public GameObject StaminaLevelUpContainer;
	public UILabel StaminaLabel;
	public UILabel OldStaminaLabel;
	public UILabel NewStaminaLabel;
	public UILabel TotalStarCount;
	public UILabel CampStarCount;
	public UILabel LevelStarCount;
	public UILabel TotalOutOf;

	/// <summary>
	/// Level-up variant: the stamina change is shown as separate old and new labels, and the single
	/// StaminaLabel is hidden.
	/// </summary>
	public void Init(int masteryLevel, int pointsInTier, int progressInTier, int prevStamina, int newStamina)
	{
		Component_NGUI_MasteryHUD.SetInfo(masteryLevel, pointsInTier, progressInTier);
		Title.text = I2.Loc.ScriptLocalization.Script.Mastery_Popup_Title_LevelUp;
		SetUIAsLevelUp(true);
		OldStaminaLabel.text = prevStamina.ToString();
		NewStaminaLabel.text = newStamina.ToString();
		SetStarStats();
	}

	/// <summary>
	/// Info variant: only the current stamina is shown, and the level-up detail and old/new labels
	/// are hidden.
	/// </summary>
	public void Init(int masteryLevel, int pointsInTier, int progressInTier, int stamina)
	{
		Component_NGUI_MasteryHUD.SetInfo(masteryLevel, pointsInTier, progressInTier);
		Title.text = I2.Loc.ScriptLocalization.Script.Mastery_Popup_Title;
		SetUIAsLevelUp(false);
		StaminaLabel.text = stamina.ToString();
		SetStarStats();
	}

	private void SetStarStats()
	{
		// Camp stars, level stars and the total are read separately from LevelDataManager; this
		// method does not add them up.
		CampStarCount.text = LevelDataManager.TotalHomeStarsEarned.ToString();
		LevelStarCount.text = LevelDataManager.TotalLevelStarsEarned.ToString();
		TotalStarCount.text = LevelDataManager.TotalStarsEarned.ToString();
		// The localized "possible" text and the maximum star count are joined with one space.
		TotalOutOf.text = I2.Loc.ScriptLocalization.Script.Mastery_StarTally_Possible + " " + LevelDataManager.TotalStarsPossible.ToString();
	}

	private void SetUIAsLevelUp(bool islevelUp)
	{
		// Each object here is toggled to match islevelUp, and StaminaLabel is set to the opposite,
		// so exactly one stamina display is visible.
		StaminaLevelUpContainer.SetActive(islevelUp);
		LevelUpDetail.SetActive(islevelUp);
		StaminaLabel.gameObject.SetActive(!islevelUp);
		OldStaminaLabel.gameObject.SetActive(islevelUp);
		NewStaminaLabel.gameObject.SetActive(islevelUp);
	}
}
