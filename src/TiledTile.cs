/*
 * Describes one tile type from a Tiled TMX tileset entry or from a spreadsheet row, storing its
 * id, prefab, fog group and flags. The spreadsheet path can add to a tile built from XML. It keeps
 * an existing ID and may replace the prefab. When the dead level is above 0, it registers
 * dead-level stats with Component_FilledWithDeath.
 */
using UnityEngine;
using System.Collections.Generic;

public class TiledTile {
	public const int k_TILE_ID_NOT_SET = -1;
	public int ID = k_TILE_ID_NOT_SET;
	public bool IsFiller;
	private const string kTopDownAppend = "_TopDown";
	public GameObject Prefab;
	public int DeadLevelValue;
	public FogGroupID FogGroup;
	public bool IsStartingCameraLocation;

	public TiledTile(XmlDataItem tileXmlDataItem) {
		ID = tileXmlDataItem.AttributeInt32("id");
		// Only the first properties element of the tile is read.
		List<XmlDataItem> propertyItems = tileXmlDataItem.DataItems["properties"][0].DataItems["property"];
		if (propertyItems.Count > 0) {
			string name;
			string value;
			foreach (XmlDataItem propertyItem in propertyItems) {
				name = propertyItem.Attributes["name"];
				value = propertyItem.Attributes["value"];
				StorePropertyFromXML(name, value);
			}
		}
	}

	public TiledTile(ExcelRow row) {
		StorePropertiesFromSpreadsheetData(row);
	}

	private void StorePropertyFromXML(string propertyName, string propertyValue) {
		if (propertyName == "prefab") {
			Prefab = PrefabDB.GetPrefab(propertyValue);
		}
		else if (propertyName == "IsFiller") {
			// Flag properties are set by their presence alone, and their value is ignored.
			IsFiller = true;
		}
		else if (propertyName == "cameraStart") {
			IsStartingCameraLocation = true;
		}
		else if (propertyName == "Fog") {
			FogGroup = Globals.GetEnumValue<FogGroupID>(propertyValue);
		}
		else if (propertyName == "KeyObject") {
			FogGroup = Globals.GetEnumValue<FogGroupID>(propertyValue);
		}
		else {
			// Unknown property names are reported but don't stop loading.
			GuiManager.ErrorMessage("Unhandled property in TMX tile: " + propertyName);
		}
	}

	public void StorePropertiesFromSpreadsheetData(ExcelRow row) {
		// An ID already read from XML wins over the spreadsheet's Tile ID column.
		if (ID == k_TILE_ID_NOT_SET) {
			ID = row["Tile ID"].Int32();
		}

		if (row.HasColumn("Prefab")) {
			if (Prefab != null) {
				GuiManager.ErrorMessage("Prefab data set in both tileset XML and Spreadsheet data. It should only be set in one. Prefab: " + Prefab.name);
			}
			string prefabName = row["Prefab"].String();
			// The prefab conflict is only reported. A non-empty spreadsheet name still replaces
			// the XML prefab, while an empty one keeps it.
			if (prefabName != string.Empty) {
				Prefab = PrefabDB.GetPrefab(prefabName);
			}
		}

		if (row.HasColumn("Dead Level")) {
			DeadLevelValue = row["Dead Level"].Int32();

			// A dead level of 0 registers nothing. Above 0, the row must also carry the Dead
			// Saturation, Dead Brightness, Dead HP and Revival Score columns.
			if (DeadLevelValue > 0) {
				float dead_saturation = (float)row["Dead Saturation"];
				float deadBrightnessAdd = (float)row["Dead Brightness"];
				int dead_hpPerHit = (int)row["Dead HP"];
				int revivalScore = (int)row["Revival Score"];
				Component_FilledWithDeath.AddDeadLevel(DeadLevelValue, dead_hpPerHit, dead_saturation, deadBrightnessAdd, revivalScore);
			}
		}
	}
}
