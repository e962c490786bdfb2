/*
 * Small path-string helpers built on System.IO.Path for file names, extensions and name suffixes.
 */
using System;
using System.IO;

namespace BrataRen.MergeDragons
{
    public static class GGFileUtilities
    {

        public static string GetFilename(string fullpath)
        {
            return Path.GetFileNameWithoutExtension(fullpath);
        }

        public static string AddExtension(string path, string extension)
        {
            return path + "." + extension;  
        }

        public static bool HasExtension(string fullPath, string extension)
        {
            // Only the path's extension is lowercased, so extension must be passed in lowercase
            // and without the dot; "Save.JSON" with "json" gives true.
            return Path.GetExtension(fullPath).ToLower().Equals("." + extension);
        }

        public static bool HasSuffix(string fullPath, string suffix)
        {
            // Compares the file name without its extension, ordinally, so "level_bak.dat" with
            // suffix "_bak" gives true.
            return (Path.GetFileNameWithoutExtension(fullPath).EndsWith(suffix, StringComparison.Ordinal));
        }
    }
}
