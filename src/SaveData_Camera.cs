/*
 * Saves the camera's position and orthographic size behind a format number; Read accepts format 1
 * or later and reports an error for anything lower, leaving both fields unchanged.
 */
using UnityEngine;

public class SaveData_Camera {
	public const int Format = 1;
	
	public Vector3 m_position;
	public float m_orthographicSize;
	
	public SaveData_Camera() { }
	
	public SaveData_Camera(GGBinaryReader r) { Read(r); }
	
	public void Write(GGBinaryWriter w) {
		w.Write(Format);
		
		w.Write(m_position);
		w.Write(m_orthographicSize);
	}
	
	public void Read(GGBinaryReader r) {
		int format = r.Read<System.Int32>();
		if(format >= 1) {
			m_position = r.Read<UnityEngine.Vector3>();
			m_orthographicSize = r.Read<System.Single>();
		}
		else {
			GuiManager.ErrorMessage("Unsupported save format ("+format+") when loading: "+this);
		}
	}
	
	
} // class SaveData_Camera
