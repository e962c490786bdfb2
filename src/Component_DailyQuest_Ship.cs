/*
 * Drives the daily-quest ship on the board from DailyQuestManager state. Awake sets the ship,
 * collider, vortices and new-quest indicator from HasQuest, and Start creates the progress popup
 * if the ship is visible. Update switches everything over whenever the renderer's enabled flag
 * differs from HasQuest. Only the first registered Kala_Ship is kept.
 */
using UnityEngine;

public class Component_DailyQuest_Ship : MonoBehaviour
{
	public GameObject newQuestIndicator;
	public DrawnObject drawnObject;
	public SpriteRenderer shipRenderer;
	public Collider2D shipCollider;
	public GameObject kala;
	public GameObject vortexOff;
	public GameObject vortexOn;

	private Component_NGUI_DailyQuest_Progress progressPopup;
	/// <summary>
	/// Makes the duplicate check in Update run only once per ship.
	/// </summary>
	private bool checkedForDupes;

	public void SpawnAnimation()
	{
		drawnObject.Root.transform.localScale = Vector3.zero;
		// The ship grows from scale zero over 2 seconds after a 1.5-second delay, and the tip
		// appears at 3.5 seconds, when growth ends.
		LeanTween.delayedCall(1.5f, () => LeanTween.scale(drawnObject.Root, Vector3.one, 2f).setEase(LeanTweenType.easeOutCubic));
		LeanTween.delayedCall(3.5f, () => TomeTip.ShowGameTip(GameTipTypeID.Tip_QuestGiver));
	}

	void Awake()
	{
		SetShipVisibility(Game.Instance.DailyQuestManager.HasQuest());
		shipCollider.enabled = Game.Instance.DailyQuestManager.HasQuest();
		newQuestIndicator.SetActive(Game.Instance.DailyQuestManager.ShouldShowNotLookedIndicator());
		vortexOff.SetActive(!Game.Instance.DailyQuestManager.HasQuest());
		vortexOn.SetActive(Game.Instance.DailyQuestManager.HasQuest());
	}

	void Start()
	{
		vortexOff.transform.localScale = Vector3.one * 0.7f;
		vortexOn.transform.localScale = Vector3.one * 0.7f;

		if (shipRenderer.enabled)
			CreatePopup();
	}

	void Update()
	{
		if (!checkedForDupes)
		{
			checkedForDupes = true;
			MatchObjectDefinition shipDef = MatchObjectDefinition.Definitions["Kala_Ship"];
			if (DrawnObject.DrawnObjectLists.ContainsKey(shipDef))
			{
				// The first ship in the list for this definition is kept. Any other ship destroys
				// itself and skips the rest of this frame.
				DrawnObject firstShip = DrawnObject.DrawnObjectLists[shipDef][0];
				if (drawnObject != firstShip)
				{
					drawnObject.DestroyDrawnObject(DeathReasonID.Error);
					return;
				}
			}
		}

		// The renderer's enabled flag records the last applied HasQuest value, so this block runs
		// only when the quest state changes.
		if (shipRenderer.enabled != Game.Instance.DailyQuestManager.HasQuest())
		{
			SetShipVisibility(Game.Instance.DailyQuestManager.HasQuest());
			shipCollider.enabled = Game.Instance.DailyQuestManager.HasQuest();
			vortexOff.SetActive(!Game.Instance.DailyQuestManager.HasQuest());
			vortexOn.SetActive(Game.Instance.DailyQuestManager.HasQuest());

			if (!shipRenderer.enabled)
			{
				Destroy(progressPopup.gameObject);
				progressPopup = null;
			}
			else
			{
				SpawnAnimation();
				CreatePopup();
			}
			return;
		}

		// Past this point a quest exists and the ship is visible, so progressPopup has been
		// created by Start or by the block above.
		if (!Game.Instance.DailyQuestManager.HasQuest())
			return;

		if (progressPopup.gameObject.activeSelf != Game.Instance.DailyQuestManager.ShouldShowProgressIndicator())
		{
			// Flips the popup to match ShouldShowProgressIndicator, and sets the item icon only
			// when the popup becomes visible.
			progressPopup.gameObject.SetActive(!progressPopup.gameObject.activeSelf);
			if (progressPopup.gameObject.activeSelf)
				progressPopup.SetItemIcon(Game.Instance.DailyQuestManager.GetRequestItemPrefab().name);
		}

		if (newQuestIndicator.activeSelf != Game.Instance.DailyQuestManager.ShouldShowNotLookedIndicator())
			newQuestIndicator.SetActive(!newQuestIndicator.activeSelf);

		if (progressPopup.gameObject.activeSelf)
		{
			progressPopup.ToggleGiveButton(Game.Instance.DailyQuestManager.ShouldShowCollectItemsButton());
			progressPopup.SetProgress(Game.Instance.DailyQuestManager.GetCollectedItemCount(), Game.Instance.DailyQuestManager.GetRequestItemCount());
		}
	}

	void OnDestroy()
	{
		// This destroys the popup component, whereas the quest-ended path above destroys the
		// popup's whole GameObject.
		Destroy(progressPopup);
	}

	private void CreatePopup()
	{
		GameObject popup = NGUITools.AddChild(Board.InWorldUIRoot, PrefabDB.GetPrefab("NGUI_InWorld_DailyQuest_Progress"));
		popup.transform.localScale = Component_ProgressMeter.k_NGUItoWorldProgressMeterScale * 2f;
		popup.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 1.5f, 0f);
		progressPopup = popup.GetComponent<Component_NGUI_DailyQuest_Progress>();
		progressPopup.gameObject.SetActive(false);
	}

	private void SetShipVisibility(bool visible)
	{
		shipRenderer.enabled = visible;
		kala.SetActive(visible);
	}
}
