using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Holds two kinds of loot. Count and every index cover both lists, with prefab loot first and
/// instance loot after it.
/// </summary>
public class LootBundle
{
	/// <summary>
	/// This is a list of loot which comes from the well-known prefab database. The more common (and cleaner)
	/// type of loot.
	/// </summary>
	public List<GameObject> PrefabLoot = new List<GameObject>();
	/// <summary>
	/// This is loot that comes from SaveData_DrawnObject files. That means that the characteristics of these
	/// items might be instance-specific (stack counts, high score info, etc).
	/// </summary>
	public List<SaveData_DrawnObject> InstanceLoot = new List<SaveData_DrawnObject>();

	public LootBundle() { }
	public LootBundle(SaveData_LootBundle data) { InitFromSaveData(data); }

	public int Count { get { return PrefabLoot.Count + InstanceLoot.Count; } }
	public bool HasLoot { get { return HasPrefabLoot || HasInstanceLoot; } }
	public bool HasPrefabLoot { get { return PrefabLoot.Count > 0; } }
	public bool HasInstanceLoot { get { return InstanceLoot.Count > 0; } }

	public void AddLoot(GameObject lootItemPrefab)
	{
		MatchObjectDefinition lootItem = MatchObjectDefinition.Definitions[lootItemPrefab.name];
		// Items flagged DisallowAsPrefabLoot become instance loot here, so this overload never
		// adds them to PrefabLoot. The prefab name needs an entry in Definitions.
		if (lootItem.DisallowAsPrefabLoot)
		{
			SaveData_DrawnObject saveData = DrawnObject.Create_SaveData(lootItem);
			this.AddLoot(saveData);
		}
		else {
			PrefabLoot.Add(lootItemPrefab);
		}
	}
	public void AddLoot(GameObject lootItemPrefab, int count)
	{
		for( int i=0;i<count;i++ )
			this.AddLoot( lootItemPrefab );
	}
	public void AddLoot(LootBundle bundle)
	{
		if (bundle.PrefabLoot.Count > 0)
		{
			// Each item is added again one by one, so the DisallowAsPrefabLoot conversion applies
			// to the incoming items too. Instance loot is appended as it is.
			foreach (GameObject lootItemPrefab in bundle.PrefabLoot)
				AddLoot(lootItemPrefab);
		}
		if (bundle.InstanceLoot.Count > 0)
			InstanceLoot.AddRange(bundle.InstanceLoot);
	}
	public void AddLoot(LootListDefinition lootList)
	{
		foreach (ItemAmountPair itemAmount in lootList.Items)
		{
			GameObject prefab = PrefabDB.GetPrefab(itemAmount.ItemID);
			// A missing prefab is reported and skipped. The remaining entries are still added.
			if (prefab == null)
				GuiManager.ErrorMessage("Error trying to add loot from LootListDefinition into a LootBundle. Couldn't find prefab for: " + itemAmount.ItemID);
			else
				this.AddLoot(prefab, itemAmount.Count);
		}
	}
	public void AddLoot(List<SaveData_DrawnObject> drawnObjsSaveData)
	{
		if (drawnObjsSaveData != null && drawnObjsSaveData.Count > 0)
			InstanceLoot.AddRange(drawnObjsSaveData);
	}

	/// <summary>
	/// This is used by the Wonderbrush to have other functions pass it just 1 DrawnObject
	/// and then expect customizable loot functions to work equally.
	/// </summary>
	/// <param name="drawnObjsSaveData">Drawn objects save data.</param>
	public void AddLoot(SaveData_DrawnObject drawnObjsSaveData)
	{
		if (drawnObjsSaveData == null)
		{
			GuiManager.ErrorMessage("LootBundle::AddLoot() got passed a solo SaveData_DrawnObject that is null.");
			return;
		}
		InstanceLoot.Add(drawnObjsSaveData);
	}

	public void AddLoot(LootTable lootTable, int numDropsToAdd)
	{
		// Table drops go straight into PrefabLoot and skip the DisallowAsPrefabLoot check.
		for (int i = 0; i < numDropsToAdd; i++ )
			PrefabLoot.Add(lootTable.DropPrefab());
	}

