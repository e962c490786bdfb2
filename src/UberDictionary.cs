using System;
using System.Collections;
using System.Collections.Generic;

    /// <summary>
    /// A wrapper for the Dictionary class.  This class lets us do a few useful things:
    /// First, we can catch any time we try to insert a duplicate key into one of these.
    /// Second, we can also catch any time we try to query for a key that doesn't exist.
    /// Sneaky, I know.
    /// Additional: you can pass nameOfDictionaryForDebugging so that if we catch a duplicated
    /// key, we'll be able to see that key name and the name of hte dictionary it's in.
    /// </summary>
    public class UberDictionary<TKey, TValue> : IDictionary<TKey, TValue>
    {

        /// <summary>
        /// Every member forwards to this inner dictionary. Only the key-and-value Add and the
        /// indexer getter run the debug checks; the pair Add, TryGetValue and the indexer setter
        /// never report anything.
        /// </summary>
        public IDictionary<TKey, TValue> m_dictionary = new Dictionary<TKey, TValue>();
        public string m_nameForDebugging = "No dictionary name set.";
        public string m_locationOfDictionaryForDebugging = "No location for dictionary set.";

        /// <summary>
        /// Both names are used only to build the error text, so a wrong pair here only makes the
        /// report point at the wrong dictionary.
        /// </summary>
        public UberDictionary(string nameOfDictionaryForDebugging, string locationOfDictionaryForDebugging)
        {
            m_nameForDebugging = nameOfDictionaryForDebugging;
            m_locationOfDictionaryForDebugging = locationOfDictionaryForDebugging;
        }

        #region IDictionary<TKey,TValue> Members

        #region Accessors

        /// <summary>
        /// Leaving these in for the debugging messages, because sometimes it's useful
        /// to know what the keys and indices are without having to do a foreach
        /// loop each time.
        /// </summary>
        public ICollection<TKey> Keys
        {
            get
            { return m_dictionary.Keys; }
        }

        public ICollection<TValue> Values
        {
            get
            { return m_dictionary.Values; }
        }
        #endregion

        #region Mutators

        /// <summary>
        /// We can catch whenever we're adding a duplicated key to the dictionary.
        /// It's also nice to know what dictionary that happened in :)
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void Add(TKey key, TValue value)
        {
            // When the check is on and the key already exists, the new value is dropped and the
            // old one kept, and no exception is thrown. When the check is off, a duplicate reaches
            // the inner Add and throws as a plain Dictionary would.
            if (DEBUG.CheckForMissingOrDupedKeys && m_dictionary.ContainsKey(key))
            {
                GuiManager.ErrorMessage("*** Trying to add Duplicate Key: " + key + "\n--> In dictionary: " +
                                   m_nameForDebugging + "[" + m_locationOfDictionaryForDebugging + "]");
            }
            else
            {
                m_dictionary.Add(key, value);
            }
        }

        public void Add(KeyValuePair<TKey, TValue> item)
        {
            // This overload skips the duplicate check, so a repeated key here always goes straight
            // to the inner Add.
            m_dictionary.Add(item.Key, item.Value);
        }

        public bool Remove(TKey key)
        {
            return m_dictionary.Remove(key);
        }

        public bool Remove(KeyValuePair<TKey, TValue> item)
        {
            return m_dictionary.Remove(item);
        }

        public void Clear()
        {
            m_dictionary.Clear();
        }

        #endregion

        #region Queries

        public bool ContainsKey(TKey key)
        {
            return m_dictionary.ContainsKey(key);
        }


        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            return m_dictionary.Contains(item);
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            return m_dictionary.TryGetValue(key, out value);
        }

        /// <summary>
        /// Catches whenever you try to query for a key that does not exist
        /// in the dictionary.
        /// </summary>
        public TValue this[TKey key]
        {
            get
            {
                // The report is only queued, so the lookup below still runs and a missing key
                // still throws after the message is recorded.
                if (DEBUG.CheckForMissingOrDupedKeys && !m_dictionary.ContainsKey(key))
                {
                    GuiManager.ErrorMessage("*** Key Not Found: " + key + "\n--> In dictionary: " +
                                 m_locationOfDictionaryForDebugging + "::" + m_nameForDebugging + "[" + key + "]");
                }

                return m_dictionary[key];
            }
            set
            {
                // The setter overwrites or inserts silently, so assigning to an existing key is
                // never reported as a duplicate.
                m_dictionary[key] = value;
            }
        }

        /// <summary>
        /// Copies the dictionary's entries into an array.
        /// </summary>
        /// <param name="array"></param>
        /// <param name="arrayIndex"></param>
        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            m_dictionary.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Gets the number of elements inside the dictionary.
        /// </summary>
        public int Count
        {
            get { return m_dictionary.Count; }
        }

        /// <summary>
        /// A read-only dictionary means you can't add or delete keys.
        /// This is useful for things that really shouldn't be modified.
        /// </summary>
        public bool IsReadOnly
        {
            get { return m_dictionary.IsReadOnly; }
        }

        #endregion

        #endregion

        #region IEnumerable<KeyValuePair<TKey,TValue>> Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            // The non-generic enumerator routes through the generic one so both walk the same
            // inner dictionary.
            return ((IEnumerable<KeyValuePair<TKey, TValue>>)this).GetEnumerator();
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            return m_dictionary.GetEnumerator();
        }

        #endregion

        public string[] GetKeysAsStrings()
        {
            // The array is sized from Keys.Count before the loop, so each key fills exactly one
            // slot. A null key in a custom inner dictionary would throw on ToString.
            string[] keys = new string[this.Keys.Count];

            int i = 0;

            foreach (var key in this.Keys)
            {
                keys[i] = key.ToString();
                i++;
            }

            return keys;
        }
    }
