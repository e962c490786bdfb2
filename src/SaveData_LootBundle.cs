using UnityEngine;
using System;
using System.Collections.Generic;


public class SaveData_LootBundle
{
	/// <summary>
	/// Version 2 added instance loot; older saves load with an empty list.
	/// </summary>
	public const int Format = 2;
	
	public List<string> m_lootPrefabNames;
	// we save these so that they retain all their positioning.
	// important if we load a base from a previous version
	public List<SaveData_DrawnObject> m_instanceLoot;
	
	public SaveData_LootBundle(){}
	
	public SaveData_LootBundle(GGBinaryReader r)
	{
		Read(r);
	}
	
	public void Write( GGBinaryWriter w )
	{
		w.Write(Format);
		w.Write(m_lootPrefabNames);
		// The count is written first so that Read knows how many records follow.
		w.Write(m_instanceLoot.Count);
		for( int i=0; i<m_instanceLoot.Count; i++ )
			m_instanceLoot[i].Write(w);
	}
	
	public void Read( GGBinaryReader r )
	{
		int version	= r.Read<int>();
		
		if( version >= 1 ) {
			m_lootPrefabNames = r.ReadList<string>();
		}
		
		if( version >= 2 ) {
			int count = r.Read<int>();
			m_instanceLoot	= new List<SaveData_DrawnObject>();
			for( int i=0; i<count; i++ ) {
				m_instanceLoot.Add( new SaveData_DrawnObject(r) );
			}
		}
		else {
			// Keeps m_instanceLoot non-null so Write's Count does not throw.
			m_instanceLoot	= new List<SaveData_DrawnObject>();
		}
		
	}
}
