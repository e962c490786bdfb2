using System;
using System.Collections.Generic;
using UnityEngine;
using BrataRen.MergeDragons;

/// <summary>
/// Merge recipe keyed by its input prefab: one default output, plus an optional weighted chance
/// drop.
/// </summary>
public class MatchRecipe
{
    private const string k_ComboDataResourceFileName = "_Data_Combos";
    private const string k_ComboDataTabName = "Combos";

    public static UberDictionary<GameObject, MatchRecipe> MatchRecipes = new UberDictionary<GameObject, MatchRecipe>("MatchRecipes", "MatchRecipe.cs");
    public GameObject m_input;
    public MatchOutput m_defaultOutput;
    public bool m_defaultDropsEvenIfChanceDrops;
    public float m_chanceOfAChanceDrop;
    public WeightedList<MatchOutput> m_additionalChanceOutputs;

    public CategoryID m_inputCategory;

    // -----------------------------------------
    public MatchRecipe(ExcelRow row)
    {
        // -----------------------------------------
        m_input = PrefabDB.GetPrefab((string)row["Match Input Item"]);
  
        GameObject defaultOutput = PrefabDB.GetPrefab((string)row["Default Output"]);
        // The default output always yields exactly one item per GetOutput call.
        m_defaultOutput = new MatchOutput(defaultOutput, new RangeI(1, 1));

        m_defaultDropsEvenIfChanceDrops = (bool)row["Also Drop Default Even if Chance Drops"];
        m_chanceOfAChanceDrop = (float)row["Chance of a Chance Drop"];

        if (row["Merge Category"].HasValue)
        {
            m_inputCategory = Globals.GetEnumValue<CategoryID>((string)row["Merge Category"]);
        }

        // -----------------------------------------
        
		int k_MaxNumMatchOutputs = 4;
		
		// Chance columns 1..4 are read in order, and the first empty "Chance Item N" ends the
		// list.
		for (int i = 1; i <= k_MaxNumMatchOutputs; ++i) 
		{
			if(!TryAddChanceItem(row, i.ToString()))
			{
				return;
			}
		}
    }

    public bool HasInputCategory
    {
        get { return m_inputCategory != CategoryID.NONE; }
    }

    public static void LoadRecipes()
    {
        ExcelTextDatabase database = new ExcelTextDatabase(k_ComboDataResourceFileName, k_ComboDataTabName);

        foreach (ExcelRow row in database.Rows)
        {
            string itemPrefabName = (string)row["Match Input Item"];

            if (itemPrefabName == string.Empty)
            {
                continue;
            }

            bool en_chest_ab_inc_v2_v3 = (bool)row["Chest AB Test: INCLUDE v2&3"];
            bool en_chest_ab_inc_v3    = (bool)row["Chest AB Test: INCLUDE v3"];
            bool en_chest_ab_exc       = (bool)row["Chest AB Test: EXCLUDE"];

            int K_LOCKED_CHEST_MERGE_VERSION = MergeDragonsAppConfig.LOCKED_CHEST_MERGE_VERSION;
            // The locked-chest version decides which rows load. Versions 0 and 1 drop the v2&3 and
            // v3 rows. Version 2 drops the exclude and v3-only rows. Version 3 drops only the
            // exclude rows. Any other value loads every row.
            if (K_LOCKED_CHEST_MERGE_VERSION == 0 || K_LOCKED_CHEST_MERGE_VERSION == 1)
            {
                // Configure as if we were in v1 (i.e. turn off chests)
                if (en_chest_ab_inc_v2_v3 || en_chest_ab_inc_v3) continue;
            }
            else if (K_LOCKED_CHEST_MERGE_VERSION == 2)
            {
                // Configure as if we were in v2 (i.e. only v2&3)
                if (en_chest_ab_exc) continue;
                if (en_chest_ab_inc_v3) continue;
            }
            else if (K_LOCKED_CHEST_MERGE_VERSION == 3)
            {
                // Configure as if we were in v3 (i.e. everything)
                if (en_chest_ab_exc) continue;
            }

            MatchRecipe recipe = new MatchRecipe(row);

            MatchRecipes.Add(recipe.m_input, recipe);
        }
    }

