/*
 * Serializes a board as a format number, a cell count, each cell's record and then the fog map;
 * Read consumes them in that same order.
 */
using System.Collections.Generic;

public class SaveData_Board {
	public const int Format = 1;
	public List<SaveData_Cell> m_cellsData;
	public SaveData_FogMap m_fogMapData;

	public SaveData_Board() {}

	public SaveData_Board(GGBinaryReader r) {
		Read(r);
	}

	public void Write(GGBinaryWriter w) { 
		w.Write(Format);
		w.Write(m_cellsData.Count);
		foreach (SaveData_Cell cData in m_cellsData) {
			cData.Write(w);
		}
		m_fogMapData.Write(w);
	}

	public void Read(GGBinaryReader r) { 
		int formatThisDataWasSavedUnder = r.Read<int>();
		
		if (formatThisDataWasSavedUnder >= 1) {
			int cellCount = r.Read<int>();
			m_cellsData = new List<SaveData_Cell>();
			for (int i = 0; i < cellCount; i++) {
				m_cellsData.Add( new SaveData_Cell(r));
			}

			m_fogMapData = new SaveData_FogMap(r);
		}
		else {
			// A format below 1 is reported and leaves the cell list and the fog map unset.
			GuiManager.ErrorMessage("Unsupported save format (" + formatThisDataWasSavedUnder + ") when loading: " + this);
		}	
	}
}
