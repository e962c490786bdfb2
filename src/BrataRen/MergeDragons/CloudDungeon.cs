/*
 * Links cloud dungeon fog areas to keyhole cells. MakeCellKeyhole marks a metacell's anchor cell
 * with a fog id, a key definition and a dark silhouette. FitsKeyhole matches a drawn object by
 * prefab name, and UnlockCloudDungeon clears the fog and retires the keyhole. All state sits on
 * the board singleton's cells and fog map.
 */
using UnityEngine;
using System;

namespace BrataRen.MergeDragons
{
    /// <summary>
    /// Exposes some helper methods and logic for interacting with cloud dungeon gameplay logic.
    /// </summary>
    public static class CloudDungeon
    {
        public static bool FitsKeyhole(DrawnObject possibleKey, Cell keyholeCell)
        {
            // Keys match by prefab name alone, so any object built from the same prefab fits.
            return possibleKey.Definition.PrefabName.Equals(keyholeCell.KeyObjectDefinition.PrefabName);
        }

        public static bool IsCloudDungeonFogId(FogGroupID fogId)
        {
            // A FogGroupID counts as a cloud dungeon fog when its name also appears among the
            // CloudDungeonFogGroupID names. A value with no name gives null, which IndexOf never
            // finds, so the result is false.
            string[] fogNames = Enum.GetNames(typeof(CloudDungeonFogGroupID));
            string fogToCheck = Enum.GetName(typeof(FogGroupID), fogId);

            return (Array.IndexOf(fogNames, fogToCheck) >= 0);
        }

        /// <summary>
        /// Search all over the board to find a key hole with a particular fog associated.
        /// </summary>
        public static Cell FindKeyholeCellForFogId(FogGroupID fogId)
        {
            // Returns the first matching keyhole in AllCells order, or null when no cell is keyed
            // to this fog.
            foreach (Cell cell in Singleton<Board>.Instance.AllCells)
            {
                if (cell.IsKeyhole && (cell.KeyedFogGroupId == fogId))
                    return cell;
            }

            return null;
        }

        public static void UnlockCloudDungeon(FogGroupID fogId)
        {
            // Fog ids outside the cloud dungeon set, or with no fog area on the board, leave
            // everything untouched.
            if (!IsCloudDungeonFogId(fogId))
                return;

            if (!Singleton<Board>.Instance.m_fogMap.FogAreas.ContainsKey(fogId))
                return;

            Singleton<Board>.Instance.m_fogMap.FogAreas[fogId].Unfog();

            Globals.CreateFromPrefabAt("ParticleRoot_ChestUnlock", Singleton<Board>.Instance.m_fogMap.FogAreas[fogId].transform.position);

            Cell keyholeCell = FindKeyholeCellForFogId(fogId);

            if (keyholeCell != null)
            {
                Globals.CreateFromPrefabAt("ParticleRoot_KeyholeUnlock_CloudDungeon", keyholeCell.Occupant.DrawnObjectPosition);

                keyholeCell.IsUnlocked = true;
                keyholeCell.KeyObjectSilhoutte.drawnObject.DestroyDrawnObject();
                keyholeCell.KeyObjectSilhoutte = null;
                keyholeCell.TryRemovePendingKeyholeParticles();
            }
        }

        public static Component_KeyObject CreateSilhoutte(string prefabName, MetaCell atCell)
        {
            DrawnObject silhoutte = DrawnObject.Create(prefabName);
            silhoutte.SetRootPosition(new Vector2(atCell.X, atCell.Y));
            silhoutte.InitAsKeyhole();
            // When the object is active, Awake runs inside AddComponent before drawnObject is
            // assigned, so Awake must look up the DrawnObject itself.
            Component_KeyObject component_keyObj = silhoutte.gameObject.AddComponent<Component_KeyObject>();
            component_keyObj.drawnObject = silhoutte;
            return component_keyObj;
        }

        /// <summary>
        /// Initializes a cell as a keyhole visually and logically at the given metacell.
        /// </summary>
        public static void MakeCellKeyhole(MetaCell metaCell, FogGroupID fogId, MatchObjectDefinition keyDefinition)
        {
            // Keyhole state lives on the anchor cell, which is the cell FindKeyholeCellForFogId
            // later scans for.
            Cell atCell = metaCell.Anchor;

            //  Set members.
            atCell.IsKeyhole = true;
            atCell.KeyedFogGroupId = fogId;
            atCell.KeyObjectDefinition = keyDefinition;

            //  Setup silhoutte.
            atCell.KeyObjectSilhoutte = CreateSilhoutte(keyDefinition.PrefabName, metaCell);

            // Dead state is applied after the silhouette exists, since MakeDead forwards to the
            // key indicator that its Awake builds.
            if (atCell.Dead)
                atCell.KeyObjectSilhoutte.MakeDead();
        }

        #region Checks

        /// <summary>
        /// Checks all the cells, if there is any cell with fog and dead.
        /// </summary>
        public static bool IsThereAnyCellWithFogAndDead()
        {
            TiledTile[][] mapDeath = Singleton<Board>.Instance.m_mapData.Death;

            // The death layer is a jagged [x][y] grid, so each column's length is read separately.
            // Null tiles and a DeadLevelValue of 0 are skipped, and the scan stops at the first
            // dead tile still fogged.
            for (int x = 0; x < mapDeath.Length; x++)
            {
                for (int y = 0; y < mapDeath[x].Length; y++)
                {
                    TiledTile tile = mapDeath[x][y];

                    // Is dead?
                    if (tile != null && tile.DeadLevelValue != 0)
                    {
                        // Is there fog at?
                        if (!Singleton<Board>.Instance.m_fogMap.IsClearAt(x, y))
                            return true;
                    }
                }
            }

            return false;
        }

        #endregion
    }
}
