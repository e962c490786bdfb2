/*
 * Caches loaded tilesets by resource name through a lazily created singleton, and resolves a
 * level's global tile IDs to tiles. CalibrateGIDsForCurrentLevel must be called with the level's
 * first-GID map before any lookup, since GetTile reads that map for each tileset.
 */
using System;
using UnityEngine;

public class TilesetManager
{
    private static TilesetManager m_instance;

    public UberDictionary<String, TiledTileset> Tilesets = new UberDictionary<String, TiledTileset>("Tilesets", "TilesetManager.cs");
    private UberDictionary<TiledTileset, int> m_tilesetToFirstGIDMap;
    
    private TilesetManager()
    {
    }

    public static TilesetManager Instance
    {
        get
        {
            if (m_instance == null) m_instance = new TilesetManager();
            return m_instance;
        }
    }

    public TiledTileset GetTileset(string resourceName)
    {
        if (Tilesets.ContainsKey(resourceName)) return Tilesets[resourceName];

        TiledTileset tileset = TiledTileset.Load(resourceName);
        // A failed load is not cached, so the next request for the same name tries to load it
        // again.
        if(tileset != null) Tilesets.Add(resourceName, tileset);

        return tileset;
    }

    public TiledTile this[int globalTileID]
    {
        get { return GetTile(globalTileID); }
    }

    public void CalibrateGIDsForCurrentLevel(UberDictionary<TiledTileset, int> tilesetToFirstGIDMap)
    {
        m_tilesetToFirstGIDMap = tilesetToFirstGIDMap;
    }

    private TiledTile GetTile(int tileGID)
    {
        // reverse gid to source tile key (look through tilesets and find proper tile)

        foreach (TiledTileset tileset in Tilesets.Values)
        {
			// Tilesets loaded for other levels stay cached but are skipped when they are absent
			// from the current level's map.
			if( !m_tilesetToFirstGIDMap.ContainsKey(tileset) )
			{
				continue;
			}

            int minTileSlotGID = m_tilesetToFirstGIDMap[tileset];
            int maxTileSlotGID = minTileSlotGID + tileset.NumTileSlots - 1;
            // Each tileset owns the GIDs from its first GID to that value plus its slot count
            // minus one. For example, first GID 101 with 6 slots covers 101 to 106, and GID 104
            // maps to local index 3.
            if (tileGID < minTileSlotGID || tileGID > maxTileSlotGID) continue;

            int tileSlotIndexer = tileGID - minTileSlotGID;
            if (tileset.HasTile(tileSlotIndexer)) return tileset[tileSlotIndexer];
        }

        GuiManager.ErrorMessage("TilesetManager.GetTile() could not find a tile with the global ID: " + tileGID + " for the requested level.");

        return null;
    }
}
