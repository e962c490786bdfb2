/*
 * Fills the daily quest popup from Game.Instance.DailyQuestManager: requested item, progress,
 * reward, bonus chance, help count, and either the time left or a collect button. Show sets every
 * label, starts the transition and then tells the manager the popup opened. The give and collect
 * buttons call straight into the manager.
 */
using BrataRen.MergeDragons;
using UnityEngine;

public class Modal_DailyQuest : MonoBehaviour
{
	public UILabel questTextLabel;

	public UILabel requestedItemNameLabel;
	public UILabel requestedItemLevelLabel;
	public Component_NGUI_DrawnObjectIcon requestedItemIcon;
	public UILabel requestedItemCountLabel;
	public UILabel requestedItemProgressLabel;
	public UISprite requestedItemProgressBarImage;

	public UIButton giveNowButton;

	public UILabel rewardItemNameLabel;
	public UILabel rewardItemLevelLabel;
	public Component_NGUI_DrawnObjectIcon rewardItemIcon;
	public UILabel rewardItemCountLabel;

	public UILabel bonusChanceLabel;
	public UILabel kalaHelpCountLabel;

	public GameObject timeRemainingContainer;
	public UILabel timeRemainingLabel;

	public UIButton collectRewardButton;

	public int initialProgressBarSize;

	public Component_NGUI_UITransition transition;

	/// <summary>
	/// Read through Game.Instance on each access, so the popup holds no quest state of its own.
	/// </summary>
	private DailyQuestManager questManager { get { return Game.Instance.DailyQuestManager; } }

	public void Show()
	{
		var requestedDefinition = questManager.GetRequestedItemDefinition();
		var rewardDefinition = questManager.GetRewardItemDefinition();

		questTextLabel.text = I2.Loc.ScriptLocalization.Get(questManager.GetQuestText());

		requestedItemNameLabel.text = questManager.GetRequestedItemName();
		// Level text is empty when the definition has no visible level, and otherwise wrapped in
		// parentheses.
		requestedItemLevelLabel.text = ! requestedDefinition.HasVisibleLevel ? string.Empty : "(" + requestedDefinition.GetVisibleLevelText() + ")";
		requestedItemCountLabel.text = "x" + questManager.GetRequestItemCount();
		SetProgressLabel();
		// Bar width scales with collected over requested: an initial size of 200 with 3 of 8
		// collected gives floor(75.0) = 75.
		requestedItemProgressBarImage.width = Mathf.FloorToInt((float)initialProgressBarSize * ((float)questManager.GetCollectedItemCount() / (float)questManager.GetRequestItemCount()));

		// Give Now appears only when the camp holds at least one requested item.
		giveNowButton.gameObject.SetActive(questManager.GetCountOfRequestedItemAvailableInCamp() > 0);

		rewardItemNameLabel.text = questManager.GetRewardItemName();
		rewardItemLevelLabel.text = ! rewardDefinition.HasVisibleLevel ? string.Empty : "(" + rewardDefinition.GetVisibleLevelText() + ")";
		rewardItemCountLabel.text = "x" + questManager.GetRewardItemCount();

		bonusChanceLabel.text = questManager.GetBonusChance() + "%";
		kalaHelpCountLabel.text = string.Format(I2.Loc.ScriptLocalization.Script.Daily_Quest__Giver_UI_YourHelp, questManager.GetNumOfHelp());

		// Time remaining and the collect button are shown as opposites, both driven by
		// ShouldShowCompleteQuestButton.
		timeRemainingContainer.SetActive( ! questManager.ShouldShowCompleteQuestButton());
		collectRewardButton.gameObject.SetActive(questManager.ShouldShowCompleteQuestButton());

		timeRemainingLabel.text = string.Format(I2.Loc.ScriptLocalization.Script.Daily_Quest__Giver_UI_TimeLeft, questManager.GetTimeRemainingFormatted());

		DrawnObject.CreateIcon_ForNGUI(questManager.GetRequestItemPrefab(), requestedItemIcon);
		DrawnObject.CreateIcon_ForNGUI(questManager.GetRewardItemPrefab(), rewardItemIcon);

		transition.Show();
		questManager.OnQuestPopupOpen();
	}

	private void SetProgressLabel()
	{
		// A completed quest shows the localized complete text instead of a "collected/requested"
		// count such as "3/8".
		if(questManager.IsCompleted())
			requestedItemProgressLabel.text = I2.Loc.ScriptLocalization.Script.Daily_Quest_Complete;
		else
			requestedItemProgressLabel.text = questManager.GetCollectedItemCount() + "/" + questManager.GetRequestItemCount();
	}

	public void Hide()
	{
		transition.Hide();
	}

	public void OnGiveNow()
	{
		Game.Instance.DailyQuestManager.CollectAvailableItemsFromCamp();
	}

	public void OnCollectReward()
	{
		Game.Instance.DailyQuestManager.CompleteQuest();
	}
}
