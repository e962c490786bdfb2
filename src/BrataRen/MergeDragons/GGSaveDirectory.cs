using System.IO;
using BrataRen.MergeDragons;

namespace BrataRen.MergeDragons
{
	/// <summary>
	/// This static class gets the save directory to use both on backup (pre)launches and after loading a backup (post launch).
	/// All this code is executed before the game is ready to work, so all used static classes must be already initialized, no
	/// external call to PlayerPrefs should be made.
	/// </summary>
	public static class GGSaveDirectory
	{
		private const string SAVE_CURRENT_FOLDER_KEY		= "gg_save_folder_path";
		private const string SAVE_PREVIOUS_FOLDER_KEY	    = "gg_save_previous_folder_path";

		public static string root	=> UnityEngine.Application.persistentDataPath;
		/// <summary>
		/// Stored as a folder name relative to root; an empty string means no folder has been set.
		/// </summary>
		public static string current	=> GGServices.GetDB().GetString(SAVE_CURRENT_FOLDER_KEY, null) ?? string.Empty;
		public static string previous	=> GGServices.GetDB().GetString(SAVE_PREVIOUS_FOLDER_KEY, null);

		public static void Change(string newFolderFullPath)
		{
			// Accepts either a full path or a bare folder name and stores only the name.
			if (IsFullPath(newFolderFullPath))
				newFolderFullPath = ExtractSaveDirectoryNameFromFullPath(newFolderFullPath);
			
			// previous is saved as a full path built from root, unlike current, which is a bare
			// name; FixPersistedSaveDirectoryFullPaths later reduces it to a name.
			GGServices.GetDB().SetString(SAVE_PREVIOUS_FOLDER_KEY, GetFullPath(current), false);
			GGServices.GetDB().SetString(SAVE_CURRENT_FOLDER_KEY, newFolderFullPath, false);
			// Both writes pass false and are persisted together once, so current and previous are
			// committed as a pair.
			GGServices.GetDB().PersistData();
		}

		public static void DeletePrevious()
		{
			GGServices.GetDB().SetString(SAVE_PREVIOUS_FOLDER_KEY, null, false);
			GGServices.GetDB().PersistData();
		}

		/// <summary>
		/// UTC file time gives each new folder a distinct, increasing name, e.g. "save_" followed
		/// by a large integer.
		/// </summary>
		public static string GetNewName() => $"save_{System.DateTime.UtcNow.ToFileTime()}";
		
		/// <summary>
		/// Performs a modification of stored values.
		/// Previously current and previous locations where stored as fullpath, now are stored as the name of the folder.
		/// This method will check if there are any locations set like this and erase the folder paths, leaving only the folder names stored.
		/// </summary>
		public static void FixPersistedSaveDirectoryFullPaths()
		{
			string currentFolderPath = GGServices.GetDB().GetString(SAVE_CURRENT_FOLDER_KEY, null);
			if (!string.IsNullOrEmpty(currentFolderPath) && IsFullPath(currentFolderPath))
			{
				GGServices.GetDB().SetString(SAVE_CURRENT_FOLDER_KEY, ExtractSaveDirectoryNameFromFullPath(currentFolderPath), false);
				GGServices.GetDB().PersistData();
			}

			string previousFolderPath = GGServices.GetDB().GetString(SAVE_PREVIOUS_FOLDER_KEY, null);
			if (!string.IsNullOrEmpty(previousFolderPath) && IsFullPath(previousFolderPath))
			{
				GGServices.GetDB().SetString(SAVE_PREVIOUS_FOLDER_KEY, ExtractSaveDirectoryNameFromFullPath(previousFolderPath), false);
				GGServices.GetDB().PersistData();
			}
		}

		private static string ExtractSaveDirectoryNameFromFullPath(string fullPath)
		{
			// Trailing separator is trimmed first, otherwise GetFileName of "a/b/" would return an
			// empty string instead of "b".
			string truncatedFullPath = Path.GetFullPath(fullPath).TrimEnd(Path.DirectorySeparatorChar);
			return Path.GetFileName(truncatedFullPath);
		}

		private static bool IsFullPath(string path) => Path.IsPathRooted(path);

		private static string CombinePaths(string path1, string path2) => Path.Combine(path1, path2);

		private static string GetFullPath(string folder) => CombinePaths(root, folder);
	}
}
