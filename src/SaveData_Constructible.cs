/*
 * Versioned binary save record for a constructible: target prefab name, a timer and a speed-up
 * cost. Write emits Format and then the fields, and Read must consume them in that order. For a
 * version below 1, Read reports an error and leaves the fields unset.
 */
using UnityEngine;
using System;

public class SaveData_Constructible
{
	public const int Format = 1;

	public string m_targetPrefabName;
	public SaveData_Timer  m_timeLeft;
	public int m_speedUpCost;
	
	public SaveData_Constructible(){}

	public SaveData_Constructible(GGBinaryReader r)
	{
		Read(r);
	}
	
	public void Write( GGBinaryWriter w )
	{
		w.Write(Format);
		w.Write(m_targetPrefabName);
		m_timeLeft.Write(w);
		w.Write(m_speedUpCost);
	}
	
	public void Read( GGBinaryReader r )
	{
		int version = r.Read<int>();
		if (version >= 1) {
			m_targetPrefabName = r.Read<string> ();
			m_timeLeft = new SaveData_Timer (r);
			m_speedUpCost = r.Read<int> ();
		} else {
			GuiManager.ErrorMessage(String.Format("Unsupported save format ({0}) when loading: {1}", version, this));
		}

	}
}
