/*
 * Keeps an in-memory cache of key-value pairs split by value type and mirrors every write to a
 * list of data-store adapters. Typed setters and the single-key indexer update the cache, write
 * through to each store and notify listeners, while getters read only the cache. SyncDatabases
 * runs on Awake, on Destroy and whenever the store list changes. It first pushes the whole cache
 * into every store and flushes each one, then pulls every non-null stored value back in through
 * the indexer.
 */
using System;
using System.Collections.Generic;
using BrataRen.Framework.Core;

namespace BrataRen.Framework.Services.Database
{
    public class PersistencyService : AbstractService, IPersistencyService
    {
        /// <summary>
        /// Maps a value's runtime type to its key-to-value bucket. A key can sit in several buckets
        /// if it was written with different types.
        /// </summary>
        private readonly Dictionary<System.Type, Dictionary<object, object>> localCache;
        private readonly List<IDataStoreAdapter> adapters;

        public PersistencyService(IDataStoreAdapter[] backEndDBs)
        {
            localCache = new Dictionary<System.Type, Dictionary<object, object>>();
            // Created up front because the typed setters and getters index these buckets without
            // CheckType. Buckets for other types appear only through the indexer setter.
            localCache[typeof(int)] = new Dictionary<object, object>();
            localCache[typeof(long)] = new Dictionary<object, object>();
            localCache[typeof(float)] = new Dictionary<object, object>();
            localCache[typeof(string)] = new Dictionary<object, object>();
            localCache[typeof(bool)] = new Dictionary<object, object>();
            adapters = new List<IDataStoreAdapter>();
            adapters.AddRange(backEndDBs);
        }

        public void Awake()
        {
            SyncDatabases();
        }

        public void Start()
        {
            logger.Info("Databases set up and ready!");
        }

        public void Destroy()
        {
            SyncDatabases();
        }


        public void AddDatabase(IDataStoreAdapter toAdd)
        {
            // An adapter already in the list is ignored, so a duplicate add neither repeats it nor
            // triggers a sync.
            if (!adapters.Contains(toAdd))
            {
                adapters.Add(toAdd);
                SyncDatabases();
            }
        }
        public void RemoveDatabase(IDataStoreAdapter toRemove)
        {
            if (adapters.Contains(toRemove))
            {
                adapters.Remove(toRemove);
                SyncDatabases();
            }
        }

        /// <summary>
        /// Pushing first writes each cached key into the stores before they are read, so the cached
        /// value survives the pull; the reverse order would let an older stored value overwrite it.
        /// Every pulled key also fires listeners and is written to all stores, so keys held by only
        /// one store spread to the others.
        /// </summary>
        public void SyncDatabases()
        {
            logger.Info("Syncing databases!");
            // From 0ne to Ano0th3r
            LocalToForeignSync(true);

            // From Ano0th3r back to 0ne
            ForeignToLocalSync();
        }

        private void LocalToForeignSync(bool flush = false)
        {
            if (localCache.Count > 0)
            {
                foreach (IDataStoreAdapter ds in adapters)
                {
                    // Primitive values are re-read through the typed getters and written with
                    // flush off; a failed parse gives 0, false or an empty string. Values of other
                    // types go through the store's indexer.
                    foreach (System.Type key in localCache.Keys)
                        foreach (object key2 in localCache[key].Keys)
                            if(key == typeof(int))
                                ds.SetInt(key2, GetInt(key2, 0), false);
                            else if(key == typeof(float))
                                ds.SetFloat(key2, GetFloat(key2, 0), false);
                            else if(key == typeof(long))
                                ds.SetLong(key2, GetLong(key2, 0), false);
                            else if(key == typeof(bool))
                                ds.SetBool(key2, GetBool(key2, false), false);
                            else if(key == typeof(string))
                                ds.SetString(key2, GetString(key2, string.Empty), false);
                            else
                                ds[key2] = localCache[key][key2];
                    // Flushes each store once after all of its keys are written, not once per key.
                    if (flush)
                        ds.PersistData();
                }
            }
        }
        /// <summary>
        /// Null store values are skipped. Every other value goes through the indexer setter, which
        /// picks the bucket from the runtime type of the object the store returns.
        /// </summary>
        private void ForeignToLocalSync()
        {
            foreach (IDataStoreAdapter ds in adapters)

                foreach (object key in ds.GetKeys())
                    if (ds[key, null] != null)
                        this[key] = ds[key, null];
        }

        private void CheckType(System.Type typeToCheck)
        {
            if(!localCache.ContainsKey(typeToCheck))
                localCache.Add(typeToCheck, new Dictionary<object, object>());
        }
        /// <summary>
        /// Returns the first bucket, in the dictionary's enumeration order, that holds the key, or
        /// null if none does.
        /// </summary>
        private System.Type GetTypeForKey(object key)
        {
            foreach(System.Type type in localCache.Keys)
                if (localCache[type].ContainsKey(key))
                    return type;
            return null;
        }

