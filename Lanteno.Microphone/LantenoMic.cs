using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;

namespace Lanteno.Microphone
{
    /// <summary>
    /// A measurement microphone: its name, its sensitivity (dB) and its frequency response, read
    /// from a calibration file or, for the default microphone, flat.
    /// </summary>
    /// <remarks>
    /// The calibration file is text. Each line that begins with two numbers is a point: frequency
    /// in Hz and the microphone's response in dB (further columns, such as phase, are ignored). A
    /// line that names the sensitivity ("Sensitivity -38.5", "Sens Factor =-38.5dB, ...") gives
    /// the sensitivity in dB. Other lines (comments, headers) are skipped.
    /// </remarks>
    [DataContract]
    public partial class LantenoMic
    {
        private static readonly Regex NumberPattern = new Regex(@"[-+]?\d+(\.\d+)?([eE][-+]?\d+)?");
        private static readonly char[] Separators = new char[] { ' ', '\t', ',', ';' };

        [DataMember(Name = "FileName")]
        private string fileName;

        [DataMember(Name = "Version")]
        private Version version;

        [DataMember(Name = "Sensitivity")]
        private float sensitivity;

        [DataMember(Name = "UnbalancedAdjustment")]
        private float unbalancedAdjustment = float.NaN;

        [DataMember(Name = "PolarityIsInverted")]
        private bool polarityIsInverted;

        /// <summary>
        /// The calibration points, sorted by frequency (Hz), with their response in dB.
        /// </summary>
        [DataMember(Name = "Frequencies")]
        private float[] frequencies;

        [DataMember(Name = "Gains")]
        private float[] gains;

        /// <summary>
        /// The default microphone: no file, flat response, 0 dB sensitivity.
        /// </summary>
        public LantenoMic()
        {
            fileName = string.Empty;
            frequencies = new float[0];
            gains = new float[0];
        }

        /// <summary>
        /// Reads the microphone from its calibration file; it is named by the file's name.
        /// </summary>
        public LantenoMic(string path)
        {
            fileName = Path.GetFileName(path);
            List<KeyValuePair<float, float>> points = new List<KeyValuePair<float, float>>();
            foreach (string rawLine in File.ReadAllLines(path))
            {
                string line = rawLine.Trim().Trim('"');
                if (line.Length == 0)
                {
                    continue;
                }
                string[] fields = line.Split(Separators, StringSplitOptions.RemoveEmptyEntries);
                float frequency, gain;
                if (fields.Length >= 2 && TryParse(fields[0], out frequency) && TryParse(fields[1], out gain))
                {
                    points.Add(new KeyValuePair<float, float>(frequency, gain));
                    continue;
                }
                int at = line.IndexOf("sens", StringComparison.OrdinalIgnoreCase);
                if (at >= 0)
                {
                    Match match = NumberPattern.Match(line, at);
                    if (match.Success)
                    {
                        sensitivity = float.Parse(match.Value, CultureInfo.InvariantCulture);
                    }
                }
            }
            points.Sort((a, b) => a.Key.CompareTo(b.Key));
            frequencies = new float[points.Count];
            gains = new float[points.Count];
            for (int i = 0; i < points.Count; i++)
            {
                frequencies[i] = points[i].Key;
                gains[i] = points[i].Value;
            }
        }

        private static bool TryParse(string text, out float value)
        {
            return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>
        /// The file name of the microphone's calibration file; empty for the default microphone.
        /// </summary>
        public string FileName
        {
            get { return fileName; }
        }

        public Version Version
        {
            get { return version; }
        }

        /// <summary>
        /// The microphone's sensitivity, in dB.
        /// </summary>
        public float Sensitivity
        {
            get { return sensitivity; }
        }

        /// <summary>
        /// The level adjustment for an unbalanced connection, in dB; NaN when none is known.
        /// </summary>
        public float UnbalancedAdjustment
        {
            get { return unbalancedAdjustment; }
        }

        public bool PolarityIsInverted
        {
            get { return polarityIsInverted; }
        }

        /// <summary>
        /// The microphone's response in dB at a frequency: interpolated linearly over log
        /// frequency between the calibration points, held at the end values outside them, and
        /// 0 dB without points.
        /// </summary>
        internal float GetResponse(float frequency)
        {
            int count = frequencies.Length;
            if (count == 0)
            {
                return 0f;
            }
            if (frequency <= frequencies[0])
            {
                return gains[0];
            }
            if (frequency >= frequencies[count - 1])
            {
                return gains[count - 1];
            }
            int upper = 1;
            while (frequencies[upper] < frequency)
            {
                upper++;
            }
            int lower = upper - 1;
            double span = Math.Log(frequencies[upper] / frequencies[lower]);
            if (span <= 0)
            {
                return gains[upper];
            }
            double t = Math.Log(frequency / frequencies[lower]) / span;
            return (float)(gains[lower] + t * (gains[upper] - gains[lower]));
        }
    }
}
