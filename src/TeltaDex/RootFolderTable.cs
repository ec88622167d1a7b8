/*
 * Keeps a process-wide static map from an existing file's path to the root folder it belongs to;
 * callers add entries, look them up by the same path string, remove single entries or clear the
 * whole table.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TeltaDex;

namespace TeltaDex
{
    internal class RootFolderTable
    {
        #region NEW

        public static void Clear()
        {
            _dictionary.Clear();
        }

        private static void CheckPath(string filePath)
        {
            if (String.IsNullOrEmpty(filePath))
                throw new ArgumentNullException();

            if (!ZetaLongPaths.ZlpIOHelper.FileExists(filePath))
                throw new ArgumentException("The specified path does not exist");
        }

        public static void Add(string filePath, string rootFolder)
        {
            // Null, empty or nonexistent paths are rejected before anything is stored, so each key
            // named a file that existed when it was added.
            CheckPath(filePath);

            // Keys compare case-sensitively, and the first root folder stored for a path is kept;
            // later adds for that path are ignored.
            if (_dictionary.ContainsKey(filePath))
                return;
            _dictionary.Add(filePath, rootFolder);
        }

        /// <summary>
        /// Get Root Folder By File Path
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns>Root Folder, null if is not in table</returns>
        public static string  GetRootFolder(string filePath)
        {
            if (!_dictionary.ContainsKey(filePath))
                return null;
            
            return _dictionary[filePath];
        }

        public static void Remove(string filePath)
        {
            if (_dictionary.ContainsKey(filePath))
                _dictionary.Remove(filePath);
        }

        private static Dictionary<string, string> _dictionary = new Dictionary<string, string>();
        #endregion
    }
}
