/*
 * Shows a tick on each of the first three smart timed shop slots whose purchases have reached
 * their sale limit.
 */
using UnityEngine;
using BrataRen.MergeDragons.Saving;

public class Component_NGUI_TimedShopMenu_Mystery_Item : MonoBehaviour
{
	public GameObject[] TickGameObjects;

	public void RefreshTicks()
	{
		if(ShopSaveManager.SmartTimedShopEntries.Count<3)
		{
			return;
		}
		for(int i=0;i<3;i++)
		{
			SaveData_TimedShopEntry entry = ShopSaveManager.SmartTimedShopEntries[i];
			TickGameObjects[i].SetActive(entry.m_timesPurchased >= entry.m_saleLimit);
		}
	}
}
