/*
 * Reads a leading format integer and takes the version integer only when that format is 5 or
 * higher; otherwise version keeps its prior value.
 */
using UnityEngine;


namespace BrataRen.MergeDragons {
public class SaveData_LevelVersion : IBinarySerialization {

	public int version;
	
	public SaveData_LevelVersion() { }
	
	public void Write(GGBinaryWriter w) {
	}
	
	public void Read(GGBinaryReader r) {
		int format = r.Read<System.Int32>();
		if(format >= 5) 
			version = r.Read<System.Int32>();
	}
} // class SaveData_LevelVersion
} // namespace BrataRen.MergeDragons
