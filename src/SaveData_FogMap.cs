/*
 * Saves a fog group grid as its width, its height and one flat list of enum names, and rebuilds
 * the grid from that list on Read.
 */
using System.Collections.Generic;

public class SaveData_FogMap {
	public const int Format = 1;
	public FogGroupID[][] m_fogGroupIDMap;

	public SaveData_FogMap() {}

	public SaveData_FogMap(GGBinaryReader r) {
		Read(r);
	}

	public void Write(GGBinaryWriter w) {
		w.Write(Format);
		w.Write(m_fogGroupIDMap.Length);
		// The height comes from the first column, so every column is taken to share it, and the
		// map needs at least one column.
		w.Write(m_fogGroupIDMap[0].Length);		//doing it like this keep the save simpler and cuts down on file size
		List<string> stringListOfFogMapIDs = GetStringListOfFogMapIDs();
		w.Write(stringListOfFogMapIDs);
	}

	private List<string> GetStringListOfFogMapIDs() {
		List<string> toReturn = new List<string>();
		// Column-major order: a 2 by 3 map yields six names, with cell [x][y] at index x * 3 + y.
		for(int col=0;col<m_fogGroupIDMap.Length;col++) {
			for(int row=0;row<m_fogGroupIDMap[col].Length;row++) {
				toReturn.Add(m_fogGroupIDMap[col][row].ToString());
			}
		}
		return toReturn;
	}

	private void CreateFogMapFromIDList(List<string> fogIDs, int mapWidth, int mapHeight) {
		string fogGroupIDString;
		int index = 0;
		m_fogGroupIDMap = new FogGroupID[mapWidth][];
		for(int x=0;x<mapWidth;x++) {
			m_fogGroupIDMap[x] = new FogGroupID[mapHeight];
			for(int y=0;y<mapHeight;y++) {
				fogGroupIDString = fogIDs[index];
				// Each name is parsed back into a FogGroupID by its enum name.
				m_fogGroupIDMap[x][y] = Globals.GetEnumValue<FogGroupID>(fogGroupIDString);
				index++;
			}
		}
	}


	public void Read(GGBinaryReader r) { 
		int formatThisDataWasSavedUnder = r.Read<int>();
		if (formatThisDataWasSavedUnder >= 1) {
			int width = r.Read<int>();
			int height = r.Read<int>();
			List<string> csvList = r.ReadList<string>();
			CreateFogMapFromIDList(csvList, width, height);
		}
	}
}
