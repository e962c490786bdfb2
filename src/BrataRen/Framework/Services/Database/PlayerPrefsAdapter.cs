/*
 * Stores typed values in Unity PlayerPrefs under a per-instance prefix. Because PlayerPrefs cannot
 * list its keys, it also keeps one key list per stored type in memory and saves each list as a
 * single "||"-joined string entry. Non-string keys go into those lists in a tagged form,
 * value#T#type#T#assembly, so GetKeys and ReadKeys can rebuild the original object, while a second
 * table maps each key's plain text to its type for the indexer getter. Values reach PlayerPrefs on
 * every Set call, but the key lists are written only by PersistData, so the constructor's ReadKeys
 * sees only keys saved that way.
 */
using UnityEngine;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Text;
using System.Linq;


namespace BrataRen.Framework.Services.Database
{
    public class PlayerPrefsAdapter : IDataStoreAdapter, IWDataStore, IRDataStore, IListenable<object>
    {
        /// <summary>
        /// Names of the five PlayerPrefs entries that hold the saved key lists, one per type. The
        /// prefix is put in front of them, so instances with different prefixes keep separate
        /// lists.
        /// </summary>
        private const string KEY_FLOAT_KEYS = "database_float_Keys";
        private const string KEY_INT_KEYS = "database_int_Keys";
        private const string KEY_STRING_KEYS = "database_string_Keys";
        private const string KEY_BOOL_KEYS = "database_bool_Keys";
        private const string KEY_LONG_KEYS = "database_long_Keys";

        /// <summary>
        /// A key whose text contains "||" would be split apart when its list is read back, and a
        /// key containing "#T#" would be taken for a tagged, serialized key.
        /// </summary>
        private const string DELIMETER = "||";
        private const string TYPE_DELIMETER = "#T#";

        /// <summary>
        /// A lookup table of keysets stored in the database.
        /// </summary>
        private Dictionary<Type, List<string>> keys;

        /// <summary>
        /// Lookup table of a given key's type, to save us from the slow
        /// nested foreach loop in GetTypeForKey().
        /// </summary>
        private Dictionary<string, Type> _typeLookupTable;

        /// <summary>
        /// ReadKeys loads and WriteKeys saves only these five lists; WriteKeys folds a list for any
        /// other type into the string entry.
        /// </summary>
        private readonly Dictionary<Type, string> KEYSTORAGE_KEYS =
            new Dictionary<Type, string>()
            {
                { typeof(float), KEY_FLOAT_KEYS },
                { typeof(int), KEY_INT_KEYS },
                { typeof(string), KEY_STRING_KEYS },
                { typeof(bool), KEY_BOOL_KEYS },
                { typeof(long), KEY_LONG_KEYS }
            };

        /// <summary>
        /// When true, SetInt, SetFloat and SetBool write text and register the key as a string key,
        /// and the typed getters parse that text back.
        /// </summary>
        private readonly bool _onlyUseStrings;

        /// <summary>
        /// A string that will be prepended to all keys that are stored in this
        /// database instance.
        /// </summary>
        private readonly string _prefix;

        /// <summary>
        /// The five lists must exist before ReadKeys runs, because it indexes keys[type] directly
        /// for each type it loads.
        /// </summary>
        public PlayerPrefsAdapter(bool onlyUseStrings = false, string prefix = "")
        {
            _onlyUseStrings = onlyUseStrings;
            _prefix = prefix;
            keys = new Dictionary<Type, List<string>>();
            keys[typeof(int)] = new List<string>();
            keys[typeof(long)] = new List<string>();
            keys[typeof(float)] = new List<string>();
            keys[typeof(string)] = new List<string>();
            keys[typeof(bool)] = new List<string>();
            this._typeLookupTable = new Dictionary<string, Type>();
            ReadKeys();
        }

        #region Private methods

