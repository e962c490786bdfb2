/*
 * Builds a level's tile grid from parsed Tiled XML. Each tileset's first GID is registered with
 * TilesetManager before any layer is read, because cell GIDs are then looked up through that
 * manager. Each layer's tile list is written into one of five column arrays indexed [x][y], which
 * the Layers dictionary also exposes. The first layer read fixes the width and height and
 * allocates all five arrays. Each additive map named in the constructor is then parsed as its own
 * MapData, which recalibrates GIDs for its tilesets, and its tiles are copied into empty cells of
 * the base.
 */
using System;
using System.Collections.Generic;

//=============================================================================================
//=============================================================================================
//=============================================================================================

public class MapData
{
	/// <summary>
	/// A gid of zero marks an empty cell, which is skipped and stays null.
	/// </summary>
	private const int k_NO_TILE = 0;

	public int m_widthInCells;
	public int m_heightInCells;
	/// <summary>
	/// Set once by InitArrays, so later layers reuse the arrays instead of reallocating them and
	/// discarding tiles already loaded.
	/// </summary>
	private bool m_arraysInitialized = false;

	public TiledTile[][] Fog;
	public TiledTile[][] Entities;
	public TiledTile[][] Death;
	public TiledTile[][] Ground;
	public TiledTile[][] Keyholes;

	/// <summary>
	/// Each layer ID maps to the same array object held in its named field, so a write through
	/// either is seen by both. AdditiveMergeFrom relies on this when it writes through Layers.
	/// </summary>
	public UberDictionary< MapTileLayerID, TiledTile[][] > Layers = new UberDictionary< MapTileLayerID, TiledTile[][] >( "Layers", "MapData.cs" );

	public MapData( LoadedXmlData xmlData, List< string > additiveMapResourceNames = null )
	{
		ParseXmlLevelData( xmlData );
		TryMergeAdditiveMapData( additiveMapResourceNames );
	}

	//=================================================================================
	// Instance Functions
	//=================================================================================

	private void InitArrays( int tilesWide, int tilesTall )
	{
		m_widthInCells = tilesWide;
		m_heightInCells = tilesTall;

		Fog = new TiledTile[tilesWide][];
		Entities = new TiledTile[tilesWide][];
		Death = new TiledTile[tilesWide][];
		Ground = new TiledTile[tilesWide][];
		Keyholes = new TiledTile[tilesWide][];

		InitArray( Fog, MapTileLayerID.Fog );
		InitArray( Entities, MapTileLayerID.Entities );
		InitArray( Death, MapTileLayerID.Death );
		InitArray( Ground, MapTileLayerID.Ground );
		// Keyholes is registered under the Keys ID, matching the Keys branch in XML_LoadCell.
		InitArray( Keyholes, MapTileLayerID.Keys );
		
		m_arraysInitialized = true;
	}

	/// <summary>
	/// The first layer parsed sets the map size. Later layers of another size are only reported, and
	/// their cells that fit are still written into the first layer's arrays.
	/// </summary>
	private void VerifyDimensionsAndArrays( int tilesWide, int tilesTall )
	{
		if ( !m_arraysInitialized )
			InitArrays( tilesWide, tilesTall );
		else if ( tilesWide != m_widthInCells || tilesTall != m_heightInCells )
			GuiManager.ErrorMessage( "Found a layer size mismatch. We expect that all layers cover the entire map. Mismatch sizes: (" + tilesWide + ", " + tilesTall + ") != (" + m_widthInCells + ", " + m_heightInCells + ")" );
	}

	private void InitArray( TiledTile[][] tileArray, MapTileLayerID layerID )
	{
		// Each column holds m_heightInCells cells, so a 4x3 map gets 4 arrays of length 3 per
		// layer.
		for ( int i = 0; i < m_widthInCells; ++i )
			tileArray[ i ] = new TiledTile[ m_heightInCells ];

		Layers.Add( layerID, tileArray );
	}
	
	//=================================================================================
	// XML Versions of level loading

