/*
 * Records which object definitions are discovered, just discovered, or ever tapped, as lists of
 * prefab names. GetSaveDataObject builds an instance from the live
 * MatchObjectDefinition.Definitions for Write. After Read, InitObjectDefStateFromSaveData writes
 * those states back onto the definitions and skips names that have no matching definition. Format
 * 2 added the tapped list, which Read loads only from files of format 2 or later.
 */
using System.Collections.Generic; // List, Dictionary
using UnityEngine;


public class SaveData_ObjectDefState : BrataRen.MergeDragons.IBinarySerialization
{
	public const int Format = 2;

	const string k_saveFileName = "_ObjectDefState";

	// MonsterDef Local Data
	public List<string> m_discoveredItems = new List<string>();
	public List<string> m_justDiscoveredItems = new List<string>();
	public List<string> m_everTappedForTapArrows = new List<string>();


	public static string SaveFileName { get { return k_saveFileName + ".txt"; } }
	public static string TempSaveFileName { get { return k_saveFileName + "_TEMP" + ".txt"; } }
	public static string BackupSaveFileName { get { return k_saveFileName + "_BACKUP" + ".txt"; } }
	

	public SaveData_ObjectDefState()
	{
	}


	public SaveData_ObjectDefState( GGBinaryReader r ) { Read(r); }

	
	public void Write(GGBinaryWriter w)
	{
		w.Write(Format);

		w.Write(m_discoveredItems);
		w.Write(m_justDiscoveredItems);
		w.Write(m_everTappedForTapArrows);

	}

	public void Read(GGBinaryReader r)
	{
		int formatVersion = r.Read<int>();
		
		// MAKE SURE TO CHECK FORMAT BEFORE LOADING
		if(formatVersion >= 1)
		{
			m_discoveredItems = r.ReadList<string>();
			m_justDiscoveredItems = r.ReadList<string>();
		}
		
		if(formatVersion >= 2)
		{
			// A format 1 file leaves m_everTappedForTapArrows as the empty list from its
			// initializer.
			m_everTappedForTapArrows = r.ReadList<string>();
		}
	}
	
	#region Static Functions for Working With Save Data

	public static SaveData_ObjectDefState GetSaveDataObject()
	{
		SaveData_ObjectDefState dataObject = new SaveData_ObjectDefState();


		// MonsterDef Local Data
				
		// Iterate through all managed MonsterDef's and add to list for Discovered
		foreach(MatchObjectDefinition mdef in MatchObjectDefinition.Definitions.Values)
		{
			// Only these two discovery states are stored. A definition in any other state loads
			// with whatever state it starts with.
			if( mdef.m_discoveryState == DiscoveryItemStateID.Discovered )
				dataObject.m_discoveredItems.Add( mdef.PrefabName );
			else if( mdef.m_discoveryState == DiscoveryItemStateID.JustDiscoveredAndUnlockable )
				dataObject.m_justDiscoveredItems.Add( mdef.PrefabName );
		}

		// This assigns the live static list's reference, not a copy, so later changes to
		// TapArrow_EverTappedList show up in this object until it is written.
		dataObject.m_everTappedForTapArrows = MatchObjectDefinition.TapArrow_EverTappedList;
		
		return dataObject;
	}
	
	public void InitObjectDefStateFromSaveData()
	{
		// -- LOAD ALL KEY DATA TO GAME OBJECTS HERE -- //

		foreach(string discID in m_discoveredItems)
		{
			if(MatchObjectDefinition.Definitions.ContainsKey(discID))
				MatchObjectDefinition.Definitions[discID].m_discoveryState = DiscoveryItemStateID.Discovered;
		}
		
		// This variable is reused by the tapped-arrow loop below; it only holds the definition
		// currently being updated.
		MatchObjectDefinition newlyDiscoveredMdef = null;
		foreach(string discID in m_justDiscoveredItems)
		{
			if(MatchObjectDefinition.Definitions.ContainsKey(discID))
			{
				newlyDiscoveredMdef = MatchObjectDefinition.Definitions[discID];
				newlyDiscoveredMdef.m_discoveryState = DiscoveryItemStateID.JustDiscoveredAndUnlockable;
				// Each just-discovered definition is also queued on
				// Menu_ItemsDiscovered.NewDiscoveryList, besides having its state set.
				Menu_ItemsDiscovered.NewDiscoveryList.Add(newlyDiscoveredMdef);
			}
		}

		// Clearing first makes the loaded names replace the static list instead of adding to it.
		// Only names that match a definition are added back.
		if(MatchObjectDefinition.TapArrow_EverTappedList.Count > 0)
			MatchObjectDefinition.TapArrow_EverTappedList.Clear();

		foreach(string discID in m_everTappedForTapArrows)
		{
			if(MatchObjectDefinition.Definitions.ContainsKey(discID))
			{
				newlyDiscoveredMdef = MatchObjectDefinition.Definitions[discID];
				newlyDiscoveredMdef.EverTapped = true;
				MatchObjectDefinition.TapArrow_EverTappedList.Add(discID);
			}
		}
	}
	#endregion
}
