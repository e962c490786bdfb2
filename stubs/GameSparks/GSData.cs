// Stands in for the GameSparks SDK's data classes (namespace GameSparks.Core): GSData, GSRequestData and GSJson.
// GSData really holds its key/values, as parsed JSON does: nested objects as Dictionary<string, object>, arrays as
// List<object>, integers as long, other numbers as double; the getters read them back, typed. GSJson hands on to
// Newtonsoft.Json (through the MiniJSON stand-in's shapes).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;

namespace GameSparks.Core
{
	public class GSData
	{
		protected readonly Dictionary<string, object> data;

		public GSData()
		{
			data = new Dictionary<string, object>();
		}

		public GSData(IDictionary<string, object> data)
		{
			this.data = data as Dictionary<string, object> ?? new Dictionary<string, object>(data);
		}

		/// <summary>
		/// The key/values themselves (not a copy).
		/// </summary>
		public IDictionary<string, object> BaseData
		{
			get { return data; }
		}

		/// <summary>
		/// The key/values as one-line JSON.
		/// </summary>
		public string JSON
		{
			get { return GSJson.To(data); }
		}

		public bool ContainsKey(string key)
		{
			return data.ContainsKey(key);
		}

		private object Get(string key)
		{
			object value;
			return data.TryGetValue(key, out value) ? value : null;
		}

		/// <summary>
		/// A string value as it is, a number or bool as its text; null when missing or an object/array.
		/// </summary>
		public string GetString(string key)
		{
			object value = Get(key);
			if (value == null || value is string)
				return (string)value;
			if (value is IDictionary || value is IList || value is GSData)
				return null;
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		public int? GetInt(string key)
		{
			object value = Get(key);
			if (value == null)
				return null;
			return Convert.ToInt32(value, CultureInfo.InvariantCulture);
		}

		public double? GetDouble(string key)
		{
			object value = Get(key);
			if (value == null)
				return null;
			return Convert.ToDouble(value, CultureInfo.InvariantCulture);
		}

		public bool? GetBoolean(string key)
		{
			object value = Get(key);
			if (value == null)
				return null;
			return Convert.ToBoolean(value, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The nested object under the key; null when it is missing or not an object.
		/// </summary>
		public GSData GetGSData(string key)
		{
			return AsGSData(Get(key));
		}

		/// <summary>
		/// The objects of the array under the key; null when it is missing or not an array.
		/// </summary>
		public List<GSData> GetGSDataList(string key)
		{
			var list = Get(key) as IList;
			if (list == null)
				return null;
			var result = new List<GSData>();
			foreach (object item in list)
			{
				GSData entry = AsGSData(item);
				if (entry != null)
					result.Add(entry);
			}
			return result;
		}

		private static GSData AsGSData(object value)
		{
			if (value is GSData gs)
				return gs;
			if (value is IDictionary<string, object> dict)
				return new GSData(dict);
			return null;
		}

		public override string ToString()
		{
			return JSON;
		}
	}

	public class GSRequestData : GSData
	{
		public GSRequestData()
		{
		}

		/// <summary>
		/// Adds a key; a key that is already there throws, as with a dictionary.
		/// </summary>
		public void Add(string key, object value)
		{
			data.Add(key, value);
		}

		public bool Remove(string key)
		{
			return data.Remove(key);
		}

		public GSRequestData AddString(string key, string value)
		{
			data[key] = value;
			return this;
		}

		public GSRequestData AddNumber(string key, long value)
		{
			data[key] = value;
			return this;
		}

		public GSRequestData AddObject(string key, GSData value)
		{
			data[key] = value;
			return this;
		}
	}

	public static class GSJson
	{
		/// <summary>
		/// Writes a value (GSData, dictionaries, lists, plain values, other objects) as one-line JSON.
		/// </summary>
		public static string To(object value)
		{
			return JsonConvert.SerializeObject(Plain(value), Formatting.None);
		}

		/// <summary>
		/// Parses JSON: an object gives a Dictionary&lt;string, object&gt;, an array a List&lt;object&gt;; text that is
		/// not JSON gives null.
		/// </summary>
		public static object From(string json)
		{
			return global::MiniJSON.Json.Deserialize(json);
		}

		private static object Plain(object value)
		{
			if (value is GSData gs)
				value = gs.BaseData;
			if (value is IDictionary<string, object> dict)
			{
				var copy = new Dictionary<string, object>();
				foreach (var pair in dict)
					copy[pair.Key] = Plain(pair.Value);
				return copy;
			}
			if (value is IList list)
			{
				var copy = new List<object>();
				foreach (object item in list)
					copy.Add(Plain(item));
				return copy;
			}
			return value;
		}
	}
}