	private void ParseXmlLevelData( LoadedXmlData xmlData )
	{
		// Parse the Tilesets.
		XmlDataItem map = xmlData.Data.DataItems[ "map" ][ 0 ];
		List< XmlDataItem > tileSetList = map.DataItems[ "tileset" ];
		List< XmlDataItem > layerList = map.DataItems[ "layer" ];

		// We need to calibrate the starting GID number for each tileset (since tilesets come and go).
		// We need a dictionary between the tileset and the starting GID to do this.
		UberDictionary< TiledTileset, int > tilesetToFirstGIDMap = new UberDictionary< TiledTileset, int >( "tilesetToFirstGIDMap", "ParseXmlLevelData.cs" );
		foreach ( XmlDataItem tileset in tileSetList )
		{
			int firstGID = tileset.AttributeInt32( "firstgid" );
			string sourceFile = tileset.Attributes[ "source" ];

			// The result of StripPathAndFileExtension on the source attribute is the name passed
			// to GetTileset.
			string tilesetResourceName = Globals.StripPathAndFileExtension( sourceFile );
			TiledTileset tilesetForThisLevel = TilesetManager.Instance.GetTileset( tilesetResourceName );
			tilesetToFirstGIDMap.Add( tilesetForThisLevel, firstGID );
		}

		TilesetManager.Instance.CalibrateGIDsForCurrentLevel( tilesetToFirstGIDMap );

		// Parse each layer, setting the level as we go.
		foreach ( XmlDataItem mapLayer in layerList )
		{
			// The layer's name attribute must match a MapTileLayerID member name for the
			// conversion to succeed.
			MapTileLayerID layerID = Globals.GetEnumValue<MapTileLayerID>( mapLayer.Attributes[ "name" ] );
			ParseXmlMapLayer( mapLayer, layerID );
		}
	}

	/// <summary>
	/// This reads in a layer from XML and generates your layout, putting each layer into the proper TiledTile array for level generation later.
	/// </summary>
	/// <param name="mapLayer">The layer data from the file</param>
	/// <param name="layerID">The ID of the layer for next IDs to me mapped to</param>
	private void ParseXmlMapLayer( XmlDataItem mapLayer, MapTileLayerID layerID )
	{
		int tilesWide = Convert.ToInt32( mapLayer.Attributes[ "width" ] );
		int tilesTall = Convert.ToInt32( mapLayer.Attributes[ "height" ] );
		// Sizes are checked before the empty-layer return below, so a map whose first layer has no
		// tiles still allocates its arrays.
		VerifyDimensionsAndArrays( tilesWide, tilesTall );

		if ( !mapLayer.DataItems.ContainsKey( "data" ) || !mapLayer.DataItems[ "data" ][ 0 ].DataItems.ContainsKey( "tile" ) )
			return;

		List< XmlDataItem > gridData = mapLayer.DataItems[ "data" ][ 0 ].DataItems[ "tile" ];
		XML_LoadCells( layerID, tilesWide, tilesTall, gridData );
	}

	public void XML_LoadCells( MapTileLayerID layerID, int tilesWide, int tilesTall, List< XmlDataItem > gridData )
	{
		int gid;

		int gridX = 0;
		// Tiles arrive row by row. The first row goes to y = tilesTall - 1 and each later row one
		// lower, so the file's first row ends up at the top of the grid.
		int gridY = tilesTall - 1;

		int itemsProcessed = 0;

		foreach ( XmlDataItem item in gridData )
		{
			gid = Convert.ToInt32( item.Attributes[ "gid" ] );
			XML_LoadCell( gid, gridX, gridY, layerID );

			gridX++;
			itemsProcessed++;
			
			// Next row?
			if ( itemsProcessed % tilesWide == 0 )
			{
				gridX = 0;
				gridY--;
			}
		}
	}

