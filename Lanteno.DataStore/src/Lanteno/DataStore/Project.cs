/*
 * Holds one project's hardware, channel manager and data store, and reads and writes them as a
 * data contract through SerializationFile. Open reads a file; if that fails and the thread culture
 * is not en-US, it retries once under en-US, and it wraps a final failure in a
 * PersistenceException. Save serializes to a temp file that is reused for the object's lifetime,
 * copies it over FilePath and clears IsDirty; the finalizer deletes that temp file. Members in a
 * file that this class does not declare are kept in ExtensionData.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Lanteno.Core;
using Lanteno.DataStore;
using Lanteno.HardwareApi;
using Support.Runtime;

namespace Lanteno.DataStore
{
    [DataContract]
    public sealed class Project : NotifyPropertyChangedBase, IExtensibleDataObject
    {
        /// <summary>
        /// Null until Open or SaveAs sets it, and Save copies to whatever path this holds, so a new
        /// project needs SaveAs first.
        /// </summary>
        string _filePath = null;
        /// <summary>
        /// Order sets element order on write: ChannelManager (0), DataStore (2), Hardware (3).
        /// </summary>
        [DataMember(Name="Hardware",Order =3)]
        Hardware _hardware;
        [DataMember(Name="ChannelManager",Order=0)]
        ChannelManager _channelManager;
        [DataMember(Name="DataStore",Order=2)]
        private DataStore _datastore;
        bool _isDirty = false;
        /// <summary>
        /// Created by the first Save, reused by later saves and deleted by the finalizer.
        /// </summary>
        string _tempFilePath;
        ExtensionDataObject _extensionData;

        internal Project(Hardware hardware, ChannelManager cm)
        {
            _hardware = hardware;
            _channelManager = cm;
        }

        /// <summary>
        /// en-US with user overrides turned off, used as the fallback culture when a read fails.
        /// </summary>
        static CultureInfo invariantCulture = new CultureInfo("en-US", false);
        /// <summary>
        /// Removes the temp file left by Save, ignoring any error from the delete.
        /// </summary>
        ~Project()
        {
            if (_tempFilePath != null)
            {
                try
                {
                    System.IO.File.Delete(_tempFilePath);
                }
                catch { }
            }
        }

        public String FilePath
        {
            get { return _filePath; }
            private set
            {
                if (value != _filePath)
                {
                    _filePath = value;
                    OnPropertyChanged(() => FilePath);
                }
            }
        }

        public bool IsDirty
        {
            get { return _isDirty; }
            set
            {
                if (_isDirty != value)
                {
                    _isDirty = value;
                    OnPropertyChanged(() => IsDirty);
                }
            }
        }

        /// <summary>
        /// Builds an unsaved project with no FilePath and no DataStore yet.
        /// </summary>
        internal static Project Create(Hardware hardware, ChannelManager cm)
        {
            Project proj = new Project(hardware, cm);
            return proj;
        }

        internal static Project Open(String path)
        {
            try
            {
                // The as-cast yields null when the file holds something other than a Project;
                // FilePath and IsDirty are set only on a real result.
                Project proj = SerializationFile.ReadFromFile(path, System.IO.FileAccess.Read) as Project;
                if (proj != null)
                {
                    proj.FilePath = path;
                    proj.IsDirty = false;
                }
                return proj;
            }
            catch (Exception ex)
            {
                // some machine have a invariant culture bug: the barf at deserializing Double without a culture setting
                if (!invariantCulture.Equals(System.Threading.Thread.CurrentThread.CurrentCulture))
                {
                    // The thread culture is switched only for the retry, so culture-sensitive
                    // values are parsed under en-US; the finally block restores the original
                    // culture whatever the outcome.
                    var currentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
                    System.Threading.Thread.CurrentThread.CurrentCulture = invariantCulture;
                    System.Diagnostics.Trace.WriteLine("Error loading project with culture" + currentCulture + ":" + System.Environment.NewLine + ex.ToString() + System.Environment.NewLine
                                                       + "Trying with culture " + invariantCulture);

                    try
                    {
                        Project proj = SerializationFile.ReadFromFile(path, System.IO.FileAccess.Read) as Project;
                        if (proj != null)
                        {
                            proj.FilePath = path;
                            proj.IsDirty = false;
                        }
                        return proj;
                    }
                    catch (Exception) { }
                    finally
                    {
                        System.Threading.Thread.CurrentThread.CurrentCulture = currentCulture;
                    }

                }
                // Reached when the first read fails and either the culture was already en-US or
                // the retry also failed; the retry's exception is dropped and the first one
                // becomes the inner exception.
                String e = "Error while loading file from path:";
                Exception e2 = new PersistenceException(e + path + ", System Exception:" + ex.Message, ex);
                throw e2;
            }
        }
        internal void SaveAs(String path)
        {
            // FilePath changes before saving, so it keeps the new path even if Save then throws.
            FilePath = path;
            Save();
        }

        internal void Save()
        {
            if (_tempFilePath == null)
            {
                // Writing to a temp file first leaves the file at FilePath untouched if
                // serialization fails.
                _tempFilePath = System.IO.Path.GetTempFileName();
            }
            SerializationFile.WriteToFile(this, _tempFilePath);
            // The existing target is overwritten, and IsDirty is cleared only after the copy
            // succeeds.
            System.IO.File.Copy(_tempFilePath, FilePath, true);
            IsDirty = false;
        }

        public Hardware Hardware
        {
            get { return _hardware; }
            // Assigning the same instance is ignored, so no change event fires.
            set { if (ReferenceEquals(_hardware, value)) return; _hardware = value; OnPropertyChanged(() => Hardware); }
        }


        public ChannelManager ChannelManager
        {
            get { return _channelManager; }
        }

        public DataStore DataStore
        {
            get
            {
                // Created lazily, so a project built by Create or read from a file without a
                // DataStore element still returns a store.
                if (_datastore == null)
                {
                    _datastore = new DataStore();
                }
                return _datastore;
            }
        }

        /// <summary>
        /// Keeps undeclared members from a read file so that a later Save writes them back.
        /// </summary>
        public ExtensionDataObject ExtensionData
        {
            get { return _extensionData; }
            set { _extensionData = value; }
        }
    }
}