    private bool TryAddChanceItem(ExcelRow row, string chanceIndexAppend)
    {
        string itemName = (string)row["Chance Item " + chanceIndexAppend];

        if (itemName == string.Empty) return false;

        string weightString = (string)row["Weight " + chanceIndexAppend];
        // A blank weight defaults to 1, and a blank drop count to exactly one.
        float weight = (weightString != string.Empty ? System.Convert.ToSingle(weightString, System.Globalization.CultureInfo.InvariantCulture) : 1.0f);

        string dropCountString = (string)row["Drop Count " + chanceIndexAppend];
        RangeI dropCountRange = (dropCountString != string.Empty ? (RangeI)(row["Drop Count " + chanceIndexAppend]) : new RangeI(1, 1));

        AddChanceOutput(itemName, weight, dropCountRange);

        return true;
    }

    private void AddChanceOutput(string chanceItemName, float weight, RangeI dropCountRange)
    {
        if (m_additionalChanceOutputs == null)
            m_additionalChanceOutputs = new WeightedList<MatchOutput>();

        MatchOutput outputItem = null;

        string debugType = string.Empty;

        // could either be a direct reference to a prefab name, or the name of a loot table
        if (PrefabDB.PrefabExists(chanceItemName))
        {
            debugType = "(Prefab)";
            outputItem = new MatchOutput(PrefabDB.GetPrefab(chanceItemName), dropCountRange);
        }
        else // loot table
        {
            debugType = "(Loot Table)";
            outputItem = new MatchOutput(LootTable.GetLoot_CreateIfNecessary(chanceItemName), dropCountRange);
        }

        // add to the list of weighted outputs
        m_additionalChanceOutputs.Add(outputItem, weight);

        if (DEBUG.LogRecipes)
            Globals.LogUnityMessage("-------Adding Recipe Output " + debugType + ": [" + m_input.name + "] -> " + (int)(weight * 100) + "% chance of [" + chanceItemName + "] x " + dropCountRange);
    }

    /// <summary>
    /// After CleanUp the dictionary is null, so LoadRecipes or any lookup would throw until it is
    /// reassigned.
    /// </summary>
    public static void CleanUp()
    {
        MatchRecipes.Clear();
        MatchRecipes = null;
    }

    public List<GameObject> GetPrefabsOfOutputs()
    {
        // populate the list by returning:
        // 1) The default output item, unless a chance item dropped
        // 2) A randomly selected item out of the weighted list, if the chance fell inside its value
        // 3) Optionally the default output as well (for certain recipes)

        // create the return list
        List<GameObject> returnList = new List<GameObject>();

        // determine if the random roll for a chance drop fell inside the percentage required
        MatchOutput chanceItemOutput = null;
        
        // A chance drop needs two things: at least one chance output, and a win on the
        // m_chanceOfAChanceDrop roll.
        if (m_additionalChanceOutputs != null
            && Globals.Chance(m_chanceOfAChanceDrop))
        {
            chanceItemOutput = m_additionalChanceOutputs.GetRandomElementWeighted();
        }
        
        if (chanceItemOutput == null || m_defaultDropsEvenIfChanceDrops)
        {
            returnList.Add(m_defaultOutput.GetOutput());
        }

        // if the random roll was a hit, a chance item was selected and should be added as an output too
        if (chanceItemOutput != null)
        {
            // A drop-count range that can roll 0 gives no chance items, and the empty-list
            // fallback below covers that case.
            int count = chanceItemOutput.m_dropAmountRange.Random();
            for (int i = 0; i < count; ++i)
            {
                returnList.Add(chanceItemOutput.GetOutput());
            }
        }
 
        // a match must produce at least one output, return the default if otherwise
        if (returnList.Count == 0)
        {
            GuiManager.ErrorMessage("Outputs list for matching [" + m_input.name + "] is empty! Returning default item.");
            returnList.Add(m_defaultOutput.GetOutput());
        }

        return returnList;
    }
}