        #region IPersistencyService implementation
        /// <summary>
        /// Updates the cache first, then every store with the caller's flush flag, then listeners.
        /// The other typed setters follow the same order.
        /// </summary>
        public void SetFloat(object key, float valueToSet, bool flush = false)
        {
            localCache[typeof(float)][key] = valueToSet;
            foreach (IDataStoreAdapter ds in adapters) ds.SetFloat(key, valueToSet, flush);
            this.FireListeners(key, valueToSet);
        }

        public void SetLong(object key, long valueToSet, bool flush = false)
        {
            localCache[typeof(long)][key] = valueToSet;
            foreach (IDataStoreAdapter ds in adapters) ds.SetLong(key, valueToSet, flush);
            this.FireListeners(key, valueToSet);
        }

        public void SetInt(object key, int valueToSet, bool flush = false)
        {
            localCache[typeof(int)][key] = valueToSet;
            foreach (IDataStoreAdapter ds in adapters) ds.SetInt(key, valueToSet, flush);
            this.FireListeners(key, valueToSet);
        }

        public void SetString(object key, string valueToSet, bool flush = false)
        {
            localCache[typeof(string)][key] = valueToSet;
            foreach (IDataStoreAdapter ds in adapters) ds.SetString(key, valueToSet, flush);
            this.FireListeners(key, valueToSet);
        }

        public void SetBool(object key, bool valueToSet, bool flush = false)
        {
            localCache[typeof(bool)][key] = valueToSet;
            foreach (IDataStoreAdapter ds in adapters) ds.SetBool(key, valueToSet, flush);
            this.FireListeners(key, valueToSet);
        }

        /// <summary>
        /// Removes the key from only the first bucket found but from every store, and fires no
        /// listeners.
        /// </summary>
        public void Remove(object key)
        {
            System.Type type = GetTypeForKey(key);
            if (type != null)
                localCache[type].Remove(key);
            foreach (IDataStoreAdapter ds in adapters) ds.Remove(key);
        }

        public object[] GetKeys()
        {
            int count = 0;
            List<object> keys = new List<object>();
            foreach (System.Type key in localCache.Keys)
            {
                count += localCache[key].Keys.Count;
                keys.AddRange(localCache[key].Keys);
            }
            // count equals the list length, so the array is filled exactly. A key held in two
            // buckets appears twice.
            object[] toReturn = new object[count];
            keys.CopyTo(toReturn, 0);
            return toReturn;
        }

        public void PersistData()
        {
            foreach(IDataStoreAdapter ds in adapters)
                ds.PersistData();
        }

        public void DeleteAll()
        {
            // Clear also drops custom-type buckets. The five primitive buckets are rebuilt so the
            // typed setters keep working afterwards, and no listeners fire.
            localCache.Clear();
            localCache[typeof(int)] = new Dictionary<object, object>();
            localCache[typeof(long)] = new Dictionary<object, object>();
            localCache[typeof(float)] = new Dictionary<object, object>();
            localCache[typeof(string)] = new Dictionary<object, object>();
            localCache[typeof(bool)] = new Dictionary<object, object>();
            foreach (IDataStoreAdapter ds in adapters) ds.DeleteAll();
        }

        public object this[object key]
        {
            set
            {
                // A null value throws NullReferenceException here. The runtime type picks the
                // bucket: setting 5 lands in the int bucket as SetInt would, while 5.0 creates a
                // double bucket.
                System.Type type = value.GetType();
                CheckType(type);
                localCache[type][key] = value;
                foreach (IDataStoreAdapter ds in adapters) ds[key] = value;

                this.FireListeners(key, value);
            }
        }

        public object this[object key, object defaultValue]
        {
            get { 
				System.Type type = GetTypeForKey(key);
                // Returns the raw cached object, or defaultValue when no bucket has the key.
                return type == null ? defaultValue : localCache[type][key];
			}
        }
        
        public bool HasKey(object key)
        {
            System.Type type = GetTypeForKey(key);
            return type != null && localCache[type].ContainsKey(key);
        }

        public float GetFloat(object key, float def)
        {
            try
            {
                // Looks only in the float bucket. After SetInt("x", 3), GetFloat("x", 1) returns
                // 1, because the missing key throws and the catch returns def.
                return float.Parse(localCache[typeof(float)][key].ToString());
            }
            catch { return def; }
        }

        public long GetLong(object key, long def)
        {
            try
            {
                return long.Parse(localCache[typeof(long)][key].ToString());
            }
            catch { return def; }
        }

        public int GetInt(object key, int def)
        {
            try
            {
                return int.Parse(localCache[typeof(int)][key].ToString());
            }
            catch { return def; }
        }

        public string GetString(object key, string def)
        {
            try
            {
                // A stored null makes ToString throw, so def is returned.
                return localCache[typeof(string)][key].ToString();
            }
            catch { return def; }
        }

        public bool GetBool(object key, bool def)
        {
            try
            {
                return bool.Parse(localCache[typeof(bool)][key].ToString());
            }
            catch { return def; }
        }
        #endregion

		#region IListenable implementation
		private EventBroadcaster<object> _broadcaster = new EventBroadcaster<object>();
		public EventBroadcaster<object> Broadcaster
		{
			get { return _broadcaster; }
		}
		#endregion
	}
}
