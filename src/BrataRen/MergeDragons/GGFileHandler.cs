/*
 * Wraps System.IO file and folder calls for callers who want a result rather than an exception.
 * Most helpers catch every exception, log it through Unity's Debug.LogException and return false
 * or null instead. The existence checks, folder creation and file listing pass straight through,
 * so creating a folder and listing files can still throw.
 */
using System;
using System.IO;

namespace BrataRen.MergeDragons
{
    public static class GGFileHandler
    {
        public static bool Write(string path, byte[] data)
        {
            try {
                File.WriteAllBytes(path, data);
                return true;
            }
            catch (Exception ex) {
                UnityEngine.Debug.LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// Returns null on any failure, including a missing file, so callers must check the result
        /// before using the bytes.
        /// </summary>
        public static byte[] Read(string path)
        {
            try {
                byte[] readFile = File.ReadAllBytes(path);
                return readFile;
            } 
            catch (Exception ex) {
                UnityEngine.Debug.LogException(ex);
                return null;
            }
        }

        public static bool Delete(string path)
        {
            try {
                // File.Delete does not throw when the file does not exist, so that case returns
                // true.
                File.Delete(path);
                return true;
            }
            catch (Exception ex) {
                UnityEngine.Debug.LogException(ex);
                return false;
            }
        }

        public static bool DeleteFolder(string folder, bool recursive)
        {
            try {
                // With recursive false, a folder that is not empty fails to delete and the method
                // returns false.
                Directory.Delete(folder, recursive);
                return true;
            } catch (Exception ex) {
                UnityEngine.Debug.LogException(ex);
                return false;
            }
        }

        public static bool Move(string fromPath, string toPath)
        {
            try {
                // Fails and returns false if a file already exists at toPath, whereas Copy below
                // overwrites it.
                File.Move(fromPath, toPath);
                return true;
            } catch (Exception ex) {
                UnityEngine.Debug.LogException(ex);
                return false;
            }
        }

        public static bool Copy(string fromPath, string toPath)
        {
            try {
                File.Copy(fromPath, toPath, true);
                return true;
            } catch (Exception ex) {
                UnityEngine.Debug.LogException(ex);
                return false;
            }
        }

        public static bool Exists(string path) {
            return File.Exists(path);
        }

        public static bool ExistsFolder(string folder) {
            return Directory.Exists(folder);
        }

        public static void CreateFolder(string folder) {
            Directory.CreateDirectory(folder);
        }

        public static string[] GetAllFiles(string folder) {
            // Lists only the files directly inside the folder, not those in subfolders.
            return Directory.GetFiles(folder);
        }
    }
}
