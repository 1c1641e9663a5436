/*
 * Keeps a process-wide list of microphone objects built from files in a data folder, and exposes
 * it read-only. The static constructor creates the folder and moves files of two suffixes there
 * from the application directory. It then registers a default microphone and one per file, and
 * starts a watcher so later files are registered too. CopyNewFiles copies scanned files into the
 * folder, and all list changes go through the locked Register.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using Lanteno.Microphone;

namespace MicrophoneStorage
{
    public static class MicrophoneLibrary
    {
        private const string MicrophonesFolderName = "Microphones";
        private const string MicrophoneFilesDescription = "Microphone Files";
        private const string MicrophoneFileExtensions = "apm; *.mic";
        private static readonly string microphoneFolder;
        private static FileSystemWatcher watcher;
        private static readonly ObservableCollection<LantenoMic> microphones;
        private static readonly ReadOnlyObservableCollection<LantenoMic> readOnlyMicrophones;
        public static FileScanner Scanner;

        /// <summary>
        /// A failed move is only traced, so the library still loads with whatever the folder
        /// already holds.
        /// </summary>
        static MicrophoneLibrary()
        {
            microphoneFolder = Path.Combine(FileSystemHelper.DataFolder, Strings.Get(287));
            microphones = new ObservableCollection<LantenoMic>();
            readOnlyMicrophones = new ReadOnlyObservableCollection<LantenoMic>(microphones);

            FileSystemHelper.EnsureDirectory(microphoneFolder);
            try
            {
                MoveBundledFiles(microphoneFolder);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(Strings.Get(310) + ex.ToString());
            }

            // The default entry is added first. Files pass replaceExisting false, so for duplicate
            // names the first entry stays.
            Register(new LantenoMic());
            IEnumerable<string> files = FileSystemHelper.GetFiles(microphoneFolder, Strings.Get(146))
                .Concat(FileSystemHelper.GetFiles(microphoneFolder, Strings.Get(157)));
            foreach (string file in files)
            {
                Register(new LantenoMic(file), false);
            }

            watcher = new FileSystemWatcher();
            watcher.Path = microphoneFolder;
            // An empty filter reports every file; OnFileCreated does the suffix check.
            watcher.Filter = "";
            watcher.Created += OnFileCreated;
            watcher.EnableRaisingEvents = true;
        }

        private static void OnFileCreated(object sender, FileSystemEventArgs e)
        {
            if (e.ChangeType != WatcherChangeTypes.Created)
            {
                return;
            }

            string path = e.FullPath;
            if (path.EndsWith(Strings.Get(139)) || path.EndsWith(Strings.Get(71)))
            {
                // Watcher events arrive off the UI thread, so under a WPF application the add goes
                // through its dispatcher; otherwise Register runs on the watcher's thread.
                if (Application.Current != null)
                {
                    Application.Current.Dispatcher.Invoke(new MicrophoneAction(Register), new LantenoMic(path));
                    return;
                }
                Register(new LantenoMic(path));
            }
        }

        /// <summary>
        /// A file whose name already exists in the target stays put; an exception on one file
        /// leaves later files unmoved.
        /// </summary>
        private static void MoveBundledFiles(string targetFolder)
        {
            string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            IEnumerable<string> files = FileSystemHelper.GetFiles(baseDirectory, Strings.Get(146))
                .Concat(FileSystemHelper.GetFiles(baseDirectory, Strings.Get(157)));
            foreach (string file in files)
            {
                string target = Path.Combine(targetFolder, Path.GetFileName(file));
                if (!File.Exists(target))
                {
                    File.Move(file, target);
                }
            }
        }

        public static ReadOnlyObservableCollection<LantenoMic> Microphones
        {
            get
            {
                return readOnlyMicrophones;
            }
        }

        internal static void Register(LantenoMic microphone)
        {
            Register(microphone, true);
        }

        /// <summary>
        /// Entries match by FileName, ignoring case. A replacement is appended at the end, so its
        /// position changes; with replaceExisting false the newcomer is dropped.
        /// </summary>
        private static void Register(LantenoMic microphone, bool replaceExisting)
        {
            // Serialises the find-remove-add between the constructor, dispatcher calls and
            // watcher-thread calls.
            lock (microphones)
            {
                LantenoMic existing = microphones.FirstOrDefault(
                    m => m.FileName.Equals(microphone.FileName, StringComparison.InvariantCultureIgnoreCase));
                if (existing != null)
                {
                    if (!replaceExisting)
                    {
                        return;
                    }
                    microphones.Remove(existing);
                }
                microphones.Add(microphone);
            }
        }

        /// <summary>
        /// The scanner is created once and reused. Returns true when the scan reports nothing or
        /// all copies succeed. The first failed copy (for example an existing name, since File.Copy
        /// does not overwrite) is traced and returns false, leaving later files uncopied.
        /// </summary>
        public static bool CopyNewFiles()
        {
            if (Scanner == null)
            {
                string[] first = new string[] { Strings.Get(168) };
                string[] second = new string[] { Strings.Get(189) };
                Scanner = new FileScanner(first, second, true);
            }

            List<string> files = new List<string>();
            if (Scanner.Scan(files))
            {
                foreach (string file in files)
                {
                    try
                    {
                        File.Copy(file, Path.Combine(microphoneFolder, Path.GetFileName(file)));
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(string.Format(Strings.Get(222), file, ex.ToString()));
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Lets Dispatcher.Invoke call the one-argument Register.
        /// </summary>
        private delegate void MicrophoneAction(LantenoMic arg);
    }
}
