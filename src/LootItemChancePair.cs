/*
 * Pairs one loot result, either a single prefab or a nested loot table, with the probability of
 * dropping it. Create resolves a text entry into one of the two private constructors. Callers then
 * use TryDrop to roll the chance and GetPrefab to get the result, and for a nested table GetPrefab
 * rolls that table again.
 */
using UnityEngine;

public class LootItemChancePair
    {

    /// <summary>
    /// Exactly one of these two is set, depending on which private constructor built the pair.
    /// </summary>
    GameObject  m_lootItemPrefab;
    LootTable   m_subLootTable;

    float m_dropChance;

    private LootItemChancePair(GameObject lootItemPrefab, float chance)
        {
        m_lootItemPrefab    = lootItemPrefab;
        m_dropChance        = chance;
        }

    private LootItemChancePair(LootTable subLootTable, float chance)
        {
        m_subLootTable      = subLootTable;
        m_dropChance        = chance;
        }

    /// <summary>
    /// Stores a chance of 1 so that TryDrop passes 1 to Globals.Chance.
    /// </summary>
    public static LootItemChancePair CreateGuaranteedDrop(string lootTableEntry)    => Create(lootTableEntry, 1f);

    /// <summary>
    /// Resolution order: a registered loot table name wins first. Next, an entry starting with
    /// "#LevelLoot_" builds a new table from the id after the prefix, so "#LevelLoot_Cave" gives
    /// level id "Cave". Only then is the entry looked up as a prefab. When none of these match, it
    /// shows an error and returns null, so callers must handle null.
    /// </summary>
    public static LootItemChancePair Create(string lootTableEntry, float chance)
        {
        if (LootTable.LootTables.ContainsKey(lootTableEntry))
            return new LootItemChancePair(LootTable.LootTables[lootTableEntry], chance);

        if (lootTableEntry.StartsWith("#LevelLoot_"))
            {
            string levelID      = lootTableEntry.Substring("#LevelLoot_".Length);
            return new LootItemChancePair(new LootTable(levelID), chance);
            }

            // Handle error.
        GameObject prefab   = PrefabDB.GetPrefab(lootTableEntry);
            if (prefab == null)
                {
                GuiManager.ErrorMessage("LootItemChancePair could not find: " + lootTableEntry + ". If this is a prefab, check the name. If it's a nested loot table, make sure the loot table is defined earlier in the spreadsheet data than where it is being used.");
                return null;
                }
        return new LootItemChancePair(prefab, chance);
        }

    public bool TryDrop()
        {
        // The stored chance is passed on unchanged.
        return Globals.Chance(m_dropChance);
        }

    public GameObject GetPrefab()
        {
        if (m_lootItemPrefab != null)   return m_lootItemPrefab;
        // A nested table picks its own prefab on every call, so two calls can return different
        // prefabs.
        if (m_subLootTable != null)     return m_subLootTable.DropPrefab();

        GuiManager.ErrorMessage("LootItemChancePair had no prefab or sub loot table set. Both were null. In: " + this.ToString());
        return null;
        }

    public GameObject GetDefaultPrefab()
        {
        if (m_lootItemPrefab != null)  return m_lootItemPrefab;
        // Unlike GetPrefab, this asks the nested table for its default prefab instead of rolling
        // it.
        if (m_subLootTable != null)    return m_subLootTable.GetDefaultLootPrefab();

        GuiManager.ErrorMessage("LootItemChancePair had no prefab or sub loot table set. Both were null. In: " + this.ToString());
        return null;
        }

    public override string ToString()
        {
        // Falls back to the table's own text when no prefab is set.
        string prefabOrTable    = m_lootItemPrefab != null ? m_lootItemPrefab.name : m_subLootTable.ToString();
        return "(" + prefabOrTable + " @ " + m_dropChance + ")";
        }
    }
