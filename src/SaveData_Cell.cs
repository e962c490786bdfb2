/*
 * Saves one cell as a format number, its grid indices and two optional blocks. Each block is
 * preceded by a bool so that Read knows whether the block follows.
 */
using UnityEngine;

public class SaveData_Cell {
	public const int Format = 2;

	public int m_xIndex;
	public int m_yIndex;
	public bool m_exists_deathComponent;
	public SaveData_DeathComponent m_deathSaveData;
	public bool m_isKeyhole;
	public bool m_isUnlocked;
	public string m_keyedFogGroupIdName;
	public string m_keyObjectPrefabName;

	public SaveData_Cell() {}

	public SaveData_Cell(GGBinaryReader r) {
		Read(r);
	}

	public void Write(GGBinaryWriter w) { 
		w.Write(Format);
		w.Write(m_xIndex);
		w.Write(m_yIndex);
		w.Write(m_exists_deathComponent);
		// Death data is written only when the flag is set, which matches the conditional read.
		if (m_exists_deathComponent) {
			m_deathSaveData.Write(w);
		}
		w.Write(m_isKeyhole);
		if(m_isKeyhole) {
			w.Write(m_isUnlocked);
			w.Write(m_keyedFogGroupIdName);
			w.Write(m_keyObjectPrefabName);
		}
	}

	public void Read(GGBinaryReader r) { 
		int formatThisDataWasSavedUnder = r.Read<int>();

		if (formatThisDataWasSavedUnder >= 1) {
			m_xIndex = r.Read<int>();
			m_yIndex = r.Read<int>();
			m_exists_deathComponent = r.Read<bool>();
			if (m_exists_deathComponent) {
				m_deathSaveData = new SaveData_DeathComponent(r);
			}
		}
		// Format 1 saves stop before the keyhole block, so m_isKeyhole stays false and the key
		// strings stay null.
		if (formatThisDataWasSavedUnder >= 2) {
			m_isKeyhole = r.Read<bool>();
			if(m_isKeyhole) {
				m_isUnlocked = r.Read<bool>();
				m_keyedFogGroupIdName = r.Read<string>();
				m_keyObjectPrefabName = r.Read<string>();
			}
		}
	}
}
