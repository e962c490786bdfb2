using UnityEngine;

/// <summary>
/// One possible output of a merge recipe: either a fixed prefab or a loot table rolled each time,
/// with the range of how many to drop.
/// </summary>
public class MatchOutput
{
	public GameObject m_prefab;
	public LootTable m_lootTable;
	public RangeI m_dropAmountRange;

	public MatchOutput(GameObject prefab, RangeI dropAmountRange)
	{
		m_prefab = prefab;
		m_dropAmountRange = dropAmountRange;
	}

	public MatchOutput(LootTable lootTable, RangeI dropAmountRange)
	{
		m_lootTable = lootTable;
		m_dropAmountRange = dropAmountRange;
	}

	/// <summary>
	/// The prefab to create for one dropped item: the fixed prefab, or a fresh roll of the loot
	/// table.
	/// </summary>
	public GameObject GetOutput()
	{
		if (m_lootTable != null)
			return m_lootTable.DropPrefab();
		return m_prefab;
	}
}
