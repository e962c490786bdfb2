using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace BrataRen.MergeDragons
{
    /// <summary>
    /// Keeps the player's save files in one folder under GGSaveDirectory.root, one file per save
    /// name, e.g. "_playerData" is stored as "_playerData.dat". An empty folder name means the
    /// root itself.
    /// </summary>
    public class GGLocalSaveManager
    {
        private const string SAVE_FILE_EXTENSION = "dat";

        private readonly string folderName;

        private string folderPath { get { return string.IsNullOrEmpty(folderName) ? GGSaveDirectory.root : Path.Combine(GGSaveDirectory.root, folderName); } }

        public GGLocalSaveManager(string i_folderName)
        {
            folderName = i_folderName ?? string.Empty;
        }

        /// <summary>
        /// Writes the whole file, replacing an older one of the same name; creates the folder on
        /// first use. Returns false when the write fails.
        /// </summary>
        public bool Save(byte[] i_data, string i_name)
        {
            if (i_data == null || string.IsNullOrEmpty(i_name))
                return false;

            if (!GGFileHandler.ExistsFolder(folderPath))
                GGFileHandler.CreateFolder(folderPath);

            return GGFileHandler.Write(GetFilePath(i_name), i_data);
        }

        /// <summary>
        /// Null when the file does not exist or cannot be read.
        /// </summary>
        public byte[] Load(string i_name)
        {
            if (!Has(i_name))
                return null;

            return GGFileHandler.Read(GetFilePath(i_name));
        }

        public bool Has(string i_name)
        {
            if (string.IsNullOrEmpty(i_name))
                return false;

            return GGFileHandler.Exists(GetFilePath(i_name));
        }

        public bool Delete(string i_name)
        {
            if (!Has(i_name))
                return false;

            return GGFileHandler.Delete(GetFilePath(i_name));
        }

        /// <summary>
        /// Every save file of the folder, keyed by save name. Files without the save extension
        /// are left out, and so are files that cannot be read.
        /// </summary>
        public Dictionary<string, byte[]> LoadAll()
        {
            Dictionary<string, byte[]> result = new Dictionary<string, byte[]>();

            foreach (string path in GetSaveFilePaths())
            {
                byte[] data = GGFileHandler.Read(path);
                if (data == null)
                {
                    Debug.Log("[Save] Could not read " + path + ". Skipping...");
                    continue;
                }

                result[GGFileUtilities.GetFilename(path)] = data;
            }

            return result;
        }

        /// <summary>
        /// Deletes every save file of the folder; other files stay.
        /// </summary>
        public void DeleteAll()
        {
            foreach (string path in GetSaveFilePaths())
                GGFileHandler.Delete(path);
        }

        /// <summary>
        /// Removes the folder itself. The root is never removed, since it holds more than saves.
        /// Without i_recursive a folder that still holds files is kept and false is returned.
        /// </summary>
        public bool DeleteFolder(bool i_recursive)
        {
            if (string.IsNullOrEmpty(folderName))
                return false;

            if (!GGFileHandler.ExistsFolder(folderPath))
                return true;

            return GGFileHandler.DeleteFolder(folderPath, i_recursive);
        }

        private string[] GetSaveFilePaths()
        {
            if (!GGFileHandler.ExistsFolder(folderPath))
                return new string[0];

            List<string> paths = new List<string>();
            foreach (string path in GGFileHandler.GetAllFiles(folderPath))
            {
                if (GGFileUtilities.HasExtension(path, SAVE_FILE_EXTENSION))
                    paths.Add(path);
            }

            return paths.ToArray();
        }

        private string GetFilePath(string i_name)
        {
            return GGFileUtilities.AddExtension(Path.Combine(folderPath, i_name), SAVE_FILE_EXTENSION);
        }
    }
}
