/*
 * NGUI widget for daily quest progress. It shows the requested item's icon or a done checkmark, a
 * count label and a bar, plus a give button that hands camp items to the DailyQuestManager.
 */
using UnityEngine;

public class Component_NGUI_DailyQuest_Progress : MonoBehaviour 
{
	public GameObject giveNowButton;
	public UILabel progressLabel;
	public UISprite progressSprite;
	public Component_NGUI_DrawnObjectIcon itemIcon;
	public GameObject doneCheckmark;
	public  UILabel pipCount;

	private DrawnObject requestedItemIcon;

	public int initialProgressFillWidth;
	
	public void SetItemIcon(string itemId)
	{
		if (Game.Instance.DailyQuestManager.IsCompleted())
			ShowCheckmarkIcon();
		else
		{
			requestedItemIcon = DrawnObject.CreateIcon_ForNGUI(PrefabDB.GetPrefab( itemId ), itemIcon);
			
			// The icon is built from the item's prefab, so its 2D colliders are switched off and
			// only the picture remains.
			Collider2D[] colliders = requestedItemIcon.gameObject.GetComponentsInChildren<Collider2D>();
			
			foreach (Collider2D coll in colliders)
				coll.enabled = false;
			
			doneCheckmark.SetActive(false);
		}
	}

	public void SetProgress(int current, int requested)
	{
		if (current == requested)
		{
			progressLabel.text = I2.Loc.ScriptLocalization.Script.Daily_Quest_Complete;
			ShowCheckmarkIcon();
		}
		else
			progressLabel.text = current + "/" + requested;
		
		// Bar width scales with the fraction done: for example, 3 of 4 with a full width of 200
		// gives floor(0.75 * 200) = 150.
		progressSprite.width = Mathf.FloorToInt(((float)current / requested) * initialProgressFillWidth);
	}

	public void ToggleGiveButton(bool isShown)
	{
		giveNowButton.SetActive(isShown);

		if(isShown)
		{
			// The pip shows what one press can give, which is the smaller of the camp's stock and
			// what the quest still needs; for example, 5 in camp and 2 left shows 2.
			int amountToGive = Mathf.Min(
				Game.Instance.DailyQuestManager.GetCountOfRequestedItemAvailableInCamp(),
				Game.Instance.DailyQuestManager.GetRemainingItemCount());

			pipCount.text = amountToGive.ToString();
		}
	}
	
	public void OnClickGiveNow()
	{
		Game.Instance.DailyQuestManager.CollectAvailableItemsFromCamp();
		
		Singleton<AudioManager>.Instance.Play(
			Singleton<AudioManager>.Instance.SFX_Kala_TapGiveButton);
	}

	private void ShowCheckmarkIcon()
	{
		if (requestedItemIcon != null && requestedItemIcon.Verify())
			requestedItemIcon.DestroyDrawnObject_UI_Icon();
			
		itemIcon.gameObject.SetActive(false);
		doneCheckmark.SetActive(true);
	}
}
