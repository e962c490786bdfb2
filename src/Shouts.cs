/*
 * Loads shout localization keys from a sheet and groups them by category in ShoutSets. GetShout
 * picks a random key from a category, localizes it with I2 ScriptLocalization, and wraps the text
 * in double quotes. Shout then shows that text as overhead speech above a DrawnObject, using a
 * prefab looked up by the ShoutPrefabID's name. LoadShouts must run before any shout is requested.
 */
using BrataRen.MergeDragons;
using I2.Loc;
using System;
using System.Collections.Generic;

public static class Shouts
{
	////////////////////////////
	// static

	private const string k_DataResourceFileName = "_Data_Shouts";
	private const string k_DataTabName = "Shouts";

   public static UberDictionary<ShoutCategoryID, List<string>> ShoutSets = new UberDictionary<ShoutCategoryID, List<string>>("ShoutSets", "Shouts.cs");

   public static void LoadShouts() { LoadSheet(k_DataTabName); }

	// called for each row of the sheet
   private static void AddShout(ExcelRow row)
   {
      ShoutCategoryID r_category = row["Category"].Enum<ShoutCategoryID>();
      string r_text = (string)row["Loc Key"];

      // A category's list is created on its first row, and later rows append to it, so duplicate
      // keys are kept.
      if (!ShoutSets.ContainsKey(r_category))
         ShoutSets.Add(r_category, new List<string>());
      ShoutSets[r_category].Add(r_text);

   }

   public static string GetShout(ShoutCategoryID category)
   {
      if (!ShoutSets.ContainsKey(category))
      {
         GuiManager.ErrorMessage("No shout exists of category: " + category);
         // For an unknown category an error is shown and an empty string is returned, which Shout
         // treats as the signal to skip.
         return string.Empty;
      }

      string locKey = Globals.RandomElement(ShoutSets[category]);
      string r_shout = ScriptLocalization.Get(locKey);

      return "\"" + r_shout + "\"";
   }

   public static void Shout(ShoutCategoryID category, ShoutPrefabID prefabID, DrawnObject aboveObject )
	{
      string t_shoutText = GetShout(category);
      // Real shouts always carry their two quote characters, so an empty string can only mean the
      // category was missing.
      if (t_shoutText == string.Empty)
         return;

      Shout(t_shoutText, prefabID, aboveObject);   
	}
   public static void Shout(string shoutText, ShoutPrefabID prefabID, DrawnObject aboveObject)
	{
      // The prefab is looked up by the enum value's name, so PrefabDB needs a prefab with exactly
      // that name.
      FloatingText.CreateOverheadSpeech(shoutText, PrefabDB.GetPrefab(prefabID.ToString()), aboveObject.PositionTopCenter, aboveObject.LocalPositionAnimTarget);  
	}

	// called at init
	private static void LoadSheet(string tabName)
	{
      ExcelTextDatabase r_excel = new ExcelTextDatabase( k_DataResourceFileName, tabName );
		
		
		foreach( ExcelRow r_row in r_excel.Rows )
		{
         // Rows with an empty Category cell are skipped.
         if ((string)r_row["Category"] == string.Empty)
         {
            continue;
         }

         AddShout( r_row );
		}		
	}
}
