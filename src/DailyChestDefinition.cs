/*
 * Holds the daily chest sequence loaded from a sheet, where each row gives a step number and the
 * ID of the chest to spawn. Rows with an empty Step are skipped, and the rest are appended to the
 * static Definitions list in sheet order. GetChestDefinitionAfterDays wraps its index around the
 * list, so the sequence repeats once it runs out. Loading again appends a second copy of the rows.
 */
using System.Collections.Generic;
using UnityEngine;

public class DailyChestDefinition
{
	////////////////////////////
	// static

	private const string k_DataResourceFileName = "_Data_DailyChests";
	private const string k_TabName = "DailyChests";

	////////////////////////////
	// attributes

	public int Step; // step number in the daily chest sequence
	public string ChestId; // egg/chest to spawn

	////////////////////////////

	public DailyChestDefinition( ExcelRow row)
	{
		Step = (int)row["Step"];
		ChestId = (string)row["Chest ID"];

	}
	////////////////////////////
	// methods

	public static void LoadDailyChestDefinitions()
	{
		ExcelTextDatabase r_excel = new ExcelTextDatabase(k_DataResourceFileName, k_TabName);

		DailyChestDefinition r_definition = null;
		foreach (ExcelRow r_row in r_excel.Rows)
		{
			if( string.IsNullOrEmpty( r_row[ "Step" ].String()) )
				continue;

			r_definition = new DailyChestDefinition( r_row );
		

			Definitions.Add(r_definition);
		}

	}

	#region get/set/toggle/update
	public static DailyChestDefinition GetChestDefinitionAfterDays(int index)
	{
		// The index wraps at the list size: with 7 definitions, index 9 gives entry 2. The list
		// must be loaded and non-empty, because a zero count makes the modulo throw.
		index = index % (Definitions.Count);
		return Definitions[index];
	}
	#endregion
	

	////////////////////////////
	// attributes

	public static List<DailyChestDefinition> Definitions = new List<DailyChestDefinition>();

}
