/*
 * Persists game state as named binary blobs. Each save object is serialized through
 * IBinarySerialization, written to local storage by localManager, and the written blobs are then
 * pushed to cloudManager as a name-to-Base64 map. Every local save and delete passes through the
 * private Save and Delete, which call CloudSave. CloudSave also adds any names cloudManager still
 * lists as pending, serializing them from live objects via saveAccessors or reading their local
 * files. Level, camp and essential saves bundle several files into one pass, and ReplaceSave
 * rebuilds the whole local save folder from a cloud map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BrataRen.MergeDragons
{
    public static class GGSaveLoad
    {   
        /// <summary>
        /// Each constant is both the local file key and the key in the cloud map. HOME_STATS is
        /// used only as a suffix after a level id, through GetCampStatsFileName.
        /// </summary>
        private const string OBJECT_STATES = "_ObjectDefState";
        private const string MONSTERS      = "_ownedMonsters";
        private const string METRICS       = "_InnerMetrics";
        private const string HOME_STATS    = "_homeStats";
        private const string BRING_HOME    = "_BringHome";
        private const string WORLD_MAP     = "_WorldMap";
        private const string PLAYER        = "_playerData";
        private const string SETTINGS      = "_Settings";
        private const string TUTORIAL      = "Tutorial";

        // DO NOT spray other save files in between, add NEW files in the end so that the order is preserved. Even if they are deleted.
        private static readonly string[] essentialFiles = new string[]
        {
            MONSTERS,
            PLAYER,
            TUTORIAL,
            OBJECT_STATES,
            METRICS,
            SETTINGS
        };

        /// <summary>
        /// Produces the current in-memory object for a name, so essentials and pending cloud names
        /// are serialized from live state rather than from disk. GetEssentialSaveObjects indexes
        /// this map with every essentialFiles name, so a name added there without an entry here
        /// throws KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<string, Func<IBinarySerialization>> saveAccessors = new Dictionary<string, Func<IBinarySerialization>>()
        {
            { MONSTERS, OwnedMonsterManager.GetSaveData },
            { PLAYER, SaveData_PlayerData.GetSaveDataObject },
            { TUTORIAL, TomeTip.GetSaveDataObject },
            { OBJECT_STATES, SaveData_ObjectDefState.GetSaveDataObject },
            { METRICS, InnerMetrics.GetSaveDataObject },
            { SETTINGS, SaveData_Settings.GetSaveDataObject }
        };
        

        /// <summary>
        /// Both must be assigned before the methods that use them run. ReplaceSave replaces
        /// localManager with a manager that points at a new folder.
        /// </summary>
        public static GGCloudSaveManager cloudManager;
        public static GGLocalSaveManager localManager;

        /// <summary>
        /// Save the given data together with all pending data.
        /// </summary>
        public static void CloudSave(Dictionary<string, byte[]> data, Action<bool> callback)
        {
            if (cloudManager.CanSave())
            {
                Debug.Log("[Save] Will try doing cloud save for " + data.Count + " files.");

                // Pending names that are already keys in data are excluded, so the Add below never
                // meets a duplicate key and the caller's bytes take precedence. The caller's
                // dictionary is modified: it ends up holding the pending entries too.
                var pendingData = GetCloudPendingData(data.Keys);

                Debug.Log("[Save] There are " + pendingData.Count + " pending data that will also be saved.");

                foreach (var kvp in pendingData)
                    data.Add(kvp.Key, kvp.Value);
                
                // Reached when the caller passed an empty map and nothing is pending, for example
                // when every local write in Save failed.
                if (data.Count == 0)
                {
                    Debug.Log("[Save] There is no data to be saved to cloud.");
                    return;
                }

                var serialized = SerializeBase64(data);

                // On success, control passes to CloudSavePending with the same callback, which
                // forwards it to a further cloud save if pending names remain. On failure,
                // callback receives false directly.
                cloudManager.Save(serialized, true, (success) =>
                {
                    if (success) CloudSavePending(callback);
                    else if (callback != null) callback(success);
                });
            }
            else
            {
                Debug.Log("[Save] Cannot do cloud save right now.");
            }
        }

        public static void CloudSaveAll(Action<bool> callback)
        {
            if (cloudManager.CanSave())
            {
                Debug.Log("[Save] Saving all save data to cloud.");

                // Reads every file straight from local storage, so in-memory state that has not
                // been written locally is not included.
                var localData = localManager.LoadAll();
                var serialized = SerializeBase64(localData);

                cloudManager.Save(serialized, false, callback);
            }
            else
            {
                Debug.Log("[Save] Cannot do cloud save all right now.");
            }
        }

        public static void CloudSavePending(Action<bool> callback = null)
        {
            if (cloudManager.CanSave())
            {

                // An empty exclusion list makes every pending name eligible.
                var data = GetCloudPendingData(new string[] { });

                if (data.Count > 0)
                {
                    Debug.Log("[Save] Saving " + data.Count + " pending data to cloud.");

                    var serialized = SerializeBase64(data);

                    cloudManager.Save(serialized, true, callback);
                }
                else
                {
                    Debug.Log("[Save] There is no pending data to save.");
                }

            }
            else
            {
                Debug.Log("[Save] Cannot do cloud save pending right now.");
            }


        }                     

        public static void SaveEssentials()
        {
            Debug.Log("[Save] Saving essentials.");

            var essentials = GetEssentialSaveObjects();

            Save(essentials);
        }

        public static void SaveLevel(Level level)
        {
            Debug.Log("[Save] Saving level " + level.ID + ".");

            // A level save also writes all essential files in the same pass. For level id "L3",
            // the extra files are "L3" and "L3_stats".
            var saveObjs = GetEssentialSaveObjects();

            var levelData = level.GetSaveDataObject();
            saveObjs.Add(GetLevelFileName(level.ID), levelData);

            var statsData = level.Data.GetSaveDataObject();
            saveObjs.Add(GetLevelStatsFileName(level.ID), statsData);

            Save(saveObjs);
        }

        public static void SaveCamp(Level camp)
        {
            Debug.Log("[Save] Saving camp.");

            // Writes the same files as SaveLevel plus the home stats. For id "Camp", that is
            // "Camp", "Camp_stats" and "Camp_homeStats".
            var saveObjs = GetEssentialSaveObjects();

            var levelData = camp.GetSaveDataObject();
            saveObjs.Add(GetLevelFileName(camp.ID), levelData);

            var statsData = camp.Data.GetSaveDataObject();
            saveObjs.Add(GetLevelStatsFileName(camp.ID), statsData);

            // The camp's home stats use the per-level GetCampStatsFileName name, the same file
            // that SaveHomeStats and LoadHomeStats work on.
            var homeStatsData = camp.GetHomeStatsSaveDataObject();
            saveObjs.Add(GetCampStatsFileName(camp.ID), homeStatsData);

            Save(saveObjs);
        }

        public static bool ReplaceSave(string cloudJson)
        {
            Debug.Log("[Save] Replacing save");

            // The expected input is a JSON object mapping file names to Base64 strings, the same
            // shape SerializeBase64 produces for uploads.
            var map = GGJson.Deserialize<Dictionary<string, string>>(cloudJson);
            
            if (map == null)
            {
                Debug.Log("[Save] Couldn't deserialize data");
                return false;
            }

            // All files go to a fresh folder first. The active folder is switched only after every
            // write has succeeded, so an early return leaves GGSaveDirectory and localManager as
            // they were.
            var newName = GGSaveDirectory.GetNewName();
            var newManager = new GGLocalSaveManager(newName);

            foreach (var kvp in map)
            {
                // Delete marks a removed file with a null value in the cloud map, so there is
                // nothing to write for it.
                if (kvp.Value == null)
                {
                    Debug.Log("[Save] Received null value for " + kvp.Key + ". Skipping...");
                    continue;
                }

                var key = kvp.Key;
                var bytes = Convert.FromBase64String(kvp.Value);

                if (!newManager.Save(bytes, key))
                {
                    Debug.Log("[Save] IO fail");
                    return false;
                }
            }


            // After the switch, the old folder is cleared through the old manager. The previous
            // directory entry is removed only when deleting the folder itself succeeded.
            GGSaveDirectory.Change(newName);
            Debug.Log("[Save] Changed save folder from " + GGSaveDirectory.previous + " to " + GGSaveDirectory.current + ".");

            localManager.DeleteAll();

            if (localManager.DeleteFolder(false))
            {
                GGSaveDirectory.DeletePrevious();
            }

            // Assigned last, so the deletes above still act on the old folder.
            localManager = newManager;

            Debug.Log("[Save] Successfully replaced local save files");
            return true;
        }

        #region PLAYER
        public static void SavePlayerData(SaveData_PlayerData data)
        {
            Save(data, PLAYER);
        }

        public static SaveData_PlayerData LoadPlayerData()
        {
            return Load<SaveData_PlayerData>(PLAYER);
        }
        #endregion

        #region MONSTERS
        public static void SaveMonsters(SaveData_OwnedMonsters data)
        {
            Save(data, MONSTERS);
        }

        // Should not be called often, because this causes reinstantiation of Monsters
        public static SaveData_OwnedMonsters LoadMonsters()
        {
            return Load<SaveData_OwnedMonsters>(MONSTERS);
        }
        #endregion

        #region LEVEL
        public static void SaveLevelData(SaveData_Level data, string levelId)
        {
            Save(data, GetLevelFileName(levelId));
        }

        /// <summary>
        /// The level file name equals the level id (see GetLevelFileName), so checking the id
        /// checks the level file.
        /// </summary>
        public static bool HasLevelData(string levelId)
        {
            return localManager.Has(levelId);
        }

        public static void DeleteLevelData(string levelId)
        {
            Delete(GetLevelFileName(levelId));
        }

        public static SaveData_Level LoadLevelData(string levelId)
        {
            return Load<SaveData_Level>(GetLevelFileName(levelId));
        }

        /// <summary>
        /// Reads the same file as LoadLevelData, but into a different type.
        /// </summary>
        public static SaveData_LevelVersion LoadLevelVersion(string levelId)
        {
            return Load<SaveData_LevelVersion>(GetLevelFileName(levelId));
        }

        public static void SaveLevelStats(SaveData_LevelStats data, string levelId)
        {
            Save(data, GetLevelStatsFileName(levelId));
        }

        public static SaveData_LevelStats LoadLevelStats(string levelId)
        {
            return Load<SaveData_LevelStats>(GetLevelStatsFileName(levelId));
        }

        public static void SaveHomeStats(string levelId, SaveData_HomeStats data)
        {
            Save(data, GetCampStatsFileName(levelId));
        }

        public static SaveData_HomeStats LoadHomeStats(string levelId)
        {
            return Load<SaveData_HomeStats>(GetCampStatsFileName(levelId));
        }
        #endregion

        #region BRING HOME
        public static void DeleteBringHomeData()
        {
            Delete(BRING_HOME);
        }

        public static void SaveBringHomeData(SaveData_BringHome data)
        {
            Save(data, BRING_HOME);
        }

        public static SaveData_BringHome LoadBringHomeData()
        {
            return Load<SaveData_BringHome>(BRING_HOME);
        }
        #endregion

        #region METRICS
        public static void SaveMetrics(SaveData_InnerMetrics data)
        {
            Save(data, METRICS);
        }

        public static SaveData_InnerMetrics LoadMetrics()
        {
            return Load<SaveData_InnerMetrics>(METRICS);
        }
        #endregion

        #region OBJECT DEFINITIONS
        public static void SaveObjectStates(SaveData_ObjectDefState data)
        {
            Save(data, OBJECT_STATES);
        }

        public static SaveData_ObjectDefState LoadObjectStates()
        {
            return Load<SaveData_ObjectDefState>(OBJECT_STATES);
        }
        #endregion

        #region SETTINGS
        public static void SaveSettings(SaveData_Settings data)
        {
            Save(data, SETTINGS);
        }

        public static SaveData_Settings LoadSettings()
        {
            return Load<SaveData_Settings>(SETTINGS);
        }
        #endregion

        #region TutorialTip
        public static void DeleteTutorial()
        {
            Delete(TUTORIAL);
        }

        public static void SaveTutorial(SaveData_Tutorial data)
        {
            Save(data, TUTORIAL);
        }

        public static SaveData_Tutorial LoadTutorial()
        {
            return Load<SaveData_Tutorial>(TUTORIAL);
        }
        #endregion

        #region WORLD MAP
        public static void SaveWorldMap(SaveData_Map_World data)
        {
            Save(data, WORLD_MAP);
        }

        public static SaveData_Map_World LoadWorldMap()
        {
            return Load<SaveData_Map_World>(WORLD_MAP);
        }
        #endregion

        #region NON SPECIFIC
        /// <summary>
        /// Only files that serialized and were written locally reach the cloud map. A failed
        /// serialization or local write drops that file from this cloud save but not the others.
        /// Each call also triggers a cloud save with no callback.
        /// </summary>
        private static void Save(Dictionary<string, IBinarySerialization> saveObjs)
        {
            var data = new Dictionary<string, byte[]>();

            foreach (var kvp in saveObjs)
            {
                var key = kvp.Key;
                var value = kvp.Value;
                var bytes = Serialize(value);

                if (bytes == null)
                {
                    Debug.Log("[Save] Failed to serialize " + key);
                    continue;
                }

                if (localManager.Save(bytes, key))
                    data.Add(key, bytes);
            }

            CloudSave(data, null);
        }

        /// <summary>
        /// A single-file save is wrapped in a one-entry map, so it follows the same
        /// local-then-cloud path.
        /// </summary>
        private static void Save(IBinarySerialization data, string name)
        {
            Dictionary<string, IBinarySerialization> saveObjs = new Dictionary<string, IBinarySerialization>();
            saveObjs.Add(name, data);
            Save(saveObjs);
        }

        private static T Load<T>(string name) where T : IBinarySerialization, new()
        {
            // A missing file returns default without logging. A file that fails to deserialize
            // also returns default, but with a log, so callers see the same result either way.
            byte[] bytes = localManager.Load(name);
            if (bytes == null) return default(T);
            var result = Deserialize<T>(bytes);

            if (result == null)
                Debug.Log("[Save] Error while deserializing " + name + ".");

            return result;
        }

        private static void Delete(string name)
        {
            localManager.Delete(name);

            var data = new Dictionary<string, byte[]>();
            // The null value reaches the cloud as a deletion: SerializeBase64 keeps it null, and
            // ReplaceSave skips null values.
            data.Add(name, null);

            CloudSave(data, null);
        }
        #endregion

        #region PRIVATE UTILS
        private static Dictionary<string, IBinarySerialization> GetEssentialSaveObjects()
        {
            // Built fresh on each call from saveAccessors, so the objects reflect state at the
            // moment of the save.
            var map = new Dictionary<string, IBinarySerialization>();

            foreach (string name in essentialFiles)
            {
                var obj = saveAccessors[name]();
                map.Add(name, obj);
            }
           
            return map;
        }

        private static Dictionary<string, byte[]> GetCloudPendingData(IEnumerable<string> except)
        {
            var pendingNames  = cloudManager.pendingData;
            // Except also removes duplicate names, so each pending name is handled once.
            var remainingData = pendingNames.Except(except);
            var dict          = new Dictionary<string, byte[]>();

            foreach (var name in remainingData)
            {
                var data = GetData(name);

                // A name that has an accessor or a local file but yields null failed to serialize
                // and is skipped. A name with neither is added with whatever GetData returned, so
                // a null uploads as a deletion, as in Delete.
                if (HasData(name) && data == null)
                {
                    Debug.Log("[Save] Failed to serialize " + name + " for cloud save. Skipping.");
                    continue;
                }

                dict.Add(name, data);
            }

            return dict;
        }

        private static bool HasData(string name)
        {
            return saveAccessors.ContainsKey(name) || localManager.Has(name);
        }

        private static byte[] GetData(string name)
        {
            // Live objects take priority over disk: an accessor-backed name is re-serialized from
            // current state even if its local file differs.
            if (saveAccessors.ContainsKey(name))
            {
                var obj = saveAccessors[name]();
                return Serialize(obj);                
            }

            return localManager.Load(name);
        }

        private static Dictionary<string, string> SerializeBase64(Dictionary<string, byte[]> bytes)
        {
            var serialized = new Dictionary<string, string>();

            foreach (var kvp in bytes)
            {
                var key = kvp.Key;
                // Null stays null, so deletions survive into the uploaded map.
                var value = kvp.Value == null ? null : Convert.ToBase64String(kvp.Value);

                serialized.Add(key, value);
            }

            return serialized;
        }

        private static byte[] Serialize(IBinarySerialization obj)
        {
            try
            {
                var stream = new System.IO.MemoryStream();
                var baseWriter = new System.IO.BinaryWriter(stream);

                // Any exception from Write or Save lands in the catch, and the null returned there
                // tells Save and GetCloudPendingData to skip the file.
                using (var writer = new GGBinaryWriter(baseWriter))
                {
                    obj.Write(writer);
                    writer.Save(false);

                    return stream.ToArray();
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }

        private static T Deserialize<T>(byte[] data) where T : IBinarySerialization, new()
        {
            try
            {
                using (var reader = new GGBinaryReader(data))
                {
                    // A fresh T reads its fields from the blob. An exception during Read yields
                    // default(T), which Load logs as a deserialization error.
                    var obj = new T();
                    obj.Read(reader);
                    return obj;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return default(T);
            }
        }

        private static string GetLevelFileName(string levelId)
        {
            return levelId;
        }

        private static string GetLevelStatsFileName(string levelId)
        {
            // For "L3", this gives "L3_stats", while GetCampStatsFileName gives "L3_homeStats".
            return levelId + "_stats";
        }

        private static string GetCampStatsFileName(string levelId)
        {
            return levelId + HOME_STATS;
        }
        #endregion
    }
}
