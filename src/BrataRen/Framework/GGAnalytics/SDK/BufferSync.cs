/*
 * Works like BufferAsync but with no threads or task queues: every call changes m_buffer and
 * rewrites the file straight away on the caller's thread. Send appends the event, rewrites the
 * file and sends the head event if no request is outstanding. OnSuccess removes that head,
 * rewrites the file and chains to the next event, so a backlog drains one request at a time.
 * OnFailure only clears the in-progress flag, which leaves the event for the next Send or
 * KickQueue.
 */
namespace BrataRen.Framework.GGAnalytics.SDK
{
	using BrataRen.Framework.Logger;

	using Newtonsoft.Json;

	using System;
	using System.Collections.Generic;

	internal class BufferSync : IBuffer
	{
		#region Static private variables
		static readonly string encryptionkey = "REPLACE_WITH_32_CHAR_SECRET_KEY!";
		static readonly byte[] encryptioniv = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
		#endregion
        
		#region Private variables
		[NonSerialized] private List<Event> m_buffer = new List<Event>();

		private LogWriter logger = GGLogger.GetLogWriter(typeof(BufferSync), false);

		private string m_filename;

		private bool m_isInProgress;
		private SceneAdapter m_adapter;
		private GAConfig m_config;

		#endregion
        
		#region Public functions
		public BufferSync(string bufferFile, GAConfig config, SceneAdapter adapter)
		{
			logger.Info("Buffer created");

			m_filename = UnityEngine.Application.persistentDataPath + "/" + bufferFile;
			m_adapter = adapter;
			m_config = config;
			LoadFromFile();
			// Starts sending events left over from an earlier run as soon as they are loaded.
			SendFirstInQueue();
		}

		public void Send(Event anEvent) // logger interface
		{
			m_buffer.Add(anEvent);
			Persist();
			SendFirstInQueue();
		}

		public void Persist() // logger interface
		{
			WriteToFile();
		}

		public void KickQueue()
		{
			SendFirstInQueue();
		}
		#endregion

		#region Interface LogWriter functions

		/// <summary>
		/// No thread or queue is kept and every change is already written, so there is nothing to
		/// release.
		/// </summary>
		public void DestroyBuffer()
		{
		}
		#endregion
        
		#region Private functions (affect buffer)
		private void SendFirstInQueue()
		{
			// m_isInProgress keeps at most one request outstanding; the head event stays in the
			// buffer until its request succeeds.
			if (!m_isInProgress && m_buffer.Count > 0)
			{
				m_isInProgress = true;
				HTTPAdapter.SendEvent(m_adapter, m_config, m_buffer[0], OnSuccess, OnFailure);
			}
		}

		private void OnSuccess()
		{
			m_buffer.RemoveAt(0);
			m_isInProgress = false;
			Persist();
			SendFirstInQueue();
		}

		private void OnFailure()
		{
			m_isInProgress = false;
		}

		private void LoadFromFile()
		{
			try
			{
				EncryptedLocalReader reader = new EncryptedLocalReader(m_filename, encryptionkey, encryptioniv);
				var line = reader.ReadLine();
				while (line != null)
				{
					Event anEvent = JsonConvert.DeserializeObject<Event>(line);
					m_buffer.Add(anEvent);
					line = reader.ReadLine();
				}
				reader.Close();
			} catch (Exception e)
			{
				logger.Critical("Failed to load from buffer: " + e);
			}
		}

		private void WriteToFile()
		{
			// The writer truncates the file, so each call leaves it holding exactly the current
			// buffer, one encrypted JSON line per event.
			EncryptedLocalWriter writer = new EncryptedLocalWriter(m_filename, encryptionkey, encryptioniv);
			for (int i = 0; i < m_buffer.Count; i++)
			{
				writer.WriteLine(JsonConvert.SerializeObject(m_buffer[i]));
			}
			writer.Close();
		}
		#endregion
	}
}
