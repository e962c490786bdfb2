using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace BrataRen.Framework.GGAnalytics.SDK
{
	/// <summary>
	/// A small key/value store kept as one JSON object in a file under the persistent data path.
	/// With an encryption key the file holds the object encrypted; with an empty key it is plain.
	/// The file is read once, when the store is built; writes go out on Write, or at once when a
	/// setter is asked to write.
	/// </summary>
	internal class DictionaryFile
	{
		private readonly string m_path;
		private readonly Crypter m_crypter;
		private Dictionary<string, string> m_values = new Dictionary<string, string>();

		public DictionaryFile(string i_fileName, string i_encryptionKey, string i_encryptionIV)
		{
			m_path = UnityEngine.Application.persistentDataPath + "/" + i_fileName;
			if (!string.IsNullOrEmpty(i_encryptionKey))
			{
				m_crypter = new Crypter(i_encryptionKey, Encoding.UTF8.GetBytes(i_encryptionIV));
			}
			Read();
		}

		public bool HasKey(string i_key)
		{
			return m_values.ContainsKey(i_key);
		}

		/// <summary>
		/// A missing key, or a value that is not a number, gives i_default.
		/// </summary>
		public long GetLong(string i_key, long i_default)
		{
			string text;
			long value;
			return m_values.TryGetValue(i_key, out text) && long.TryParse(text, out value) ? value : i_default;
		}

		public void SetLong(string i_key, long i_value, bool i_write)
		{
			Set(i_key, i_value.ToString(), i_write);
		}

		public void SetBool(string i_key, bool i_value, bool i_write)
		{
			Set(i_key, i_value.ToString(), i_write);
		}

		public void Write()
		{
			string text = JsonConvert.SerializeObject(m_values);
			File.WriteAllText(m_path, m_crypter == null ? text : m_crypter.encrypt(text));
		}

		private void Set(string i_key, string i_value, bool i_write)
		{
			m_values[i_key] = i_value;
			if (i_write)
			{
				Write();
			}
		}

		/// <summary>
		/// A missing or unreadable file leaves the store empty.
		/// </summary>
		private void Read()
		{
			if (!File.Exists(m_path))
			{
				return;
			}

			try
			{
				string text = File.ReadAllText(m_path);
				Dictionary<string, string> values = JsonConvert.DeserializeObject<Dictionary<string, string>>(m_crypter == null ? text : m_crypter.decrypt(text));
				if (values != null)
				{
					m_values = values;
				}
			}
			catch (System.Exception e)
			{
				UnityEngine.Debug.LogWarning("[GA] Could not read " + m_path + ": " + e.Message);
			}
		}
	}
}
