/*
 * Opens a text file for reading and first creates it empty if it does not exist, so a first read
 * hits end of stream rather than throwing. ReadLine and ReadToEnd return null once the stream is
 * exhausted.
 */
namespace BrataRen.Framework.GGAnalytics.SDK
{
	using System.IO;

	public class LocalFileReader
	{
		private readonly string m_fileName;
		protected readonly StreamReader m_reader;

		public LocalFileReader(string i_fileName)
		{
			m_fileName = i_fileName;
			if (!File.Exists(m_fileName))
				File.CreateText(m_fileName).Close();
			m_reader = File.OpenText(m_fileName);
		}

		/// <summary>
		/// The finalizer closes the reader if Close was never called.
		/// </summary>
		~LocalFileReader()
		{
			Close();
		}

		public virtual string ReadLine()
		{
			if(!m_reader.EndOfStream)
				return m_reader.ReadLine();

			return null;
		}

		public virtual string ReadToEnd()
		{
			if(!m_reader.EndOfStream)
				return m_reader.ReadToEnd();

			return null;
		}

		public void Close()
		{
			m_reader.Close();
		}
	}
}
