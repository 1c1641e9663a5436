/*
 * Saves and loads equalizer measurement curves through file dialogs. FormatTable picks a target
 * with a save dialog, opens a write stream (wrapped in an encrypting stream when the name ends
 * with the default extension), and WriteCurveFile writes a header line, counts, speaker types and
 * then the samples of every active channel per position, taken from ChannelMeasurements.
 * FormatMessage picks files with an open dialog. For the first two filter choices it parses the
 * header with ParseCurveData and, once the controller accepts it, resets calibration and feeds
 * each curve to the controller through ReadCurveValues; for any other filter LoadCurveFiles reads
 * each file as a bare list of samples. Stream arrays put the outer wrapper first, so index 0 is
 * the one read or written, and every non-null entry is closed afterwards. A separate loader class
 * resolves an assembly from a decoded embedded resource.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows;
using Microsoft.Win32;
using Lanteno.MultEQ4;
namespace Calibration
{
    
    /// <summary>
    /// Subclasses can override the filter, the curve writer and the header parser, while the dialog
    /// and stream handling here stays shared.
    /// </summary>
    public abstract class EqualizerFileIO : IMessageFormatter
    {
        
        protected EqualizerFileIO()
        {
        }
        
        /// <summary>
        /// The filter order sets the dialog's 1-based FilterIndex, and the code below treats
        /// indexes 1 and 2 as the header-bearing curve formats, so an override must keep those
        /// first.
        /// </summary>
        protected virtual string GetFileFilter()
        {
            return StringTable.LookupString(1);
        }
        
        private string GetDefaultExtension()
        {
            return StringTable.LookupString(287);
        }
        
        /// <summary>
        /// Returns a folder under the user's documents folder and creates it when missing, so both
        /// dialogs can start there.
        /// </summary>
        private string GetDefaultDirectory()
        {
            string directory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + StringTable.LookupString(294);
            if ((Directory.Exists(directory) == false))
            {
                DirectoryInfo info = Directory.CreateDirectory(directory);
            }
            return directory;
        }
        
        /// <summary>
        /// FilterIndex 1 and 2 each get their own suffix appended when the lowercased name lacks
        /// it; any other index leaves the name unchanged. Because the name is lowercased before
        /// EndsWith, the looked-up suffixes only match if they are lowercase. For example, "room"
        /// with index 1 becomes "room" plus the first suffix.
        /// </summary>
        private string EnsureExtension(string fileName, int filterIndex)
        {
            // check that the user has a valid file extension, and add one
            // based on the file type if they didnt
            if ((filterIndex == 1))
            {
                if ((fileName.ToLower().EndsWith(StringTable.LookupString(339)) == false))
                {
                    fileName = (fileName + StringTable.LookupString(339));
                    return fileName;
                }
            }
            if ((filterIndex == 2))
            {
                if ((fileName.ToLower().EndsWith(StringTable.LookupString(348)) == false))
                {
                    fileName = (fileName + StringTable.LookupString(348));
                }
            }
            return fileName;
        }
        
        /// <summary>
        /// FileMode.Create truncates an existing file. Names ending in the default extension are
        /// wrapped in an encrypting stream, and the wrapper comes first so the caller writes
        /// through it.
        /// </summary>
        private Stream[] OpenWriteStreams(string fileName)
        {
            Stream fileStream = null;
            Stream encryptingStream = null;
            fileStream = System.IO.File.Open(fileName, FileMode.Create, FileAccess.Write, FileShare.Write);
            if (fileName.ToLower().EndsWith(StringTable.LookupString(287)))
            {
                encryptingStream = SecureSerializer.CreateEncryptingStream(fileStream);
                return new Stream[] {
                        encryptingStream,
                        fileStream};
            }
            return new Stream[] {
                    fileStream};
        }
        
        /// <summary>
        /// Any failure to open or wrap the file is swallowed here; the user sees a message and the
        /// method returns null instead of an array.
        /// </summary>
        private Stream[] OpenReadStreams(string fileName)
        {
            try
            {
                Stream decryptingStream = null;
                Stream fileStream = System.IO.File.Open(fileName, FileMode.Open, FileAccess.Read);
                if (fileName.ToLower().EndsWith(StringTable.LookupString(287)))
                {
                    decryptingStream = SecureSerializer.CreateDecryptingStream(fileStream);
                    return new Stream[] {
                            decryptingStream,
                            fileStream};
                }
                return new Stream[] {
                        fileStream};
            }
            catch (Exception)
            {
            }
            MessageBoxResult result = MessageBoxHelper.Show(StringTable.LookupString(357));
            return null;
        }
        
        /// <summary>
        /// Returns the dialog's file name, not the one EnsureExtension may have extended, or null
        /// when the dialog is not confirmed or the user declines to overwrite.
        /// </summary>
        public virtual string FormatTable(int positionCount, int[] channels, ChannelLocation[] channelLocations, IDictionary<string, object> properties, string currentFileName, int curveLength)
        {
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.Filter = GetFileFilter();
            saveFileDialog1.DefaultExt = GetDefaultExtension();
            // the dialog does not prompt; overwriting is confirmed below
            saveFileDialog1.OverwritePrompt = false;
            // if we already have a file to write to
            // set the name to that file so that we don't create a new one if its
            // the same path as the current one
            if ((currentFileName != null))
            {
                // An existing current file is pre-selected so saving to the same path is the
                // default choice; otherwise the dialog opens in the default folder.
                if ((System.IO.File.Exists(currentFileName) == true))
                {
                    saveFileDialog1.FileName = currentFileName;
                }
                else
                {
                    saveFileDialog1.InitialDirectory = GetDefaultDirectory();
                }
            }
            else
            {
                saveFileDialog1.InitialDirectory = GetDefaultDirectory();
            }
            bool? dialogResult = FileDialogHelper.ShowSaveFileDialog(saveFileDialog1);
            // Only an explicit true result proceeds; false or null falls through to return null.
            if (((dialogResult.GetValueOrDefault() == true) 
                        && dialogResult.HasValue))
            {
                string fileName = EnsureExtension(saveFileDialog1.FileName, saveFileDialog1.FilterIndex);
                // OverwritePrompt is off, so this is the only overwrite check, and it tests the
                // extended name because that is the file that will be created.
                if ((System.IO.File.Exists(fileName) == true))
                {
                    string message = (fileName + StringTable.LookupString(480));
                    MessageBoxResult answer = MessageBox.Show(message, StringTable.LookupString(567), MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.Yes);
                    if ((answer == MessageBoxResult.No))
                    {
                        return null;
                    }
                }
                Stream[] streams = null;
                try
                {
                    streams = OpenWriteStreams(fileName);
                    // need to make sure the stream are closed
                    this.WriteCurveFile(streams[0], positionCount, channels, channelLocations, properties, curveLength);
                }
                finally
                {
                    // Runs even when opening or writing throws; streams stays null if
                    // OpenWriteStreams failed. The wrapper is closed before the underlying file
                    // stream.
                    if (streams != null)
                    {
                        for (int i = 0; (i < streams.Length); i = (i + 1))
                        {
                            if ((streams[i] != null))
                            {
                                streams[i].Close();
                            }
                        }
                    }
                }
                // return the file selection
                return saveFileDialog1.FileName;
            }
            return null;
        }
        
        /// <summary>
        /// Without a current file, the open dialog starts in the default folder.
        /// </summary>
        public virtual string FormatMessage(CalibrationController controller, int curveLength)
        {
            return this.FormatMessage(controller, null, curveLength);
        }
        
        /// <summary>
        /// Returns the first selected file name. A cancelled dialog throws instead of returning
        /// null, so callers must catch. Multiselect is on, but the header formats read only
        /// FileName while other filters load all FileNames.
        /// </summary>
        public virtual string FormatMessage(CalibrationController controller, string currentFileName, int curveLength)
        {
            System.Windows.Forms.OpenFileDialog openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            openFileDialog1.Filter = GetFileFilter();
            openFileDialog1.DefaultExt = GetDefaultExtension();
            openFileDialog1.Multiselect = true;
            if ((currentFileName != null))
            {
                if ((System.IO.File.Exists(currentFileName) == true))
                {
                    openFileDialog1.FileName = currentFileName;
                }
                else
                {
                    openFileDialog1.InitialDirectory = GetDefaultDirectory();
                }
            }
            else
            {
                openFileDialog1.InitialDirectory = GetDefaultDirectory();
            }
            System.Windows.Forms.DialogResult dialogResult = FileDialogHelper.ShowOpenFileDialog(openFileDialog1);
            if ((dialogResult == System.Windows.Forms.DialogResult.OK))
            {
                if (((openFileDialog1.FilterIndex == 1) 
                            || (openFileDialog1.FilterIndex == 2)))
                {
                    Stream[] streams = null;
                    try
                    {
                        streams = this.OpenReadStreams(openFileDialog1.FileName);
                        // need to make sure the streams are closed
                        StreamReader reader = new StreamReader(streams[0]);
                        // read the file parameters
                        EqCurveData curveData = this.ParseCurveData(reader);
                        // A null result means ParseCurveData already showed its message. This
                        // throw, like the length check below, is not caught in this method: the
                        // streams are closed and the exception reaches the caller.
                        if ((curveData == null))
                        {
                            throw new Exception();
                        }
                        // verify that the curve lengths match
                        if ((curveData.CurveLength != curveLength))
                        {
                            // A file must use the caller's curve length; for example, a file with
                            // 8192 samples per curve is rejected when curveLength is 16384.
                            throw new Exception(StringTable.LookupString(599));
                        }
                        // Failures from here on are shown to the user and swallowed.
                        // ResetCalibration runs before reading, so a failure partway through
                        // leaves only the curves already passed to the controller.
                        try
                        {
                            // check the configuration, then clear the current data and read the curves
                            if (controller.ValidateTrimConfiguration(curveData))
                            {
                                controller.ResetCalibration();
                                this.ReadCurveValues(controller, reader, curveData);
                                // Levels and LevelChannels are set only by a version 2 header, so
                                // older files pass nulls here.
                                controller.SaveLevelConfig(curveData.Levels, curveData.LevelChannels);
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBoxResult result = MessageBoxHelper.Show(StringTable.LookupString(724) + ex.Message);
                        }
                    }
                    finally
                    {
                        if (streams != null)
                        {
                            for (int i = 0; (i < streams.Length); i = (i + 1))
                            {
                                if ((streams[i] != null))
                                {
                                    // Close errors are ignored so one failing stream does not stop
                                    // the others from closing or mask an exception already in
                                    // flight.
                                    try
                                    {
                                        streams[i].Close();
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Calibration is reset before any plain sample file is read, so a file that
                    // fails to parse leaves only the earlier files loaded.
                    controller.ResetCalibration();
                    try
                    {
                        this.LoadCurveFiles(controller, openFileDialog1.FileNames);
                    }
                    catch (Exception ex)
                    {
                        MessageBoxResult result = MessageBoxHelper.Show(StringTable.LookupString(724) + ex.Message);
                    }
                }
            }
            else
            {
                // Cancelling the open dialog is reported as an exception carrying a looked-up
                // message.
                throw new Exception(StringTable.LookupString(580));
            }
            return openFileDialog1.FileName;
        }
        
        /// <summary>
        /// channelCount is the last entry of channels plus one, so channels must be ascending. For
        /// example, {0,1,2,5} gives 6, and six speaker-type lines are written. The header is a
        /// single line so ParseCurveData can read it back with one ReadLine.
        /// </summary>
        protected virtual void WriteCurveFile(Stream stream, int positionCount, int[] channels, ChannelLocation[] channelLocations, IDictionary<string, object> properties, int curveLength)
        {
            int channelCount = (channels[(channels.Length - 1)] + 1);
            StreamWriter writer = new StreamWriter(stream);
            writer.Write(StringTable.LookupString(767));
            writer.Write(StringTable.LookupString(800));
            for (int i = 0; (i < channels.Length); i = (i + 1))
            {
                writer.Write(StringTable.LookupString(819), channels[i]);
            }
            writer.Write(StringTable.LookupString(828));
            for (int j = 0; (j < channels.Length); j = (j + 1))
            {
                // Locations are indexed by channel number, not by j, so channelLocations needs an
                // entry for the highest listed channel.
                writer.Write(StringTable.LookupString(819), (int)channelLocations[channels[j]]);
            }
            if ((properties != null))
            {
                IEnumerator<string> e = properties.Keys.GetEnumerator();
                try
                {
                    while (e.MoveNext())
                    {
                        string k = e.Current;
                        // Each property becomes one key/value field; array values are joined by
                        // FormatValue, and a null value is formatted as empty text.
                        writer.Write(string.Format(StringTable.LookupString(849), k, EqualizerFileIO.FormatValue(properties[k])));
                    }
                }
                finally
                {
                    if ((e != null))
                    {
                        e.Dispose();
                    }
                }
            }
            // Ends the header line. The next lines are the channel count, position count, curve
            // length and one speaker type per channel slot, in the order ParseCurveData reads
            // them.
            writer.WriteLine();
            writer.WriteLine(channelCount.ToString());
            writer.WriteLine(positionCount.ToString());
            writer.WriteLine(curveLength.ToString());
            for (int l = 0; (l < channelCount); l = (l + 1))
            {
                writer.WriteLine(((int)ChannelMeasurements.GetSpeakerType(l)).ToString());
            }
            // Sample data comes from the shared ChannelMeasurements state, not from the arguments;
            // only the counts are passed in.
            WriteCurveValues(positionCount, channelCount, writer);
            writer.Flush();
            // Closing the writer also closes the stream it wraps; FormatTable then closes the
            // streams again in its finally block.
            writer.Close();
        }
        
        /// <summary>
        /// Writes blocks position by position, with channels inner, skipping inactive channels, one
        /// invariant-culture sample per line. The reader expects a block for each slot whose
        /// speaker type is not SPEAKER_UNDETECTED, so active channels and detected speaker types
        /// must agree for a file to read back.
        /// </summary>
        protected static void WriteCurveValues(int positionCount, int channelCount, StreamWriter writer)
        {
            for (int position = 0; (position < positionCount); position = (position + 1))
            {
                for (int channel = 0; (channel < channelCount); channel = (channel + 1))
                {
                    if (ChannelMeasurements.IsChannelActive(channel))
                    {
                        PositionMeasurement measurement = ChannelMeasurements.GetMeasurement(channel, position);
                        // The number of lines written is the curve's own sample count, and
                        // ReadCurveValues reads CurveLength lines per block, so the two must be
                        // equal.
                        float[] values = measurement.Curve.GetSamples();
                        for (int g = 0; (g < values.Length); g = (g + 1))
                        {
                            writer.WriteLine(values[g].ToString(CultureInfo.InvariantCulture));
                            writer.Flush();
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// null stays null, float and int arrays are joined with the table separator, and any other
        /// value uses its own ToString.
        /// </summary>
        protected static string FormatValue(object value)
        {
            if ((value == null))
            {
                return null;
            }
            float[] floats = value as float[];
            if ((floats != null))
            {
                return EqualizerFileIO.JoinFloats(floats);
            }
            int[] integers = value as int[];
            if ((integers != null))
            {
                return EqualizerFileIO.JoinIntegers(integers);
            }
            return value.ToString();
        }
        
        /// <summary>
        /// A null array gives an empty string; an empty array also gives an empty string.
        /// </summary>
        protected static string JoinIntegers(int[] values)
        {
            if ((values == null))
            {
                return ("");
            }
            int count = values.Length;
            string[] parts = new string[count];
            for (int e = 0; (e < count); e = (e + 1))
            {
                parts[e] = values[e].ToString();
            }
            return string.Join(StringTable.LookupString(866), parts);
        }
        
        /// <summary>
        /// Unlike the sample lines, these values are formatted with the current culture, so the
        /// decimal separator depends on the machine that wrote them.
        /// </summary>
        protected static string JoinFloats(float[] values)
        {
            if ((values == null))
            {
                return ("");
            }
            int count = values.Length;
            string[] parts = new string[count];
            for (int e = 0; (e < count); e = (e + 1))
            {
                parts[e] = values[e].ToString();
            }
            return string.Join(StringTable.LookupString(866), parts);
        }
        
        /// <summary>
        /// Detects the format from the first line: version 2 when it starts with one marker,
        /// version 0 when it equals another, and version -1 when it does not start with a third
        /// marker, in which case the line itself is the channel count. Any exception, including the
        /// one from a null first line of an empty file, shows a message and returns null.
        /// </summary>
        protected virtual EqCurveData ParseCurveData(StreamReader reader)
        {
            EqCurveData curveData = new EqCurveData();
            string line = reader.ReadLine();
            try
            {
                if (line.StartsWith(StringTable.LookupString(869)) == true)
                {
                    curveData.FileVersion = 2;
                    // Field 0 is the marker itself, so parsing starts at index 1. Each field is
                    // split on '=' and space, giving the key first and its values after it; for
                    // example, "K=1 2 3" gives three values. Keys that match none of the four
                    // lookups are ignored.
                    string[] fields = line.Split(new char[] {
                                '&'}, StringSplitOptions.RemoveEmptyEntries);
                    for (int index = 1; (index < fields.Length); index = (index + 1))
                    {
                        string[] parts = fields[index].Split(new char[] {
                                    '=',
                                    ' '}, StringSplitOptions.RemoveEmptyEntries);
                        if (parts[0].Equals(StringTable.LookupString(900)))
                        {
                            curveData.Channels = new int[(parts.Length - 1)];
                            for (int n = 1; (n < parts.Length); n = (n + 1))
                            {
                                curveData.Channels[(n - 1)] = int.Parse(parts[n]);
                            }
                        }
                        else
                        {
                            if (parts[0].Equals(StringTable.LookupString(917)))
                            {
                                curveData.ChannelLocations = new ChannelLocation[(parts.Length - 1)];
                                for (int n = 1; (n < parts.Length); n = (n + 1))
                                {
                                    curveData.ChannelLocations[(n - 1)] = ((ChannelLocation)(int.Parse(parts[n])));
                                }
                            }
                            else
                            {
                                if (parts[0].Equals(StringTable.LookupString(934)))
                                {
                                    curveData.Levels = new float[(parts.Length - 1)];
                                    for (int n = 1; (n < parts.Length); n = (n + 1))
                                    {
                                        curveData.Levels[(n - 1)] = float.Parse(parts[n]);
                                    }
                                }
                                else
                                {
                                    if (parts[0].Equals(StringTable.LookupString(977)))
                                    {
                                        curveData.LevelChannels = new int[(parts.Length - 1)];
                                        for (int n = 1; (n < parts.Length); n = (n + 1))
                                        {
                                            curveData.LevelChannels[(n - 1)] = int.Parse(parts[n]);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // In version 2 the channel count follows on its own line.
                    curveData.ChannelCount = int.Parse(reader.ReadLine());
                }
                else
                {
                    if ((line.Equals(StringTable.LookupString(1028)) == true))
                    {
                        // Versions 0 and -1 carry no channel list; ReadCurveValues then falls back
                        // to the controller's active channels.
                        curveData.FileVersion = 0;
                        curveData.ChannelCount = int.Parse(reader.ReadLine());
                        curveData.Channels = null;
                        curveData.ChannelLocations = null;
                    }
                    else
                    {
                        if ((line.StartsWith(StringTable.LookupString(1059)) == false))
                        {
                            curveData.FileVersion = -1;
                            curveData.ChannelCount = int.Parse(line);
                            curveData.Channels = null;
                            curveData.ChannelLocations = null;
                        }
                        else
                        {
                            throw new Exception(StringTable.LookupString(1088));
                        }
                    }
                }
                // All versions share this tail: position count, curve length, then one
                // speaker-type line per channel slot.
                curveData.PositionCount = int.Parse(reader.ReadLine());
                curveData.CurveLength = int.Parse(reader.ReadLine());
                curveData.SpeakerTypes = new VSpeakerType[curveData.ChannelCount];
                for (int index = 0; (index < curveData.ChannelCount); index = (index + 1))
                {
                    string typeLine = reader.ReadLine();
                    int type = int.Parse(typeLine);
                    curveData.SpeakerTypes[index] = ((VSpeakerType)(type));
                }
            }
            catch (Exception)
            {
                MessageBoxResult result = MessageBoxHelper.Show(StringTable.LookupString(357));
                return null;
            }
            return curveData;
        }
        
        /// <summary>
        /// Curves are stored at positions offset by the controller's PositionNumber minus one; with
        /// PositionNumber 3 and two positions, steps run for positions 2 and 3. channelIndex walks
        /// the ascending Channels list in step with the slot index.
        /// </summary>
        protected virtual void ReadCurveValues(CalibrationController controller, StreamReader reader, EqCurveData curveData)
        {
            if ((curveData.Channels == null))
            {
                curveData.Channels = controller.ActiveChannels;
            }
            // Slots above the last listed channel are still read to keep the reader aligned, but
            // are never passed to the controller.
            int lastChannel = curveData.Channels[(curveData.Channels.Length - 1)];
            int firstPosition = (controller.PositionNumber - 1);
            int channelIndex;
            int position = 0;
            for (; (position < curveData.PositionCount); position = (position + 1))
            {
                channelIndex = 0;
                for (int index = 0; (index < curveData.ChannelCount); index = (index + 1))
                {
                    if ((curveData.SpeakerTypes[index] != VSpeakerType.SPEAKER_UNDETECTED))
                    {
                        float[] values = new float[curveData.CurveLength];
                        CultureInfo culture = CultureInfo.InvariantCulture;
                        // The first line of each block decides the culture used to parse the whole
                        // block: the invariant culture unless that line contains the looked-up
                        // marker.
                        string firstLine = reader.ReadLine();
                        if ((firstLine.Contains(StringTable.LookupString(1187)) == true))
                        {
                            culture = new CultureInfo(StringTable.LookupString(1190));
                        }
                        values[0] = float.Parse(firstLine, culture);
                        for (int n = 1; (n < curveData.CurveLength); n = (n + 1))
                        {
                            values[n] = float.Parse(reader.ReadLine(), culture);
                            // Only values after the first are checked for negative infinity; a
                            // match aborts the load through FormatMessage's message handler.
                            if (float.IsNegativeInfinity(values[n]))
                            {
                                throw new Exception(StringTable.LookupString(1201));
                            }
                        }
                        // For example, Channels {0,2} with three detected slots: slot 0 matches
                        // and is stored, slot 1's block is read and discarded, and slot 2 matches
                        // and is stored.
                        if (((index < (lastChannel + 1)) 
                                    && (curveData.Channels[channelIndex] == index)))
                        {
                            controller.RunCalibrationStep(values, (firstPosition + position), index, curveData.SpeakerTypes[index]);
                            channelIndex = (channelIndex + 1);
                        }
                    }
                    else
                    {
                        // Undetected slots have no block in the file, but a listed undetected
                        // channel still advances channelIndex so later matches line up.
                        if (((channelIndex < curveData.Channels.Length) 
                                    && (curveData.Channels[channelIndex] == index)))
                        {
                            channelIndex = (channelIndex + 1);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Each file holds one curve with one sample per line, parsed with the current culture. The
        /// file's index in the selection becomes its position, with channel 0 and SPEAKER_SMALL.
        /// Files whose line count is neither 8192 nor 16384 are skipped silently, and parse errors
        /// propagate to the caller.
        /// </summary>
        protected void LoadCurveFiles(CalibrationController controller, string[] fileNames)
        {
            for (int count = fileNames.Length, index = 0; (index < count); index = (index + 1))
            {
                List<string> lines = new List<string>();
                VSpeakerType speakerType = VSpeakerType.SPEAKER_SMALL;
                Stream stream = null;
                try
                {
                    stream = System.IO.File.OpenRead(fileNames[index]);
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        // if we got this far, we don't want the finally block to close the FileStream since the SR.Close() will do that for us
                        stream = null;
                        string line = reader.ReadLine();
                        while ((line != null))
                        {
                            lines.Add(line);
                            line = reader.ReadLine();
                        }
                    }
                }
                finally
                {
                    if ((stream != null))
                    {
                        stream.Dispose();
                    }
                }
                float[] values = new float[lines.Count];
                for (int n = 0; (n < lines.Count); n = (n + 1))
                {
                    values[n] = float.Parse(lines[n]);
                }
                if (((values.Length == 8192) 
                            || (values.Length == 16384)))
                {
                    controller.RunCalibrationStep(values, index, 0, speakerType);
                }
            }
        }
    }
    
    /// <summary>
    /// The static constructor registers resolve handlers and then loads an assembly by a name built
    /// from the executing assembly's simple name. When the runtime cannot find that name,
    /// OnAssemblyResolve supplies it from a decoded embedded resource. EnsureLoaded has no body;
    /// calling it only forces the static constructor to run.
    /// </summary>
    internal class EmbeddedAssemblyLoader
    {
        /// <summary>
        /// Assigned once in the static constructor and still null while that constructor runs, a
        /// case OnResourceResolve handles.
        /// </summary>
        private static readonly Assembly payloadAssembly;

        static EmbeddedAssemblyLoader()
        {
            // The handlers are attached before Assembly.Load so the load below can be satisfied by
            // OnAssemblyResolve.
            AppDomain.CurrentDomain.ResourceResolve += (OnResourceResolve);
            AppDomain.CurrentDomain.AssemblyResolve += (OnAssemblyResolve);
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            string resourceName = GetResourceName(executingAssembly);
            payloadAssembly = Assembly.Load(resourceName);
        }

        public EmbeddedAssemblyLoader()
        {
        }

        internal static void EnsureLoaded() { }
        
        /// <summary>
        /// Only names starting with the built resource name are handled. The manifest resource of
        /// that name is decoded by StreamDecoder and the resulting bytes loaded; any other request
        /// returns null so normal resolution failure continues.
        /// </summary>
        private static Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            string resourceName = GetResourceName(executingAssembly);
            if (args.Name.StartsWith(resourceName))
            {
                Stream stream = executingAssembly.GetManifestResourceStream(resourceName);
                byte[] data = StreamDecoder.DecodeWithFallback(97L, stream);
                return Assembly.Load(data);
            }
            else
            {
                return null;
            }
        }
        
        /// <summary>
        /// Takes the text before the first comma of the full name and appends "&amp;"; for example,
        /// "Sample, Culture=neutral, PublicKeyToken=null" gives "Sample&amp;".
        /// </summary>
        private static string GetResourceName(Assembly assembly)
        {
            string name = assembly.FullName;
            int comma = name.IndexOf(',');
            if (comma >= 0)
            {
                name = name.Substring(0, comma);
            }
            return (name + "&");
        }

        /// <summary>
        /// Returns the payload assembly only when it has a resource with exactly the requested
        /// name; before the payload is loaded this returns null.
        /// </summary>
        private static Assembly OnResourceResolve(object sender, ResolveEventArgs args)
        {
            if (payloadAssembly != null)
            {
                foreach (string resourceName in payloadAssembly.GetManifestResourceNames())
                {
                    if (resourceName == args.Name)
                        return payloadAssembly;
                }
                return null;
            }
            return payloadAssembly;
        }
    }
}
