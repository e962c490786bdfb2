/*
 * Shows a count badge on a shop button and hides it only when the count is exactly zero.
 */
using UnityEngine;

public class Component_NGUI_ShopButton : MonoBehaviour
{
	public GameObject Button_Pip;
    public UILabel Button_PipCount;

	public void SetPipStatus(int count)
	{
		if (count == 0)
		{
			Button_Pip.SetActive(false);
		}
		else
		{
			Button_Pip.SetActive(true);
			Button_PipCount.text = count.ToString();
		}
	}
}
