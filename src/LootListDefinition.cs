/*
 * Loads named loot lists from the "Loot Tables" tab into the static Definitions dictionary, keyed
 * by each row's "List ID". A row holds up to five numbered item/count column pairs, read in order
 * until the first empty item cell.
 */
using System.Collections.Generic;
using UnityEngine;

public class LootListDefinition
{
    private const string k_DataResourceFileName = "_Data_Loot Lists";
    private const string k_LootTabName = "Loot Tables";

    public static UberDictionary<string, LootListDefinition> Definitions = new UberDictionary<string, LootListDefinition>("Definitions", "LootListDefinition.cs");

    public List<ItemAmountPair> Items = new List<ItemAmountPair>();

    public LootListDefinition()
    {
    }

    public static void LoadPredefinedBundles()
    {
        ExcelTextDatabase database = new ExcelTextDatabase(k_DataResourceFileName, k_LootTabName);

        string itemPrefabId;
        string categoryString = string.Empty;
        int count = 0;

        foreach (ExcelRow row in database.Rows)
        {
            // This holds the list ID used as the dictionary key.
            itemPrefabId = (string)row["List ID"];

            if (itemPrefabId == string.Empty)
            {
                continue;
            }

            LootListDefinition def = new LootListDefinition();

            int index = 1;
            string itemKeyAppend = "Item " + index.ToString();
            string countKeyAppend = "Count " + index.ToString();
            // Reading stops at the first blank "Item N" cell, so an item in column 3 that follows
            // a blank column 2 is never read.
            while (row[itemKeyAppend].HasValue)
            {
                // The cell text is stored as-is. A blank count defaults to 1, so "Item 2" with an
                // empty "Count 2" yields one of that item.
                categoryString = (string)row[itemKeyAppend];

                // use a count if one exists, otherwise count defaults to 1
                count = (!row[countKeyAppend].HasValue ? 1 : (int)row[countKeyAppend]);

                // store the item and its count
                def.Items.Add(new ItemAmountPair(categoryString, count));

                index++;
                // The index is incremented before this check. After the fifth item is added the
                // index is 6, so the loop ends without reading column 6.
                if (index > 5)
                {
                    // loot tables are currently limited to 5 items
                    break;
                }

                itemKeyAppend = "Item " + index.ToString();
                countKeyAppend = "Count " + index.ToString();
            }

            Definitions.Add(itemPrefabId, def);
        }
    }
}
