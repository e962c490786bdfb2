using UnityEngine;
using System;
using System.Collections.Generic;
using BrataRen.MergeDragons;

/// <summary>
/// Holds the per-cell fog group of the board and the FogArea objects built from it; a cell with
/// FogGroupID.NONE is clear.
/// </summary>
public class FogMap
{
    /// <summary>
    /// Upper bound on how many fog cells get their emerge tween enabled in one CreateAllFog pass.
    /// </summary>
    private const int k_maxFogToAnimate = 30;           // These are extra tweens, which cost CPU to animate

    private Level m_levelOwner;
    private FogGroupID[][] m_fogMap;
    private int m_totalFog;
    public UberDictionary<FogGroupID, Component_FogArea> FogAreas = new UberDictionary<FogGroupID, Component_FogArea>("FogAreas", "FogMap");

    // Construction
    public FogMap(TiledTile[][] startingFogLayer, TiledTile[][] groundLayer, Level levelOwner, bool[][] cellsThatHadSaveDataWithLastLoad)
    {
        m_levelOwner = levelOwner;

        // Saved fog wins over the level's starting layer whenever a save was loaded, so unlocked
        // land stays unlocked.
        if (SaveData_Level.CurrentLoadedData != null)
            Init_FromSavedFogMapData(SaveData_Level.CurrentLoadedData.m_boardData.m_fogMapData, cellsThatHadSaveDataWithLastLoad);
        else
            Init_LoadFromBaseData(startingFogLayer);
    }

    // Interface
    public Component_FogArea GetFogAreaAt(int tileX, int tileY)
    {
        // Since we are using this to decide if something hits the FogArea or not, an edge check will not look at "out of bounds" fog.
        if (tileX < 0 || tileY < 0 || tileX >= m_fogMap.Length || tileY >= m_fogMap[tileX].Length)
            return null;

        // A cell can carry a group that never got a FogArea (Init rejected it or NONE), so the
        // lookup is guarded.
        FogGroupID fogGroup = m_fogMap[tileX][tileY];
        if (!FogAreas.ContainsKey(fogGroup))
            return null;

        return FogAreas[fogGroup];
    }
    /// <summary>
    /// Order matters: every fog cell must be created and added to its area before positions are
    /// locked and neighbors found.
    /// </summary>
    public void FinishInitialization()
    {
        CreateAllFog();
        LockInAllFogAreaPositions();
    }

