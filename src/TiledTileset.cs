/*
 * Loads one tileset in two steps. It parses the tileset XML to count tile slots and to create the
 * tiles that have their own XML entries. It then merges rows from a matching spreadsheet tab into
 * those tiles, or adds them as new tiles. Load wraps construction so that any exception is
 * reported and null is returned instead. Tiles are keyed by their slot index within the tileset,
 * which the indexer uses and reports on when a key is absent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TiledTileset
{
    private const string k_DataResourceFileName = "_Data_Tiles_";

    public string ID;
    public int NumTileSlots;
    public UberDictionary<int, TiledTile> Tiles = new UberDictionary<int, TiledTile>("Tiles", "TiledTileset.cs");

    private string m_filePath;

    public TiledTileset(LoadedXmlData xmlData, string resourcePath, string id)
    {
        ID = id;
        m_filePath = resourcePath;

        ParseXmlTilesetData(xmlData);
        CheckForAdditionalDataInSpreadsheets();
    }

    public static TiledTileset Load(string tilesetResourceName)
    {
        string shortName = tilesetResourceName;
        // The ID keeps the bare name, which later selects the spreadsheet file and tab, while the
        // XML is read from under "Levels/".
        string tilesetResource = "Levels/" + tilesetResourceName;

        TiledTileset tileset = null;

        try
        {
            LoadedXmlData xmlData = new LoadedXmlData(tilesetResource);
            tileset = new TiledTileset(xmlData, tilesetResource, shortName);
        }
        catch (Exception ex)
        {
            GuiManager.ErrorMessage(ex, "Error trying to load TiledTileset file: \n" + tilesetResource);
        }

        return tileset;
    }

    public bool HasTile(int tileIndexer)
    {
        return Tiles.ContainsKey(tileIndexer);
    }

    private void ParseXmlTilesetData(LoadedXmlData xmlData)
    {
        XmlDataItem rootNode = xmlData.Data.DataItems["tileset"][0];
        int tileWidth = rootNode.AttributeInt32("tilewidth");
        int tileHeight = rootNode.AttributeInt32("tileheight");
        int imageWidth = rootNode.DataItems["image"][0].AttributeInt32("width");
        int imageHeight = rootNode.DataItems["image"][0].AttributeInt32("height");

        // Integer division drops partial tiles: a 100x64 image of 32x32 tiles gives 3 by 2, so 6
        // slots.
        int numHorizontailTileSlots = imageWidth / tileWidth;
        int numVerticalTileSlots = imageHeight / tileHeight;
        NumTileSlots = numHorizontailTileSlots * numVerticalTileSlots;

        // A tileset with no per-tile nodes still gets its slot count; in that case only the
        // spreadsheet step can add tiles.
        if (!rootNode.DataItems.ContainsKey("tile")) return;

        List<XmlDataItem> individualTileNodes = rootNode.DataItems["tile"];
        foreach(XmlDataItem tileNode in individualTileNodes)
        {
            TiledTile tile = new TiledTile(tileNode);
            Tiles.Add(tile.ID, tile);
        }
    }

    private void CheckForAdditionalDataInSpreadsheets()
    {
        // Both the resource name and the tab name are built from the ID; for example, ID "Forest"
        // reads "_Data_Tiles_Forest", tab "Tiles_Forest".
        ExcelTextDatabase database = new ExcelTextDatabase(k_DataResourceFileName + ID, "Tiles_" + ID);

        foreach (ExcelRow row in database.Rows)
        {        
            if (row["Tile ID"].String() == string.Empty) continue;

            int tileId = row["Tile ID"].Int32();

            // Spreadsheet rows extend existing XML tiles in place, so this step must run after XML
            // parsing, which the constructor's order guarantees.
            if (Tiles.ContainsKey(tileId)) Tiles[tileId].StorePropertiesFromSpreadsheetData(row);
            else
            {
                // no defined tile from the xml file to tie these additional properties to
                // still add this tile to our list
                TiledTile tile = new TiledTile(row);
                Tiles.Add(tileId, tile);
            }
        }
    }

    public TiledTile this[int indexer]
    {
        get
        {
            if (Tiles.ContainsKey(indexer)) return Tiles[indexer];
            GuiManager.ErrorMessage("Trying to access tile ID [" + indexer + "] that doesn't exist in the tileset: " + ID + "\nIs there a multi-tile object that doesn't have its additional cells set to IsFiller? They need an IsFiller property (mark 'x' in value).\nOr maybe you deleted a tile from a tileset that this map is still trying to use.");
            return null;
        }
    }
}
