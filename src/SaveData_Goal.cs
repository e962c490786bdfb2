/*
 * Saves a goal's id, completion count, completed flag and whether it was ever viewed; records
 * older than format 2 lack the viewed flag, so Read sets it to false.
 */
using UnityEngine;

public class SaveData_Goal {
	public const int Format = 2;
	
	public string m_localID;
	public int m_timesDoneSoFar;
	public bool m_completed;
	public bool m_everViewed;
	
	
	public SaveData_Goal() { }
	
	public SaveData_Goal(GGBinaryReader r) { Read(r); }
	
	public void Write(GGBinaryWriter w) {
		w.Write(Format);
		
		w.Write(m_localID);
		w.Write(m_timesDoneSoFar);
		w.Write(m_completed);
		w.Write(m_everViewed);
	}
	
	public void Read(GGBinaryReader r) {
		int format = r.Read<System.Int32>();
		if(format >= 1) {
			m_localID = r.Read<System.String>();
			m_timesDoneSoFar = r.Read<System.Int32>();
			m_completed = r.Read<System.Boolean>();
		}
		if(format >= 2) 
			m_everViewed = r.Read<System.Boolean>();
		else
			m_everViewed = false;
		
	}
	
	
} // class SaveData_Goal
