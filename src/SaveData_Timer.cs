/*
 * Saves a timer's remaining and original time plus an optional time range; a boolean written
 * before the range tells Read whether a range follows, so m_timeRange is read only when that flag
 * is true, and a format below 1 is reported as an error.
 */
using UnityEngine;

public class SaveData_Timer {
	public const int Format = 1;
	
	public float m_timeLeft;
	public float m_originalTime;
	public bool m_exists_timeRange;
	public SaveData_RangeF m_timeRange;
	
	public SaveData_Timer() { }
	
	public SaveData_Timer(GGBinaryReader r) { Read(r); }
	
	public void Write(GGBinaryWriter w) {
		w.Write(Format);
		
		w.Write(m_timeLeft);
		w.Write(m_originalTime);
		w.Write(m_exists_timeRange);
		if(m_exists_timeRange)
			m_timeRange.Write(w);
	}
	
	public void Read(GGBinaryReader r) {
		int format = r.Read<System.Int32>();
		if(format >= 1) {
			m_timeLeft = r.Read<System.Single>();
			m_originalTime = r.Read<System.Single>();
			m_exists_timeRange = r.Read<System.Boolean>();
			if(m_exists_timeRange)
				m_timeRange = new SaveData_RangeF(r);
		}
		else {
			GuiManager.ErrorMessage("Unsupported save format ("+format+") when loading: "+this);
		}
	}
	
	
} // class SaveData_Timer
