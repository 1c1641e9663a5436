/*
 * Builds a calibration report on disk from the measurement options. The constructor loads the
 * measured curves into a ReportData, resets the data folder's template copy and empties the report
 * folder that every later file is written into. Generate then builds an XML tree holding the
 * target curve, the measurement count and one entry per reported speaker, saves the device logo
 * and its thumbnail, and renders curve charts for each channel. It turns the tree into the report
 * text through LabelTemplate, writes it, and can open it. Opening clears a registry value that a
 * background thread sets back to 1 after 15 seconds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Lanteno.MultEQ4;
using Microsoft.Win32;
using App.Xml;
using MicrophoneStorage;

namespace App.Calibration {
	public class ReportGenerator {
		/// <summary>
		/// Width in pixels of the logo thumbnail; its height is scaled to keep the logo's aspect
		/// ratio.
		/// </summary>
		private const int ThumbnailWidth = 100;

		/// <summary>
		/// Factor applied to SpeakerLookup.GetDistance when the delay unit is feet, so 10 becomes
		/// 11.26.
		/// </summary>
		private const float MsToFeet = 1.126f;

		/// <summary>
		/// Factor applied when the delay unit is meters, so 10 becomes 3.432.
		/// </summary>
		private const float MsToMeters = 0.3432f;

		/// <summary>
		/// Length of each of the four buffers that options.GetCurves fills per channel.
		/// </summary>
		private const int CurveLength = 1728;

		private readonly Size logoSize = new Size(400, 100);

		private ScreenOptions options;

		private ReportData reportData;

		/// <summary>
		/// After the constructor this is the report subfolder, and file names are concatenated
		/// directly onto it rather than joined with Path.Combine.
		/// </summary>
		private string outputFolder;

		/// <summary>
		/// Passed to LabelTemplate.IsDraft in Generate.
		/// </summary>
		private bool includeDetails;

		/// <summary>
		/// Shared with the thread running RestoreRegistryFlag, which writes through and closes this
		/// key.
		/// </summary>
		private RegistryKey registryKey;

		private int savedRegistryValue;

		/// <summary>
		/// Curves are loaded before any folder work. Each construction deletes and recopies the
		/// template tree from the startup folder, then points outputFolder at an emptied report
		/// subfolder.
		/// </summary>
		public ReportGenerator(ScreenOptions options) {
			this.options = options;
			reportData = new ReportData();
			LoadCurves();
			outputFolder = FileSystemHelper.DataFolder;

			if (!Directory.Exists(outputFolder)) {
				Directory.CreateDirectory(outputFolder);
			}

			if (Directory.Exists(outputFolder + StringTable.GetString(1819))) {
				DeleteDirectoryTree(new DirectoryInfo(outputFolder + StringTable.GetString(1819)));
			}

			Directory.CreateDirectory(outputFolder + StringTable.GetString(1819));
			CopyDirectory(new DirectoryInfo(Application.StartupPath + StringTable.GetString(1819)),
				new DirectoryInfo(outputFolder + StringTable.GetString(1819)));
			outputFolder = Path.Combine(outputFolder, StringTable.GetString(2491));
			if (Directory.Exists(outputFolder)) {
				// Delete failures are ignored, so any files that could not be removed stay in the
				// folder until a later write overwrites them.
				try {
					Directory.Delete(outputFolder, true);
				} catch (Exception) {
				}
			}

			Directory.CreateDirectory(outputFolder);
		}

		/// <summary>
		/// Copies files and subfolders recursively and overwrites existing files. Files already in
		/// the target that are absent from the source are left in place.
		/// </summary>
		protected void CopyDirectory(DirectoryInfo source, DirectoryInfo target) {
			if (!Directory.Exists(target.FullName)) {
				Directory.CreateDirectory(target.FullName);
			}
			FileInfo[] files = source.GetFiles();
			foreach (FileInfo fileInfo in files) {
				fileInfo.CopyTo(Path.Combine(target.ToString(), fileInfo.Name), true);
			}
			DirectoryInfo[] directories = source.GetDirectories();
			foreach (DirectoryInfo directoryInfo2 in directories) {
				DirectoryInfo directoryInfo3 = target.CreateSubdirectory(directoryInfo2.Name);
				CopyDirectory(directoryInfo2, directoryInfo3);
			}
		}

		/// <summary>
		/// Attributes are reset to Normal so read-only files can be deleted. Children go first
		/// because the non-recursive Directory.Delete needs an empty folder.
		/// </summary>
		protected void DeleteDirectoryTree(DirectoryInfo directory) {
			FileInfo[] files = directory.GetFiles();
			foreach (FileInfo fileInfo in files) {
				File.SetAttributes(fileInfo.FullName, FileAttributes.Normal);
				File.Delete(fileInfo.FullName);
			}
			DirectoryInfo[] directories = directory.GetDirectories();
			foreach (DirectoryInfo subDirectory in directories) {
				DeleteDirectoryTree(subDirectory);
			}
			Directory.Delete(directory.FullName);
		}

		public bool IncludeDetails {
			set {
				includeDetails = value;
			}
		}

		public void Generate() {
			Generate(true);
		}

		/// <summary>
		/// Only this overload can skip opening the report; the parameterless one always opens it.
		/// </summary>
		public void Generate(bool openReport) {
			XmlNodeWrapper root = new XmlNodeWrapper(StringTable.GetString(1429));
			string text = StringTable.GetString(1446);
			string text2 = null;
			string tollerance = null;
			// Both strings arrive through ref parameters; the tolerance is written to the tree
			// unchanged.
			options.GetTargetCurve(ref text2, ref tollerance);
			root.AppendElement(StringTable.GetString(1461), text);
			root.AppendElement(StringTable.GetString(1478), text2);
			root.AppendElement(StringTable.GetString(1495), tollerance);
			root.AppendElement(StringTable.GetString(1514), options.MeasurementCount - 1);
			string[] channelNames = options.ChannelNames;
			IMultEQDevice device = options.Device;
			DelayUnit delayUnit = options.Settings.DelayUnit;
			// Any delay unit other than the three handled leaves the unit label empty.
			string format = "";
			switch (delayUnit) {
			case DelayUnit.FEET:
				format = StringTable.GetString(1533);
				break;
			case DelayUnit.METERS:
				format = StringTable.GetString(1538);
				break;
			case DelayUnit.MILLISECONDS:
				format = StringTable.GetString(1541);
				break;
			}
			XmlNodeWrapper speakersElement = root.AppendElement(StringTable.GetString(1546));
			int[] channels = options.Channels;
			int[] reportChannels = options.Config.ChannelOrder;
			if (reportChannels != null) {
				List<int> list = new List<int>();
				// A null ChannelOrder keeps every channel; otherwise the options order is kept
				// and unlisted channels are dropped.
				for (int i = 0; i < channels.Length; i++) {
					if (Array.IndexOf(reportChannels, channels[i]) != -1) {
						list.Add(channels[i]);
					}
				}
				channels = list.ToArray();
			}
			for (int j = 0; j < channels.Length; j++) {
				int num = channels[j];
				// The speaker type decides the crossover text below.
				VSpeakerType vSpeakerType = SpeakerLookup.GetSpeakerType(num);
				XmlNodeWrapper speakerElement = speakersElement.AppendElement(StringTable.GetString(1563));
				speakerElement.SetAttribute(StringTable.GetString(1578), num);
				speakerElement.AppendElement(StringTable.GetString(1589), vSpeakerType);
				speakerElement.AppendElement(StringTable.GetString(1598), channelNames[num]);
				// Distances are read at position 0 and converted for feet or meters; milliseconds
				// pass through unchanged.
				float distance = SpeakerLookup.GetDistance(num, 0);
				switch (delayUnit) {
				case DelayUnit.FEET:
					distance *= MsToFeet;
					break;
				case DelayUnit.METERS:
					distance *= MsToMeters;
					break;
				}
				float delayResolution = device.GetDelayResolution(delayUnit);
				distance = RoundToResolution(distance, delayResolution);
				float trimLevel = RoundToResolution(options.GetTrimLevel(num), device.GetTrimLevelResolution());
				speakerElement.AppendElement(StringTable.GetString(1615), distance);
				speakerElement.AppendElement(StringTable.GetString(1632), format);
				speakerElement.AppendElement(StringTable.GetString(1657), trimLevel);
				string crossover;
				// Crossovers are kept by position in the active channels, not by channel number.
				int position = Array.IndexOf(options.Channels, num);
				// Large speakers get a fixed label. A crossover of 0 gets a different label; any
				// other value is written as its number.
				if (vSpeakerType == VSpeakerType.SPEAKER_LARGE) {
					crossover = StringTable.GetString(1666);
				} else if (options.GetCrossover(position) != 0) {
					crossover = options.GetCrossover(position).ToString();
				} else {
					crossover = StringTable.GetString(1673);
				}
				speakerElement.AppendElement(StringTable.GetString(1684), crossover);
			}
			Image image = device.GetLogo(logoSize, PixelFormat.Format24bppRgb);
			if (image != null) {
				root.AppendElement(StringTable.GetString(1703), 1);
				string path = outputFolder + StringTable.GetString(1724);
				image.Save(path, ImageFormat.Bmp);
				int thumbnailWidth = ThumbnailWidth;
				// Multiplying before the integer division keeps precision; a 400x100 logo gives a
				// 100x25 thumbnail.
				int thumbnailHeight = thumbnailWidth * image.Height / image.Width;
				Image.GetThumbnailImageAbort callback = ThumbnailAbort;
				Image thumbnail = image.GetThumbnailImage(thumbnailWidth, thumbnailHeight, callback, IntPtr.Zero);
				string path2 = outputFolder + StringTable.GetString(1761);
				thumbnail.Save(path2, ImageFormat.Bmp);
				image.Dispose();
				thumbnail.Dispose();
			}
			LabelTemplate builder = new LabelTemplate(root, LabelTemplate.RecordLimit.Unlimited);
			builder.InstallerName = StringTable.GetString(1800) + text;
			string templateFolder = Application.StartupPath + StringTable.GetString(1819) + text;
			string text3 = Path.Combine(FileSystemHelper.DataFolder, StringTable.GetString(1834));
			string text4 = Path.Combine(text3, text);
			// The template folder named by the report type must ship beside the executable, or
			// Generate stops here.
			if (!Directory.Exists(templateFolder)) {
				throw new ApplicationException(StringTable.GetString(1845));
			}
			// The copy runs only when the folder is missing, so an existing copy is not refreshed.
			if (!Directory.Exists(text3)) {
				CopyDirectory(new DirectoryInfo(Application.StartupPath + StringTable.GetString(1819)), new DirectoryInfo(text3));
			}
			builder.TemplateDirectory = text4;
			builder.IsDraft = includeDetails;
			builder.CreateGraph(reportData, System.Drawing.Color.Black, System.Drawing.Color.Red);
			SpectrumChart curveData = builder.Image;
			// Each channel gets images for positions 0 to reportData.MeasurementCount - 1, then
			// for position 32, the one LoadCurves fills.
			for (int n = 0; n < channels.Length; n++) {
				int channel = channels[n];
				for (int k = 0; k < reportData.MeasurementCount; k++) {
					SaveCurveImages(curveData, channel, k);
				}
				SaveCurveImages(curveData, channel, 32);
			}
			string report = builder.BuildLabel();
			WriteFile(StringTable.GetString(1912), report);
			if (openReport) {
				// The registry value is cleared before the report is launched, and the restore
				// thread resets it after the launch.
				DisableRegistryFlagTemporarily();
				System.Diagnostics.Process process = new System.Diagnostics.Process();
				process.StartInfo = new System.Diagnostics.ProcessStartInfo(outputFolder + StringTable.GetString(1912));
				process.Start();
			}
		}

		/// <summary>
		/// Always returns false, so thumbnail creation is never aborted.
		/// </summary>
		private bool ThumbnailAbort() {
			return false;
		}

		/// <summary>
		/// Produces four PNGs per position: small and large charts for the first two curve names.
		/// The other two loaded curves are not rendered here.
		/// </summary>
		private void SaveCurveImages(SpectrumChart curveData, int channel, int position) {
			SaveCurveImage(curveData, StringTable.GetString(1931), channel, position, true);
			SaveCurveImage(curveData, StringTable.GetString(1954), channel, position, true);
			SaveCurveImage(curveData, StringTable.GetString(1931), channel, position, false);
			SaveCurveImage(curveData, StringTable.GetString(1954), channel, position, false);
		}

		/// <summary>
		/// Only measured channels are loaded, each at position 32, while ChannelCount covers every
		/// active channel.
		/// </summary>
		private void LoadCurves() {
			foreach (int current in options.MeasuredChannels) {
				LoadCurve(current, 32);
			}
			reportData.ChannelCount = options.Channels.Length;
			reportData.MeasurementCount = 0;
		}

		private void LoadCurve(int channel, int position) {
			float[] b = new float[CurveLength];
			float[] d = new float[CurveLength];
			float[] a = new float[CurveLength];
			float[] c = new float[CurveLength];
			int num = 0;
			// The count returned through num is not used.
			options.GetCurves(b, d, a, c, channel, position, ref num);
			reportData.AddCurve(StringTable.GetString(1931), channel, position, b);
			reportData.AddCurve(StringTable.GetString(1954), channel, position, d);
			reportData.AddCurve(StringTable.GetString(1975), channel, position, a);
			reportData.AddCurve(StringTable.GetString(1998), channel, position, c);
		}

		/// <summary>
		/// FileMode.Create replaces any existing file of the same name.
		/// </summary>
		private void WriteFile(string fileName, byte[] content) {
			FileStream fileStream = new FileStream(outputFolder + fileName, FileMode.Create);
			fileStream.Write(content, 0, content.Length);
			fileStream.Close();
		}

		private void WriteFile(string fileName, string content) {
			StreamWriter streamWriter = new StreamWriter(outputFolder + fileName);
			streamWriter.Write(content);
			streamWriter.Close();
		}

		/// <summary>
		/// Chart settings are reread from the device config on each call and stay set on the shared
		/// chart for later calls.
		/// </summary>
		private void SaveCurveImage(SpectrumChart curveData, string curveName, int channel, int position, bool small) {
			ILantenoMultEQDevice iLantenoMultEQDevice = options.Device as ILantenoMultEQDevice;
			if (iLantenoMultEQDevice != null) {
				object configValue = iLantenoMultEQDevice.GetConfigValue(StringTable.GetString(2019));
				// LargeSize becomes true only when the config value is a boxed bool equal to true.
				if (configValue != null && typeof(bool) == configValue.GetType() && (bool)configValue) {
					curveData.LargeSize = true;
				} else {
					curveData.LargeSize = false;
				}
				configValue = iLantenoMultEQDevice.GetConfigValue(StringTable.GetString(2072));
				if (configValue != null) {
					try {
						// The unboxing cast succeeds only for a boxed float. Any other type
						// throws, the exception is swallowed, and the previous axis minimum stays.
						float rangeMinimum = (float)configValue;
						curveData.XAxisMin = rangeMinimum;
					} catch {
					}
				}
				configValue = iLantenoMultEQDevice.GetConfigValue(StringTable.GetString(2129));
				if (configValue != null) {
					try {
						float rangeMaximum = (float)configValue;
						curveData.XAxisMax = rangeMaximum;
					} catch {
					}
				}
			}
			// A null image means nothing is written for this curve, channel and position.
			Image image = curveData.RenderChart(curveName, channel, position, small);
			if (image != null) {
				using (MemoryStream memoryStream = new MemoryStream()) {
					string fileName;
					if (small) {
						fileName = string.Format(StringTable.GetString(2180), curveName, channel, position);
					} else {
						fileName = string.Format(StringTable.GetString(2235), curveName, channel, position);
					}
					image.Save(memoryStream, ImageFormat.Png);
					WriteFile(fileName, memoryStream.ToArray());
				}
				image.Dispose();
			}
		}

		/// <summary>
		/// Tries the current-user key first and the local-machine key second. Only an int value is
		/// remembered and set to 0.
		/// </summary>
		private void DisableRegistryFlagTemporarily() {
			try {
				registryKey = null;
				savedRegistryValue = 0;
				registryKey = Registry.CurrentUser.OpenSubKey(StringTable.GetString(2292), true);
				if (registryKey == null) {
					registryKey = Registry.LocalMachine.OpenSubKey(StringTable.GetString(2292), true);
				}
				if (registryKey != null) {
					object value = registryKey.GetValue(StringTable.GetString(2466));
					if (value is int) {
						savedRegistryValue = (int)value;
						registryKey.SetValue(StringTable.GetString(2466), 0);
					}
				}
				// The restore thread starts only if a nonzero value was saved; every exception in
				// this method is swallowed.
				if (savedRegistryValue != 0) {
					System.Threading.Thread thread = new System.Threading.Thread(RestoreRegistryFlag);
					thread.Start();
				}
			} catch (Exception) {
			}
		}

		/// <summary>
		/// After 15 seconds it writes 1, not the saved value, then closes the key; exceptions are
		/// swallowed.
		/// </summary>
		private void RestoreRegistryFlag() {
			try {
				System.Threading.Thread.Sleep(15000);
				if (registryKey != null) {
					registryKey.SetValue(StringTable.GetString(2466), 1);
				}
				registryKey.Close();
			} catch (Exception) {
			}
		}

		/// <summary>
		/// Resolutions are matched by exact float equality. Math.Round uses its default
		/// midpoint-to-even rule, so 2.5 at resolution 1 gives 2.
		/// </summary>
		private float RoundToResolution(float value, float resolution) {
			if (resolution == 1f) {
				return (float)Math.Round((double)value, 0);
			}
			if (resolution == 0.1f) {
				return (float)Math.Round((double)value, 1);
			}
			if (resolution == 0.01f) {
				return (float)Math.Round((double)value, 2);
			}
			if (resolution == 0.5f) {
				// Fractional part, never negative: for -1.2 it is 0.8, so the result is the
				// ceiling, -1. With 3.2 the result is 3, with 3.3 it is 3.5 and with 3.8 it is 4.
				double num = (double)value - Math.Floor((double)value);
				if (num < 0.25) {
					return (float)Math.Floor((double)value);
				}
				if (num < 0.75) {
					return (float)Math.Floor((double)value) + 0.5f;
				}
				return (float)Math.Ceiling((double)value);
			} else {
				// Any other resolution rounds to a multiple of it; at 0.25, 1.3 becomes round(5.2)
				// times 0.25, which is 1.25.
				return resolution * (float)Math.Round((double)(value / resolution));
			}
		}
	}
}
