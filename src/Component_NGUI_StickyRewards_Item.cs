/*
 * Shows one reward icon in a sticky-rewards strip and toggles its highlight object, punching the
 * icon each time the highlight is switched on.
 */
using UnityEngine;

public class Component_NGUI_StickyRewards_Item : MonoBehaviour {

	public Component_NGUI_DrawnObjectIcon rewardIcon;

	public GameObject highlight;


	public Component_NGUI_StickyRewards_Item () {

	}

    public void SetHighlight ( bool isHighlighted ) {
		highlight.SetActive(isHighlighted);
        if (isHighlighted) rewardIcon.Punch();
	}

	public void SetRewardIcon (string rewardId) {
		DrawnObject.CreateIcon_ForNGUI (PrefabDB.GetPrefab (rewardId), rewardIcon, false, true);
		rewardIcon.enabled = true;
	}
}
