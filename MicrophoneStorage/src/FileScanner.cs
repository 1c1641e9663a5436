using System.Collections.Generic;
using System.IO;

namespace MicrophoneStorage
{
    /// <summary>
    /// Finds files matching any of a set of patterns in a set of folders.
    /// </summary>
    public class FileScanner
    {
        private readonly string[] folders;
        private readonly string[] patterns;
        private readonly bool includeSubfolders;

        public FileScanner(string[] folders, string[] patterns, bool includeSubfolders)
        {
            this.folders = folders;
            this.patterns = patterns;
            this.includeSubfolders = includeSubfolders;
        }

        /// <summary>
        /// Adds every file found to <paramref name="files"/>; folders that do not exist are
        /// skipped. Returns whether anything was found.
        /// </summary>
        public bool Scan(List<string> files)
        {
            SearchOption option = includeSubfolders ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
            int before = files.Count;
            foreach (string folder in folders)
            {
                if (!Directory.Exists(folder))
                {
                    continue;
                }
                foreach (string pattern in patterns)
                {
                    if (pattern.Length == 0)
                    {
                        continue;
                    }
                    files.AddRange(Directory.GetFiles(folder, pattern, option));
                }
            }
            return files.Count > before;
        }
    }
}
