using System;
using System.IO;

namespace MicrophoneStorage
{
    /// <summary>
    /// The per-user data folder of the program and the folder helpers the microphone library uses.
    /// </summary>
    public static class FileSystemHelper
    {
        private const string DataFolderName = "Lanteno";

        /// <summary>
        /// The program's folder under the user's local application data, created when missing.
        /// </summary>
        public static string DataFolder
        {
            get
            {
                string folder = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), DataFolderName);
                EnsureDirectory(folder);
                return folder;
            }
        }

        /// <summary>
        /// Creates the folder (and its parents) when it does not exist yet.
        /// </summary>
        public static void EnsureDirectory(string folder)
        {
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
        }

        /// <summary>
        /// Directory.GetFiles as .NET Framework runs it: an empty pattern matches no file (Mono
        /// throws on an empty pattern instead).
        /// </summary>
        public static string[] GetFiles(string folder, string searchPattern)
        {
            if (searchPattern.Length == 0)
            {
                return new string[0];
            }
            return Directory.GetFiles(folder, searchPattern);
        }
    }
}
