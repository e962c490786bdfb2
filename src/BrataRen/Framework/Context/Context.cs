/*
 * Keeps named groups of key/value data in one shared instance: GetInstance builds and initializes
 * it on first use, and Destroy drops the reference so the next GetInstance starts with an empty
 * map. Callers create a group with CreateContext, then store, read, test and remove entries by
 * group key and entry key. PutData, RemoveData, ContainsData and HasContext do nothing or report
 * false until Init has run, while CreateContext and GetData do not check that flag.
 */
using System.Collections.Generic;
using BrataRen.Framework.Common;

namespace BrataRen.Framework.Context
{
	public class Context
	{
		/// <summary>
		/// Shared instance, null until the first GetInstance call and again after Destroy.
		/// </summary>
		private static Context s_instance;
		private Dictionary<string, KeyValueContainer<string, object>> contextMap;
		private bool initialized;

		private Context()
		{
			this.contextMap = new Dictionary<string, KeyValueContainer<string, object>>();
			return;
		}

		public static Context GetInstance()
		{
			if (s_instance != null)
			{
				return Context.s_instance;
			}

			Context.s_instance = new Context();
			// Init runs here so the instance handed out already passes the initialized checks in
			// the data methods.
			Context.s_instance.Init();
			return Context.s_instance;
		}

		public static void Destroy()
		{
			if (s_instance == null)
			{
				return;
			}

			Context.s_instance = null;
			return;
		}

		public void Init()
		{
			// Init can be called again: it only recreates a missing map and sets the flag once.
			if (this.contextMap == null)
			{
				this.contextMap = new Dictionary<string, KeyValueContainer<string, object>>();
			}

			if (this.initialized != false)
			{
				return;
			}

			this.initialized = true;
			return;
		}

		public bool IsInitialized()
		{
			return this.initialized;
		}

		public bool CreateContext(string i_contextKey)
		{
			return this.CreateContext(i_contextKey, false);
		}

		public bool CreateContext(string i_contextKey, bool i_forceOverrideFlag)
		{
			bool result = false;
			if (this.contextMap == null)
			{
				this.contextMap = new Dictionary<string, KeyValueContainer<string, object>>();
			}

			if (string.IsNullOrEmpty(i_contextKey) == false)
			{
				if (this.contextMap.ContainsKey(i_contextKey) == false)
				{
					this.contextMap.Add(i_contextKey, new KeyValueContainer<string, object>(i_contextKey));
				}
				else
				{
					// An existing group keeps its entries unless the override flag is set, in
					// which case it is replaced by an empty one.
					if (i_forceOverrideFlag != false)
					{
						this.contextMap.Remove(i_contextKey);
						this.contextMap.Add(i_contextKey, new KeyValueContainer<string, object>(i_contextKey));
					}
				}
			}

			// Reached on every path, so true comes back even for a null or empty key that created
			// nothing.
			result = true;
			return result;
		}

		public bool HasContext(string i_contextKey)
		{
			return ((this.initialized == false) || (this.contextMap == null)) ? false : this.contextMap.ContainsKey(i_contextKey);
		}

		public object GetData(string i_contextKey, string i_dataKey)
		{
			object result = null;
			if (string.IsNullOrEmpty(i_contextKey) == false)
			{
				if (string.IsNullOrEmpty(i_dataKey) == false)
				{
					if (this.contextMap.ContainsKey(i_contextKey) != false)
					{
						result = this.contextMap[i_contextKey].Get(i_dataKey);
					}
				}
			}

			return result;
		}

		public bool PutData(string i_contextKey, string i_dataKey, object i_dataValue, bool i_updateIfExists = false)
		{
			bool result = false;
			if (this.initialized != false)
			{
				// The update flag is passed straight to the group's Put, and a missing group makes
				// the call return false.
				if ((string.IsNullOrEmpty(i_contextKey) == false) && (string.IsNullOrEmpty(i_dataKey) == false) && (this.contextMap.ContainsKey(i_contextKey) != false))
				{
					this.contextMap[i_contextKey].Put(i_dataKey, i_dataValue, i_updateIfExists);
					result = true;
				}
				else
				{
					result = false;
				}
			}

			return result;
		}

		public void RemoveData(string i_contextKey, string i_dataKey)
		{
			if (this.initialized == false)
			{
				return;
			}

			if (string.IsNullOrEmpty(i_contextKey) != false)
			{
				return;
			}

			if (string.IsNullOrEmpty(i_dataKey) != false)
			{
				return;
			}

			if (this.contextMap.ContainsKey(i_contextKey) == false)
			{
				return;
			}

			this.contextMap[i_contextKey].Remove(i_dataKey);
			return;
		}

		public bool ContainsData(string i_contextKey, string i_dataKey)
		{
			// The short-circuit order keeps the group indexer from running unless the group key
			// exists.
			if ((this.initialized == false) || ((string.IsNullOrEmpty(i_contextKey) != false) || ((string.IsNullOrEmpty(i_dataKey) != false) || ((this.contextMap.ContainsKey(i_contextKey) == false) || (this.contextMap[i_contextKey].Contains(i_dataKey) == false)))))
			{
				return false;
			}

			return true;
		}
	}
}
