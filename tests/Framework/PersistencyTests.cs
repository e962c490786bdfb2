/*
 * Checks that the persistency service and its PlayerPrefs adapter keep values and types across a
 * simulated restart. Each test boots a service through the service locator, writes values, and
 * reads them back through the service, the adapter or PlayerPrefs directly. A restart resets the
 * persistent data path, so a fresh service or adapter finds in the file only what PersistData
 * wrote.
 */
using System;
using System.Collections.Generic;
using BrataRen.Framework.Services;
using BrataRen.Framework.Services.Database;
using UnityEngine;
using Xunit;

namespace Tests.Framework
{
    public class PersistencyTests
    {
        /// <summary>
        /// Builds a PersistencyService over the given adapters and registers it under
        /// IPersistencyService with no load callback. It then reads the service back from the
        /// locator, so the test talks to the registered instance.
        /// </summary>
        static IPersistencyService Boot(params IDataStoreAdapter[] adapters)
        {
            ServiceLocator.Instance.LoadServices(new Dictionary<Type, IService> { { typeof(IPersistencyService), new PersistencyService(adapters) } }, null);
            return ServiceLocator.Instance.GetService<IPersistencyService>();
        }

        static void Restart(FrameworkTestEnv env)
        {
            EngineLoop.PersistentDataPath = env.DataPath; // drops the PlayerPrefs cache; the file is read again
        }

        [Fact]
        public void Values_Survive_A_Restart_With_Their_Types()
        {
            using (FrameworkTestEnv env = new FrameworkTestEnv())
            {
                IPersistencyService db = Boot(new PlayerPrefsAdapter());
                db.SetInt("coins", 5);
                db.SetString("name", "Ada");
                db.SetBool("flag", true);
                db.SetLong("big", 1L << 40);
                db.SetFloat("ratio", 1.5f);
                db.PersistData();
                // PlayerPrefs holds the values right after PersistData, and a bool is stored there
                // as the int 1.
                Assert.Equal(5, PlayerPrefs.GetInt("coins"));
                Assert.Equal(1, PlayerPrefs.GetInt("flag"));

                // The new service must read every value back with its type, including a long above
                // the int range (2^40) and a float read through the indexer with a null default.
                Restart(env);
                db = Boot(new PlayerPrefsAdapter());
                Assert.Equal(5, db.GetInt("coins", 0));
                Assert.Equal("Ada", db.GetString("name"));
                Assert.True(db.GetBool("flag"));
                Assert.Equal(1L << 40, db.GetLong("big", 0));
                Assert.Equal(1.5f, db["ratio", null]);
                Assert.True(db.HasKey("coins"));
            }
        }

        [Fact]
        public void Unpersisted_Key_Lists_Are_Lost_But_Missing_Keys_Give_Defaults()
        {
            using (FrameworkTestEnv env = new FrameworkTestEnv())
            {
                IPersistencyService db = Boot(new PlayerPrefsAdapter());
                db.SetInt("coins", 5);
                // No PersistData ran before the restart, so the new service does not find "coins"
                // and returns the caller's default of -1.
                Restart(env);
                db = Boot(new PlayerPrefsAdapter());
                Assert.Equal(-1, db.GetInt("coins", -1));
                Assert.Equal("def", db.GetString("nothing", "def"));
                Assert.False(db.GetBool("nothing"));
            }
        }

        [Fact]
        public void Setting_A_Value_Fires_Its_Listeners_With_The_Value()
        {
            using (new FrameworkTestEnv())
            {
                IPersistencyService db = Boot(new PlayerPrefsAdapter());
                List<object> seen = new List<object>();
                Action<object, object> listener = (key, value) => seen.Add(value);
                db.AddListener("coins", listener);
                db.SetInt("coins", 3);
                db.SetInt("other", 4);
                db.RemoveListener("coins", listener);
                db.SetInt("coins", 6);
                // The listener ignores the key and records only values. It sees 3 from its own
                // key, nothing from "other", and nothing after it is removed.
                Assert.Equal(new object[] { 3 }, seen);
            }
        }

        [Fact]
        public void Sync_Pushes_Local_Values_Over_A_New_Backend_And_Pulls_Its_Own_Keys()
        {
            using (new FrameworkTestEnv())
            {
                // The backend already holds an old "shared" and an "onlyB" that the service never
                // set. Its "b_" prefix keeps its PlayerPrefs keys apart.
                PlayerPrefsAdapter second = new PlayerPrefsAdapter(false, "b_");
                second.SetString("shared", "old");
                second.SetInt("onlyB", 9);
                PersistencyService db = (PersistencyService)Boot();
                db.SetString("shared", "new");

                // Adding the backend pushes the service's newer "shared" over the backend's value
                // and pulls "onlyB" into the service.
                db.AddDatabase(second);
                Assert.Equal("new", second.GetString("shared", null));
                Assert.Equal("new", db.GetString("shared", null));
                Assert.Equal(9, db.GetInt("onlyB", 0));
                // A later backend with prefix "a_" also receives "onlyB", stored in PlayerPrefs
                // under the prefixed key.
                db.AddDatabase(new PlayerPrefsAdapter(false, "a_"));
                Assert.Equal(9, PlayerPrefs.GetInt("a_onlyB"));
            }
        }

        [Fact]
        public void Remove_Clears_The_Key_Everywhere()
        {
            using (new FrameworkTestEnv())
            {
                PlayerPrefsAdapter adapter = new PlayerPrefsAdapter();
                IPersistencyService db = Boot(adapter);
                db.SetString("gone", "x");
                db.Remove("gone");
                Assert.False(db.HasKey("gone"));
                Assert.False(adapter.HasKey("gone"));
                Assert.False(PlayerPrefs.HasKey("gone"));
            }
        }

        [Fact]
        public void Adapter_Restores_Typed_And_Non_String_Keys_After_A_Restart()
        {
            using (FrameworkTestEnv env = new FrameworkTestEnv())
            {
                PlayerPrefsAdapter adapter = new PlayerPrefsAdapter(false, "p_");
                // The int key 5 must come back from GetKeys as the int 5, not as text.
                adapter.SetString(5, "five");
                adapter.SetLong("long", 7L);
                adapter.PersistData();

                Restart(env);
                PlayerPrefsAdapter reread = new PlayerPrefsAdapter(false, "p_");
                object[] keys = reread.GetKeys();
                Assert.Contains(5, keys);
                Assert.Contains("long", keys);
                Assert.Equal("five", reread[5, null]);
                Assert.Equal(7L, reread.GetLong("long", 0));
                // The raw text stored for "p_long" starts with the value and its CLR type name;
                // only the first 16 characters are checked.
                Assert.Equal("7#T#System.Int64", PlayerPrefs.GetString("p_long").Substring(0, 16));
            }
        }

        [Fact]
        public void String_Only_Adapter_Stores_Numbers_As_Text()
        {
            using (new FrameworkTestEnv())
            {
                // With true the adapter stores everything as strings, so the int reaches
                // PlayerPrefs as the text "7".
                PlayerPrefsAdapter adapter = new PlayerPrefsAdapter(true);
                adapter.SetInt("n", 7);
                adapter.SetBool("b", true);
                adapter.SetBool("c", false);
                Assert.Equal("7", PlayerPrefs.GetString("n"));
                Assert.Equal(7, adapter.GetInt("n", 0));
                Assert.True(adapter.GetBool("b", false));
                // Reading "c" with a default of true shows that the stored false is read back, not
                // the default.
                Assert.False(adapter.GetBool("c", true));
            }
        }
    }
}
