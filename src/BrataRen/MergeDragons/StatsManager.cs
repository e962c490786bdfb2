/*
 * Stores the latest value per stat key and lets callers subscribe callbacks per key. Update
 * replaces a value and Increment adds to an int value. Both then call every callback registered
 * for that key, in registration order, passing the key and the newly stored value. Awake, Start
 * and Destroy do nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BrataRen.MergeDragons
{
    public class StatsManager : IStatsManager
    {
        private readonly Dictionary<string, object> statMap = new Dictionary<string, object>();
        private readonly Dictionary<string, List<Action<string, object>>> callbackMap = new Dictionary<string, List<Action<string, object>>>();

        public StatsManager()
        {            
        }

        /// <summary>
        /// Registrations are never deduplicated, so adding the same callback twice makes it run
        /// twice per change. A null callback or an empty key is ignored.
        /// </summary>
        public void TrackStat(string i_statKey, Action<string, object> i_callback)
        {
            if (!string.IsNullOrEmpty(i_statKey) && i_callback != null)
            {
                List<Action<string, object>> items = null;
                if (!callbackMap.ContainsKey(i_statKey))
                {
                    items = new List<Action<string, object>>();
                    callbackMap[i_statKey] = items;
                }
                else
                {
                    items = callbackMap[i_statKey];
                }

                items.Add(i_callback);                
            }
        }

        /// <summary>
        /// Any object can be stored, but Increment and BundleManager's listener later cast the
        /// value to int, so a non-int value makes them throw.
        /// </summary>
        public void Update(string i_statKey, object i_value)
        {
            Debug.Log("Update 001");

            if (!string.IsNullOrEmpty(i_statKey))
            {
                statMap[i_statKey] = i_value;

                Debug.Log("Update 002");

                triggerCallbacks(i_statKey);
            }
        }

        /// <summary>
        /// A missing key starts from 0. For example, two calls of Increment("hometotalstar", 3)
        /// store 6 and fire the callbacks twice, once with 3 and once with 6.
        /// </summary>
        public void Increment(string i_statKey, int i_incrementValue)
        {
            if (!string.IsNullOrEmpty(i_statKey))
            {
                int value = 0;
                if (statMap.ContainsKey(i_statKey))
                    value = (int)statMap[i_statKey];

                value += i_incrementValue;
                statMap[i_statKey] = value;

                triggerCallbacks(i_statKey);
            }
        }

        private void triggerCallbacks(string i_statKey)
        {
            Debug.Log("triggerCallbacks 001");

            if (callbackMap.ContainsKey(i_statKey))
            {
                Debug.Log("triggerCallbacks 002");

                foreach (Action<string, object> action in callbackMap[i_statKey])
                {
                    Debug.Log("triggerCallbacks 003");

                    // Callbacks receive the value read back from statMap, so each one sees the
                    // value just stored.
                    action(i_statKey, statMap[i_statKey]);
                }
            }
        }

        public void Awake()
        {
        }

        public void Start()
        {
        }

        public void Destroy()
        {            
        }
    }
}