    // Init Helpers
    private void Init_FromSavedFogMapData(SaveData_FogMap saveData, bool[][] cellsThatHadSaveDataWithLastLoad)
    {
        // The saved array is used directly, not copied, so the checks below edit the loaded save
        // data in place.
        m_fogMap = saveData.m_fogGroupIDMap;

        VerifyLoadedFogMapData_RemoveOutdatedFog();
        VerifyLoadedFogMapData_AddNewFog(cellsThatHadSaveDataWithLastLoad);
    }
    /// <summary>
    /// Counts fog in the saved map and clears any cell whose current map data no longer has fog
    /// there.
    /// </summary>
    private void VerifyLoadedFogMapData_RemoveOutdatedFog()
    {
        // Assumes the saved map is at least board-sized; a smaller saved array would throw here.
        for (int x = 0; x < Board.Instance.m_widthInCells; ++x)
        {
            for (int y = 0; y < Board.Instance.m_heightInCells; ++y)
            {
                if (m_fogMap[x][y] != FogGroupID.NONE)
                    ++m_totalFog;

                // Fog:  if it is no longer in map data, remove it
                TiledTile mapDataFogTile = Board.Instance.m_mapData.Fog[x][y];
                if (mapDataFogTile == null || mapDataFogTile.FogGroup == FogGroupID.NONE)
                {
                    if (m_fogMap[x][y] != FogGroupID.NONE)
                    {
                        m_fogMap[x][y] = FogGroupID.NONE;
                        --m_totalFog;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Brings saved fog up to date with map data without re-fogging cells the player already worked
    /// on.
    /// </summary>
    private void VerifyLoadedFogMapData_AddNewFog(bool[][] cellsThatHadSaveDataWithLastLoad)
    {
        // 1st: add fog to cells that previously had a ground tile
        for (int x = 0; x < Board.Instance.m_widthInCells; ++x)
        {
            for (int y = 0; y < Board.Instance.m_heightInCells; ++y)
            {
                // 1st skip any cell that had any sort of save data: these are unlocked "partial" cells (ala building plots)
                if (cellsThatHadSaveDataWithLastLoad[x][y])
                    continue;

                // 1st skip anything that is still outside (nothing to check fog on)
                if (Board.Instance.m_mapData.Ground[x][y] == null)
                    continue;

                TiledTile mapDataFogTile = Board.Instance.m_mapData.Fog[x][y];
                // No fog tile over ground now means the land was unlocked in the map data, so the
                // saved fog is dropped.
                if (mapDataFogTile == null)             // means the space is now unlocked
                    m_fogMap[x][y] = FogGroupID.NONE;

                else if (m_fogMap[x][y] != mapDataFogTile.FogGroup)
                {
                    m_fogMap[x][y] = mapDataFogTile.FogGroup;
                    ++m_totalFog;
                }
            }
        }

        // 2nd: Look for fog that was inside that was added since the last save.  This will *only* extend from other fog, so needs multiple passes if big and added.
        HashSet<FogGroupID> validFogGroups = new HashSet<FogGroupID>();
        // Only groups that already exist somewhere on the board may grow; a wholly new group is
        // never added by this pass.
        for (int x = 0; x < Board.Instance.m_widthInCells; ++x)             // 2.A: Look for fog to extend
        {
            for (int y = 0; y < Board.Instance.m_heightInCells; ++y)
                if (m_fogMap[x][y] != FogGroupID.NONE)
                    validFogGroups.Add(m_fogMap[x][y]);
        }
        // A single pass in x then y order, so a large newly added region may only be partly
        // filled.
        for (int x = 0; x < Board.Instance.m_widthInCells; ++x)             // 2.B: Look for places to extend the fog to
        {
            for (int y = 0; y < Board.Instance.m_heightInCells; ++y)
            {
                // Skip outside - did in the prev loop
                if (cellsThatHadSaveDataWithLastLoad[x][y])
                    continue;
                if (Board.Instance.m_mapData.Ground[x][y] != null)
                    continue;

                TiledTile mapDataFogTile = Board.Instance.m_mapData.Fog[x][y];
                if (mapDataFogTile == null || mapDataFogTile.FogGroup == FogGroupID.NONE)            // no place to put the fog
                    continue;

                if (m_fogMap[x][y] == mapDataFogTile.FogGroup)       // no need for anything
                    continue;

                if (!validFogGroups.Contains(mapDataFogTile.FogGroup))      // don't extend *any* fog (fresh or old), just orthog extension (based on id.  Region Growing technique.)
                    continue;

                // Count only cells going from clear to fogged; a cell switching groups is already
                // counted.
                if (m_fogMap[x][y] == FogGroupID.NONE)
                    ++m_totalFog;
                m_fogMap[x][y] = mapDataFogTile.FogGroup;
            }
        }
    }
    /// <summary>
    /// Fresh level with no save: copy group ids straight from the starting fog layer.
    /// </summary>
    private void Init_LoadFromBaseData(TiledTile[][] startingFogLayer)
    {
        m_fogMap = new FogGroupID[Board.Instance.m_widthInCells][];
        for (int x = 0; x < Board.Instance.m_widthInCells; ++x)
        {
            m_fogMap[x] = new FogGroupID[Board.Instance.m_heightInCells];
            for (int y = 0; y < Board.Instance.m_heightInCells; ++y)
            {
                TiledTile fogTile = startingFogLayer[x][y];
                m_fogMap[x][y] = (fogTile != null) ? fogTile.FogGroup : FogGroupID.NONE;
                ++m_totalFog;
            }
        }
    }
    /// <summary>
    /// Each fog cell is animated with probability 30 / total, e.g. 300 fog cells gives 0.1, about
    /// 30 tweens, and never more than 30.
    /// </summary>
    private void CreateAllFog()
    {
        // Deicde what fog cells will be animated to emerge
        if (m_totalFog <= 0)
            return;
        // m_totalFog is checked positive above, so this cannot divide by zero.
        float chancePerFog = (float)k_maxFogToAnimate / (float)m_totalFog;

        bool animate = false;
        int currentAnimated = 0;
        for (int x = 0; x < Board.Instance.m_widthInCells; ++x)
            for (int y = 0; y < Board.Instance.m_heightInCells; ++y)
                if (m_fogMap[x][y] != FogGroupID.NONE)
                {
                    animate = ((currentAnimated < k_maxFogToAnimate) && Globals.Chance(chancePerFog));
                    CreateFogObjectAtIndex(x, y, animate);
                    if (animate)
                        ++currentAnimated;
                }
    }
    /// <summary>
    /// Creates one FogArea per group on first sight, then adds every later cell of that group to
    /// it.
    /// </summary>
    private void AddToFogAreas(int xIndex, int yIndex, DrawnObject fog)
    {
        FogGroupID fogGroupId = GetFogGroupId(xIndex, yIndex);
        if (fogGroupId == FogGroupID.NONE)
            return;           // Not something we are going to be tracking the fog in significant ways, so will just not add it

        bool verified = false;
        if (!FogAreas.ContainsKey(fogGroupId))
        {
            DrawnObject newFogArea = DrawnObject.Create(GetFogAreaPrefab(fogGroupId));
            Component_FogArea newFogData = newFogArea.GetComponent<Component_FogArea>();
            if (newFogData == null)
                return;

            // If Init rejects the group, the area is not stored and the fog object is not added to
            // any area.
            verified = newFogData.Init(fogGroupId, m_levelOwner);         // FogAreas are responsible for figuring out if the info given is correct and complete (currently fogGroupId must be unique to each fog area as of 1/8/2015, might need to change if thats not the case)
            if (verified)
                FogAreas.Add(fogGroupId, newFogData);
        }
        else
            verified = true;         // hes already in the dictionary.  Gotta be good.

        if (verified)
            FogAreas[fogGroupId].Add(fog);
    }
    /// <summary>
    /// Cloud dungeon groups use their own floating text prefab; every other group shares one.
    /// </summary>
    private string GetFogAreaPrefab(FogGroupID fogId)
    {
        if (CloudDungeon.IsCloudDungeonFogId(fogId))
            return "FloatingTextPro_CloudDungeon_Fog_Goal";
        else
            return "FloatingTextPro_Fog_Goal";
    }
    private void LockInAllFogAreaPositions()
    {
        foreach (Component_FogArea fogArea in FogAreas.Values)
        {
            fogArea.LockInFinalPosition();
            fogArea.FindNeighborFogAreas();
        }
    }
    /// <summary>
    /// Runs over all areas here because each area's visibility depends on its neighbors' state.
    /// </summary>
    public void SetVisibilityOfFogUI()
    {
        // NOTE: these are looped through and checked here, rather than in one of the "1 at a time managed functions, due to needing to know about neighbor's preferences first
        foreach(Component_FogArea fogArea in FogAreas.Values)
        {
            // Check if this is a keyhole goal - you always see those
            if (CloudDungeon.IsCloudDungeonFogId(fogArea.m_fogGroup))
            {
                // A keyhole goal area is unfogged once its keyhole cell is unlocked, before
                // neighbor visibility is applied.
                Cell keyhole = CloudDungeon.FindKeyholeCellForFogId(fogArea.m_fogGroup);
                if (keyhole != null && keyhole.IsUnlocked)
                    fogArea.Unfog();
            }

            fogArea.SetVisibilityBasedOnNeighbors();
        }
    }
    private void CreateFogObjectAtIndex(int xIndex, int yIndex, bool animate)
    {
        // Get some info about the fog
        FogGroupID fogGroupId = GetFogGroupId(xIndex, yIndex);
        GoalTypeID fogGoal = GetFogGoalId(fogGroupId);
        string prefabName = GetFogPrefabName(fogGoal);

        // Create the fog
        GameObject prefab = PrefabDB.GetPrefab(prefabName);
        DrawnObject fog = DrawnObject.Create(prefab, null, -0.5f);
        fog.Definition.IsFog = true;
        // Adding 0.5 puts the fog at the cell's center instead of its corner.
        fog.SetRootPosition(Board.MapGridToWorld(xIndex + .5f, yIndex + .5f));        // Centered

        // Animate Fog if desired - assumes one fog prefab with a single tween that can be turned off 
        if (animate)
        {
            Component_BaseAnimTween tween = fog.GetComponentInChildren<Component_BaseAnimTween>();
            if (tween != null)
                tween.enabled = true;
        }

        // Add Fog to its FogArea / Create that FogArea if it does not already exist
        AddToFogAreas(xIndex, yIndex, fog);
    }
    public bool VerifyIndex(int xIndex, int yIndex)
    {
        if (xIndex < 0 || xIndex >= m_fogMap.Length)
        {
            GuiManager.ErrorMessage("Fog Map x index out of bounds: " + xIndex);
            return false;
        }
        // Row length is taken from column 0, so all columns are assumed equal height.
        if (yIndex < 0 || yIndex >= m_fogMap[0].Length)
        {
            GuiManager.ErrorMessage("Fog Map y index out of bounds: " + yIndex);
            return false;
        }

        return true;
    }

    // Operators
    public FogGroupID[] this[int xIndex]
    {
        get
        {
            return m_fogMap[xIndex];
        }
    }
    public bool FoggedAt(int xIndex, int yIndex)
    {
        if (!VerifyIndex(xIndex, yIndex))
            return false;

        return (m_fogMap[xIndex][yIndex] != FogGroupID.NONE);
    }
    /// <summary>
    /// Out-of-range cells count as clear here but as not fogged in FoggedAt, so both return the
    /// same answer there.
    /// </summary>
    public bool IsClearAt(int xIndex, int yIndex)
    {
        if (!VerifyIndex(xIndex, yIndex))
            return true;

        return (m_fogMap[xIndex][yIndex] == FogGroupID.NONE);
    }
    public void Set(int xIndex, int yIndex, FogGroupID fogGroup)
    {
        if (!VerifyIndex(xIndex, yIndex))
            return;

        m_fogMap[xIndex][yIndex] = fogGroup;
    }

    // Nested / support
    private FogGroupID GetFogGroupId(int x, int y)
    {
        return m_fogMap[x][y];
    }
    /// <summary>
    /// Throws if a non-cloud group has no entry in the level's FogGoals.
    /// </summary>
    private GoalTypeID GetFogGoalId(FogGroupID fogGroup)
    {
        // In 2.1, there was just cloud dungeon (split into regions), so no goal exists to support it
        if (CloudDungeon.IsCloudDungeonFogId(fogGroup))
            return GoalTypeID.CloudDungeon;

        return m_levelOwner.FogGoals[fogGroup].GoalType;
    }

    /// <summary>
    /// Goal types without an entry here make GetFogPrefabName throw KeyNotFoundException.
    /// </summary>
    private static Dictionary<GoalTypeID, string> fogPrefabMap = new Dictionary<GoalTypeID, string>()
        { {GoalTypeID.PremiumLand, "Fog_Gold"}, {GoalTypeID.PremiumLand2, "Fog_Gold"}, {GoalTypeID.DragonPower, "Fog_Purple"}, {GoalTypeID.CloudDungeon, "Fog_Cloud_Dungeon"}};
    private string GetFogPrefabName(GoalTypeID fogGoal)
    {
        return fogPrefabMap[fogGoal];
    }

    public Component_FogArea GetPremiumFogArea()
    {
        foreach (Component_FogArea s in FogAreas.Values)
            if (s.m_fogGoal.GoalType == GoalTypeID.PremiumLand)
                return s;
        return null;
    }

    public Component_FogArea GetPremiumFogArea2()
    {
        foreach (Component_FogArea s in FogAreas.Values)
            if (s.m_fogGoal.GoalType == GoalTypeID.PremiumLand2)
                return s;
        return null;
    }

    /// <summary>
    /// Stores the live array, not a copy, so later Set calls also change this save object.
    /// </summary>
    public SaveData_FogMap GetSaveDataObject()
    {
        SaveData_FogMap saveData = new SaveData_FogMap();
        saveData.m_fogGroupIDMap = m_fogMap;

        return saveData;
    }
}