	public GameObject GetPrefabAtIndex(int index)
	{
		// An out-of-range index is reported and then treated as 0.
		if( index < 0 || index >= Count )
		{
			int countMinusOne = Count - 1;
			GuiManager.ErrorMessage("Index out of range in LootBundle.GetPrefabAtIndex() with index: "+index+" when max index allowed is "+countMinusOne);
			index = 0;
		}
		if (index < PrefabLoot.Count)
			return PrefabLoot[index];
		else {
			// Example: with 2 prefab items and 3 instance items, index 3 maps to InstanceLoot[1].
			int instanceIndex = index - PrefabLoot.Count;
			string prefabName = InstanceLoot[instanceIndex].m_prefabName;
			return PrefabDB.GetPrefab(prefabName);
		}
	}
	public int GetItemLevelSumOfLoot()
	{
		int sum = 0;
		foreach (GameObject prefab in PrefabLoot)
			sum += MatchObjectDefinition.Definitions[prefab.name].ItemLevel;
		foreach (SaveData_DrawnObject saveData in InstanceLoot)
			sum += MatchObjectDefinition.Definitions[saveData.m_prefabName].ItemLevel;
		return sum;
	}
	public void Clear()
	{
		PrefabLoot.Clear();
		InstanceLoot.Clear();
	}

	/// <summary>
	/// Drops at most one item, always the first prefab item before any instance item. It returns
	/// null and keeps the item when the bundle is empty or the board is too full, so the caller can
	/// try again later.
	/// </summary>
	public DrawnObject TryDrop_CheckFreeCells()
	{
		GameObject prefabLoot = null;
		SaveData_DrawnObject saveDataLoot = null;
		if (HasPrefabLoot)
		{
			prefabLoot = PrefabLoot[ 0 ];
			if (Board.Instance.BoardTooFullFor(prefabLoot))
				return null;
		}
		else if (HasInstanceLoot)
		{
			saveDataLoot = InstanceLoot[ 0 ];
			if (Board.Instance.BoardTooFullFor(PrefabDB.GetPrefab(saveDataLoot.m_prefabName)))
				return null;
		}
		else
			return null;

		// The item is removed only after the fit check passes.
		if (prefabLoot)
		{
			PrefabLoot.Remove(prefabLoot);
			return DrawnObject.Create(prefabLoot, null, -0.5f);
		}
		else {
			InstanceLoot.Remove(saveDataLoot);
			return DrawnObject.LoadFromSave_Entity(saveDataLoot, true);
		}
	}
	/// <summary>
	/// Only prefab loot is dropped here. Instance loot is never touched.
	/// </summary>
	public DrawnObject DropPrefabLoot() {

		GameObject prefabLoot = null;
		SaveData_DrawnObject saveDataLoot = null;
		if (HasPrefabLoot)
			prefabLoot = PrefabLoot[0];
		else
			return null;

		if (prefabLoot)
		{
			PrefabLoot.Remove(prefabLoot);
			return DrawnObject.Create(prefabLoot, null, -0.5f);
		}
		return null;
	}

	public int GetSellValueOfLoot()
	{
		int val = 0;
		foreach (GameObject prefab in PrefabLoot)
		{
			// Prefabs without a definition add nothing to the total.
			if( prefab == null || ! MatchObjectDefinition.Definitions.ContainsKey(prefab.name) )
				continue;
			MatchObjectDefinition def = MatchObjectDefinition.Definitions[prefab.name];
			if( def.Categories != null && def.Categories.Contains(CategoryID.Coins) )
				// Coins Converted For Rally
				val += (int)def.GetStrength();
			else
				// Coins Not Converted For Rally
				val += def.SellValue;
		}
		foreach (SaveData_DrawnObject saveData in InstanceLoot)
		{
			if( saveData == null )
				continue;
			if (saveData.Definition.Categories != null && saveData.Definition.Categories.Contains(CategoryID.Coins))
			{
				// Coins Converted For Rally
				val += (int)saveData.Definition.GetStrength();
			}
			else
			{
				// Coins Not Converted For Rally
				val += saveData.Definition.SellValue;
			}
		}
		return val;
	}
	
	public SaveData_LootBundle GetSaveDataObject()
	{
		SaveData_LootBundle data = new SaveData_LootBundle();
		data.m_lootPrefabNames = GetLootListPrefabNames();
		// This is the same list object, so later changes to InstanceLoot show up in this save
		// data.
		data.m_instanceLoot = InstanceLoot;
		return data;
	}
	public void InitFromSaveData(SaveData_LootBundle data)
	{
		List<string> prefabNames = data.m_lootPrefabNames;
		// The saved instance list is used directly as InstanceLoot. Names then go through AddLoot
		// so the DisallowAsPrefabLoot rule is applied again on load.
		InstanceLoot = data.m_instanceLoot;
		foreach( string prefabName in prefabNames )
			this.AddLoot( PrefabDB.GetPrefab(prefabName) );
	}
	List<string> GetLootListPrefabNames()
	{
		List<string> prefabNames = new List<string>();
		foreach (GameObject lootItemPrefab in PrefabLoot)
			prefabNames.Add(lootItemPrefab.name);
		return prefabNames;
	}
}
