/*
 * Exports designed FIR filter sets to disk in many text, encrypted and binary layouts, chosen
 * through one shared save dialog. SaveFilters is the entry point: it fills the dialog's filter
 * list from the device's format array, maps the chosen 1-based FilterIndex back into that same
 * array, and dispatches to a writer. Most writers open a file, hand it to a StreamWriter, and run
 * helpers that quantize, resample, reverse or encrypt copies of the taps before formatting them.
 * Several exporters derive extra file names by inserting text near the end of the chosen path, so
 * one save can produce many files.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows;
using Lanteno.MultEQ4;
using Lanteno.Security;

namespace Calibration
{
	
	public static class FilterExporter
	{
		
		/// <summary>
		/// Type initializer. It runs once, before the first use of any FilterExporter member.
		/// </summary>
		static FilterExporter()
		{
			// The static field initializer for saveDialog runs before this body, so the dialog
			// already exists here. AddExtension makes the dialog append the selected filter's
			// extension when the typed name has none.
			FilterExporter.saveDialog.AddExtension = true;
			// If this verification throws, the type initializer fails, and every later use of
			// FilterExporter throws TypeInitializationException.
			SignatureVerification.VerifyAssembly(Assembly.GetExecutingAssembly());
		}

		/// <summary>
		/// Formats the value with the looked-up format string and left-pads it with '0' to eight
		/// characters. It then writes the first eight characters as four two-character pairs, each
		/// preceded by the same separator string. WriteTiConfig calls this once per word, so every
		/// word takes the same width on its line.
		/// </summary>
		private static void WriteHexBytes(StreamWriter writer, int value)
		{
			string hex = value.ToString(StringTable.LookupString(6060)).PadLeft(8, '0');
			writer.Write(StringTable.LookupString(866));
			writer.Write(hex.Substring(0, 2));
			writer.Write(StringTable.LookupString(866));
			writer.Write(hex.Substring(2, 2));
			writer.Write(StringTable.LookupString(866));
			writer.Write(hex.Substring(4, 2));
			writer.Write(StringTable.LookupString(866));
			writer.Write(hex.Substring(6, 2));
		}

		/// <summary>
		/// Scales each coefficient by 2.1474836E+09 and XORs it with a fixed constant. From the
		/// second word on, it also XORs in the previous coefficient's scaled value, so decoding
		/// word i requires the plain value of word i-1. Input is expected to stay below 1.0 in
		/// magnitude so that the scaled product fits in an int.
		/// </summary>
		private static int[] EncryptCoefficients(float[] values)
		{
			int[] result = new int[values.Length];
			// An empty array throws IndexOutOfRangeException here, because result[0] is written
			// unconditionally.
			result[0] = (int)(values[0] * 2.1474836E+09f) ^ -1376553501;
			for (int i = 1; i < result.Length; i++)
			{
				// The chain uses the previous input value, not the previous output word. For
				// example, word 2 depends on values[2] and values[1] only.
				result[i] = (int)(values[i] * 2.1474836E+09f) ^ (int)(values[i - 1] * 2.1474836E+09f) ^ -1376553501;
			}
			return result;
		}

		/// <summary>
		/// Converts floats to integers scaled by 8388607 and returns one word per input. If any
		/// magnitude exceeds 1, it first normalizes the caller's array in place and reports the
		/// peak. Callers therefore pass a copy when the original taps must stay unchanged.
		/// </summary>
		private static int[] ToFixedPoint(float[] values)
		{
			int[] result = new int[values.Length];
			float peak = 0f;
			for (int i = 0; i < values.Length; i++)
			{
				peak = Math.Max(peak, Math.Abs(values[i]));
			}
			// Only a peak strictly above 1 triggers normalization, so a peak of exactly 1.0 is
			// left alone. Dividing by the peak makes the largest magnitude 1. For example, a peak
			// of 2.0 turns 1.0 into 0.5 and -2.0 into -1.0.
			if (peak > 1f)
			{
				for (int i = 0; i < values.Length; i++)
				{
					values[i] = values[i] / peak;
				}
				// The message shows the peak before normalization, so the user can see how much
				// gain was removed.
				string message = StringTable.LookupString(6063) + peak.ToString();
				MessageBoxHelper.Show(message);
			}
			for (int i = 0; i < result.Length; i++)
			{
				// The cast truncates toward zero. For example, 0.5 * 8388607 = 4194303.5 becomes
				// 4194303, and -1.0 becomes -8388607.
				result[i] = (int)(values[i] * 8.388607E+06f);
			}
			return result;
		}

		/// <summary>
		/// Same scaling and in-place normalization as ToFixedPoint, but the output has at least 256
		/// words. Words past the input stay 0. For example, 200 taps give 256 words with the last
		/// 56 zero, while 300 taps give exactly 300 words.
		/// </summary>
		private static int[] ToPaddedFixedPoint(float[] values)
		{
			int length = 256;
			if (values.Length > 256)
			{
				length = values.Length;
			}
			int[] result = new int[length];
			float peak = 0f;
			for (int i = 0; i < result.Length; i++)
			{
				result[i] = 0;
			}
			for (int i = 0; i < values.Length; i++)
			{
				peak = Math.Max(peak, Math.Abs(values[i]));
			}
			if (peak > 1f)
			{
				for (int i = 0; i < values.Length; i++)
				{
					values[i] = values[i] / peak;
				}
				string message = StringTable.LookupString(6063) + peak.ToString();
				MessageBoxHelper.Show(message);
			}
			// Only the first values.Length words are filled, which leaves the zero tail produced
			// by the padding.
			for (int i = 0; i < values.Length; i++)
			{
				result[i] = (int)(values[i] * 8.388607E+06f);
			}
			return result;
		}

		private static byte[] IntToBytes(int value)
		{
			return BitConverter.GetBytes(value);
		}

		/// <summary>
		/// Writes each tap's four float bytes through a keyed ECB stream. That stream wraps a
		/// FloatEncodingStream, which formats them into the text file together with the channel
		/// index and sample rate.
		/// </summary>
		private static void WriteEncodedHeader(string path, float[] taps, int channel, int sampleRate)
		{
			Stream file = null;
			try
			{
				file = File.Open(path, FileMode.Create);
				using (StreamWriter writer = new StreamWriter(file))
				{
					// The StreamWriter now owns the file and closes it on dispose. Clearing the
					// local stops the finally block from closing it a second time; the finally
					// block closes the file only if the StreamWriter constructor threw.
					file = null;
					FloatEncodingStream encoder = new FloatEncodingStream(writer, channel, sampleRate);
					Stream output = SecureSerializer.CreateEcbWriteStream(encoder);
					for (int i = 0; i < taps.Length; i++)
					{
						output.Write(BitConverter.GetBytes(taps[i]), 0, 4);
					}
					// The ECB stream is closed while the writer is still open, so anything it
					// holds back still reaches the writer before the writer and file are disposed.
					output.Close();
				}
			}
			finally
			{
				if (file != null)
				{
					file.Close();
				}
			}
		}

		/// <summary>
		/// Writes the taps as raw float bytes, four per tap, through a keyed write stream from
		/// SecureSerializer over the created file.
		/// </summary>
		private static void WriteEncryptedFloats(string path, float[] taps)
		{
			byte[] bytes = new byte[taps.Length * 4];
			// BlockCopy copies the floats' in-memory bytes, so the byte order follows the host
			// machine.
			Buffer.BlockCopy(taps, 0, bytes, 0, bytes.Length);
			Stream file = null;
			try
			{
				file = File.Open(path, FileMode.Create);
				using (Stream output = SecureSerializer.CreateKeyedWriteStream(file))
				{
					file = null;
					output.Write(bytes, 0, bytes.Length);
				}
			}
			finally
			{
				if (file != null)
				{
					file.Close();
				}
			}
		}

		/// <summary>
		/// Creates or truncates the file at path and delegates the formatting to the StreamWriter
		/// overload. It uses the same ownership hand-off as the other file writers.
		/// </summary>
		private static void WriteTiConfig(string path, int[] words, int lineNumber, bool appendTrailer)
		{
			Stream file = null;
			try
			{
				file = File.Open(path, FileMode.Create);
				using (StreamWriter writer = new StreamWriter(file))
				{
					file = null;
					WriteTiConfig(writer, words, lineNumber, appendTrailer);
				}
			}
			finally
			{
				if (file != null)
				{
					file.Close();
				}
			}
		}

		/// <summary>
		/// Writes four words per line. Each line starts with the looked-up prefix followed by
		/// either the current line label or, when lineNumber is -1, the prefix a second time. For
		/// example, 8 words with lineNumber 45 produce lines labeled 45 and 46.
		/// </summary>
		private static void WriteTiConfig(StreamWriter writer, int[] words, int lineNumber, bool appendTrailer)
		{
			for (int i = 0; i < words.Length; i++)
			{
				if (i % 4 == 0)
				{
					writer.Write(StringTable.LookupString(6108));
					// Any negative value other than -1 also takes the else branch, because the
					// test is lineNumber > -1.
					if (lineNumber > -1)
					{
						writer.Write(lineNumber.ToString(StringTable.LookupString(6060)));
					}
					else
					{
						writer.Write(StringTable.LookupString(6108));
					}
				}
				FilterExporter.WriteHexBytes(writer, words[i]);
				// A line is terminated only after its fourth word, so a word count that is not a
				// multiple of 4 leaves the last line open. The trailer or the final WriteLine then
				// continues or ends it.
				if ((i + 1) % 4 == 0)
				{
					if (lineNumber > -1)
					{
						// The label advances only when labels are in use, so -1 stays -1 for every
						// line.
						lineNumber++;
					}
					writer.WriteLine(StringTable.LookupString(866));
				}
			}
			// The trailer adds two labeled lines, each holding a single zero word, then a fixed
			// line and two blank lines.
			if (appendTrailer)
			{
				writer.Write(StringTable.LookupString(6111));
				FilterExporter.WriteHexBytes(writer, 0);
				writer.WriteLine();
				writer.Write(StringTable.LookupString(6120));
				FilterExporter.WriteHexBytes(writer, 0);
				writer.WriteLine();
				writer.WriteLine(StringTable.LookupString(6129));
				writer.WriteLine();
				writer.WriteLine();
			}
			writer.WriteLine();
		}

		/// <summary>
		/// Writes one value per line, formatted with the looked-up format string under the
		/// invariant culture so the decimal separator does not depend on the user's locale.
		/// </summary>
		private static void WriteFloats(StreamWriter writer, float[] values)
		{
			for (int i = 0; i < values.Length; i++)
			{
				writer.WriteLine(values[i].ToString(StringTable.LookupString(6184), CultureInfo.InvariantCulture));
			}
		}

		/// <summary>
		/// Writes one table for a single sample rate. Null entries are skipped, but the remaining
		/// channels keep their original indices in their headings. For example, [a, null, b] with
		/// 32 taps each gives a header counting 32 taps and 2 channels, then sections for channels
		/// 0 and 2.
		/// </summary>
		private static void WriteNecTable(StreamWriter writer, short[][] channels, int sampleRate)
		{
			int lastIndex = -1;
			int tapCount = -1;
			int channelCount = 0;
			for (int i = 0; i < channels.Length; i++)
			{
				if (channels[i] != null)
				{
					// The tap count is taken from the last non-null channel. The caller builds
					// every channel with the same length, so any channel would give the same
					// value.
					lastIndex = i;
					channelCount++;
					tapCount = channels[i].Length;
				}
			}
			// With no channels, a fixed two-line placeholder is written instead of a table.
			if (channelCount == 0)
			{
				writer.WriteLine(StringTable.LookupString(6189) + sampleRate + StringTable.LookupString(6240));
				writer.WriteLine(StringTable.LookupString(6069));
				return;
			}
			writer.WriteLine(StringTable.LookupString(6277) + sampleRate.ToString() + StringTable.LookupString(6318) + tapCount + StringTable.LookupString(6321) + channelCount + StringTable.LookupString(6324));
			for (int channel = 0; channel < channels.Length; channel++)
			{
				bool isLast = channel == lastIndex;
				short[] taps = channels[channel];
				if (taps != null)
				{
					writer.WriteLine(StringTable.LookupString(6335) + channel + StringTable.LookupString(6358));
					for (int j = 0; j < tapCount; j++)
					{
						string prefix = StringTable.LookupString(6385);
						writer.Write(prefix + taps[j].ToString(StringTable.LookupString(6184), CultureInfo.InvariantCulture));
						// Every value except the last value of the last channel is followed by the
						// separator string, so the list has no trailing separator.
						if (isLast && j == taps.Length - 1)
						{
							writer.WriteLine();
						}
						else
						{
							writer.WriteLine(StringTable.LookupString(1187));
						}
					}
				}
			}
			writer.WriteLine(StringTable.LookupString(6388));
		}

		/// <summary>
		/// Writes an optional header comment followed by one float per line. It uses the same
		/// ownership hand-off as the other file writers.
		/// </summary>
		private static void WriteFloatFile(string path, string header, float[] values)
		{
			Stream file = null;
			try
			{
				file = File.Open(path, FileMode.Create);
				using (StreamWriter writer = new StreamWriter(file))
				{
					file = null;
					FilterExporter.WriteHeaderComment(writer, header);
					FilterExporter.WriteFloats(writer, values);
				}
			}
			finally
			{
				if (file != null)
				{
					file.Close();
				}
			}
		}

		private static void WriteHeaderComment(StreamWriter writer, string header)
		{
			// A null or empty header writes nothing at all, not even the newline.
			if (header == null)
			{
				return;
			}
			if (header.Length <= 0)
			{
				return;
			}
			StringBuilder builder = new StringBuilder();
			builder.Append(StringTable.LookupString(6393));
			builder.Append(header);
			// The replacement runs over the whole builder, so it also applies to the prefix that
			// was just added.
			builder.Replace(StringTable.LookupString(6398), StringTable.LookupString(6401));
			builder.Append(Environment.NewLine);
			writer.Write(builder.ToString());
		}

		/// <summary>
		/// Builds the dialog's filter string with one entry per format, in the array's order,
		/// joined by the separator. SaveFilters relies on this order matching when it maps
		/// FilterIndex back to a format.
		/// </summary>
		private static string BuildFileFilter(SaveFormat[] formats)
		{
			StringBuilder builder = new StringBuilder();
			for (int i = 0; i < formats.Length; i++)
			{
				if (i > 0)
				{
					builder.Append(StringTable.LookupString(6408));
				}
				switch (formats[i])
				{
				case SaveFormat.TIEncrypted:
					builder.Append(StringTable.LookupString(6411));
					break;
				// These three formats share one description, so the user picks between them only
				// by their position in the list.
				case SaveFormat.TIConfig:
				case SaveFormat.TIConfig2:
				case SaveFormat.TIConfigSolvimex:
					builder.Append(StringTable.LookupString(6506));
					break;
				case SaveFormat.TIConfigOld:
					builder.Append(StringTable.LookupString(6595));
					break;
				case SaveFormat.Lanteno:
					builder.Append(StringTable.LookupString(6684));
					break;
				case SaveFormat.Float:
					builder.Append(StringTable.LookupString(6771));
					break;
				case SaveFormat.Lanteno_H:
					builder.Append(StringTable.LookupString(6842));
					break;
				case SaveFormat.Lear_IXVIVAN:
					builder.Append(StringTable.LookupString(6895));
					break;
				case SaveFormat.ALFC_XML:
					builder.Append(StringTable.LookupString(6952));
					break;
				case SaveFormat.ALFC_TXT:
					builder.Append(StringTable.LookupString(7035));
					break;
				case SaveFormat.MRATE3_TXT:
					builder.Append(StringTable.LookupString(7122));
					break;
				case SaveFormat.MRATE3_XML:
					builder.Append(StringTable.LookupString(7211));
					break;
				case SaveFormat.RENESAS_BIN:
					builder.Append(StringTable.LookupString(7296));
					break;
				case SaveFormat.PhoneTunerFloat:
					builder.Append(StringTable.LookupString(7379));
					break;
				case SaveFormat.NecHeaderFile:
					builder.Append(StringTable.LookupString(7474));
					break;
				}
			}
			return builder.ToString();
		}

		/// <summary>
		/// Writes seven fixed header lines, then blocks for filter slots 0, 4, 6, 2 and 3 in that
		/// order. Each block holds the resampled taps in reverse order, padded at the front to a
		/// fixed length. A missing slot's block is skipped entirely. The filters array needs at
		/// least seven entries.
		/// </summary>
		private static void WriteReversedTaps(StreamWriter writer, FIRFilter[] filters, int[] channelTypes)
		{
			writer.WriteLine(StringTable.LookupString(7539));
			writer.WriteLine(StringTable.LookupString(7729));
			writer.WriteLine(StringTable.LookupString(7754));
			writer.WriteLine(StringTable.LookupString(7849));
			writer.WriteLine(StringTable.LookupString(7940));
			writer.WriteLine(StringTable.LookupString(8033));
			writer.WriteLine(StringTable.LookupString(8130));
			FIRFilter filter = null;
			filter = filters[0];
			if (filter != null)
			{
				float[] taps = FilterResampler.ResampleTaps(filter, 44100);
				// Counts down from the block size. When the resampled array is shorter, the first
				// positions become filler lines. For example, 800 taps in an 890 block give 90
				// filler lines, then taps[799] down to taps[0].
				for (int i = 890; i > 0; i--)
				{
					if (taps.Length < i)
					{
						writer.WriteLine(StringTable.LookupString(8229));
					}
					else
					{
						writer.Write(taps[i - 1].ToString(CultureInfo.InvariantCulture));
						writer.WriteLine(StringTable.LookupString(1187));
					}
				}
			}
			filter = filters[4];
			if (filter != null)
			{
				float[] taps = FilterResampler.ResampleTaps(filter, 44100);
				for (int i = 512; i > 0; i--)
				{
					if (taps.Length < i)
					{
						writer.WriteLine(StringTable.LookupString(8229));
					}
					else
					{
						writer.Write(taps[i - 1].ToString(CultureInfo.InvariantCulture));
						writer.WriteLine(StringTable.LookupString(1187));
					}
				}
			}
			filter = filters[6];
			if (filter != null)
			{
				float[] taps = FilterResampler.ResampleTaps(filter, 44100);
				for (int i = 512; i > 0; i--)
				{
					if (taps.Length < i)
					{
						writer.WriteLine(StringTable.LookupString(8229));
					}
					else
					{
						writer.Write(taps[i - 1].ToString(CultureInfo.InvariantCulture));
						writer.WriteLine(StringTable.LookupString(1187));
					}
				}
			}
			filter = filters[2];
			if (filter != null)
			{
				float[] taps = FilterResampler.ResampleTaps(filter, 44100);
				for (int i = 890; i > 0; i--)
				{
					if (taps.Length < i)
					{
						writer.WriteLine(StringTable.LookupString(8229));
					}
					else
					{
						writer.Write(taps[i - 1].ToString(CultureInfo.InvariantCulture));
						writer.WriteLine(StringTable.LookupString(1187));
					}
				}
			}
			filter = filters[3];
			if (filter != null)
			{
				// This slot is resampled to a different rate from the others and uses a 160-line
				// block.
				float[] taps = FilterResampler.ResampleTaps(filter, 1378);
				for (int i = 160; i > 0; i--)
				{
					if (taps.Length < i)
					{
						writer.WriteLine(StringTable.LookupString(8229));
					}
					else
					{
						writer.Write(taps[i - 1].ToString(CultureInfo.InvariantCulture));
						writer.WriteLine(StringTable.LookupString(1187));
					}
				}
			}
		}

		/// <summary>
		/// Writes an XML document with one section per filter slot, in the order below. Slots 0, 1,
		/// 4 and 5 are written as two target-curve arrays computed from their taps; slots 2 and 3
		/// as their first designLength raw taps. Slots that are missing, out of range or have null
		/// taps are skipped.
		/// </summary>
		public static void ExportAlfcXml(string path, FIRFilter[] filters, bool omitChannelThree)
		{
			Stream file = null;
			try
			{
				file = File.Open(path, FileMode.Create);
				using (StreamWriter writer = new StreamWriter(file))
				{
					file = null;
					writer.WriteLine(StringTable.LookupString(8232));
					writer.WriteLine(StringTable.LookupString(8277));
					writer.WriteLine(StringTable.LookupString(8517));
					int curveLength = 0;
					string name;
					int[] order = null;
					// When omitChannelThree is set, slot 3 is dropped from the order, so its
					// section is never written.
					if (omitChannelThree)
					{
						order = new int[]
						{
							2,
							0,
							1,
							4,
							5
						};
					}
					else
					{
						order = new int[]
						{
							2,
							3,
							0,
							1,
							4,
							5
						};
					}
					for (int k = 0; k < order.Length; k++)
					{
						int index = order[k];
						if (index <= order.Length)
						{
							if (index < filters.Length && filters[index] != null && filters[index].taps != null)
							{
								bool hasCurve = false;
								switch (index)
								{
								case 0:
									name = StringTable.LookupString(8554);
									hasCurve = true;
									// The curve length is a quarter of the design length. For
									// example, a 1024-tap design gives a 256-point curve alongside
									// the fixed 128-point curve.
									curveLength = filters[index].designLength / 4;
									break;
								case 1:
									name = StringTable.LookupString(8557);
									hasCurve = true;
									curveLength = filters[index].designLength / 4;
									break;
								case 2:
									name = StringTable.LookupString(8562);
									break;
								case 3:
									name = StringTable.LookupString(8575);
									break;
								case 4:
									name = StringTable.LookupString(8582);
									hasCurve = true;
									curveLength = filters[index].designLength / 4;
									break;
								case 5:
									name = StringTable.LookupString(8585);
									hasCurve = true;
									curveLength = filters[index].designLength / 4;
									break;
								default:
									name = StringTable.LookupString(8590);
									break;
								}
								writer.Write(StringTable.LookupString(8621));
								writer.Write(name);
								writer.WriteLine(StringTable.LookupString(8624));
								if (hasCurve)
								{
									// The 128-point array is written first, then the
									// designLength/4 array, each inside its own element block.
									float[][] curves = new float[2][];
									curves[0] = new float[curveLength];
									curves[1] = new float[128];
									TargetCurveCalculator.CalculateTargetCurve(filters[index].taps, filters[index].designLength, curves[0], curves[1]);
									writer.WriteLine(StringTable.LookupString(8627));
									for (int l = 0; l < curves[1].Length; l++)
									{
										writer.Write(StringTable.LookupString(8650));
										writer.Write(curves[1][l].ToString(StringTable.LookupString(6184), CultureInfo.InvariantCulture));
										writer.WriteLine(StringTable.LookupString(8665));
									}
									writer.WriteLine(StringTable.LookupString(8682));
									writer.WriteLine(StringTable.LookupString(8707));
									for (int m = 0; m < curves[0].Length; m++)
									{
										writer.Write(StringTable.LookupString(8650));
										writer.Write(curves[0][m].ToString(StringTable.LookupString(6184), CultureInfo.InvariantCulture));
										writer.WriteLine(StringTable.LookupString(8665));
									}
									writer.WriteLine(StringTable.LookupString(8744));
								}
								else
								{
									// Only the first designLength taps are written, even if the
									// taps array is longer.
									float[] taps = filters[index].taps;
									for (int t = 0; t < filters[index].designLength; t++)
									{
										writer.Write(StringTable.LookupString(8650));
										writer.Write(taps[t].ToString(StringTable.LookupString(6184), CultureInfo.InvariantCulture));
										writer.WriteLine(StringTable.LookupString(8665));
									}
								}
								writer.Write(StringTable.LookupString(8783));
								writer.Write(name);
								writer.WriteLine(StringTable.LookupString(8624));
							}
						}
					}
					writer.WriteLine(StringTable.LookupString(8788));
					writer.WriteLine(StringTable.LookupString(8827));
				}
			}
			finally
			{
				if (file != null)
				{
					file.Close();
				}
			}
		}

		/// <summary>
		/// Writes five float text files per filter slot: stages 3, 2, 1 and 0 from the stage
		/// designer, plus the combined chain. Stage lengths and the analyzer come from device
		/// configuration when it is available; otherwise the defaults below are used.
		/// </summary>
		public static void ExportMrate3Txt(string path, FIRFilter[] filters, ILantenoMultEQDevice device)
		{
			int[][] stageLengths = null;
			if (device != null)
			{
				object value = device.GetConfigValue(StringTable.LookupString(1755));
				if (value != null)
				{
					stageLengths = (value as int[][]);
				}
			}
			// The default gives 8 slots, each with stage lengths {256, 256, 256, 239}. A
			// configured array is rejected if it has no rows or its first row does not hold
			// exactly 4 lengths. Slot indices index stageLengths directly, so filters must not
			// have more entries than it has rows.
			if (stageLengths == null)
			{
				stageLengths = new int[8][];
				for (int e = 0; e < 8; e++)
				{
					stageLengths[e] = new int[4];
					stageLengths[e][0] = 256;
					stageLengths[e][1] = 256;
					stageLengths[e][2] = 256;
					stageLengths[e][3] = 239;
				}
			}
			else if (stageLengths.Length == 0 || stageLengths[0].Length != 4)
			{
				throw new ApplicationException(StringTable.LookupString(8870));
			}
			ILoudspeakerAnalyzer analyzer = null;
			if (device != null)
			{
				object choice = device.GetConfigValue(StringTable.LookupString(1808));
				// A missing configuration value selects Mrate3ConfigChoice.None. Without a device,
				// the analyzer, channel filters and active-channel flags stay null.
				analyzer = MrateConfigFactory.SelectConfig((choice == null) ? Mrate3ConfigChoice.None : ((Mrate3ConfigChoice)choice));
			}
			for (int i = 0; i < filters.Length; i++)
			{
				if (filters[i] != null && filters[i].taps != null)
				{
					string name;
					switch (i)
					{
					case 0:
						name = StringTable.LookupString(8554);
						break;
					case 1:
						name = StringTable.LookupString(8557);
						break;
					case 2:
						name = StringTable.LookupString(8562);
						break;
					case 3:
						name = StringTable.LookupString(8575);
						break;
					case 4:
						name = StringTable.LookupString(8582);
						break;
					case 5:
						name = StringTable.LookupString(8585);
						break;
					default:
						name = StringTable.LookupString(8590);
						break;
					}
					float[][] channelFilters = null;
					bool[] activeChannels = null;
					if (device != null)
					{
						VSpeakerType speakerType = ChannelMeasurements.GetSpeakerType(i);
						channelFilters = MrateConfigFactory.GetChannelFilters(i, speakerType, filters[i].sampleRate, analyzer, device, device);
						activeChannels = MrateConfigFactory.GetActiveChannels(i, speakerType, filters[i].sampleRate, analyzer, device, device);
					}
					// DesignStageFilters fills offsets with one value per stage.
					// ReverseFilterChain later needs the same array to rebuild the combined
					// response.
					int[] offsets = new int[stageLengths[i].Length];
					float[][] stages = FirDesigner.DesignStageFilters(filters[i], stageLengths[i], channelFilters, activeChannels, offsets);
					// Files are written only when the designer returns exactly one array per stage
					// length. Otherwise this slot produces no output.
					if (stages != null && stages.Length == stageLengths[i].Length)
					{
						float[] stage3 = stages[3];
						float[] stage2 = stages[2];
						float[] stage1 = stages[1];
						float[] stage0 = stages[0];
						// Each name is built by inserting the separator, the channel name, the
						// separator and the stage suffix before the last four characters of path.
						// The path is therefore assumed to end in a four-character extension such
						// as ".txt", giving "out" + sep + name + sep + suffix + ".txt".
						string fileName = path.Insert(path.Length - 4, StringTable.LookupString(9066));
						fileName = fileName.Insert(fileName.Length - 4, name);
						fileName = fileName.Insert(fileName.Length - 4, StringTable.LookupString(9066));
						fileName = fileName.Insert(fileName.Length - 4, StringTable.LookupString(9069));
						FilterExporter.WriteFloats(fileName, stage3);
						fileName = path.Insert(path.Length - 4, StringTable.LookupString(9066));
						fileName = fileName.Insert(fileName.Length - 4, name);
						fileName = fileName.Insert(fileName.Length - 4, StringTable.LookupString(9066));
						fileName = fileName.Insert(fileName.Length - 4, StringTable.LookupString(9076));
						FilterExporter.WriteFloats(fileName, stage2);
						fileName = path.Insert(path.Length - 4, StringTable.LookupString(9066));
						fileName = fileName.Insert(fileName.Length - 4, name);
						fileName = fileName.Insert(fileName.Length - 4, StringTable.LookupString(9066));
						fileName = fileName.Insert(fileName.Length - 4, StringTable.LookupString(9091));
						FilterExporter.WriteFloats(fileName, stage1);
						fileName = path.Insert(path.Length - 4, StringTable.LookupString(9066));
						fileName = fileName.Insert(fileName.Length - 4, name);
						fileName = fileName.Insert(fileName.Length - 4, StringTable.LookupString(9066));
						fileName = fileName.Insert(fileName.Length - 4, StringTable.LookupString(9108));
						FilterExporter.WriteFloats(fileName, stage0);
						float[] combined = FirDesigner.ReverseFilterChain(stages, channelFilters, offsets);
						fileName = path.Insert(path.Length - 4, StringTable.LookupString(9066));
						fileName = fileName.Insert(fileName.Length - 4, name);
						fileName = fileName.Insert(fileName.Length - 4, StringTable.LookupString(9066));
						fileName = fileName.Insert(fileName.Length - 4, StringTable.LookupString(9117));
						FilterExporter.WriteFloats(fileName, combined);
					}
				}
			}
		}

		/// <summary>
		/// Creates or truncates the file and writes one float per line. It uses the same ownership
		/// hand-off as the other file writers.
		/// </summary>
		private static void WriteFloats(string path, float[] values)
		{
			Stream file = null;
			try
			{
				file = File.Open(path, FileMode.Create);
				using (StreamWriter writer = new StreamWriter(file))
				{
					file = null;
					FilterExporter.WriteFloats(writer, values);
				}
			}
			finally
			{
				if (file != null)
				{
					file.Close();
				}
			}
		}

		/// <summary>
		/// Works like the text stage export, but writes every slot's stages 0 to 3 into one XML
		/// document. Section names come from matching channelNames[i] against known strings, so
		/// channelNames needs an entry for every slot that has taps.
		/// </summary>
		public static void ExportMrate3Xml(string path, FIRFilter[] filters, string[] channelNames, ILantenoMultEQDevice device)
		{
			int[][] stageLengths = null;
			if (device != null)
			{
				object value = device.GetConfigValue(StringTable.LookupString(1755));
				if (value != null)
				{
					stageLengths = (value as int[][]);
				}
			}
			if (stageLengths == null)
			{
				stageLengths = new int[8][];
				for (int e = 0; e < 8; e++)
				{
					stageLengths[e] = new int[4];
					stageLengths[e][0] = 256;
					stageLengths[e][1] = 256;
					stageLengths[e][2] = 256;
					// The default last-stage length here is -1, not the 239 used by the text
					// export, and it is passed as-is to the stage designer.
					stageLengths[e][3] = -1;
				}
			}
			else if (stageLengths.Length == 0 || stageLengths[0].Length != 4)
			{
				throw new ApplicationException(StringTable.LookupString(8870));
			}
			ILoudspeakerAnalyzer analyzer = null;
			if (device != null)
			{
				object choice = device.GetConfigValue(StringTable.LookupString(1808));
				analyzer = MrateConfigFactory.SelectConfig((choice == null) ? Mrate3ConfigChoice.None : ((Mrate3ConfigChoice)choice));
			}
			Stream file = null;
			try
			{
				file = File.Open(path, FileMode.Create);
				using (StreamWriter writer = new StreamWriter(file))
				{
					file = null;
					writer.WriteLine(StringTable.LookupString(8232));
					writer.WriteLine(StringTable.LookupString(9124));
					writer.WriteLine(StringTable.LookupString(8517));
					for (int i = 0; i < filters.Length; i++)
					{
						if (filters[i] != null && filters[i].taps != null)
						{
							string name;
							if (channelNames[i].Equals(StringTable.LookupString(9368)))
							{
								name = StringTable.LookupString(8554);
							}
							else if (channelNames[i].Equals(StringTable.LookupString(9389)))
							{
								name = StringTable.LookupString(8557);
							}
							else if (channelNames[i].Equals(StringTable.LookupString(9412)))
							{
								name = StringTable.LookupString(8562);
							}
							else if (channelNames[i].Equals(StringTable.LookupString(9425)))
							{
								name = StringTable.LookupString(8575);
							}
							else if (channelNames[i].Equals(StringTable.LookupString(9444)))
							{
								name = StringTable.LookupString(8582);
							}
							else
							{
								if (!channelNames[i].Equals(StringTable.LookupString(9471)))
								{
									name = StringTable.LookupString(8590);
									break;
								}
								name = StringTable.LookupString(8585);
							}
							writer.Write(StringTable.LookupString(8621));
							writer.Write(name);
							writer.WriteLine(StringTable.LookupString(8624));
							float[][] channelFilters = null;
							bool[] activeChannels = null;
							if (device != null)
							{
								VSpeakerType speakerType = ChannelMeasurements.GetSpeakerType(i);
								channelFilters = MrateConfigFactory.GetChannelFilters(i, speakerType, filters[i].sampleRate, analyzer, device, device);
								activeChannels = MrateConfigFactory.GetActiveChannels(i, speakerType, filters[i].sampleRate, analyzer, device, device);
							}
							int[] offsets = new int[stageLengths[i].Length];
							float[][] stages = FirDesigner.DesignStageFilters(filters[i], stageLengths[i], channelFilters, activeChannels, offsets);
							if (stages != null && stages.Length == stageLengths[i].Length)
							{
								float[] stage3 = stages[3];
								float[] stage2 = stages[2];
								float[] stage1 = stages[1];
								float[] stage0 = stages[0];
								// The stage 3 array for this channel name is zero-padded to
								// exactly 256 values before it is written. A longer stage would
								// make Array.Copy throw.
								if (name.Equals(StringTable.LookupString(8575)))
								{
									float[] padded = new float[256];
									Array.Copy(stage3, 0, padded, 0, stage3.Length);
									stage3 = padded;
								}
								writer.WriteLine(StringTable.LookupString(9500));
								for (int t = 0; t < stage0.Length; t++)
								{
									writer.Write(StringTable.LookupString(8650));
									writer.Write(stage0[t].ToString(StringTable.LookupString(6184), CultureInfo.InvariantCulture));
									writer.WriteLine(StringTable.LookupString(8665));
								}
								writer.WriteLine(StringTable.LookupString(9513));
								writer.WriteLine(StringTable.LookupString(9528));
								for (int t = 0; t < stage1.Length; t++)
								{
									writer.Write(StringTable.LookupString(8650));
									writer.Write(stage1[t].ToString(StringTable.LookupString(6184), CultureInfo.InvariantCulture));
									writer.WriteLine(StringTable.LookupString(8665));
								}
								writer.WriteLine(StringTable.LookupString(9549));
								writer.WriteLine(StringTable.LookupString(9572));
								for (int t = 0; t < stage2.Length; t++)
								{
									writer.Write(StringTable.LookupString(8650));
									writer.Write(stage2[t].ToString(StringTable.LookupString(6184), CultureInfo.InvariantCulture));
									writer.WriteLine(StringTable.LookupString(8665));
								}
								writer.WriteLine(StringTable.LookupString(9591));
								writer.WriteLine(StringTable.LookupString(9612));
								for (int t = 0; t < stage3.Length; t++)
								{
									writer.Write(StringTable.LookupString(8650));
									writer.Write(stage3[t].ToString(StringTable.LookupString(6184), CultureInfo.InvariantCulture));
									writer.WriteLine(StringTable.LookupString(8665));
								}
								writer.WriteLine(StringTable.LookupString(9623));
								writer.Write(StringTable.LookupString(8783));
								writer.Write(name);
								writer.WriteLine(StringTable.LookupString(8624));
							}
						}
					}
					writer.WriteLine(StringTable.LookupString(8788));
					writer.WriteLine(StringTable.LookupString(9636));
				}
			}
			finally
			{
				if (file != null)
				{
					file.Close();
				}
			}
		}

		/// <summary>
		/// Maps 0 to 9 to their digit characters. Any other value, including negatives, becomes a
		/// space.
		/// </summary>
		public static char DigitToChar(int digit)
		{
			switch (digit)
			{
			case 0:
				return '0';
			case 1:
				return '1';
			case 2:
				return '2';
			case 3:
				return '3';
			case 4:
				return '4';
			case 5:
				return '5';
			case 6:
				return '6';
			case 7:
				return '7';
			case 8:
				return '8';
			case 9:
				return '9';
			default:
				return ' ';
			}
		}

		/// <summary>
		/// Writes a fixed binary image. First come five fixed-width character fields of 16, 16, 8,
		/// 16 and 16 bytes, then four one-byte counts. After that come 7 sections of five
		/// big-endian 32-bit coefficients each, so the stream always receives 76 + 140 = 216 bytes.
		/// </summary>
		public static void WriteRenesasBinary(SpeakerSettings[] settings, Stream stream)
		{
			char[] title = StringTable.LookupString(9683).ToCharArray();
			char[] timestamp = FilterExporter.BuildTimestamp();
			char[] version = StringTable.LookupString(9716).ToCharArray();
			char[] model = StringTable.LookupString(9733).ToCharArray();
			char[] description = StringTable.LookupString(9766).ToCharArray();
			int sectionCount = 7;
			int fullScaleCount = 3;
			int coefficientCount = 5;
			int formatVersion = 1;
			// WriteCharBytes reads exactly count characters, so each looked-up string must be at
			// least that long. The timestamp's sixteenth character is the default '\0'.
			FilterExporter.WriteCharBytes(title, 16, stream);
			FilterExporter.WriteCharBytes(timestamp, 16, stream);
			FilterExporter.WriteCharBytes(version, 8, stream);
			FilterExporter.WriteCharBytes(model, 16, stream);
			FilterExporter.WriteCharBytes(description, 16, stream);
			// Only the first byte of each int's BitConverter output is written. On a little-endian
			// host that is the low byte, so 7 becomes 0x07.
			stream.Write(BitConverter.GetBytes(sectionCount), 0, 1);
			stream.Write(BitConverter.GetBytes(fullScaleCount), 0, 1);
			stream.Write(BitConverter.GetBytes(coefficientCount), 0, 1);
			stream.Write(BitConverter.GetBytes(formatVersion), 0, 1);
			double[] numerator = new double[3];
			double[] denominator = new double[3];
			int fullScale = 536870912;
			int reducedScale = 8192;
			for (int p = 0; p < 7; p++)
			{
				// The first three sections use scale 536870912 and keep all 32 bits. Later
				// sections use scale 8192, and the 65535 mask keeps only the low 16 bits, so their
				// top two bytes are always zero.
				int scale = (p < 3) ? fullScale : reducedScale;
				int mask = (p < 3) ? (-1) : 65535;
				int a1 = 0;
				int a2 = 0;
				int b0 = scale;
				int b1 = 0;
				int b2 = 0;
				// Sections beyond the supplied settings become pass-through: b0 equals the scale
				// and the other coefficients are 0.
				if (p < settings.Length)
				{
					ResponseSolver.SmoothResponse(numerator, denominator, settings[p], 48000);
					// The feedback terms are scaled by twice the scale. For example, in a
					// full-scale section, denominator[1] = -0.5 gives a1 = -536870912, while
					// numerator[0] = 0.5 gives b0 = 268435456.
					a1 = (int)(scale * 2 * denominator[1]);
					a2 = (int)(scale * 2 * denominator[2]);
					b0 = (int)(scale * numerator[0]);
					b1 = (int)(scale * numerator[1]);
					b2 = (int)(scale * numerator[2]);
				}
				// Coefficients are written in the order b0, b1, b2, a1, a2.
				FilterExporter.WriteBigEndianInt(b0 & mask, stream);
				FilterExporter.WriteBigEndianInt(b1 & mask, stream);
				FilterExporter.WriteBigEndianInt(b2 & mask, stream);
				FilterExporter.WriteBigEndianInt(a1 & mask, stream);
				FilterExporter.WriteBigEndianInt(a2 & mask, stream);
			}
			stream.Flush();
		}

		/// <summary>
		/// Builds a 16-character local-time stamp laid out as YYMMDD HH:MM:SS in the first 15
		/// characters, with index 15 left as '\0'.
		/// </summary>
		public static char[] BuildTimestamp()
		{
			DateTime now = DateTime.Now;
			// The modulo keeps two digits of the year only while the year is in the 2000s.
			int year = now.Year % 2000;
			int month = now.Month;
			int day = now.Day;
			int hour = now.Hour;
			int minute = now.Minute;
			int second = now.Second;
			char[] result = new char[16];
			result[0] = (year >= 10) ? FilterExporter.DigitToChar(year / 10) : '0';
			result[1] = FilterExporter.DigitToChar(year % 10);
			// A value below 10 gets a leading '0'. For example, month 7 gives '0','7', and month
			// 11 gives '1','1'.
			result[2] = (month < 10) ? '0' : FilterExporter.DigitToChar(month / 10);
			result[3] = FilterExporter.DigitToChar(month % 10);
			result[4] = (day < 10) ? '0' : FilterExporter.DigitToChar(day / 10);
			result[5] = FilterExporter.DigitToChar(day % 10);
			result[6] = ' ';
			result[7] = (hour < 10) ? '0' : FilterExporter.DigitToChar(hour / 10);
			result[8] = FilterExporter.DigitToChar(hour % 10);
			result[9] = ':';
			result[10] = (minute < 10) ? ' ' : FilterExporter.DigitToChar(minute / 10);
			result[11] = FilterExporter.DigitToChar(minute % 10);
			result[12] = ':';
			result[13] = (second < 10) ? '0' : FilterExporter.DigitToChar(second / 10);
			result[14] = FilterExporter.DigitToChar(second % 10);
			return result;
		}

		/// <summary>
		/// Writes one byte per character for count characters. The byte is the first byte of the
		/// char's BitConverter output, which is the low byte on a little-endian host. This throws
		/// if chars has fewer than count entries.
		/// </summary>
		public static void WriteCharBytes(char[] chars, int count, Stream stream)
		{
			for (int i = 0; i < count; i++)
			{
				byte[] bytes = BitConverter.GetBytes(chars[i]);
				stream.Write(bytes, 0, 1);
			}
		}

		/// <summary>
		/// Reverses the BitConverter bytes. On a little-endian host this writes the most
		/// significant byte first, so 0x01020304 becomes 01 02 03 04.
		/// </summary>
		public static void WriteBigEndianInt(int value, Stream stream)
		{
			byte[] bytes = BitConverter.GetBytes(value);
			for (int i = 3; i >= 0; i--)
			{
				stream.Write(bytes, i, 1);
			}
		}

		/// <summary>
		/// Writes separate float text files per filter slot. Slots 0, 1, 4 and 5 get two
		/// target-curve files (256 and 128 points); the other slots get one file of their first
		/// designLength taps. All names are built by inserting text before the last four characters
		/// of path.
		/// </summary>
		public static void ExportAlfcTxt(string path, FIRFilter[] filters)
		{
			for (int c = 0; c < filters.Length; c++)
			{
				if (filters[c] != null && filters[c].taps != null)
				{
					string name;
					switch (c)
					{
					case 0:
						name = StringTable.LookupString(8554);
						break;
					case 1:
						name = StringTable.LookupString(8557);
						break;
					case 2:
						name = StringTable.LookupString(8562);
						break;
					case 3:
						name = StringTable.LookupString(8575);
						break;
					case 4:
						name = StringTable.LookupString(8582);
						break;
					case 5:
						name = StringTable.LookupString(8585);
						break;
					default:
						name = StringTable.LookupString(8590);
						break;
					}
					bool hasCurve = false;
					switch (c)
					{
					case 0:
					case 1:
					case 4:
					case 5:
						hasCurve = true;
						break;
					}
					if (hasCurve)
					{
						float[][] curves = new float[2][];
						curves[0] = new float[256];
						curves[1] = new float[128];
						// Unlike the XML export, the first curve here always has 256 points,
						// whatever the design length.
						TargetCurveCalculator.CalculateTargetCurve(filters[c].taps, filters[c].designLength, curves[0], curves[1]);
						string fileName = path.Insert(path.Length - 4, StringTable.LookupString(9066));
						fileName = fileName.Insert(fileName.Length - 4, name);
						fileName = fileName.Insert(fileName.Length - 4, StringTable.LookupString(9066));
						fileName = fileName.Insert(fileName.Length - 4, StringTable.LookupString(9069));
						FilterExporter.WriteFloats(fileName, curves[0]);
						fileName = path.Insert(path.Length - 4, StringTable.LookupString(9066));
						fileName = fileName.Insert(fileName.Length - 4, name);
						fileName = fileName.Insert(fileName.Length - 4, StringTable.LookupString(9066));
						fileName = fileName.Insert(fileName.Length - 4, StringTable.LookupString(9108));
						FilterExporter.WriteFloats(fileName, curves[1]);
					}
					else
					{
						string fileName = path.Insert(path.Length - 4, StringTable.LookupString(9066));
						fileName = fileName.Insert(fileName.Length - 4, name);
						// The copy trims the taps to the design length. taps must hold at least
						// designLength values.
						float[] taps = new float[filters[c].designLength];
						Array.Copy(filters[c].taps, taps, taps.Length);
						FilterExporter.WriteFloats(fileName, taps);
					}
				}
			}
		}

		/// <summary>
		/// Shows the save dialog with the device's formats, then writes the filters in the chosen
		/// format. Cancelling, or a null dialog result, returns without writing. Most formats
		/// return right after their own branch; the remaining per-file formats share the loop at
		/// the end.
		/// </summary>
		public static void SaveFilters(FIRFilter[] filters, int[] channelTypes, string[] channelNames, string header, ILantenoMultEQDevice device)
		{
			SaveFormat[] formats = device.GetSaveFormats();
			FilterExporter.saveDialog.Filter = BuildFileFilter(formats);
			bool? accepted = FileDialogHelper.ShowSaveFileDialog(FilterExporter.saveDialog);
			if (!accepted.HasValue || !accepted.Value)
			{
				return;
			}
			new WaitCursorScope();
			// FilterIndex is 1-based and follows the order in which BuildFileFilter listed the
			// formats, so index 1 maps to formats[0].
			SaveFormat saveFormat = formats[FilterExporter.saveDialog.FilterIndex - 1];
			if (saveFormat == SaveFormat.Lear_IXVIVAN)
			{
				string fileName = FilterExporter.saveDialog.FileName;
				Stream file = null;
				try
				{
					file = File.Open(fileName, FileMode.Create);
					using (StreamWriter writer = new StreamWriter(file))
					{
						file = null;
						FilterExporter.WriteReversedTaps(writer, filters, channelTypes);
					}
				}
				finally
				{
					if (file != null)
					{
						file.Close();
					}
				}
				return;
			}
			if (saveFormat == SaveFormat.ALFC_XML)
			{
				// Slot 3 stays in the XML only if some channel type equals 3.
				bool omitChannelThree = true;
				for (int k = 0; k < channelTypes.Length; k++)
				{
					if (channelTypes[k] == 3)
					{
						omitChannelThree = false;
						break;
					}
				}
				FilterExporter.ExportAlfcXml(FilterExporter.saveDialog.FileName, filters, omitChannelThree);
				return;
			}
			if (saveFormat == SaveFormat.ALFC_TXT)
			{
				FilterExporter.ExportAlfcTxt(FilterExporter.saveDialog.FileName, filters);
				return;
			}
			if (saveFormat == SaveFormat.MRATE3_TXT)
			{
				FilterExporter.ExportMrate3Txt(FilterExporter.saveDialog.FileName, filters, device);
				return;
			}
			if (saveFormat == SaveFormat.MRATE3_XML)
			{
				FilterExporter.ExportMrate3Xml(FilterExporter.saveDialog.FileName, filters, channelNames, device);
				return;
			}
			if (saveFormat == SaveFormat.RENESAS_BIN)
			{
				// If the device has no settings value, the method returns before any file is
				// created. Otherwise the value must be a SpeakerSettings array for the cast to
				// succeed.
				object settings = device.GetConfigValue(StringTable.LookupString(9799));
				if (settings == null)
				{
					return;
				}
				string fileName = FilterExporter.saveDialog.FileName;
				using (Stream file = File.Open(fileName, FileMode.Create))
				{
					FilterExporter.WriteRenesasBinary((SpeakerSettings[])settings, file);
				}
				return;
			}
			else
			{
				if (saveFormat == SaveFormat.NecHeaderFile)
				{
					// All non-null filters must share one design length, or an
					// ApplicationException is thrown. With no filters at all, the length stays -1
					// and is later clamped to 32.
					int tapLength = -1;
					for (int l = 0; l < filters.Length; l++)
					{
						if (filters[l] != null)
						{
							if (tapLength == -1)
							{
								tapLength = filters[l].designLength;
							}
							else if (filters[l].designLength != tapLength)
							{
								throw new ApplicationException(StringTable.LookupString(9844));
							}
						}
					}
					// The length is clamped to 32..512 and then rounded up to a multiple of 4. For
					// example, 130 becomes 132, 600 becomes 512 and 20 becomes 32.
					if (tapLength > 512)
					{
						tapLength = 512;
					}
					else if (tapLength < 32)
					{
						tapLength = 32;
					}
					int remainder = tapLength % 4;
					if (remainder != 0)
					{
						tapLength += 4 - remainder;
					}
					int[] sampleRates = new int[]
					{
						48000,
						44100,
						32000,
						24000,
						22050,
						16000,
						12000,
						11025,
						8000
					};
					string fileName = FilterExporter.saveDialog.FileName;
					Stream file = null;
					try
					{
						file = File.Open(fileName, FileMode.Create);
						using (StreamWriter writer = new StreamWriter(file))
						{
							file = null;
							for (int r = 0; r < sampleRates.Length; r++)
							{
								short[][] channels = new short[filters.Length][];
								for (int i = 0; i < filters.Length; i++)
								{
									if (filters[i] != null)
									{
										float[] taps = filters[i].taps;
										// The 48000 table uses the stored taps directly; every
										// other rate resamples from the filter.
										if (sampleRates[r] != 48000)
										{
											taps = FilterResampler.ResampleTaps(filters[i], sampleRates[r]);
										}
										short[] quantized = new short[tapLength];
										int count = Math.Min(tapLength, taps.Length);
										// Taps beyond the source length stay 0, and source taps
										// beyond tapLength are dropped.
										for (int j = 0; j < count; j++)
										{
											// The rounding goes half away from zero, because the
											// cast truncates toward zero. For example, 0.5 gives
											// 16383.5 + 0.5 = 16384, and -0.25 gives -8191.75 -
											// 0.5 = -8192.25, which becomes -8192.
											float rounding = (taps[j] >= 0f) ? 0.5f : (-0.5f);
											quantized[j] = (short)(taps[j] * 32767f + rounding);
										}
										channels[i] = quantized;
									}
								}
								FilterExporter.WriteNecTable(writer, channels, sampleRates[r]);
								// Tables are separated by one blank line, with none after the last
								// table.
								if (r < sampleRates.Length - 1)
								{
									writer.WriteLine();
								}
							}
						}
						return;
					}
					finally
					{
						if (file != null)
						{
							file.Close();
						}
					}
				}
				int fileCount;
				// These two formats write only slot 0 to the chosen name. Every other format
				// writes one file per slot.
				if (saveFormat == SaveFormat.TIEncrypted || saveFormat == SaveFormat.TIConfig)
				{
					fileCount = 1;
				}
				else
				{
					fileCount = filters.Length;
				}
				for (int channel = 0; channel < fileCount; channel++)
				{
					FIRFilter filter = filters[channel];
					if (filter != null)
					{
						// Working on a trimmed copy keeps the in-place normalization of the
						// fixed-point helpers from altering filter.taps.
						float[] taps = new float[filter.designLength];
						Array.Copy(filter.taps, taps, taps.Length);
						string fileName;
						if (fileCount > 1)
						{
							fileName = FilterExporter.saveDialog.FileName;
							// The slot index goes just before the extension. For example, "eq.cfg"
							// becomes "eq0.cfg" for slot 0.
							fileName = fileName.Insert(fileName.Length - Path.GetExtension(fileName).Length, channel.ToString());
						}
						else
						{
							fileName = FilterExporter.saveDialog.FileName;
						}
						switch (saveFormat)
						{
						case SaveFormat.TIEncrypted:
							FilterExporter.WriteTiConfig(fileName, FilterExporter.EncryptCoefficients(taps), 45, false);
							break;
						case SaveFormat.TIConfig:
							FilterExporter.WriteTiConfig(fileName, FilterExporter.ToFixedPoint(taps), 45, false);
							break;
						case SaveFormat.TIConfig2:
							FilterExporter.WriteTiConfig(fileName, FilterExporter.ToPaddedFixedPoint(taps), 45, true);
							break;
						case SaveFormat.TIConfigOld:
							FilterExporter.WriteTiConfig(fileName, FilterExporter.ToFixedPoint(taps), 63, false);
							break;
						case SaveFormat.TIConfigSolvimex:
						{
							// The chosen name gets the unresampled taps; two more files get the
							// 44100 and 32000 resampled versions, each with a suffix inserted
							// before the last four characters.
							FilterExporter.WriteTiConfig(fileName, FilterExporter.ToPaddedFixedPoint(taps), -1, true);
							float[] taps44 = FilterResampler.ResampleTaps(filter, 44100);
							// Overwriting taps with the 44100 version also discards any
							// normalization that ToPaddedFixedPoint applied to it in place.
							Array.Copy(taps44, taps, filter.designLength);
							string fileName44 = fileName.Insert(fileName.Length - 4, StringTable.LookupString(9984));
							FilterExporter.WriteTiConfig(fileName44, FilterExporter.ToPaddedFixedPoint(taps), -1, true);
							float[] resampled32 = FilterResampler.ResampleTaps(filter, 32000);
							float[] taps32 = new float[filter.designLength];
							Array.Copy(resampled32, taps32, filter.designLength);
							string fileName32 = fileName.Insert(fileName.Length - 4, StringTable.LookupString(9993));
							FilterExporter.WriteTiConfig(fileName32, FilterExporter.ToPaddedFixedPoint(taps32), -1, true);
							break;
						}
						case SaveFormat.Lanteno:
							FilterExporter.WriteEncryptedFloats(fileName, taps);
							break;
						case SaveFormat.Lanteno_H:
						{
							// Writes two encoded files, one tagged 48000 with the stored taps and
							// one tagged 44100 with the resampled taps. The second name gets its
							// suffix inserted two characters before the end.
							FilterExporter.WriteEncodedHeader(fileName, taps, channel, 48000);
							float[] taps44 = FilterResampler.ResampleTaps(filter, 44100);
							Array.Copy(taps44, taps, filter.designLength);
							string fileName44 = fileName.Insert(fileName.Length - 2, StringTable.LookupString(10000));
							FilterExporter.WriteEncodedHeader(fileName44, taps, channel, 44100);
							break;
						}
						case SaveFormat.Float:
						{
							// Writes four files with the same header: the stored taps, plus
							// resampled 44100, 32000 and 96000 versions, each trimmed to
							// designLength.
							FilterExporter.WriteFloatFile(fileName, header, taps);
							float[] resampled44 = FilterResampler.ResampleTaps(filter, 44100);
							float[] taps44 = new float[filter.designLength];
							Array.Copy(resampled44, taps44, filter.designLength);
							string fileName44 = fileName.Insert(fileName.Length - 4, StringTable.LookupString(10000));
							FilterExporter.WriteFloatFile(fileName44, header, taps44);
							float[] resampled32 = FilterResampler.ResampleTaps(filter, 32000);
							float[] taps32 = new float[filter.designLength];
							Array.Copy(resampled32, taps32, filter.designLength);
							string fileName32 = fileName.Insert(fileName.Length - 4, StringTable.LookupString(10007));
							FilterExporter.WriteFloatFile(fileName32, header, taps32);
							float[] resampled96 = FilterResampler.ResampleTaps(filter, 96000);
							float[] taps96 = new float[filter.designLength];
							Array.Copy(resampled96, taps96, filter.designLength);
							string fileName96 = fileName.Insert(fileName.Length - 4, StringTable.LookupString(10012));
							FilterExporter.WriteFloatFile(fileName96, header, taps96);
							break;
						}
						case SaveFormat.PhoneTunerFloat:
						{
							FilterExporter.WriteFloats(fileName, taps);
							int[] sampleRates = new int[]
							{
								44100,
								32000,
								24000,
								22050,
								16000,
								12000,
								11025,
								8000
							};
							for (int k = 0; k < sampleRates.Length; k++)
							{
								float[] resampled = FilterResampler.ResampleTaps(filter, sampleRates[k]);
								float[] rateTaps = new float[filter.designLength];
								Array.Copy(resampled, rateTaps, filter.designLength);
								// The separator and rate go before the last four characters. For
								// example, "eq0.txt" becomes "eq0" + sep + "44100" + ".txt".
								string rateFileName = fileName.Insert(fileName.Length - 4, StringTable.LookupString(9066) + sampleRates[k]);
								FilterExporter.WriteFloats(rateFileName, rateTaps);
							}
							break;
						}
						}
					}
				}
				return;
			}
		}

		/// <summary>
		/// This single dialog instance is shared by every call, so its filter and last file name
		/// carry over from one save to the next.
		/// </summary>
		private static Microsoft.Win32.SaveFileDialog saveDialog = new Microsoft.Win32.SaveFileDialog();
	}
}
