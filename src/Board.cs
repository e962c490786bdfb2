/*
 * Builds a level's board as a jagged grid of cells and answers placement and proximity queries on
 * it. LoadNewBoard reads map data layer by layer: ground tiles create cells, death tiles add death
 * components and entity tiles place objects. Cells still under fog, or whose state came from save
 * data, are skipped, and neighbour links and the outer ring are set up last. Alongside the array
 * it keeps living, empty, empty-living, dead and all-cell lists, which the random picks and
 * fullness checks read. World and grid positions convert through a 2x2 linear map that
 * SetUpGridCoordinateSystem must fill before any conversion runs.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// Static members such as CentralParticleLocator, InWorldUIRoot and
/// GetClosestMetaCellToScreenCenter reach the board through the Singleton Instance, so they assume
/// one board is live.
/// </summary>
public class Board : Singleton<Board>
{    
    #region construction and initialization

    /// <summary>
    /// Set at the start of LoadNewBoard. Its Data (start camera values, EverCompleted, zoom
    /// override) and its ID are read while cells and entities load and appear in error messages, so
    /// it must be set before any layer load.
    /// </summary>
    private Level m_ownerLevel = null;

    private const  float k_spreadFactor    =  1.0f;
    /// <summary>
    /// These four coefficients form the grid-to-world matrix [[A, B], [C, D]].
    /// SetUpGridCoordinateSystem copies them into the static A to D fields, which the mapping
    /// functions read.
    /// </summary>
    private const  float _A_Iso     =  1.202107f;
    private const  float _B_Iso     = -0.49975f;
    private const  float _C_Iso     =  0.261094f;
    private const  float _D_Iso     =  0.60745f;
    /// <summary>
    /// Kept static so the static MapWorldToGrid and MapGridToWorld can use them without an
    /// instance. They hold zero until SetUpGridCoordinateSystem runs, so no coordinate conversion
    /// may happen before LoadNewBoard calls it.
    /// </summary>
    private static float A;
    private static float B;
    private static float C;
    private static float D;
    /// <summary>
    /// Determinant of the grid-to-world matrix, used as the divisor when MapWorldToGrid inverts the
    /// mapping.
    /// </summary>
    private static float AD_minus_BC;

    // The size of the Cell and Board arrays is determined in LoadNewBoard() from the map data.
    public int m_widthInCells = 0;
    public int m_heightInCells = 0;
    /// <summary>
    /// Starts as width times height. Each missing ground tile that the loader actually reaches
    /// lowers it by one, so it ends as the count of real ground cells among those loaded.
    /// PlayObjectAppearAnimsOnLoad reads it.
    /// </summary>
    private int m_totalCellCount = 0;

    // Cache these so they can be used to perform movement boundary checks.
    public Bounds m_bounds = new Bounds();
    /// <summary>
    /// Filled by LockInBounds to cover three extra grid cells past every edge of the board.
    /// InWideBounds_WorldSpace tests against it for objects that sit off the grid.
    /// </summary>
    public Bounds m_boundsWideForOffGridObjects = new Bounds();

    // Board doesn't know anything about level-specific needs, so it components (like level-dying VFX) need
    //   to query the Level with these values first to see if they should be drawn
    //k_tilesLeftAtWhichToAddLevelDyingVFX is set off in the appropriate Level to enable VFX. -1 means never
    public static int k_tilesLeftAtWhichToAddLevelDyingVFX = -1;
    /// <summary>
    /// World z used for board-wide particles; CentralParticleLocator places effects at this depth
    /// over the board centre.
    /// </summary>
    public const float k_zForLevelParticles = -5f;

    private const int k_NO_TILE = 0;  // Tiled has 0 index'd GIDs, but treats 0 as a flag for no tile at that layer here

    // 2D arrays for new Board
    private Cell[][] m_cells = null;


    // Setting new System
    public FogMap m_fogMap;
    /// <summary>
    /// Kept after loading because later single-cell loads, keyhole lookups, dependent-cell queries
    /// and SetLandHealthStats all index its layers with the board's x and y.
    /// </summary>
    public MapData m_mapData;

    // Cached for refill mechanic
    public List<Cell> OutterRingCells = null;

    // Cached for hole expand and stumble mechanic
    public List<Cell> OutterRingDeadCells = null;
    
    #region helper functions

    /// <summary>
    /// Must run before LockInBounds or any world/grid conversion. LoadNewBoard calls it right after
    /// the cell array is allocated.
    /// </summary>
    public void SetUpGridCoordinateSystem()
    {
        A = _A_Iso;
        B = _B_Iso;
        C = _C_Iso;
        D = _D_Iso;
        // With grid-to-world x = A*gx + B*gy and y = C*gx + D*gy, this is the determinant the
        // inverse mapping divides by. For example, MapWorldToGrid turns world (A, C) back into
        // grid (1, 0).
        AD_minus_BC = A * D - B * C;
    }

    /// <summary>
    /// True whenever level save data is currently loaded. This decides whether LoadNewBoard applies
    /// saved death and entity state and whether the start camera position is skipped.
    /// </summary>
    public static bool LoadedFromSave { get { return ( SaveData_Level.CurrentLoadedData != null ); } }



    #endregion


    /// <summary>
    /// Creates the outer array indexed by x and the inner arrays by y. Every slot stays null until
    /// CreateCell fills it, so null means no ground tile, or a cell not yet loaded because it is
    /// fogged.
    /// </summary>
    private void InitCellArray()
    {
        m_cells = new Cell[m_widthInCells][];

        // set the sizes of Cells
        for ( int x = 0; x < m_widthInCells; x++ )
        {
            m_cells[x] = new Cell[m_heightInCells];
        }
    }


    /// <summary>
    /// Set when the death layer holds the starting-camera marker, which centres the camera at once.
    /// SetCameraPositionIfNecessary then skips its default centering.
    /// </summary>
    bool m_cameraLocationFoundInMapFile = false;

    /// <summary>
    /// Read from m_bounds, so these only hold real values after LockInBounds has run during
    /// LoadNewBoard.
    /// </summary>
    public float CenterX { get { return m_bounds.center.x; } }
    public float CenterY { get { return m_bounds.center.y; } }

    /// <summary>
    /// Board centre at particle depth; used as the spawn point for the level-dying particles.
    /// </summary>
    public static Vector3 CentralParticleLocator { get { return new Vector3( Singleton<Board>.Instance.CenterX, Singleton<Board>.Instance.CenterY, k_zForLevelParticles ); } }



    #endregion

    #region drawing and loading


    /// <summary>
    /// Unique prefab names of the egg entities found in the map's entity layer. CatalogLevelEgg
    /// adds to it and ignores duplicates.
    /// </summary>
    public List<string> LevelEggPrefabNames = new List<string>();


    /// <summary>
    /// In this file, CreateCell adds each new cell to LivingCells, EmptyCells, EmptyLivingCells and
    /// AllCells. AddDeathComponentToCell moves a cell into DeadCells and removes it from
    /// LivingCells and EmptyLivingCells, but leaves it in EmptyCells.
    /// </summary>
    public List<Cell> LivingCells = new List<Cell>();
    public List<Cell> EmptyCells = new List<Cell>();
    public List<Cell> EmptyLivingCells = new List<Cell>();
    public List<Cell> DeadCells = new List<Cell>();
    public List<Cell> AllCells = new List<Cell>();

    /// <summary>
    /// These checks read only the list counts; they do not scan the array.
    /// </summary>
    public bool HasDeadCells { get { return DeadCells.Count > 0; } }
    /// <summary>
    /// The board counts as full once free living cells fall to the Globals threshold. At exactly
    /// the threshold it already reports full, because the test is less-than-or-equal.
    /// </summary>
    public bool BoardTooFullForBeingToMakeNewObjects { get { return EmptyLivingCells.Count <= Globals.k_minFreeLivingTilesForBeingToCreateObjects; } }
    public bool BoardTooFullForBeingToHarvest { get { return EmptyLivingCells.Count <= Globals.k_minFreeLivingTilesToInitiateHarvests; } }
    /// <summary>
    /// A 12 x 10 board with no missing ground counts 120 cells, which is at most 150, so objects
    /// play their appear animations. A 20 x 10 board counts 200 and does not, unless 50 or more
    /// ground tiles are missing.
    /// </summary>
    public bool PlayObjectAppearAnimsOnLoad { get { return ( m_totalCellCount <= 150 ); } }

    // This is to reference UI elements on the in-world UI root. It is found and cached on first access.
    public static GameObject InWorldUIRoot
    {
        // The first access searches the board's children for a UIPanel and stores its GameObject
        // in the static field below. Later calls return the cached object without searching again.
        get
        {
            if ( m_InWorldUIRoot == null )
            {
                // find the UI root and cache a reference to it
                m_InWorldUIRoot = Singleton<Board>.Instance.GetComponentInChildren<UIPanel>().gameObject;
                if ( m_InWorldUIRoot == null )
                    GuiManager.ErrorMessage( "Could not find a game object on the Board instance that has a UI Panel for drawing in-world UI." );
            }
            return m_InWorldUIRoot;
        }
    }
    static GameObject m_InWorldUIRoot = null;


    /// <summary>
    /// The order of steps matters. Cells must exist before fog, death and entities load. Bounds
    /// need the coordinate system. Saved state is applied before each map pass so the pass can skip
    /// saved cells. Links and the outer ring are built only once every layer is in place.
    /// </summary>
    public void LoadNewBoard( Level levelOwner, MapData mapData)
    {
        m_ownerLevel = levelOwner;
        m_mapData = mapData;
        m_widthInCells = m_mapData.m_widthInCells;
        m_heightInCells = m_mapData.m_heightInCells;
        // For example, a 12 x 10 map gives 120, which missing ground tiles later lower.
        m_totalCellCount = m_widthInCells * m_heightInCells;

        // alloc anything necessary
        InitCellArray();
        SetUpGridCoordinateSystem();
        // Must come before the FogMap is built, because the saved-cell flags it fills are passed
        // in. It must also come before the death and entity passes, which skip flagged cells.
        SurveySavedCells();

        // Fog init. Needs Cell contents, Land contents and Cell links.
        m_fogMap = new FogMap( m_mapData.Fog, m_mapData.Ground, levelOwner, CellsThatHadSaveDataWithLastLoad );

        // Runs before any layer load, because Fog_ShouldLoadCell asks the fog map whether each
        // cell is clear.
        m_fogMap.FinishInitialization();

        // start with land layer
        LoadBoardLayerFromData( MapTileLayerID.Ground, false );

        // Attempt to lock in board bounds now that we have cached its dimensions & Board Land cell sizes
        LockInBounds();

        // load size map for normal loads
        if ( LoadedFromSave ) LoadFromSave_DeathLayer();
        // The ground pass above passes false, so saved cells still get their Cell objects from map
        // ground tiles. Here saved cells are skipped, since LoadFromSave_DeathLayer has already
        // restored their death state.
        LoadBoardLayerFromData(MapTileLayerID.Death, true);

        //load and catalog eggs seperately so we can draw shrouded egg images for loading screen on Level Instance redraw
        GatherEggDataFromMapEntitiesLayer();

        // load drawn objects
        if ( LoadedFromSave ) LoadFromSave_EntitiesLayer();
        // Eggs are gathered from the whole entity layer first, fogged cells included, and saved
        // objects are created before this pass, which skips the cells marked as saved.
        LoadBoardLayerFromData( MapTileLayerID.Entities, true );

        // Set visibility of fog doesn't really work until after everything that concerns the Board is drawn, so we do it here at the end.
        m_fogMap.SetVisibilityOfFogUI();
        
        // board has been loaded all the way through, now inform its resources that it is ready to have its links actually set up.
        FinishBoardCreation();
    }

    /// <summary>
    /// Loads one cell's ground, death and entity layers straight from map data when its fog lifts.
    /// It does not check saved-cell flags, and it relinks the cell and its four neighbours, because
    /// those neighbours last linked to a null slot.
    /// </summary>
    public void LoadCellDuringGameplay_Unfogged( int x, int y )
    {
        LoadCellFromMapData( x, y, MapTileLayerID.Ground);
        LoadCellFromMapData( x, y, MapTileLayerID.Death);
        LoadCellFromMapData( x, y, MapTileLayerID.Entities);
        SetCellDirectionalLinks_PlusNeighbors( x, y );
        ObjectAnim.PlayCellAppears( x, y );
    }

    // Cell centered on does not count as dependent
    public List<IntCoordinate2D> Fog_PreLoadCellEntity_GetDependentCellCoords( int x, int y )
    {
        // The entity tile is looked up by the board's own x and y. A missing tile, an object that
        // does not need cell placement, or one covering a single tile all return null.
        TiledTile gid = m_mapData.Layers[MapTileLayerID.Entities][x][y];
        if ( gid == null ) return null;
        MatchObjectDefinition def = MatchObjectDefinition.Definitions[gid.Prefab.name];
        if ( !( def.RequiresCellPlacement && def.AreaInTiles > 1 ) ) return null;

        // The x offset is the outer loop, so a 2 x 2 object at (3, 5) yields (3,5), (3,6), (4,5),
        // (4,6). Dropping the first entry removes the object's own cell and leaves three. An
        // object reaching past the board edge returns null after an error.
        List<IntCoordinate2D> result = new List<IntCoordinate2D>();
        for ( int xOffset = 0; xOffset < def.WidthInTiles; xOffset++ )
        {
            for ( int yOffset = 0; yOffset < def.HeightInTiles; yOffset++ )
            {
                if ( !InBounds( x + xOffset, y + yOffset, false ) )
                {
                    GuiManager.ErrorMessage( "It appears that a multitile object is extending beyond the board. Obj: " + def.PrefabName + ", at (" + x + ", " + y + ")" );
                    return null;
                }
                result.Add( new IntCoordinate2D( x + xOffset, y + yOffset ) );
            }
        }

        // remove the initial cell
        result.RemoveAt( 0 );
        return result;
    }

    /// <summary>
    /// Runs only after every layer has loaded, so each cell sees its final neighbours when walls
    /// and tufts are set up, and the outer-ring dead list sees the final death state.
    /// </summary>
    public void FinishBoardCreation()
    {
        SetAllCellDirectionalLinks();
        InitOutterRingDeadCells();

        // file only sets camera position if this is first-time load
        SetCameraPositionIfNecessary();
    }

    /// <summary>
    /// Decides where the camera starts, in this order of precedence. A save load leaves the camera
    /// alone. Start camera values in the level data win next. A starting-camera marker in the death
    /// layer has already centred the camera. Failing all of those, the camera centres on the board.
    /// </summary>
    private void SetCameraPositionIfNecessary()
    {
        if ( LoadedFromSave ) return;

        float zoom;
        if ( m_ownerLevel.Data.HasStartCameraVars )
        {
            CameraManager.Instance.CenterAt( m_ownerLevel.Data.StartCameraVars.x, m_ownerLevel.Data.StartCameraVars.y );

            zoom = m_ownerLevel.Data.StartCameraVars.z;
            // The else belongs to the inner if. On a 4:3 screen, a positive override replaces the
            // zoom; otherwise the stored zoom is multiplied by StartZoomMultiplierIf4x3. On any
            // other aspect the stored z value is used unchanged.
            if ( GuiManager.Aspect4x3 )
                if ( m_ownerLevel.Data.StartZoom4x3Override > 0f )
                    zoom = m_ownerLevel.Data.StartZoom4x3Override;
                else zoom *= LevelData.StartZoomMultiplierIf4x3;

            CameraManager.Instance.Zoom = zoom;
            return;
        }

        if ( m_cameraLocationFoundInMapFile ) return;
        
        // robust Camera Locations will be recorded in the map files, for now, just center on 0, 0 grid cell
        Vector2 movementVector = MapGridToWorld( 0, 0 );
        // The mapping is linear with no offset, so MapGridToWorld(0, 0) is (0, 0) and this centres
        // the camera on the middle of the board bounds.
        CameraManager.Instance.CenterAt( CenterX + movementVector.x, CenterY + movementVector.y );
    }

    
    
    /// <summary>
    /// Fits a world-space box around the grid corners. Given the signs of the constants (A, C and D
    /// positive, B negative), world x is smallest at grid (0, height) and largest at (width, 0).
    /// World y is smallest at (0, 0) and largest at (width, height). So despite the variable names,
    /// height comes out positive.
    /// </summary>
    private void LockInBounds()
    {
        float lowerLeftXCoordMin = MapGridToWorld( 0, m_heightInCells ).x;       // Top left corner
        float lowerLeftYCoordMin = MapGridToWorld( m_widthInCells, m_heightInCells ).y;
        float lowerRightXCoordMax = MapGridToWorld( m_widthInCells, 0 ).x;    // Lower right
        float upperLeftYCoordMax = MapGridToWorld( 0, 0 ).y;

        float width = lowerRightXCoordMax - lowerLeftXCoordMin;
        float height = lowerLeftYCoordMin - upperLeftYCoordMax;

        Vector3 center = new Vector3( lowerLeftXCoordMin + width / 2f, upperLeftYCoordMax + height / 2f, 0 );

        // the Lock_ functions don't look at the Z or Y dimensions of the bounds, so we're giving the Bounds a height
        Vector3 boundsDims = new Vector3( width, height, 999999f );
        // z is given a huge extent, so a Contains test on these bounds effectively depends only on
        // x and y.
        m_bounds = new Bounds( center, boundsDims );

        // The second box repeats the same corner logic with every grid corner pushed three cells
        // outward. It gives off-grid objects room beyond the playable edge.
        int outDist = 3;
        lowerLeftXCoordMin = MapGridToWorld( -outDist, m_heightInCells+outDist ).x;       // Top left corner
        lowerLeftYCoordMin = MapGridToWorld( m_widthInCells+outDist, m_heightInCells+outDist ).y;
        lowerRightXCoordMax = MapGridToWorld( m_widthInCells + outDist, -outDist ).x;    // Lower right
        upperLeftYCoordMax = MapGridToWorld( -outDist, -outDist ).y;

        width = lowerRightXCoordMax - lowerLeftXCoordMin;
        height = lowerLeftYCoordMin - upperLeftYCoordMax;

        center = new Vector3( lowerLeftXCoordMin + width / 2f, upperLeftYCoordMax + height / 2f, 0 );

        // the Lock_ functions don't look at the Z or Y dimensions of the bounds, so we're giving the Bounds a height
        boundsDims = new Vector3( width, height, 999999f );
        m_boundsWideForOffGridObjects = new Bounds( center, boundsDims );
    }

    /// <summary>
    /// Walks the whole layer in x-major order. The skip flag is false only for the ground pass,
    /// because cells must exist even where save data will later restore their contents.
    /// </summary>
    private void LoadBoardLayerFromData( MapTileLayerID layerID, bool skipCellsAlreadyLoadedFromSave)
    {
        TiledTile[][] layerTiles = m_mapData.Layers[layerID];

        for ( int xCellIndex = 0; xCellIndex < m_mapData.m_widthInCells; xCellIndex++ )
        {
            for ( int yCellIndex = 0; yCellIndex < m_mapData.m_heightInCells; yCellIndex++ )
            {
                //Skip Saved Cells to continue working with save system
                if ( skipCellsAlreadyLoadedFromSave && CellsThatHadSaveDataWithLastLoad[xCellIndex][yCellIndex] ) continue;
                //Fog stuff
                if ( !Fog_ShouldLoadCell(layerID, xCellIndex, yCellIndex) ) continue;
                // Fogged cells are skipped here; LoadCellDuringGameplay_Unfogged loads them later
                // when their fog clears.
                LoadCellFromMapData( layerTiles[xCellIndex][yCellIndex], xCellIndex, yCellIndex, layerID);
            }
        }
    }

    /// <summary>
    /// Loads a layer from a second MapData on top of the existing board. The loop uses that data's
    /// dimensions, while the cell lookups still use this board's array, fog map and keyhole layer.
    /// So the extra data must not be larger than the board.
    /// </summary>
    public void AdditivelyAddBoardLayerFromData( MapTileLayerID layerID, MapData mapData)
    {
        TiledTile[][] layerTiles = mapData.Layers[layerID];

        for ( int xCellIndex = 0; xCellIndex < mapData.m_widthInCells; xCellIndex++ )
        {
            for ( int yCellIndex = 0; yCellIndex < mapData.m_heightInCells; yCellIndex++ )
            {
                //Fog stuff
                if ( !Fog_ShouldLoadCell( layerID, xCellIndex, yCellIndex ) ) continue;
                LoadCellFromMapData( layerTiles[xCellIndex][yCellIndex], xCellIndex, yCellIndex, layerID);
            }
        }
    }

    /// <summary>
    /// Scans every entity tile, fogged or not, so all eggs in the level are catalogued before
    /// loading finishes. A tile with no prefab, or a prefab with no MatchObjectDefinition, only
    /// reports an error and is skipped.
    /// </summary>
    private void GatherEggDataFromMapEntitiesLayer()
    {
        TiledTile[][] layerTiles = m_mapData.Layers[MapTileLayerID.Entities];
        TiledTile cellData = null;
        MatchObjectDefinition def;

        for ( int xCellIndex = 0; xCellIndex < m_mapData.m_widthInCells; xCellIndex++ )
        {
            for ( int yCellIndex = 0; yCellIndex < m_mapData.m_heightInCells; yCellIndex++ )
            {
                cellData = m_mapData.Layers[MapTileLayerID.Entities][xCellIndex][yCellIndex];

                if ( cellData == null ) continue;

                // The first else pairs with the camera-marker test and the following else-if pairs
                // with the null-prefab test. A marker placed on this layer therefore gets its own
                // error message.
                if ( cellData.Prefab == null )
                    if ( cellData.IsStartingCameraLocation )
                        GuiManager.ErrorMessage( "Found Starting Camera location on Entities Layer instead of Dead Layer." );
                    else
                        GuiManager.ErrorMessage( "In GatherEggDataFromMapEntitiesLayer() found Entity Tile with null prefab. ID: " + cellData.ID );
                else if ( !MatchObjectDefinition.Definitions.ContainsKey( cellData.Prefab.name ) || MatchObjectDefinition.Definitions[cellData.Prefab.name] == null )
                    GuiManager.ErrorMessage( "Map has prefab ID in a tile which has no exported MatchObjectDefinition from Objects.xlsx: " + cellData.Prefab.name );
                else
                {
                    def = MatchObjectDefinition.Definitions[cellData.Prefab.name];
                    // When Categories is null and the definition is not an egg, the else-if stops
                    // at the false IsEgg check before Categories is read. A cell is catalogued
                    // only when its definition is an egg and lists the Eggs category.
                    if ( def.Categories == null && def.IsEgg )
                        GuiManager.ErrorMessage( "Map has prefab ID in a tile which has a null categories list, but are marked as IsEgg in data so they are expected to have a category: " + cellData.Prefab.name );
                    else if ( def.IsEgg && def.Categories.Contains( CategoryID.Eggs ) )
                        CatalogLevelEgg( cellData.Prefab.name );
                }
            }
        }
    }

    /// <summary>
    /// A linear Contains check keeps names unique, so a level with many copies of one egg records
    /// it once.
    /// </summary>
    private void CatalogLevelEgg( string prefabNameOfEgg )
    {
        if ( LevelEggPrefabNames.Contains( prefabNameOfEgg ) ) return;
        LevelEggPrefabNames.Add( prefabNameOfEgg );
    }
    #region fog loads

//SaveSystem Stuff Helper
    bool[][] CellsThatHadSaveDataWithLastLoad;
    /// <summary>
    /// Builds a width-by-height flag grid that is all false when no save is loaded. Saved entries
    /// whose indices fall outside the current board are ignored rather than raising an error.
    /// </summary>
    private void SurveySavedCells()
    {
        CellsThatHadSaveDataWithLastLoad = new bool[m_widthInCells][];
        for ( int x = 0; x < m_widthInCells; x++ )
            CellsThatHadSaveDataWithLastLoad[x] = new bool[m_heightInCells];

        if ( SaveData_Level.CurrentLoadedData == null ) return;

        foreach ( SaveData_Cell cellSave in SaveData_Level.CurrentLoadedData.m_boardData.m_cellsData )
            if ( InBounds( cellSave.m_xIndex, cellSave.m_yIndex, false ) )
                CellsThatHadSaveDataWithLastLoad[cellSave.m_xIndex][cellSave.m_yIndex] = true;

    }


    /// <summary>
    /// Layers other than fog load only where the fog map reports the cell as clear.
    /// </summary>
    private bool Fog_ShouldLoadCell( MapTileLayerID currentLayerID, int xCellIndex, int yCellIndex )
    {
        // Return true if the layer doesn't have fog
        if ( currentLayerID == MapTileLayerID.Fog ) return true;
        return m_fogMap.IsClearAt( xCellIndex, yCellIndex );
    }

    #endregion
    

//Core
    public void LoadCellFromMapData(int xCellIndex, int yCellIndex, MapTileLayerID layerID)
    {
        // Find data
        TiledTile tile = m_mapData.Layers[layerID][xCellIndex][yCellIndex];

        // create something and add to relevant 
        LoadCellFromMapData(tile, xCellIndex, yCellIndex, layerID);
    }

//Core
    private void LoadCellFromMapData(TiledTile tile, int xCellIndex, int yCellIndex, MapTileLayerID layerID)
    {
        // Make sure where was data
        if (tile == null) { if ( layerID == MapTileLayerID.Ground ) m_totalCellCount--; return; }

        // Make sure that there is a cell
        if ( layerID != MapTileLayerID.Ground && layerID != MapTileLayerID.Fog && m_cells[xCellIndex][yCellIndex] == null && !tile.IsStartingCameraLocation )
        {
            // Death and entity data both need the ground cell underneath. The starting-camera
            // marker is exempt, because it only moves the camera and never touches the cell.
            GuiManager.ErrorMessage( "Trying to load " + layerID + " cell layer data in a square that has no ground tile (and thus a null cell). Index: (" + xCellIndex +", " + yCellIndex + ")" );
            return;
        }

        // decide which layer to load
        if ( layerID == MapTileLayerID.Ground ) LoadCellFromMapData_Ground(tile, xCellIndex, yCellIndex);
        else if (layerID == MapTileLayerID.Death ) LoadCellFromMapData_Death(tile, xCellIndex, yCellIndex);
        else if ( layerID == MapTileLayerID.Entities ) LoadCellFromMapData_Entities(tile, xCellIndex, yCellIndex);
        else GuiManager.ErrorMessage("Trying to load a tile in Board.cs from an unhandled Map Layer: " + layerID);
    }

    // Done
    private void LoadCellFromMapData_Ground(TiledTile tile, int xCellIndex, int yCellIndex)
    {
        // Ground tiles are the only path in this file that creates a Cell.
        CreateCell( tile, xCellIndex, yCellIndex );
    }

    /// <summary>
    /// A death tile is either the camera marker or a dead-level value. The marker moves the camera
    /// and sets m_cameraLocationFoundInMapFile; any other tile gives the cell a death component set
    /// to the tile's dead level.
    /// </summary>
    private void LoadCellFromMapData_Death(TiledTile tile, int xCellIndex, int yCellIndex)
    {
        // if it's the starting camera location don't add anything
        Cell cell = m_cells[xCellIndex][yCellIndex];
        if ( tile.IsStartingCameraLocation )
        {
            Vector2 defaultCameraLocation = MapGridToWorld( xCellIndex, yCellIndex );
            CameraManager.Instance.CenterAt( defaultCameraLocation.x, defaultCameraLocation.y );
            m_cameraLocationFoundInMapFile = true;
        }
        else
        {
            Component_FilledWithDeath death = AddDeathComponentToCell( cell );
            death.InitDeadLevel( tile.DeadLevelValue, cell.gameObject, true );
        }
    }


    // Done.
    private void LoadCellFromMapData_Entities(TiledTile entityTile, int xCellIndex, int yCellIndex)
    {
        // Only UnityException is caught and reported with the tile and level IDs; other exceptions
        // pass up to the caller.
        try
        {
            if ( entityTile.Prefab == null )
            {
                GuiManager.ErrorMessage( "Level " + m_ownerLevel.ID + " has entity with null prefab. Tile GID: " + entityTile.ID );
                return;
            }

            string prefabName = entityTile.Prefab.name;
            MatchObjectDefinition newDef = MatchObjectDefinition.Definitions[prefabName];

            // Once a level has ever been completed, an object whose definition names a win proxy
            // loads as that proxy's definition instead.
            if ( m_ownerLevel.Data.EverCompleted && newDef.WinProxyPrefab != null )
                newDef = MatchObjectDefinition.Definitions[newDef.WinProxyPrefab.name];

            MetaCell mc;
            // When timing is on, the object is created directly in its MetaCell and the creation
            // time is logged; the keyhole layer is not consulted in that branch.
            if ( DEBUG.PrintObjectCreationTimes )
            {
                Stopwatch perf = new Stopwatch();
                perf.Start();

                //XML Properties mark Anchor cell at lower-left, forward the X and Y indices with Multigridwidth and height subtracted by 1
                mc = new MetaCell( xCellIndex, yCellIndex, newDef.WidthInTiles, newDef.HeightInTiles);
                DrawnObject d = newDef.CreateInMetaCell( mc );

                perf.Stop();
                Globals.LogUnityMessage( perf.ElapsedMilliseconds + " to create [" + newDef.EnglishName + "]" );
            }
            else
            {
                mc = new MetaCell( xCellIndex, yCellIndex, newDef.WidthInTiles, newDef.HeightInTiles);

                Cell cell = mc.Anchor;
                // A keyhole tile on the anchor cell hands creation to MakeCellKeyhole with the
                // tile's fog group, instead of creating the object directly.
                TiledTile keyholeGid = m_mapData.Keyholes[cell.XIndex][cell.YIndex];
                if ( keyholeGid != null )
                    BrataRen.MergeDragons.CloudDungeon.MakeCellKeyhole( mc, keyholeGid.FogGroup, newDef);
                else 
                    newDef.CreateInMetaCell( mc );
            }                
        }
        catch (UnityException e)
        {
            GuiManager.ErrorMessage(e, "Error loading cell Entity (tile GID: " + entityTile.ID + ") from XML in level: " + m_ownerLevel.ID );
        }
    }

    /// <summary>
    /// IsOutterRingCell is checked first. In this file it is set only by InitOutterRingDeadCells,
    /// which also creates OutterRingDeadCells, so during first loading the list is never touched
    /// while it is null. The Contains check keeps entries unique.
    /// </summary>
    public Component_FilledWithDeath AddDeathComponentToCell(Cell cell)
    {
        Component_FilledWithDeath death = cell.gameObject.AddComponent<Component_FilledWithDeath>();
        DeadCells.Add( cell );
        if (cell.IsOutterRingCell && !OutterRingDeadCells.Contains( cell )) OutterRingDeadCells.Add( cell );
        EmptyLivingCells.Remove( cell );
        LivingCells.Remove( cell );
        death.CacheProgressBar();
        return death;
    }

    /// <summary>
    /// Instantiates the ground tile's prefab, expects a Cell component on it and stores the cell at
    /// its indices. The new cell starts out empty and living in every tracking list.
    /// </summary>
    private void CreateCell(TiledTile tile, int xCellIndex, int yCellIndex)
    {
        GameObject newCellGo = null;
        
        newCellGo = Globals.CreateFromPrefab( tile.Prefab );
        
        Cell newCell = newCellGo.GetComponent<Cell>();
        newCell.Initialize( this, xCellIndex, yCellIndex);
        m_cells[xCellIndex][yCellIndex] = newCell;

        EmptyCells.Add(newCell);
        EmptyLivingCells.Add(newCell);
        LivingCells.Add(newCell);
        AllCells.Add(newCell);
    }

    /// <summary>
    /// Visits every slot in x-major order; null slots return at once inside
    /// SetCellDirectionalLinks.
    /// </summary>
    public void SetAllCellDirectionalLinks()
    {
        for ( int x = 0; x < m_widthInCells; x++ )
            for ( int y = 0; y < m_heightInCells; y++ )
                SetCellDirectionalLinks( x, y );
    }

    /// <summary>
    /// A neighbour slot that holds null is still assigned, so the link in that direction is null
    /// wherever there is no ground. Edge cells get no assignment at all in the directions that
    /// leave the board. InitWallsAndTufts must follow the links because it reads them.
    /// </summary>
    public void SetCellDirectionalLinks( int x, int y)
    {
        if ( m_cells[x][y] == null) { return; }
        /////////////////////IMPORTANT TO REMEMBER (STORY MODE)//////////////////////
        // Certain wall settings are determined by the direction a cell is. Don't give a cell a directional link if it doesn't have anything logical in that direction!
        // IE. Give up, center cell doesn't have an adjacent search space because it's an edge. (Board edge, hole edge, and SMALL OBSTACLES [stumps])
        if ( x > 0 ) m_cells[x][y].m_left = m_cells[x - 1][y];
        if ( x < m_widthInCells - 1 ) m_cells[x][y].m_right = m_cells[x + 1][y];
        if ( y != 0 ) m_cells[x][y].m_down = m_cells[x][y - 1];
        if ( y < m_heightInCells - 1 ) m_cells[x][y].m_up = m_cells[x][y + 1];

        // init walls and tiles after links set on each cell
        m_cells[x][y].InitWallsAndTufts();
    }

    // extra effort to setting edge walls
    public void SetCellDirectionalLinks_PlusNeighbors( int x, int y )
    {
        // Each in-bounds, non-null neighbour is relinked so its link toward this cell stops
        // pointing at the old null, and its walls and tufts are rebuilt.
        SetCellDirectionalLinks( x, y );
        if ( InBounds( x + 1, y, true ) )
        {
            SetCellDirectionalLinks( x + 1, y );
            m_cells[x + 1][y].InitWallsAndTufts();
        }
        if ( InBounds( x - 1, y, true ) )
        {
            SetCellDirectionalLinks( x - 1, y );
            m_cells[x - 1][y].InitWallsAndTufts();
        }
        if ( InBounds( x, y + 1, true ) )
        {
            SetCellDirectionalLinks( x, y + 1 );
            m_cells[x][y + 1].InitWallsAndTufts();
        }
        if ( InBounds( x, y - 1, true ) )
        {
            SetCellDirectionalLinks( x, y - 1 );
            m_cells[x][y - 1].InitWallsAndTufts();
        }
    }

    
    /// <summary>
    /// Recomputes the outer ring, marks each ring cell and rebuilds the dead subset from cells
    /// already dead. Later deaths on the ring are added through AddDeathComponentToCell.
    /// </summary>
    private void InitOutterRingDeadCells()
    {
        OutterRingCells = GetOutterCellRing();
        OutterRingDeadCells = new List<Cell>();
        foreach ( Cell c in OutterRingCells )
        {
            c.IsOutterRingCell = true;
            if ( c.Dead ) OutterRingDeadCells.Add( c );
        }
    }

    #endregion


    #region queries and miscellaneous tasks

    // Not gridspace, use world functions for that
    public Cell GetCell( int boardX, int boardY, bool errorOnOutofBounds, bool errorOnInternalNull)
    {
        // Takes grid indices, not world positions. Out-of-range indices return null, with an error
        // only when requested.
        if ( boardX >= m_widthInCells || boardY >= m_heightInCells || boardX < 0 || boardY < 0 )
        {
            if ( errorOnOutofBounds )
                GuiManager.ErrorMessage( "Trying to access Board Cell out of bounds: [" + boardX + ", " + boardY + "]   :(" );
            return null;
        }
        // An in-range slot with no cell still returns its null, after an optional error.
        if ( m_cells[boardX][boardY] == null)
        {
            if ( errorOnInternalNull )
                GuiManager.ErrorMessage( "Trying to access internal null Board Cell at: [" + boardX + ", " + boardY + "]   :(");
        }
        return m_cells[boardX][boardY];
    }

    // World space, use for grabbing cells based on a drag.
    public Cell GetCell( float worldX, float worldY, bool errorOnOutofBounds, bool errorOnInternalNull)
    {
        Vector2 cellCoords = MapWorldToGrid(new Vector2(worldX, worldY));
        // FloorToInt rather than a cast turns a grid value of -0.3 into -1, so points just past
        // the low edges count as out of bounds instead of landing in row or column 0.
        return GetCell( Mathf.FloorToInt( cellCoords.x ), Mathf.FloorToInt( cellCoords.y ), errorOnOutofBounds, errorOnInternalNull );
    }

    public Cell GetCell( float worldX, float worldY)
    {
        return GetCell( worldX, worldY, false, false );
    }

    // use for anything pointer to a pos
    public Cell GetCellNear( float nearWorldX, float nearWorldY)
    {
        // First tries the cell directly under the point. If that slot is off the board or empty,
        // it compares every non-null cell's Center distance to the point and keeps the closest. It
        // returns null only when the board has no cells at all.
        Vector2 cellCoords = MapWorldToGrid( new Vector2( nearWorldX, nearWorldY ) );
        Cell arbitraryExpectedCell = GetCell( Mathf.FloorToInt( cellCoords.x ), Mathf.FloorToInt( cellCoords.y ), false, false );
        if ( arbitraryExpectedCell ) return arbitraryExpectedCell;

        // linear traversal to grab closesst
        Vector2 target = new Vector2( nearWorldX, nearWorldY );
        Cell closestSoFar = null;
        Cell current;
        float dist = float.MaxValue;

        for ( int x = 0; x < m_cells.Length; x++ )
            for ( int y = 0; y < m_cells[x].Length; y++ )
            {
                current = m_cells[x][y];
                if ( current == null )
                {
                    continue;
                }

                float d = Vector2.Distance( target, current.Center );
                if ( d < dist )
                {
                    dist = d;
                    closestSoFar = current;
                }
            }

        if ( closestSoFar == null )
            GuiManager.ErrorMessage( "Ended with a null cell in GetCellNear(), which should be impossible." );

        return closestSoFar;
    }

    public Cell GetRandomEmptyCell()
    {
        // Returns null on an empty list rather than handing an empty list to
        // Globals.RandomElement.
        if ( EmptyCells.Count == 0 ) return null;
        return Globals.RandomElement( EmptyCells );
    }

    public Cell GetRandomLivingCell( bool preferEmpty )
    {
        // Picks from EmptyLivingCells when any exist, otherwise from all living cells.
        if ( preferEmpty && EmptyLivingCells.Count > 0 )
            return Globals.RandomElement( EmptyLivingCells );
        // When preferEmpty is false or no empty living cell exists, any living cell can be chosen,
        // occupied or not.
        return Globals.RandomElement( LivingCells );
    }

    public Vector2 GetRandomPointOnInternalGridJoint()
    {
        // Index 1 is the lowest possible, which keeps the point off the x = 0 and y = 0 border
        // lines; how high it can go depends on Globals.RandomInt's range.
        int xIndex = Globals.RandomInt( 1, m_widthInCells - 1 );
        int yIndex = Globals.RandomInt( 1, m_heightInCells - 1 );
        return MapGridToWorld( xIndex, yIndex );
    }

    public Cell GetRandomEmptyLivingCell()
    {
        if ( EmptyLivingCells.Count == 0 ) return null;
        return Globals.RandomElement( EmptyLivingCells );
    }

    /// <summary>
    /// Picks a random point inside the renderer bounding box of a free cell near the position. If
    /// no cell qualifies, the original position is returned unchanged.
    /// </summary>
    public Vector2 GetEmptyWorldPointNear( Vector2 nearPosition, int searchCellRadius, CellProximitySearchTypeID searchType, bool allowDeadCells )
    {
        Cell c = GetEmptyCellNear( nearPosition, searchCellRadius, searchType, allowDeadCells);
        if ( c == null ) return nearPosition;

        float randomX = Globals.Random( c.Renderer.bounds.min.x, c.Renderer.bounds.max.x );
        float randomY = Globals.Random( c.Renderer.bounds.min.y, c.Renderer.bounds.max.y );
        return new Vector2( randomX, randomY );
    }

    //If searchType == CellProximitySearchTypeID.PreferCloser, prefers the cloesest possible, and won't consider other cells if one is found in a circle of uniform radius.
    //If searchType == CellProximitySearchTypeID.RandomFromAll, looks in a square for any possible room
    public Cell GetEmptyCellNear(Vector2 nearPosition, int searchCellRadius, CellProximitySearchTypeID searchType, bool allowDeadCells)
    {
        // Searches rings of growing radius around the cell nearest the position, removing occupied
        // cells and, unless allowed, dead ones. PreferCloser returns a random cell from the first
        // ring that still has one. RandomFromAll pools every surviving cell up to the radius
        // before picking.
        List<Cell> foundSoFar = new List<Cell>();

        //Can offset by any amount of walls, so search pos can quickly be out of bounds.
        Cell anchor = GetCellNear( nearPosition.x, nearPosition.y );
        // A negative radius means search out to the farthest board edge from the anchor.
        if ( searchCellRadius < 0 ) searchCellRadius = MaxCellCountToEdgeOfBoardFrom( anchor );

        for ( int r = 0; r <= searchCellRadius; r++ )
        {
            List<Cell> ring = GetCellRing( anchor, r );
            RemoveOccupiedCells( ref ring );
            if ( !allowDeadCells ) RemoveDeadCells( ref ring );

            if ( ring.Count == 0 ) continue;
            if ( searchType == CellProximitySearchTypeID.PreferCloser )
            {
                foundSoFar = ring;
                break;
            }
            if ( searchType == CellProximitySearchTypeID.RandomFromAll )
                foundSoFar.AddRange( ring );
            else GuiManager.ErrorMessage( "In Board::GetEmptyCell(), encountered an unhandled search type: " + searchType );
        }

        if ( foundSoFar.Count == 0 ) return null;
        
        return Globals.RandomElement(foundSoFar);
    }

    private int MaxCellCountToEdgeOfBoardFrom(Cell start)
    {
        // For width 10 and anchor x 3 this gives max(3, 7) = 7. The largest of the x and y
        // distances is the radius that reaches every edge.
        int xAway = Mathf.Max( start.XIndex, m_widthInCells - start.XIndex );
        int yAwy = Mathf.Max( start.YIndex, m_heightInCells - start.YIndex );
        return Mathf.Max( xAway, yAwy );
    }

    /// <summary>
    /// Walks backward so RemoveAt does not shift entries that are still to be checked. A null or
    /// empty list is left as it is.
    /// </summary>
    public void RemoveOccupiedCells( ref List<Cell> cells )
    {
        if ( cells == null || cells.Count == 0 ) return;
        for( int i = cells.Count - 1; i >= 0; i-- )
            if ( cells[i].Occupied )
                cells.RemoveAt( i );
    }

    /// <summary>
    /// A cell counts as dead here when it has a DeathComponent, and such cells are removed walking
    /// backward.
    /// </summary>
    public void RemoveDeadCells( ref List<Cell> cells )
    {
        if ( cells == null || cells.Count == 0 ) return;
            
        for ( int i = cells.Count - 1; i >= 0; i-- )
            if ( cells[i].DeathComponent != null )
                cells.RemoveAt( i );
    }

    /// <summary>
    /// Returns the cells on the square ring at Chebyshev distance radius; a radius of zero or less
    /// returns just the centre. For centre (5,5) and radius 1 the walk gives (4,6), (5,6), (6,6),
    /// (6,5), (6,4), (5,4), (4,4), (4,5). That is 4 x side positions, from which off-board and null
    /// slots are dropped.
    /// </summary>
    public List<Cell> GetCellRing( Cell center, int radius )
    {
        List<Cell> result = new List<Cell>();
        if ( radius <= 0 )
        {
            result.Add( center );
            return result;
        }

        // Each side walk covers side positions and stops just before the corner where the next
        // side starts, so each corner is visited once.
        int side = radius * 2;
        // go counterclockwise

        // center of line returns 2 less than tiles than width bc edges
        int xIndex = center.XIndex;
        int yIndex = center.YIndex;

        xIndex -= radius;
        yIndex += radius; // UL

        // TR
        int maxX = xIndex + side;
        int maxY = yIndex;

        for ( ; xIndex < maxX; xIndex++ )
            if ( InBounds( xIndex , yIndex, true ) )
                result.Add( m_cells[xIndex][yIndex] );

        // BR
        maxY -= side;

        for ( ; yIndex > maxY; yIndex-- )
            if ( InBounds( xIndex, yIndex, true ) )
                result.Add( m_cells[xIndex][yIndex] );

        // BL
        maxX -= side;

        for ( ; xIndex > maxX; xIndex-- )
            if ( InBounds( xIndex, yIndex, true ) )
                result.Add( m_cells[xIndex][yIndex] );

        // back UL
        maxY += side;

        for ( ; yIndex < maxY; yIndex++ )
            if ( InBounds( xIndex, yIndex, true ) )
                result.Add( m_cells[xIndex][yIndex] );

        return result;
    }

    /// <summary>
    /// Walks the four board edges. From each edge position it steps inward to the first real cell,
    /// so holes and irregular shapes still yield their outermost cells. The top row runs over
    /// columns 0 to width-2 and the right side over rows height-1 down to 1. The bottom runs over
    /// columns width-1 down to 1 and the left side over rows 0 to height-2, so each edge position
    /// is visited once.
    /// </summary>
    private List<Cell> GetOutterCellRing()
    {
        List<Cell> result = new List<Cell>();

        //Find the first cell in every row / column that has an actual cell -- not null.

        int currentCol = 0;
        // The top row adds without checking for duplicates. The later sides add a cell sitting on
        // the edge position itself directly, and add a cell found further inward only when it is
        // not already listed.
        int currentRow = m_heightInCells - 1;

        Cell actualCell = null;

        //Top Row
        for ( ; currentCol < m_widthInCells-1; currentCol++ )
        {
            actualCell = GetFirstCellInLine( currentCol, currentRow, 0, -1 );
            if ( actualCell != null )
                result.Add( actualCell );
        }

        //Right
        for ( ; currentRow > 0; currentRow-- )
        {
            actualCell = GetFirstCellInLine( currentCol, currentRow, -1, 0 );
            if ( actualCell != null )
                if ( actualCell.XIndex == currentCol && actualCell.YIndex == currentRow )   result.Add( actualCell );
                else if ( !result.Contains( actualCell ) )                                  result.Add( actualCell );
        }

        //Bottom
        for ( ; currentCol > 0; currentCol-- )
        {
            actualCell = GetFirstCellInLine( currentCol, currentRow, 0, 1 );
            if ( actualCell != null )
                if ( actualCell.XIndex == currentCol && actualCell.YIndex == currentRow ) result.Add( actualCell );
                else if ( !result.Contains( actualCell ) )                                  result.Add( actualCell );
        }

        //Left
        for ( ; currentRow < m_heightInCells - 1; currentRow++ )
        {
            actualCell = GetFirstCellInLine( currentCol, currentRow, 1, 0 );
            if ( actualCell != null )
                if ( actualCell.XIndex == currentCol && actualCell.YIndex == currentRow ) result.Add( actualCell );
                else if ( !result.Contains( actualCell ) )                                  result.Add( actualCell );
        }

        return result;
    }

    /// <summary>
    /// Starting from an in-bounds index, steps by the delta until it finds a non-null cell or
    /// leaves the board, returning null in the latter case. A delta of (0, 0) would never move, and
    /// (1, 1) sums to 2; both are refused.
    /// </summary>
    public Cell GetFirstCellInLine( int startXIndex, int startYIndex, int xDelta, int yDelta )
    {
        if ( xDelta == 0 && yDelta == 0)
        {
            GuiManager.ErrorMessage( "GetFirstCellInLine() does not want xDelta and yDelta to both be 0. That makes no sense!" );
            return null;
        }
        if ( Mathf.Abs( xDelta + yDelta ) > 1 )
        {
            GuiManager.ErrorMessage( "GetFirstCellInLine() only allows xDelta or yDelta to be non-zero. Not both." );
            return null;
        }

        Cell result = null;
        int xIndex = startXIndex;
        int yIndex = startYIndex;
        if ( !InBounds( xIndex, yIndex, false ) )
        {
            GuiManager.ErrorMessage( "The starting cell index given to GetFirstCellInLine() was out of bounds. This should never happen." );
            return null;
        }

        while ( result == null )
        {
            if ( !InBounds( xIndex, yIndex, false ) ) break;

            result = m_cells[xIndex][yIndex];
            if ( result != null ) return result;

            xIndex += xDelta;
            yIndex += yDelta;
        }
        return null;
    }


// This function jets all of the requested dead cells out from the method. A little rough around the edges
    public List<Cell> GetDeadCellsClosestTo(Vector2 searchStart, int numToFind, DeadCellSearchID deadSearchType)
    {
        // Repeatedly picks the remaining dead cell with the smallest squared distance, which
        // orders the same as true distance without a square root, until numToFind are chosen.
        // Returns null when there are no dead cells, otherwise a list that may be shorter than
        // requested.
        if ( DeadCells.Count == 0 ) return null;

        List<Cell> remainngCells = new List<Cell>( DeadCells );
        List<Cell> result = new List<Cell>();

        bool looped = false;
        while ( result.Count < numToFind )
        {
            if ( remainngCells.Count == 0 || looped ) break;

            float maxImportance = float.MaxValue;
            Cell foundSoFar = null;

            foreach ( Cell current in remainngCells )
            {
                // With NeedsHealing, cells that need no more healing are never chosen. Once none
                // of the remaining cells qualifies, the loop stops with what it has.
                if ( deadSearchType == DeadCellSearchID.NeedsHealing && !current.GetComponent<Component_FilledWithDeath>().NeedsMoreHealing )
                    continue; 

                float thisDist = (current.Center - searchStart).sqrMagnitude;
                if ( thisDist < maxImportance )
                {
                    maxImportance = thisDist;
                    foundSoFar = current;
                }
            }

            if ( foundSoFar != null )
            {
                result.Add( foundSoFar );
                remainngCells.Remove( foundSoFar );
            }
            else looped = true;
        }

        return result;
    }

    /// <summary>
    /// Checks the lower-left index, then the far corner, then every covered slot for null,
    /// returning true at the first failure. For width 10, a 3-wide MetaCell at x 8 reaches 8 + 2 =
    /// 10 and is out. The error type decides which of these failures also report an error.
    /// </summary>
    public bool WouldMetaCellBeOutOfBounds_OrOverNullCell(int boardX, int boardY, int metaCellWidth, int metaCellHeight, OOBErrorTypeID errorType)
    {
        if ( boardX >= m_widthInCells || boardY >= m_heightInCells || boardX < 0 || boardY < 0 )
        {
            if ( errorType == OOBErrorTypeID.ShowIfLowerLeftAnchorIsOOB || errorType == OOBErrorTypeID.ShowIfAnyOOB )
                GuiManager.ErrorMessage( "MetaCell would be out of bounds: [" + boardX + ", " + boardY + "]   :(" );
            return true;
        }
        if( boardX + metaCellWidth-1 >= m_widthInCells || boardY + metaCellHeight-1 >= m_heightInCells )
        {
            if ( errorType == OOBErrorTypeID.ShowIfAnyOOB )
                GuiManager.ErrorMessage( "MetaCell would extend over the edge of the board. Lower left of MetaCell cell: [" + boardX + ", " + boardY + "] with dimensions " + metaCellWidth + " x " + metaCellHeight );
            return true;
        }

        bool throwIfNull = errorType == OOBErrorTypeID.ShowIfOverNullCell || errorType == OOBErrorTypeID.ShowIfAnyOOB;
        if ( WouldMetaCellBeOverNullCell( boardX, boardY, metaCellWidth, metaCellHeight, throwIfNull ) ) return true;
        return false;
    }

    /// <summary>
    /// Indexes the array directly, so the caller must already know the whole area is on the board.
    /// </summary>
    public bool WouldMetaCellBeOverNullCell( int boardX, int boardY, int metaCellWidth, int metaCellHeight, bool errorIfNull )
    {
        for ( int x = boardX; x < boardX + metaCellWidth; x++ )
            for( int y = boardY; y < boardY + metaCellHeight; y++ )
                if ( m_cells[x][y] == null )
                {
                    if ( errorIfNull )
                        GuiManager.ErrorMessage( "MetaCell would be over a null cell inside the board at: [" + x + ", " + y + "]   :(" );
                    return true;
                }
        return false;
    }
        
    /// <summary>
    /// Returns null when the area is off the board or covers a hole, so callers must check for
    /// null.
    /// </summary>
    public MetaCell GetMetaCell(int boardX, int boardY, int metaCellWidth, int metaCellHeight, OOBErrorTypeID errorType )
    {
        // safety check
        if( WouldMetaCellBeOutOfBounds_OrOverNullCell( boardX, boardY, metaCellWidth, metaCellHeight, errorType ) )
            return null;
        return new MetaCell( boardX, boardY, metaCellWidth, metaCellHeight );
    }

    // this function has removed the error checks for out of bounds and over null in favor of having the Centered on functionality override both.
    public MetaCell GetMetaCell_CenteredOn( float worldX, float worldY, int metaWidth, int metaHeight, bool errorIfOverNullCell )
    {
        // Converts the world point to grid space and finds the lower-left index that centres an
        // area of the given size on it. Out-of-range results are pushed back inside. For width 10
        // and a 3-wide area, an ideal x of 9 fails 9 + 3 > 10 and becomes 7.
        Vector2 cellCoords = MapWorldToGrid(new Vector2(worldX, worldY));
        int idealBoardX = GetLowerLeftMetaCellCornerIndex( cellCoords.x, metaWidth );
        int idealBoardY = GetLowerLeftMetaCellCornerIndex( cellCoords.y, metaHeight );

        // if attempting to disregard the outofbounds of the lower left, we'll scoot it to the closest ind that is inbounds, then over the ccell
        if ( idealBoardX < 0 ) idealBoardX = 0;
        else if ( idealBoardX + metaWidth > m_widthInCells ) idealBoardX = m_widthInCells - metaWidth;

        if ( idealBoardY < 0 ) idealBoardY = 0;
        else if ( idealBoardY + metaHeight > m_heightInCells ) idealBoardY = m_heightInCells - metaHeight;

        if ( WouldMetaCellBeOverNullCell(idealBoardX, idealBoardY, metaWidth, metaHeight, false ) )
        {
            if ( errorIfOverNullCell )
                GuiManager.ErrorMessage( "Tried to get a centered MetaCell centered at (" + worldX + ", " + worldY + ") but it was over a null cell." );


            // If the clamped area covers a hole, the search restarts from the middle of the
            // clamped lower-left cell. It uses an unlimited radius (-1) and keeps the closest
            // ring, allowing overlap, dead, occupied and sticky cells. It returns null if no area
            // fits anywhere.
            Vector2 nearestCell = MapGridToWorld( idealBoardX + .5f, idealBoardY + .5f);
            return
                GetMetaCellNear( nearestCell, 1, 1, true, -1, metaWidth, metaHeight, CellProximitySearchTypeID.PreferCloser, CellAdjacencySearchTypeID.AllowAll, true, true, true );
        }

        return new MetaCell( idealBoardX, idealBoardY, metaWidth, metaHeight );
    }

    public MetaCell GetMetaCell_CenteredOn( float worldX, float worldY, DrawnObject forObject, bool errorIfOverNullCell )
    {
        return GetMetaCell_CenteredOn( worldX, worldY, forObject.Definition.WidthInTiles, forObject.Definition.HeightInTiles, errorIfOverNullCell );
    }
    
    public MetaCell GetMetaCell_WithLowerLeftIndex( int lowerLeftXIndex, int lowerLeftYIndex, int metaWidth, int metaHeight, OOBErrorTypeID errorType )
    {
        if ( WouldMetaCellBeOutOfBounds_OrOverNullCell( lowerLeftXIndex, lowerLeftYIndex, metaWidth, metaHeight, errorType) )
            return null;
    
        return new MetaCell( lowerLeftXIndex, lowerLeftYIndex, metaWidth, metaHeight );
    }
    
    // Essentially calculates the point that is dimensionSizeInCells away from the coordinate
    // along the same axis at the same position. We do this because the side of the bound float[1] exicst
    // at the classic 0's of floor method, and not 1 off of ceil method.
    private int GetLowerLeftMetaCellCornerIndex(float metaCellCenterCoordinate, int dimensionSizeInCells)
    {
        // For odd sizes the centre cell sits in the middle. A 3-wide area centred at 5.4 subtracts
        // (3 - 1) / 2 = 1 to get 4.4, which truncates to 4, covering cells 4, 5 and 6. For even
        // sizes, integer division removes (size - 2) / 2 first, and the remainder then chooses
        // between truncating and one less. The int cast truncates toward zero, so negative inputs
        // round up; GetMetaCell_CenteredOn clamps negative results to 0.
        if (dimensionSizeInCells % 2 == 0)
        {
            metaCellCenterCoordinate -= (dimensionSizeInCells - 2) / 2;
            float remainder = Globals.GetRemainder(metaCellCenterCoordinate);
            if (remainder > .5f) // will floor
                return (int)metaCellCenterCoordinate;
            else // will ceil
                return (int)metaCellCenterCoordinate - 1;
        }
        else
        {
            metaCellCenterCoordinate -= (dimensionSizeInCells - 1) / 2;
            return (int)metaCellCenterCoordinate;
        }
    }



    /// <summary>
    /// Searches around an existing MetaCell, using its anchor's world centre and its size as the
    /// inner area.
    /// </summary>
    public MetaCell GetEmptyMetaCellNear( MetaCell searchAround, bool allowOverlapOfCenter, int searchCellRadius, int metaWidth, int metaHeight, CellProximitySearchTypeID searchType, CellAdjacencySearchTypeID adjacencyPreference, bool allowDeadCells, bool allowStickyCells = true )
    {
        return GetEmptyMetaCellNear( searchAround.Anchor.Center, searchAround.m_widthInCells, searchAround.m_heightInCells, allowOverlapOfCenter, searchCellRadius, metaWidth, metaHeight, searchType, adjacencyPreference, allowDeadCells, allowStickyCells );
    }

    /// <summary>
    /// Passes false for allowOccupiedCells, so only areas with no occupant are returned.
    /// </summary>
    public MetaCell GetEmptyMetaCellNear( Vector2 lowerLeftCellSearchAnchorWorld, int innerCellWidth, int innerCellHeight, bool allowOverlapOfCenter, int maxSearchCellRadius, int metaWidth, int metaHeight, CellProximitySearchTypeID searchType, CellAdjacencySearchTypeID adjacencyPreference, bool allowDeadCells, bool allowStickyCells )
    {
        return GetMetaCellNear( lowerLeftCellSearchAnchorWorld, innerCellWidth, innerCellHeight, allowOverlapOfCenter, maxSearchCellRadius, metaWidth, metaHeight, searchType, adjacencyPreference, allowDeadCells, false, allowStickyCells );
    }

    //If searchType == CellProximitySearchTypeID.PreferCloser, even outside of adjacency preference,
    //  tries to find any match available, then filters down on adjacency preference, but DOES NOT BACK OFF ADJACENCY PREF IF NONE FOUND
    //If searchType == CellProximitySearchTypeID.RandomFromAll, first gets all meeting adjacency pref, then gets all listed, then ignores
    //  anything not in adjacency already found in case of AdjacencyPreference.AllowAll
    public MetaCell GetMetaCellNear( Vector2 lowerLeftCellSearchAnchorWorld, int innerCellWidth, int innerCellHeight, bool allowOverlapOfCenter, int maxSearchCellRadius, int metaWidth, int metaHeight, CellProximitySearchTypeID searchType, CellAdjacencySearchTypeID adjacencyPreference, bool allowDeadCells, bool allowOccupiedCells, bool allowStickyCells )
    {
        // Inner sizes below 1 are raised to 1 after an error, because the ring bounds add
        // innerCellWidth - 1 and innerCellHeight - 1 to the anchor index.
        if ( innerCellWidth < 1 )
        {
            innerCellWidth = 1;
            GuiManager.ErrorMessage( "innerCellWidth passed in as less than 1. 1 is minimum allowed. If you want to search from the middle, just set radius to 0." );
        }
        if ( innerCellHeight < 1 )
        {
            innerCellHeight = 1;
            GuiManager.ErrorMessage( "innerCellHeight passed in as less than 1. 1 is minimum allowed. If you want to search from the middle, just set radius to 0." );
        }


        List<MetaCell> foundSoFar = new List<MetaCell>();
        Cell anchor = GetCellNear( lowerLeftCellSearchAnchorWorld.x, lowerLeftCellSearchAnchorWorld.y );
        // As in GetEmptyCellNear, a negative radius searches out to the farthest board edge from
        // the anchor.
        if ( maxSearchCellRadius < 0 ) maxSearchCellRadius = MaxCellCountToEdgeOfBoardFrom( anchor );
        for ( int r = 0; r <= maxSearchCellRadius; r++ )
        {

            // Each ring contains only areas that pass the bounds, null, occupant, death and sticky
            // checks; an empty ring moves the search outward.
            List<MetaCell> ring = GetMetaCellRing( anchor, innerCellWidth, innerCellHeight, allowOverlapOfCenter, r, metaWidth, metaHeight, allowOccupiedCells, allowDeadCells, allowStickyCells );
            if ( ring.Count == 0 ) continue;

            if ( searchType == CellProximitySearchTypeID.PreferCloser )
            {
                foundSoFar = ring;
                break;
            }
            if ( searchType == CellProximitySearchTypeID.RandomFromAll )
                foundSoFar.AddRange( ring );
            else GuiManager.ErrorMessage( "In Board::GetEmptyMetaCellNear(), encountered an unhandled search type: " + searchType );
        }

        // PreferAdjacent keeps only candidates that line up with the center on x or y, and falls
        // back to all candidates only when none line up.
        if ( adjacencyPreference == CellAdjacencySearchTypeID.PreferAdjacent )
        {
            // if we found any adjacent, we could have ditched a couple that weren't adjacent, so do that
            List<MetaCell> reducedToMeetPreference = GetListWithRemovedNonAdjacentCells( foundSoFar, new MetaCell( anchor.XIndex, anchor.YIndex, innerCellWidth, innerCellHeight) );
            if ( reducedToMeetPreference.Count != 0 ) foundSoFar = reducedToMeetPreference;
        }

        if ( foundSoFar.Count == 0 ) return null;
        return Globals.RandomElement(foundSoFar);
    }

    // Assumes center MetaCell single wide and high, so only need to check if indices match
    private List<MetaCell> GetListWithRemovedNonAdjacentCells( List<MetaCell> metaCells, MetaCell compareTo )
    {
        // Keeps areas that share an x or y overlap with the anchor area, as decided by
        // SharesXorYOverlap, so diagonal neighbours are dropped.
        List<MetaCell> result = new List<MetaCell>();
        MetaCell current;
        for ( int i = 0; i < metaCells.Count; i++ )
        {
            current = metaCells[i];
            if ( current.SharesXorYOverlap( compareTo ) ) result.Add( current );
        }

        return result ;
    }



    public List<MetaCell> GetMetaCellRing( MetaCell around, bool allowOverlapOfCenter, int radius, int metaWidth, int metaHeight, bool allowOccupiedCells, bool allowDeadCells, bool allowStickyCells )
    {
        return GetMetaCellRing( around.Anchor, around.m_widthInCells, around.m_heightInCells, allowOverlapOfCenter, radius, metaWidth, metaHeight, allowOccupiedCells, allowDeadCells, allowStickyCells );
    }
    // "Center" here refers to the Inner center Cell around which we search. In the anchor's overlap case, the anchor Cell will be listed
    // as having accessable MetaCells, So the Cell Count refers to the center of where you WANT to get metaCells of that Cell Count Size
    public List<MetaCell> GetMetaCellRing( Cell lowerLeftAnchor, int anchorWidth, int anchorHeight, bool allowOverlapOfCenter, int radius, int metaWidth, int metaHeight, bool allowOccupiedCells, bool allowDeadCells, bool allowStickyCells )
    {
        // The candidate lower-left corners walk a rectangle around the anchor area. Without
        // overlap, the left and bottom bounds move back by the candidate's size minus one, so no
        // candidate covers the anchor. For anchor (5,5), radius 1 and a 2 x 2 candidate, x and y
        // run from 3 to 6. With overlap, a corner at 4 lets a candidate cover 4 and 5, including
        // the anchor.
        if ( anchorWidth < 1 )
        {
            anchorWidth = 1;
            GuiManager.ErrorMessage( "anchorWidth passed in as less than 1. 1 is minimum allowed. If you want to search from the middle, just set radius to 0." );
        }
        if ( anchorHeight < 1 )
        {
            anchorHeight = 1;
            GuiManager.ErrorMessage( "anchorHeight passed in as less than 1. 1 is minimum allowed. If you want to search from the middle, just set radius to 0." );
        }

        // go counterclockwise
        List<MetaCell> result = new List<MetaCell>();
        MetaCell current;
        if ( radius <= 0 )
        {
            // At radius zero the only candidate is the area whose lower-left corner is the anchor
            // itself, and an off-board anchor is reported.
            current = GetMetaCell_WithLowerLeftIndex( lowerLeftAnchor.XIndex, lowerLeftAnchor.YIndex, metaWidth, metaHeight, OOBErrorTypeID.ShowIfLowerLeftAnchorIsOOB );
            if ( current != null && current.MeetsRequirements(allowOccupiedCells, allowDeadCells, allowStickyCells ) )
                result.Add( current );
            return result;
        }

        // buut also makes having a 0 radius impossible, so we make sure that if radius is zerio to send back just 1 mc
        int centerRadialOffset = !allowOverlapOfCenter ? metaWidth : 1;
        int bottomRadialOffset = !allowOverlapOfCenter ? metaHeight : 1;

        int leftXIndexMetaBound = lowerLeftAnchor.XIndex - radius - ( centerRadialOffset - 1 );
        int rightXIndexMetaBound = lowerLeftAnchor.XIndex + (anchorWidth-1) + radius;
        int lowerYIndexMetaBound = lowerLeftAnchor.YIndex - radius - ( bottomRadialOffset - 1 );
        int upperYIndexMetaBound = lowerLeftAnchor.YIndex + (anchorHeight-1) + radius;

        int xIndex = leftXIndexMetaBound, yIndex = upperYIndexMetaBound ;
        // top

        for ( ; xIndex < rightXIndexMetaBound; xIndex++ )
        {
            // Errors are suppressed because candidates around a ring often fall off the board or
            // over holes.
            current = GetMetaCell_WithLowerLeftIndex( xIndex, yIndex, metaWidth, metaHeight, OOBErrorTypeID.SuppressErrors);
            if ( current != null && current.MeetsRequirements(allowOccupiedCells, allowDeadCells, allowStickyCells) )
                result.Add( current );
        }

        // right
        for ( ; yIndex > lowerYIndexMetaBound; yIndex-- )
        {
            current = GetMetaCell_WithLowerLeftIndex( xIndex, yIndex, metaWidth, metaHeight, OOBErrorTypeID.SuppressErrors );
            if ( current != null && current.MeetsRequirements(allowOccupiedCells, allowDeadCells, allowStickyCells) )
                result.Add( current );
        }

        // bottom

        for ( ; xIndex > leftXIndexMetaBound; xIndex-- )
        {
            current = GetMetaCell_WithLowerLeftIndex( xIndex, yIndex, metaWidth, metaHeight, OOBErrorTypeID.SuppressErrors );
            if ( current != null && current.MeetsRequirements(allowOccupiedCells, allowDeadCells, allowStickyCells) )
                result.Add( current );
        }

        // left

        for ( ; yIndex < upperYIndexMetaBound; yIndex++ )
        {
            current = GetMetaCell_WithLowerLeftIndex( xIndex, yIndex, metaWidth, metaHeight, OOBErrorTypeID.SuppressErrors );
            if ( current != null && current.MeetsRequirements(allowOccupiedCells, allowDeadCells, allowStickyCells) )
                result.Add( current );
        }

        return result;
    }

    /// <summary>
    /// Uses a 1 x 1 centred lookup, so the result is clamped onto the board and moved off holes
    /// when needed.
    /// </summary>
    public MetaCell GetClosestMetaCellToScreenCenter()
    {
        Vector3 middle = GuiManager.GetScreenCenterInWorldSpace();
        return Singleton<Board>.Instance.GetMetaCell_CenteredOn( middle.x, middle.y, 1, 1, false );
    }
        
    /// <summary>
    /// Compares each occupant's anchor with the cell so an object covering several cells is listed
    /// once, through its own MetaCell.
    /// </summary>
    public List<MetaCell> GetMetaCellsWithOccupantOfType( MatchObjectDefinition defToMatch, bool allowDeadCells = false )
    {
        List<MetaCell> result = new List<MetaCell>();
        foreach ( Cell c in LivingCells )
            if ( c.Occupied && c.Occupant.Definition == defToMatch && c.Occupant.m_metaCell.Anchor == c )
                result.Add( c.Occupant.m_metaCell );
        if ( allowDeadCells )
            foreach( Cell c in DeadCells )
                if( c.Occupied && c.Occupant.Definition == defToMatch && c.Occupant.m_metaCell.Anchor == c)
                    result.Add( c.Occupant.m_metaCell);
        return result;
    }

    /// <summary>
    /// Collects anchored occupants whose chain name matches. A non-negative bias index then keeps
    /// only those whose chain position is nearest it.
    /// </summary>
    public List<MetaCell> GetMetaCellsWithOccupantOfSameChainAs( string chain, int chainIndexToBiasToward, bool allowDeadCells = false )
    {
        List<MetaCell> result = new List<MetaCell>();
        foreach ( Cell c in LivingCells )
            if ( c.Occupied && c.Occupant.Definition.HasChain && c.Occupant.m_metaCell.Anchor == c && c.Occupant.Definition.EnglishChainName == chain )
                result.Add( c.Occupant.m_metaCell );
        if ( allowDeadCells )
            foreach ( Cell c in DeadCells )
                if ( c.Occupied && c.Occupant.Definition.HasChain && c.Occupant.m_metaCell.Anchor == c && c.Occupant.Definition.EnglishChainName == chain )
                    result.Add( c.Occupant.m_metaCell );

        // if we found chains and wanted to show a bias toward a given chain position
        if ( chainIndexToBiasToward >= 0 && result.Count > 0 )
        {
            // For chain positions 2, 5 and 6 with bias 4, the distances are 2, 1 and 2, so the
            // least distance is 1 and only position 5 survives. Equal distances are all kept.
            int leastDist = int.MaxValue;
            int dist;
            foreach ( MetaCell c in result )
            {
                dist = c.Anchor.Occupant.Definition.ChainPosition - chainIndexToBiasToward;
                dist = Mathf.Abs( dist );
                if ( dist < leastDist ) leastDist = dist;
            }

            //pop if too far
            List<MetaCell> closestMetaCellsToBias = new List<MetaCell>();
            foreach ( MetaCell c in result )
            {
                dist = c.Anchor.Occupant.Definition.ChainPosition - chainIndexToBiasToward;
                dist = Mathf.Abs( dist );
                if ( dist <= leastDist ) closestMetaCellsToBias.Add( c );
            }

            if ( closestMetaCellsToBias.Count == 0 ) GuiManager.ErrorMessage( "Ended up with 0 meta cells in list:closestMetaCellsToBias." );
            else result = closestMetaCellsToBias;
        }

        return result;
    }

    /// <summary>
    /// Nothing happens while more living cells remain than the threshold; the default of -1 makes
    /// every count exceed it.
    /// </summary>
    public void TryAddLevelDyingVFX()
    {
        if ( LivingCells.Count > k_tilesLeftAtWhichToAddLevelDyingVFX ) return;

        ParticleManager.AddLoopedParticlesAt( "ParticleRoot_LevelIsDying", CentralParticleLocator, LevelDyingParticleKey );
    }

    public void TryRemoveLevelDyingVFX()
    {
        if ( LivingCells.Count > k_tilesLeftAtWhichToAddLevelDyingVFX ) return;

        ParticleManager.RemoveLoopedParticlesFrom( "ParticleRoot_LevelIsDying", LevelDyingParticleKey, false );
    }

    /// <summary>
    /// The key embeds the current living count, so a removal finds the particles only when
    /// LivingCells.Count matches the count at the time they were added.
    /// </summary>
    private string LevelDyingParticleKey { get {return "levelDyingParticles" + LivingCells.Count; } }

    /// <summary>
    /// A fogged slot always adds to the fogged count, and adds to the unhealed count too when its
    /// map ground tile exists, because its cell may not be loaded yet. A clear slot with no cell is
    /// skipped. A loaded cell counts as unhealed if dead and healed otherwise.
    /// </summary>
    public void SetLandHealthStats( out int unhealedCellCount, out int healedCellCount, out int foggedCellCount )
    {
        unhealedCellCount = 0;
        foggedCellCount = 0;
        healedCellCount = 0;

        Cell cell = null;
        TiledTile gid = null;

        for ( int i = 0; i < m_cells.Length; i++ )
        {
            for ( int j = 0; j < m_cells[i].Length; j++ )
            {
                if ( m_fogMap.FoggedAt( i, j ) )
                {
                    foggedCellCount++;

                    //Get this cells intial dead level
                    gid = m_mapData.Layers[MapTileLayerID.Ground][i][j];
                    if( gid != null ) unhealedCellCount++;

                    continue;
                }

                cell = m_cells[i][j];
                if( cell == null )
                    continue;

                if ( cell.Dead ) unhealedCellCount++;
                else healedCellCount++;
            }
        }
    }

        /// <summary>
        /// Runs the full board scan and keeps only the healed count.
        /// </summary>
        public int GetHealedCellCount() { int unhealed, healed, fought; SetLandHealthStats( out unhealed, out healed, out fought ); return healed; }

    #region tutorial queries

    /// <summary>
    /// Looks up the definition by the prefab's name, so the prefab must have an exported
    /// definition.
    /// </summary>
    public bool BoardTooFullFor( GameObject prefab )
    {
        return BoardTooFullFor( MatchObjectDefinition.Definitions[prefab.name] );
    }
    /// <summary>
    /// Resolves the prefab first, then goes through its name to the definition.
    /// </summary>
    public bool BoardTooFullFor( string prefabName )
    {
        return BoardTooFullFor( PrefabDB.GetPrefab( prefabName ) );
    }
    /// <summary>
    /// Objects that need no cell placement always fit. A 1 x 1 object needs more than two free
    /// living cells. Larger objects need their area plus two free living cells, and at least one
    /// free living cell whose block up and to the right is entirely free and alive. A 2 x 2 object
    /// therefore needs at least 6.
    /// </summary>
    public bool BoardTooFullFor( MatchObjectDefinition def )
    {
        if ( !def.RequiresCellPlacement ) return false;
        if ( def.WidthInTiles == 1 && def.HeightInTiles == 1 ) return EmptyLivingCells.Count <= 2;

        int fitnessCellCount = def.WidthInTiles * def.HeightInTiles + 2;
        if ( EmptyLivingCells.Count < fitnessCellCount ) return true;

        Cell c;
        bool fail = false;
        for ( int i = 0; i < EmptyLivingCells.Count; i++ )
        {
            c = EmptyLivingCells[i];
            // Blocks that would reach past the top or right edge are skipped, not failed.
            if( c.XIndex + def.WidthInTiles > m_widthInCells || c.YIndex + def.HeightInTiles > m_heightInCells)
            {
                continue;
            }

            for ( int xi = c.XIndex; xi < c.XIndex + def.WidthInTiles; xi++ )
            {
                for ( int yi = c.YIndex; yi < c.YIndex + def.HeightInTiles; yi++ )
                    if ( m_cells[xi][yi] == null || !m_cells[xi][yi].EmptyAndAlive )
                    {
                        fail = true;
                        break;
                    }
                if ( fail ) break;
            }
            if ( !fail ) return false;
            fail = false;
        }

        return true;
    }

    #endregion

    /// <summary>
    /// Indexes the array directly, so the indices must already be on the board.
    /// </summary>
    public bool OverNullCell( int xIndex, int yIndex )
    {
        return m_cells[xIndex][yIndex] == null;
    }

    public bool InBounds( int xIndex, int yIndex, bool alsoCheckForNullInternalCells )
    {
        // Checks the board rectangle, and optionally rejects slots with no cell, such as holes and
        // fogged cells not yet loaded.
        if ( xIndex < 0 || xIndex >= m_widthInCells ) return false;
        if ( yIndex < 0 || yIndex >= m_heightInCells ) return false;

        if ( alsoCheckForNullInternalCells && m_cells[xIndex][yIndex] == null ) return false;

        return true;
    }

    public bool InBounds( float xCellSpace, float yCellSpace, bool alsoCheckForNullInternalCells )
    {
        // The int cast truncates toward zero, so -0.5 would become 0 and pass. Negative values are
        // rejected before the cast.
        if ( xCellSpace < 0 || yCellSpace < 0 ) return false;
        return InBounds( ( int ) xCellSpace, ( int ) yCellSpace, alsoCheckForNullInternalCells );
    }

    // cell space
    public bool InBounds_WorldSpace( float xWorld, float yWorld, bool alsoCheckForNullInternalCells )
    {
        // Converts the world point to grid space and tests the truncated cell indices.
        Vector2 coll = MapWorldToGrid( new Vector2( xWorld, yWorld ) );
        return InBounds( coll.x, coll.y, alsoCheckForNullInternalCells );
    }

    public bool InBounds_WorldSpace( Vector2 pos, bool alsoCheckForNullInternalCells )
    {
        Vector2 coll = MapWorldToGrid( pos );
        return InBounds( coll.x, coll.y, alsoCheckForNullInternalCells );
    }

    public bool InWideBounds_WorldSpace( Vector3 pos )
    {
        // Tests against the box that extends three grid cells past the board, not the exact cell
        // grid.
        return m_boundsWideForOffGridObjects.Contains( pos );
    }

    // Freezes and offgrid obj don't match unless on the intial cell they are dragged from
    public void UpdateOffGridMatchLocations( List<DrawnObject> objectsOfType )
    {
        // Each cell under the objects has its off-grid match list cleared once, on first visit.
        // Every object from this call then accumulates, and entries from earlier calls are
        // dropped.
        List<Cell> cellsUpdated = new List<Cell>();
        Cell c;
        foreach ( DrawnObject d in objectsOfType )
        {
            c = GetCell( d.X, d.Y );
            if ( c == null ) continue;
            if ( !cellsUpdated.Contains( c ) )
            {
                c.ClearOffGridMatchObjects();
                cellsUpdated.Add( c );
            }
            c.AddOffGridMatchObject( d );
        }
    }

    #endregion
    #region Coordinate Mapping

    /// <summary>
    /// Applies the inverse of the 2x2 matrix used by MapGridToWorld. World (A, C) gives grid x =
    /// (D*A - B*C) / AD_minus_BC = 1 and grid y = (A*C - C*A) / AD_minus_BC = 0.
    /// </summary>
    public static Vector2 MapWorldToGrid( Vector2 worldCoords )
    {
        float xInGridCoords = ( D * worldCoords.x - B * worldCoords.y ) / AD_minus_BC;
        float yInGridCoords = ( A * worldCoords.y - C * worldCoords.x ) / AD_minus_BC;
        return new Vector2( xInGridCoords, yInGridCoords );
    }
    public static Vector2 MapGridToWorld( Vector2 gridCoords )
    {
        return MapGridToWorld( gridCoords.x, gridCoords.y );
    }
    /// <summary>
    /// A linear map with no translation, so grid (0, 0) is world (0, 0); each grid step in x moves
    /// world space by (A, C) and each step in y by (B, D).
    /// </summary>
    public static Vector2 MapGridToWorld( float xInGridCoords, float yInGridCoords )
    {
        float x = A * xInGridCoords + B * yInGridCoords;
        float y = C * xInGridCoords + D * yInGridCoords;
        return new Vector2( x, y );
    }

    #endregion

    #region saving and loading

    /// <summary>
    /// Saves only non-null cells, so holes and cells still under fog have no entry, and adds the
    /// fog map's own save data.
    /// </summary>
    public SaveData_Board GetSaveDataObject()
    {
        SaveData_Board boardSaveData = new SaveData_Board();
        boardSaveData.m_cellsData = new List<SaveData_Cell>();
        
        // Fill each cell with its data
        for ( int x = 0; x < m_widthInCells; x++ )
            for ( int y = 0; y < m_heightInCells; y++ )
                if(m_cells[x][y] != null )
                    boardSaveData.m_cellsData.Add( m_cells[x][y].GetSaveDataObject() ); 

        //Fog
        boardSaveData.m_fogMapData = m_fogMap.GetSaveDataObject();

        return boardSaveData;
    }
    
    // NOTE: Index out of bounds can be the result of multiple things. This error often gets thrown when the
    // Tiled Map dimensions have been changed but old saved levels are still being loaded. In the future we should probably
    // have saved maps. Or something like that. 
    private void LoadFromSave_DeathLayer()
    {
        // Runs after the ground pass has created cells. Entries that are off the board or on a
        // null slot, such as a cell still fogged, are skipped; the error is shown for every level
        // except the one with ID "Level_Home".
        SaveData_Board boardSaveData = SaveData_Level.CurrentLoadedData.m_boardData;

        //Loop through cells
        int x;
        int y;
        foreach( SaveData_Cell cellData in boardSaveData.m_cellsData )
        {
            x = cellData.m_xIndex;
            y = cellData.m_yIndex;
            if ( !InBounds( x, y, true ) )
            {
                if ( m_ownerLevel.ID != "Level_Home" )
                    GuiManager.ErrorMessage( "Loaded cell data has index out of bounds for the current board. Did the board size change? Or did fog get added after the board was saved? If so, this message can be ignored. Index: [" + x + ", " + y + "]" );
                continue;
            }
            Cell c = m_cells[x][y];

            c.InitFromLoadedData( cellData );

            // The dead level from the map's death layer is restored as the original value, so a
            // saved dead cell keeps its starting amount alongside its saved progress.
            TiledTile entryGid = m_mapData.Layers[MapTileLayerID.Death][x][y];
            // Initial property must be loaded
            if ( entryGid != null && c.Dead ) c.DeathComponent.SetOriginalDeadLevelValue( entryGid.DeadLevelValue);
        }

        if ( DEBUG.PrintSaveLoadMessages ) Globals.LogUnityMessage( "Death Cell Data Loaded from: " + m_ownerLevel.SaveFileName );
    }

    private void LoadFromSave_EntitiesLayer()
    {
        // Each saved object is created inside its own try, so a failure is counted and reported
        // and loading continues with the next object.
        List<SaveData_DrawnObject> objDataAtStart = SaveData_Level.CurrentLoadedData.m_drawnObjectsData;
        int numCreationErrors = 0;
        
        foreach( SaveData_DrawnObject loadedDrawnObjectData in objDataAtStart)
        {
            try
            {
                LoadFromSave_EntitiesLayer_SingleEntity( loadedDrawnObjectData );
            }
            catch
            {
                numCreationErrors++;
                GuiManager.ErrorMessage( "ERROR Initializing object from save data. The data loaded fine from the save file, but creating the object failed: " + loadedDrawnObjectData.Definition.PrefabName );
            }
        }

        //See if we need to add any castle thingys depending on which farmlands may have been destroyed
        List<SaveData_DrawnObject> monstersAtStart = OwnedMonsterManager.GetMonstersWithCurrentLevel( m_ownerLevel.ID );
        // Owned monsters for this level are loaded after the board's objects. Invalid entries, and
        // monsters whose load returns null, are skipped; the rest are moved inside the bounds when
        // needed.
        foreach ( SaveData_DrawnObject loadedMonsterSaveData in monstersAtStart )
        {
            if ( !loadedMonsterSaveData.IsValid() ) continue;

            DrawnObject mon = DrawnObject.LoadFromSave_Entity( loadedMonsterSaveData, false );
            if ( mon == null ) continue;

            mon.MoveOffGridObjInBoundsIfNeeded();
        }

        if ( DEBUG.PrintSaveLoadMessages ) Globals.LogUnityMessage( "Entities Data Loaded from: " + m_ownerLevel.SaveFileName );
    }

    private void LoadFromSave_EntitiesLayer_SingleEntity( SaveData_DrawnObject loadedDrawnObjectData )
    {
        if ( !loadedDrawnObjectData.IsValid() ) return;
        // The saved position is clamped to the wide level bounds first, so the centred MetaCell
        // lookup starts from a position near the board.
        loadedDrawnObjectData.m_position = Globals.WideLevelBoundsCheck( loadedDrawnObjectData.Definition, loadedDrawnObjectData.m_position );

        Vector3 pos = loadedDrawnObjectData.m_position;
        int width = loadedDrawnObjectData.Definition.WidthInTiles;
        int height = loadedDrawnObjectData.Definition.HeightInTiles;
        // Finds the area the object would cover at its saved position. A locked keyhole on its
        // anchor cell recreates the object through MakeCellKeyhole with the cell's keyed fog
        // group; otherwise, or when no cell is found, the object loads from its save data
        // directly.
        MetaCell saveMetaCell = Singleton<Board>.Instance.GetMetaCell_CenteredOn( pos.x, pos.y, width, height, false );
        if ( saveMetaCell != null && saveMetaCell.HasCell )
        {
            Cell cell = saveMetaCell.Anchor;
            TiledTile keyholeGid = m_mapData.Keyholes[cell.XIndex][cell.YIndex];
            // If keyhole will create the save object  in question, we initiailzze it with the Keyhole create new metacell
            if ( keyholeGid != null && !cell.IsUnlocked )
                BrataRen.MergeDragons.CloudDungeon.MakeCellKeyhole( saveMetaCell, cell.KeyedFogGroupId, loadedDrawnObjectData.Definition );
            else
                DrawnObject.LoadFromSave_Entity( loadedDrawnObjectData, false );
        }
        else DrawnObject.LoadFromSave_Entity( loadedDrawnObjectData, false );
    }


    #endregion
}
