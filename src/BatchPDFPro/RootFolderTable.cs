/*
 * Keeps a process-wide map from an existing file path to the root folder it was added under. Add
 * rejects empty or missing paths. For an unknown path, lookup returns null and removal does
 * nothing.
 */
using System.Collections.Generic;

namespace BatchPDFPro
{
    class RootFolderTable
    {
        private static Dictionary<string,string> _dictionary = new Dictionary<string, string>();
        
        public static void Clear()
        {
            _dictionary.Clear();
        }

        private static void CheckPath(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                throw new System.ArgumentNullException();
            }
            if (!IoUtils.FileExists(filePath))
            {
                throw new System.ArgumentException("The specified path does not exist");
            }
        }

        public static void Add(string filePath, string rootFolder)
        {
            CheckPath(filePath);

            // A duplicate path keeps its first root folder and is not overwritten; keys compare
            // with the default case-sensitive string comparer.
            if (_dictionary.ContainsKey(filePath))
            { return; }
            _dictionary.Add(filePath, rootFolder);
        }

        public static string GetRootFolder(string filePath)
        {
            if (!_dictionary.ContainsKey(filePath))
            { return null; }
            
            return _dictionary[filePath];
        }

        public static void Remove(string filePath)
        {
            if (_dictionary.ContainsKey(filePath))
            { _dictionary.Remove(filePath); }
        }

    }
}
