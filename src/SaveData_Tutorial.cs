/*
 * Saves the list of tips already shown as a count followed by each tip string, in list order. Read
 * handles format 1 and later; for a lower stored format it reports an error and leaves
 * m_tipsShownBefore unset.
 */
using System;


using System.Collections.Generic; // List, Dictionary
using UnityEngine;


public class SaveData_Tutorial : BrataRen.MergeDragons.IBinarySerialization
{
	public const int Format = 1;
	static string SaveFileNameStart = "Tutorial";

	// -- data members -- 
	public List<string> m_tipsShownBefore;
	// -- data members -- 
	
	public static string SaveFileName { get { return SaveFileNameStart + ".txt"; } }
	public static string TempSaveFileName { get { return SaveFileNameStart + "_TEMP" + ".txt"; } }
	public static string BackupSaveFileName { get { return SaveFileNameStart + "_BACKUP" + ".txt"; } }

	public SaveData_Tutorial()
	{
	}

	public SaveData_Tutorial( GGBinaryReader r ) { Read(r); }

	public void Write(GGBinaryWriter w)
	{
		w.Write(Format);

		// m_tipsShownBefore has no initializer, so it must be set, by Read or by the caller,
		// before Write runs, or this line throws.
		w.Write(this.m_tipsShownBefore.Count);
		foreach(string tipsShownBefore in this.m_tipsShownBefore)
			w.Write(tipsShownBefore);
	}

	public void Read(GGBinaryReader r)
	{
		int formatVersion = r.Read<int>();
		
		// MAKE SURE TO CHECK FORMAT BEFORE LOADING
		if(formatVersion >= 1)
		{
			int count = r.Read<int>();
			// A fresh list replaces any earlier one, so loading never merges with tips already
			// held.
			this.m_tipsShownBefore = new List<string>();


			for(int i = 0; i < count; ++i)
				this.m_tipsShownBefore.Add(r.Read<string>());
			
		}

		else
		{
			GuiManager.ErrorMessage("Unsupported save format (" + formatVersion + ") when loading: " + this.ToString() );		
		}
	}
}