	private void XML_LoadCell( int tileGID, int xCellIndex, int yCellIndex, MapTileLayerID layerID )
	{
		if ( tileGID == k_NO_TILE )
			return;

		TiledTile tile = TilesetManager.Instance[ tileGID ];
		if ( tile == null )
		{
			GuiManager.ErrorMessage( "Trying to access tile ID [" + tileGID 
				+ "] that doesn't exist. For map layer: " 
				+ layerID + " at cell [" + xCellIndex + ", " + yCellIndex + "]\n" 
				+ "Is there a multi-tile object that doesn't have its additional cells set to IsFiller? They need an IsFiller property (mark 'x' in value).\n"
				+ "Or maybe you deleted a tile from a tileset that this map is still trying to use." );
			return;
		}

		// Per the message above, filler tiles mark the extra cells of a multi-tile object. They
		// are dropped, leaving those cells null.
		if ( tile.IsFiller )
			return;

		// Cells beyond the first layer's size, which a larger later layer can produce, are
		// dropped.
		if ( xCellIndex >= m_widthInCells || yCellIndex >= m_heightInCells )
			return;

		if ( layerID == MapTileLayerID.Ground )
			Ground[xCellIndex][yCellIndex] = tile;
		else if ( layerID == MapTileLayerID.Death )
			Death[xCellIndex][yCellIndex] = tile;
		else if ( layerID == MapTileLayerID.Entities )
			Entities[xCellIndex][yCellIndex] = tile;
		else if ( layerID == MapTileLayerID.Fog )
			Fog[xCellIndex][yCellIndex] = tile;
		else if ( layerID == MapTileLayerID.Keys )
			Keyholes[xCellIndex][yCellIndex] = tile;
		else
			GuiManager.ErrorMessage("Trying to load a Map Layer in MapData.cs that has no code to handle it: " + layerID);
	}

	//=================================================================================
	// Additive functionality

	public void TryMergeAdditiveMapData( List< string > additiveMapResourceNames )
	{
		// A null list means there are no additive maps.
		if ( additiveMapResourceNames == null )
			return;

		foreach ( string additiveMapResourceName in additiveMapResourceNames )
			TryMergeAdditiveMapData( additiveMapResourceName );
	}

	public void TryMergeAdditiveMapData( string additiveMapResourceName )
	{
		if ( additiveMapResourceName == string.Empty )
			return;

		// A missing resource has already been reported by LoadedXmlData, so the merge is simply
		// skipped.
		LoadedXmlData xmlData = new LoadedXmlData( additiveMapResourceName );
		if ( xmlData.HadLoadError )
			return;
		
		// The additive map is parsed with no additive list of its own, so merging goes only one
		// level deep.
		MapData additiveMap = new MapData( xmlData );

		AdditiveMergeFrom( additiveMap, additiveMapResourceName );
	}

	private void AdditiveMergeFrom( MapData add, string additiveFileResource )
	{
		// The mismatch is only reported. The loops below cover only the area both maps share.
		if ( m_widthInCells != add.m_widthInCells || m_heightInCells != add.m_heightInCells )
			GuiManager.ErrorMessage( "Error loading additive map file " + additiveFileResource + ". Dimensions of + (" + add.m_widthInCells + ", " + add.m_heightInCells + ") do not match base map file dimensions of + (" + m_widthInCells + ", " + m_heightInCells + ")" );

		// Layers has entries only after InitArrays, so an additive map with no layer elements
		// merges nothing.
		foreach ( MapTileLayerID layerType in add.Layers.Keys )
		{
			TiledTile[][] baseLayer = Layers[ layerType ];
			TiledTile[][] layerToAdd = add.Layers[ layerType ];
			TiledTile baseTile = null;
			TiledTile additiveTile = null;

			for ( int x = 0; x < Math.Min( m_widthInCells, add.m_widthInCells ); ++x )
			{
				for ( int y = 0; y < Math.Min( m_heightInCells, add.m_heightInCells ); ++y )
				{
					baseTile = baseLayer[ x ][ y ];
					additiveTile = layerToAdd[ x ][ y ];

					// Additive tiles only fill empty cells. An empty additive cell is skipped, and
					// a cell occupied in both maps is reported and keeps the base tile.
					if ( additiveTile == null )
						continue;
					if ( baseTile != null )
					{
						GuiManager.ErrorMessage("Additive map " + additiveFileResource + " has a tile that conflicts with a tile in the destination on the " + layerType + " layer at location (" + x + ", " + y + ")" );
						continue;
					}

					// The write goes into the array shared with the base's named field, so Ground,
					// Fog and the others see the new tile.
					baseLayer[ x ][ y ] = additiveTile;
				}
			}
		}
	}
}