        /// <summary>
        /// Reads the Keys stored in the database.
        /// </summary>
        private void ReadKeys()
        {
            foreach (Type keystorageKey in KEYSTORAGE_KEYS.Keys)
            {
                // A type whose list entry was never saved is skipped, and its list stays empty.
                if (!UnityEngine.PlayerPrefs.HasKey(_prefix + KEYSTORAGE_KEYS[keystorageKey])) continue;
                string[] _keys =
                    UnityEngine.PlayerPrefs.GetString(_prefix + KEYSTORAGE_KEYS[keystorageKey]).Split(new string[] { DELIMETER },
                        StringSplitOptions.RemoveEmptyEntries);
                int numKeys = _keys.Length;
                for (int i = 0; i < numKeys; i++)
                {
                    string key = _keys[i];
                    // Tagged entries are rebuilt into their object and then turned back into plain
                    // text, because the values and the lookup table use that plain form. For
                    // example, an int key 5 saved as "5#T#System.Int32#T#" plus the assembly name
                    // is checked as "5". An entry that cannot be rebuilt is dropped.
                    if (_keys[i].Contains(TYPE_DELIMETER))
                    {
                        object readableObject = DeserializeObject(_keys[i]);
                        if (readableObject == null) continue;
                        key = ConvertObjectToString(readableObject);
                    }

                    // Only keys whose value still exists in PlayerPrefs are kept, which drops keys
                    // deleted since the list was saved. The Contains check also means a second
                    // ReadKeys call, as from Awake, adds nothing twice.
                    if (UnityEngine.PlayerPrefs.HasKey(_prefix + key) && !keys[keystorageKey].Contains(_keys[i]))
                    {
                        if (!_typeLookupTable.ContainsKey(key))
                            _typeLookupTable.Add(key, keystorageKey);
                        keys[keystorageKey].Add(_keys[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the Keys of the database to the PlayerPrefs within the system.
        /// </summary>
        private void WriteKeys()
        {
            StringBuilder remainingKeys = new StringBuilder();
            // Every list entry is deleted first, so a type whose list became empty, for example
            // after Remove, leaves no stale entry behind.
            foreach (string playerPrefsKey in KEYSTORAGE_KEYS.Values)
                UnityEngine.PlayerPrefs.DeleteKey(_prefix + playerPrefsKey);
            foreach (Type vType in keys.Keys)
            {
                if (keys[vType].Count == 0) continue;

                StringBuilder internalBuilder = new StringBuilder();

                string delim = "||";
                foreach (string internalKey in keys[vType])
                    internalBuilder.Append(internalKey + delim);
                // Each key is followed by "||" and the last one is cut off, so keys a and b give
                // "a||b". Empty lists are skipped above, so there is always a trailing delimiter
                // to cut.
                internalBuilder.Remove(internalBuilder.Length - delim.Length, delim.Length);
                if (KEYSTORAGE_KEYS.ContainsKey(vType))
                    UnityEngine.PlayerPrefs.SetString(_prefix + KEYSTORAGE_KEYS[vType], internalBuilder.ToString());
                else
                    remainingKeys.Append(internalBuilder);
            }
            // This runs after the loop, so the folded-in keys are appended to the string-key list
            // the loop saved, or set on their own when it saved none.
            if (remainingKeys.Length > 0)
                UpdatePlayerPrefsStringKVPair(KEYSTORAGE_KEYS[typeof(string)], remainingKeys.ToString());
        }

        /// <summary>
        /// Updates the Player Prefs string KV pair.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="valueToAdd">Value to add.</param>
        /// <param name="delim">Delim.</param>
        private void UpdatePlayerPrefsStringKVPair(string key, string valueToAdd, string delim="||")
        {
            // An absent or empty entry is simply set; otherwise the new text is appended after the
            // delimiter, so "a||b" plus "c" gives "a||b||c".
            if (!UnityEngine.PlayerPrefs.HasKey(_prefix + key) || string.IsNullOrEmpty(UnityEngine.PlayerPrefs.GetString(_prefix + key)))
                UnityEngine.PlayerPrefs.SetString(_prefix + key, valueToAdd);
            else
            {
                string originalValue = UnityEngine.PlayerPrefs.GetString(_prefix + key);
                UnityEngine.PlayerPrefs.SetString(_prefix + key, originalValue + delim + valueToAdd);
            }
        }

        /// <summary>
        /// This will only allow one of each key inside of the database.
        /// </summary>
        /// <remarks>
        /// This will ensure that a key will not be added twice, which may happen
        /// if the developer calls SetInt/SetFloat/SetBool more than once with the
        /// same key. As this function is nonreentrant, we will only allow the key
        /// to be added once.
        /// </remarks>
        private void AddKey(Type dataType, object key)
        {
            if (!keys.ContainsKey(dataType))
                keys[dataType] = new List<string>();
            // String keys are listed as they are and other keys in tagged form, while the lookup
            // table always uses plain text. Lists are kept per type, so a key set first as an int
            // and then as a string is listed under both, and the table then records string.
            string keyString = (key.GetType() != typeof(string)) ? SerializeObject(key) : (string)key;
            if (!keys[dataType].Contains(keyString))
            {
                keys[dataType].Add(keyString);
                _typeLookupTable[ConvertObjectToString(key)] = dataType;
            }
        }

        private Type GetTypeForKey(string key)
        {
            // The table covers keys registered by AddKey or ReadKeys. The fallback scan of the
            // lists can only match keys listed in plain form. Null comes back when the key is in
            // neither, and the indexer getter then reads the key as a string.
            if (_typeLookupTable.ContainsKey(key))
                return _typeLookupTable[key];
            foreach (Type vType in keys.Keys)
            {
                if (keys[vType].Contains(key))
                    return vType;
            }
            return null;
        }

        private object DeserializeObject(string objectDefinition)
        {
            // Expects the three parts written by SerializeObject: the value text, the type's full
            // name and the assembly's full name, which together make the assembly-qualified name
            // for Type.GetType. Failures inside the try are logged and turn into null, which
            // ReadKeys skips.
            string[] strings = objectDefinition.Split(new string[] { TYPE_DELIMETER }, StringSplitOptions.RemoveEmptyEntries);
            string originalValue = strings[0];
            string typename = strings[1];
            string assemblyName = strings[2];
            Type type = Type.GetType(typename + ", " + assemblyName);

            try
            {
                TypeConverter tc = TypeDescriptor.GetConverter(type);
                object readableObject = tc.ConvertFromInvariantString(originalValue);
                return readableObject;
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError(string.Format("[PlayerPrefsDB] Something went wrong rebuilding our object! Error: '{0}', Stack trace: {1}", ex.Message, ex.StackTrace));
                return null;
            }
        }

        private string GetTypeAndAssemblyString(Type type)
        {
            // A Type's ToString gives its full name, such as System.Int64, so the suffix is
            // "#T#System.Int64#T#" followed by the assembly's full name.
            return TYPE_DELIMETER + type + TYPE_DELIMETER + type.Assembly.FullName;
        }

        private string SerializeObject(object objToSerialize)
        {
            // For example, a long 42 becomes "42" followed by that suffix.
            return ConvertObjectToString(objToSerialize) + GetTypeAndAssemblyString(objToSerialize.GetType());
        }

        private string ConvertObjectToString(object objToConvert)
        {
            Type type = objToConvert.GetType();
            // Strings pass through unchanged. Any other type needs a TypeConverter that converts
            // both to and from string, because stored text must be readable back; otherwise the
            // problem is logged and an InvalidOperationException naming the missing direction is
            // thrown.
            if (type == typeof(string)) return (string)objToConvert;
            TypeConverter tc = TypeDescriptor.GetConverter(type);
            if (tc.CanConvertTo(typeof(string)) && tc.CanConvertFrom(typeof(string)))
                return (string)tc.ConvertTo(objToConvert, typeof(string));
            else
            {
                UnityEngine.Debug.LogError("[PlayerPrefsDB] Converter type: " + tc.GetType() + " is unable to read/write from a string, throwing an exception...");

                string excep = "Can't convert object: '" + objToConvert + "' of type: '" + type + "' to a string, because: ";
                if (!tc.CanConvertTo(typeof(string)))
                {
                    excep += "We can't convert it to a string! ";
                    if (!tc.CanConvertFrom(typeof(string)))
                        excep += "...nor can we convert it back from a string! ";
                }
                else if (!tc.CanConvertFrom(typeof(string)))
                    excep += "We can't convert it back from a string! ";

                throw new InvalidOperationException(excep);
            }
        }
        #endregion

        #region IDataStoreAdapter implementation


        public void Awake()
        {
            // ReadKeys already ran in the constructor; calling it again adds only entries not
            // loaded yet.
            this.ReadKeys();
        }

        public void Start()
        {
            
        }

        public void Destroy()
        {
            
        }

        #endregion

        #region IWDataStore implementation

        public object this[object key]
        {
            set
            {
                // Dispatches on the value's runtime type, so a null value throws at GetType. Types
                // other than the five are stored through SetString in tagged form, and the getter
                // rebuilds them.
                Type type = value.GetType();
                if (type == typeof(int))
                    SetInt(key, (int)value);
                else if (type == typeof(float))
                    SetFloat(key, (float)value);
                else if (type == typeof(bool))
                    SetBool(key, (bool)value);
                else if (type == typeof(long))
                    SetLong(key, (long)value);
                else if (type == typeof(string))
                    SetString(key, value.ToString());
                else
                    SetString(key, SerializeObject(value));
            }
        }

        public void SetFloat(object key, float valueToSet, bool flush = false)
        {
            // The value goes to PlayerPrefs at once, but the key list reaches storage only through
            // PersistData, which runs here when flush is true. Without it, a later instance's
            // ReadKeys will not list this key, though in this session HasKey and the getters still
            // find the value.
            if (_onlyUseStrings)
            {
                AddKey(typeof(string), key);
                UnityEngine.PlayerPrefs.SetString(_prefix + ConvertObjectToString(key), ConvertObjectToString(valueToSet));
            }
            else
            {
                AddKey(typeof(float), key);
                UnityEngine.PlayerPrefs.SetFloat(_prefix + ConvertObjectToString(key), valueToSet);
            }
            
            this.FireListeners(key, valueToSet);
            if (flush)
                PersistData();
        }

        public void SetLong(object key, long valueToSet, bool flush = false)
        {
            // Longs are always stored as tagged text under string keys, whatever onlyUseStrings is
            // set to. For example, 42 is saved as "42#T#System.Int64#T#" plus the assembly name,
            // and GetLong rebuilds it.
            SetString(key, SerializeObject(valueToSet), flush);
        }

        public void SetInt(object key, int valueToSet, bool flush = false)
        {
            if (_onlyUseStrings)
            {
                AddKey(typeof(string), key);
                UnityEngine.PlayerPrefs.SetString(_prefix + ConvertObjectToString(key), ConvertObjectToString(valueToSet));
            }
            else
            {
                AddKey(typeof(int), key);
                UnityEngine.PlayerPrefs.SetInt(_prefix + ConvertObjectToString(key), valueToSet);
            }
            this.FireListeners(key, valueToSet);
            if (flush)
                PersistData();
        }

        public void SetString(object key, string valueToSet, bool flush = false)
        {
            AddKey(typeof(string), key);
            UnityEngine.PlayerPrefs.SetString(_prefix + ConvertObjectToString(key), valueToSet);
            this.FireListeners(key, valueToSet);
            if(flush)
                PersistData();
        }

        public void SetBool(object key, bool valueToSet, bool flush = false)
        {
            if (_onlyUseStrings)
            {
                AddKey(typeof(string), key);
                // Bools are stored as 1 or 0, either as an int or as the text "1" or "0"; GetBool
                // treats only 1 as true.
                UnityEngine.PlayerPrefs.SetString(_prefix + ConvertObjectToString(key), ConvertObjectToString((valueToSet) ? 1 : 0));
            }
            else
            {
                AddKey(typeof(bool), key);
                UnityEngine.PlayerPrefs.SetInt(_prefix + ConvertObjectToString(key), (valueToSet) ? 1 : 0);
            }
            this.FireListeners(key, valueToSet);
            if (flush)
                PersistData();
        }

        /// <summary>
        /// Removes the plain and serialized key forms from every list and deletes the value. No listeners are
        /// notified, and the saved lists change only at the next PersistData.
        /// </summary>
        public void Remove(object key)
        {
            foreach (List<string> keyList in keys.Values)
            {
                if(keyList.Contains(ConvertObjectToString(key)))
                    keyList.Remove(ConvertObjectToString(key));
                keyList.Remove(SerializeObject(key));
            }
            PlayerPrefs.DeleteKey(_prefix + ConvertObjectToString(key));
        }

        public object[] GetKeys()
        {
            // Keys are collected list by list, so a key listed under two types appears twice.
            // Tagged entries are rebuilt into their original objects, or become null if that
            // fails; plain entries come back as strings.
            List<string> keysList = new List<string>();
            foreach (List<string> listKeys in keys.Values)
                keysList.AddRange(listKeys);
            int numKeys = keysList.Count;
            object[] _keys = new object[numKeys];
            for (int i = 0; i < _keys.Length; i++)
            {
                if (keysList[i].Contains(TYPE_DELIMETER))
                {
                    object k = DeserializeObject(keysList[i]);
                    _keys[i] = k;
                }
                else
                {
                    _keys[i] = keysList[i];
                }
            }

            return _keys;
        }

        public void PersistData()
        {
            // The key lists are written first, so that PlayerPrefs.Save then writes them to disk
            // together with the values.
            WriteKeys();
            UnityEngine.PlayerPrefs.Save();
        }

        public void DeleteAll()
        {
            // The five empty lists are recreated because ReadKeys and the other methods index them
            // directly. PlayerPrefs.DeleteAll removes every PlayerPrefs entry, including entries
            // under other prefixes.
            keys.Clear();
            keys[typeof(int)] = new List<string>();
            keys[typeof(long)] = new List<string>();
            keys[typeof(float)] = new List<string>();
            keys[typeof(string)] = new List<string>();
            keys[typeof(bool)] = new List<string>();
            _typeLookupTable = new Dictionary<string, Type>();
            PlayerPrefs.DeleteAll();
        }
        #endregion

        #region IRDataStore implementation

        public object this[object key, object defaultValue]
        {
            get
            {
                // A missing key returns defaultValue as given, even when it is null. For int,
                // float and bool keys a null default becomes 0, 0f or false, and a non-null
                // default must already be of that type for the cast to work.
                if (!this.HasKey(key)) return defaultValue;
                Type type = GetTypeForKey(ConvertObjectToString(key));
                
                if (type == typeof(int))
                {
                    if(defaultValue == null) defaultValue = 0;
                    return GetInt(key, (int)defaultValue);
                }
                if (type == typeof(float))
                {
                    if (defaultValue == null) defaultValue = 0f;
                    return GetFloat(key, (float)defaultValue);
                }
                if (type == typeof(bool))
                {
                    if (defaultValue == null) defaultValue = false;
                    return GetBool(key, (bool)defaultValue);
                }
                
                // Every other type is read as a string, including keys stored as text under
                // onlyUseStrings; in that mode an int 5 comes back as the string "5".
                if(defaultValue == null) defaultValue = string.Empty;
                
                string storedString = GetString(key, defaultValue.ToString());
                if (storedString.Contains(TYPE_DELIMETER))
                {
                    // When the caller's default has the same text as the stored value, the default
                    // object itself is returned without rebuilding.
                    if (storedString == defaultValue.ToString()) return defaultValue;
             
                    object readableObject = DeserializeObject(storedString);
                    return readableObject;
                }
                else
                {
                    return storedString;
                }
            }
        }

        public bool HasKey(object key)
        {
            // Checks PlayerPrefs directly rather than the key lists, so it sees values set in this
            // session before PersistData runs.
            return PlayerPrefs.HasKey(_prefix + ConvertObjectToString(key));
        }

        public float GetFloat(object key, float def)
        {
            if (!this.HasKey(key)) return def;
            if (_onlyUseStrings)
                return float.Parse(UnityEngine.PlayerPrefs.GetString(_prefix + ConvertObjectToString(key)));
            return UnityEngine.PlayerPrefs.GetFloat(_prefix + ConvertObjectToString(key));
        }

        public long GetLong(object key, long def)
        {
            // Goes through the indexer, which rebuilds the tagged text into a long; a missing key
            // returns def, boxed as a long.
            return (long)this[key, def];
        }

        public int GetInt(object key, int def)
        {
            if (!this.HasKey(key)) return def;
            if (_onlyUseStrings)
                return int.Parse(UnityEngine.PlayerPrefs.GetString(_prefix + ConvertObjectToString(key)));
            return UnityEngine.PlayerPrefs.GetInt(_prefix + ConvertObjectToString(key));
        }

        public string GetString(object key, string def)
        {
            if (!this.HasKey(key)) return def;
            return UnityEngine.PlayerPrefs.GetString(_prefix + ConvertObjectToString(key));
        }

        public bool GetBool(object key, bool def)
        {
            if (!this.HasKey(key)) return def;
            if (_onlyUseStrings)
                return (int.Parse(UnityEngine.PlayerPrefs.GetString(_prefix + ConvertObjectToString(key))) == 1) ? true : false;
            return (UnityEngine.PlayerPrefs.GetInt(_prefix + ConvertObjectToString(key)) == 1) ? true : false;
        }
        #endregion

        #region IListenable implementation

        private EventBroadcaster<object> _broadcaster = new EventBroadcaster<object>();

        /// <summary>
        /// Each instance has one broadcaster, created with the object; the Set methods call
        /// FireListeners after each write.
        /// </summary>
        public EventBroadcaster<object> Broadcaster {
            get {
                return _broadcaster;
            }
        }

        #endregion
    }
}
