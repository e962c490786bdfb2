/*
 * A clickable reward disc that draws a reward prefab as its icon, shows or hides a completion tick
 * and a highlight, and passes itself to clickCallback so one handler can serve many discs.
 */
using System;
using UnityEngine;

public class Component_NGUI_LiveEvent_RewardDisc : MonoBehaviour
{
    public int tier;

    public Component_NGUI_DrawnObjectIcon rewardIcon;
    public GameObject tickImage;
    public GameObject highlight;

    public Action<Component_NGUI_LiveEvent_RewardDisc> clickCallback;

    public void OnClick()
    {
        // Without an assigned callback a click does nothing.
        if (clickCallback != null)
            clickCallback(this);
    }

    public void SetRewardIcon(string rewardId)
    {
        DrawnObject.CreateIcon_ForNGUI(PrefabDB.GetPrefab(rewardId), rewardIcon, false, true, RenderQueueModifierID.BACK);
        rewardIcon.enabled = true;
    }
    public void ShowCompleted()
    {
        tickImage.gameObject.SetActive(true);
    }
    public void ShowUncompleted()
    {
        tickImage.gameObject.SetActive(false);
    }

    public void Highlight()
    {
        highlight.SetActive(true);
    }
    public void RemoveHighlight()
    {
        highlight.SetActive(false);
    }
}
