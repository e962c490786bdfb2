using System.Collections.Generic;

namespace BrataRen.Framework.Common
{
	/// <summary>
	/// A named key/value map. Put keeps an existing value unless it is asked to update it; Get
	/// returns the default of TValue for a missing key.
	/// </summary>
	public class KeyValueContainer<TKey, TValue>
	{
		private readonly string name;
		private readonly Dictionary<TKey, TValue> data = new Dictionary<TKey, TValue>();

		public KeyValueContainer(string i_name)
		{
			this.name = i_name;
		}

		public TValue Get(TKey i_key)
		{
			TValue value;
			return this.data.TryGetValue(i_key, out value) ? value : default(TValue);
		}

		public void Put(TKey i_key, TValue i_value, bool i_updateIfExists = false)
		{
			if (this.data.ContainsKey(i_key) && i_updateIfExists == false)
			{
				return;
			}

			this.data[i_key] = i_value;
		}

		public void Remove(TKey i_key)
		{
			this.data.Remove(i_key);
		}

		public bool Contains(TKey i_key)
		{
			return this.data.ContainsKey(i_key);
		}
	}
}
