/*
 * Shows the free-gacha container only while GGGachaManager reports the gacha as free, rechecked
 * every frame.
 */
using UnityEngine;

public class Component_NGUI_GachaFree : MonoBehaviour 
{
	public GameObject GachaFreeUIContainer;

	void Update()
	{
		GachaFreeUIContainer.SetActive(BrataRen.MergeDragons.GGGachaManager.IsGachaFree());
	}
}
