namespace Lanteno.MeasurementCalculationPlugin
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using AudioProcessing;
    using Lanteno.AudioServer.Technologies.Measurement;
    using Lanteno.Core;
    using Lanteno.Dsp2;
    using Lanteno.HardwareApi;
    using Channel = Lanteno.HardwareApi.Channel;

    /// <summary>
    /// The base target curve presets: flat, lower-resolution flat, and low-pass at 22 and 32 kHz.
    /// </summary>
    public enum PositionSlot
    {
        Default,
        First,
        Second,
        Third,
    }

    /// <summary>
    /// The target curve modifiers: midrange compensation and two high-frequency compensations.
    /// </summary>
    public enum ModifierKind
    {
        EMID_LRP,
        EHIGH1,
        EHIGH2,
    }

    /// <summary>
    /// How a cluster set groups channels into automatic clusters.
    /// </summary>
    public enum ChannelGrouping
    {
        SingleChannels,
        ChannelPairs,
    }

    /// <summary>
    /// The modifiers applied on top of a base target curve; the response is the product of the
    /// chosen modifiers' responses (1 with none).
    /// </summary>
    /// <remarks>
    /// Midrange compensation lowers the 500 Hz to 2 kHz band (the mid-range crossover) by 2 dB;
    /// the high-frequency compensations roll the top off with a second-order low-pass at 16 kHz
    /// (EHIGH1) or 10 kHz (EHIGH2).
    /// </remarks>
    public class TargetCurveModifiers : FrequencyFunctionBase
    {
        private const float MidrangeCut = 0.7943282f; // -2 dB
        private readonly ObservableCollection<ModifierKind> modifiers;
        private readonly float sampleRate;

        public TargetCurveModifiers(IEnumerable<ModifierKind> modifiers, float sampleRate)
        {
            this.modifiers = new ObservableCollection<ModifierKind>(modifiers);
            this.sampleRate = sampleRate;
            this.modifiers.CollectionChanged += (s, e) => OnChanged();
        }

        static TargetCurveModifiers()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }

        public float SampleRate
        {
            get { return sampleRate; }
        }

        public bool Contains(ModifierKind modifier)
        {
            return modifiers.Contains(modifier);
        }

        public void Add(ModifierKind modifier)
        {
            modifiers.Add(modifier);
        }

        public bool Remove(ModifierKind modifier)
        {
            return modifiers.Remove(modifier);
        }

        public override float[] Evaluate(float[] frequencies, float samplingRate)
        {
            float[] result = new float[frequencies.Length];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = 1f;
            }
            foreach (ModifierKind modifier in modifiers)
            {
                float[] response;
                switch (modifier)
                {
                    case ModifierKind.EMID_LRP:
                        response = new MidRangeCrossover().Evaluate(frequencies, samplingRate);
                        for (int i = 0; i < response.Length; i++)
                        {
                            response[i] = 1f + (MidrangeCut - 1f) * response[i];
                        }
                        break;
                    case ModifierKind.EHIGH1:
                        response = new ConfigurableIir(16000f, 2, Polarity.Positive).Evaluate(frequencies, samplingRate);
                        break;
                    default:
                        response = new ConfigurableIir(10000f, 2, Polarity.Positive).Evaluate(frequencies, samplingRate);
                        break;
                }
                for (int i = 0; i < result.Length; i++)
                {
                    result[i] *= response[i];
                }
            }
            return result;
        }
    }

    /// <summary>
    /// A measurement together with whether it belongs to a cluster's channels.
    /// </summary>
    public class MeasurementWrapper<T> : INotifyPropertyChanged where T : AcousticMeasurement
    {
        private readonly bool isCalculated;
        private readonly ChannelCollection channels;
        private readonly T data;

        public MeasurementWrapper(bool isCalculated, ChannelCollection channels, T data)
        {
            this.isCalculated = isCalculated;
            this.channels = channels;
            this.data = data;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public T Data
        {
            get { return data; }
        }

        /// <summary>
        /// True when the measurement has results and its output channel is one of the channels.
        /// </summary>
        public bool Matches
        {
            get { return isCalculated && channels.Matches(data.OutputChannel); }
        }
    }

    /// <summary>
    /// An observable collection that can start from the items of another sequence.
    /// </summary>
    public class ObservableCollectionEx<T> : ObservableCollection<T>
    {
        public ObservableCollectionEx()
        {
        }

        public ObservableCollectionEx(IEnumerable<T> items)
            : base(items)
        {
        }
    }

    /// <summary>
    /// A live view of a curve: the source's samples, rebuilt when the source changes.
    /// </summary>
    public class CurveAdapter : CachedBufferBase<float, float>, ISignal<float>, IBufferDescriptor, IChangeNotifier
    {
        public CurveAdapter(ISignal<float> source)
            : base(source)
        {
        }

        protected override float[] BuildValues(ISignal<float> signal)
        {
            return signal.GetSamples();
        }
    }

    /// <summary>
    /// A read-only view of a curve.
    /// </summary>
    public class ReadOnlyCurve : CurveAdapter
    {
        public ReadOnlyCurve(ISignal<float> source)
            : base(source)
        {
        }
    }

    /// <summary>
    /// The projection of a curve that a cluster hands out.
    /// </summary>
    public class CurveProjection : CurveAdapter
    {
        public CurveProjection(ISignal<float> source)
            : base(source)
        {
        }
    }

    /// <summary>
    /// A cluster's result curve with the status it was built for.
    /// </summary>
    public class ClusterSummary : CurveAdapter
    {
        private readonly ClusterStatus status;

        public ClusterSummary(ISignal<float> source, ClusterStatus status)
            : base(source)
        {
            this.status = status;
        }

        public ClusterStatus Status
        {
            get { return status; }
        }
    }

    /// <summary>
    /// A curve scaled to a mean of 1, so that curves of different level weigh alike in an
    /// average. A curve whose mean is 0 stays as it is.
    /// </summary>
    public class NormalizedCurve : CachedBufferBase<float, float>, ISignal<float>, IBufferDescriptor, IChangeNotifier
    {
        public NormalizedCurve(ISignal<float> source)
            : base(source)
        {
        }

        protected override float[] BuildValues(ISignal<float> signal)
        {
            float[] values = signal.GetSamples();
            double sum = 0;
            for (int i = 0; i < values.Length; i++)
            {
                sum += values[i];
            }
            if (sum != 0)
            {
                float scale = (float)(values.Length / sum);
                for (int i = 0; i < values.Length; i++)
                {
                    values[i] *= scale;
                }
            }
            return values;
        }
    }

    /// <summary>
    /// A table of comma-separated text cells. Lines are rows; empty lines are skipped; cells are
    /// trimmed.
    /// </summary>
    public class CsvTable
    {
        private readonly List<string[]> rows;

        private CsvTable(List<string[]> rows)
        {
            this.rows = rows;
        }

        public static CsvTable Load(Stream stream)
        {
            List<string[]> rows = new List<string[]>();
            StreamReader reader = new StreamReader(stream);
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                if (line.Trim().Length == 0)
                {
                    continue;
                }
                rows.Add(line.Split(',').Select(cell => cell.Trim()).ToArray());
            }
            return new CsvTable(rows);
        }

        public int RowCount
        {
            get { return rows.Count; }
        }

        public string this[int row, int column]
        {
            get { return rows[row][column]; }
        }
    }

    /// <summary>
    /// Reads length-prefixed strings from this assembly's embedded table, as the tables of the
    /// other assemblies do. The table is handed back by the decoder; with no resource it is blank.
    /// </summary>
    internal static class StringTable
    {
        internal static readonly byte[] resourceData;

        static StringTable()
        {
            string resourceName = Assembly.GetExecutingAssembly().GetName().Name + "$";
            Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
            resourceData = StreamDecoder.DecodeWithFallback(97L, stream);
        }

        /// <summary>
        /// Reads one length-prefixed UTF-16 string at a byte offset. The top bits of the lead byte
        /// set the prefix width: 0xxxxxxx one byte, 10xxxxxx two bytes, 11xxxxxx four bytes.
        /// </summary>
        internal static string ReadPackedString(int offset)
        {
            int length;
            byte lead = resourceData[offset];
            if ((lead & 0x80) == 0)
            {
                length = lead;
                offset += 1;
            }
            else if ((lead & 0x40) == 0)
            {
                length = ((lead & 0x7F) << 8) | resourceData[offset + 1];
                offset += 2;
            }
            else
            {
                length = ((lead & 0x3F) << 24) | (resourceData[offset + 1] << 16) | (resourceData[offset + 2] << 8) | resourceData[offset + 3];
                offset += 4;
            }
            if (length < 1)
            {
                return string.Empty;
            }
            return string.Intern(Encoding.Unicode.GetString(resourceData, offset, length));
        }
    }
}
