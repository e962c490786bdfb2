/*
 * Saves the player's owned monsters as a format number, then a count, then each
 * SaveData_DrawnObject in turn. Read rebuilds OwnedMonsters keyed by each entry's m_guid. It
 * leaves out entries with an empty prefab name or null monster data and reports how many it left
 * out.
 */
using System;


using UnityEngine;





namespace   BrataRen.MergeDragons
{
	public class SaveData_OwnedMonsters : IBinarySerialization
	{
        private int SaveFormat = 1;


		public UberDictionary<ulong, SaveData_DrawnObject> OwnedMonsters = new UberDictionary<ulong, SaveData_DrawnObject>("Owned Monsters", "OwnedMonsterManager.cs");
		
		


	
		public SaveData_OwnedMonsters()
		{}

		
		
		public void Write( GGBinaryWriter w )
		{
            w.Write( SaveFormat );

			// The count goes ahead of the entries so that Read knows how many SaveData_DrawnObject
			// instances to build from the stream.
			w.Write( OwnedMonsters.Count );
			foreach(SaveData_DrawnObject saveData in OwnedMonsters.Values)
            {
                saveData.Write(w);
            }
		}

		
		
		public void Read( GGBinaryReader r )
		{
            int formatVersion = r.Read<int>();
			int monstersWithErrors = 0;
			
			// v1
            if(formatVersion >= 1)
            {
                // Clearing first makes a load replace the dictionary's contents instead of merging
                // with monsters already held.
                OwnedMonsters.Clear();
                int count = r.Read<int>();
                for(int i = 0; i < count; ++i)
                {               
                    // Every entry is built from the reader, even one that is then left out, so the
                    // stream stays lined up for the next entry.
                    SaveData_DrawnObject loadedData = new SaveData_DrawnObject(r);
                    if( IsInvalidMonsterData(loadedData, i) )
						++monstersWithErrors;
					else
						OwnedMonsters.Add(loadedData.m_guid, loadedData);
                }
            }

			// The summary message appears only when at least one entry was left out; a clean load
			// reports nothing.
			if(monstersWithErrors > 0)
				GuiManager.ErrorMessage("Total errors when loading saved monster data: " + monstersWithErrors);
		}

		private static bool IsInvalidMonsterData(SaveData_DrawnObject loadedData, int monsterNumber)
		{
			if( loadedData.m_prefabName == string.Empty )
			{
				GuiManager.ErrorMessage("Found invalid monster save data (empty prefab ID) when loading monster number " + 
										monsterNumber + " Other parts of its data may be corrupted as well.");
				return true;
			}

			if(loadedData.m_monsterData == null)
			{
				GuiManager.ErrorMessage("Found invalid monster save data (null monster data in the DrawnObject definition) when loading " +
					                    "monster number " + monsterNumber + " Other parts of its data may be corrupted as well.");
				return true;
			}

			return false;
		}
	}
}
