namespace AudioProcessing {
    using Lanteno;
    using Lanteno.Core;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;

    /// <summary>
    /// An impulse response.
    /// </summary>
    public class SampledSignal : NotifyPropertyChangedBase, IXmlSerializable, ISignal<float>, IBufferDescriptor, IChangeNotifier {
        private float[] data;
        private float samplingRate;
        private bool isPeriodic;
        /// <summary>
        /// The value of the impulse response.
        /// </summary>
        /// <param name="data">The array of values that contain the impulse response.</param>
        /// <param name="samplingRate">The sampling rate of the impulse response, in Hz.</param>
        /// <param name="copyData">Whether to copy <paramref name="data"/>.</param>
        internal SampledSignal(float[] data, float samplingRate, bool copyData) 
            : this(data, samplingRate, true, copyData) {}

        /// <summary>
        /// The value of the impulse response.
        /// </summary>
        /// <param name="data">The array of values that contain the impulse response.</param>
        /// <param name="samplingRate">The sampling rate of the impulse response, in Hz.</param>
        /// <param name="isPeriodic">Whether the impulse respones is periodic.</param>
        /// <param name="copyData">Whether to copy <paramref name="data"/>.</param>
        internal SampledSignal(float[] data, float samplingRate, bool isPeriodic, bool copyData) {
            // A null array is rejected here, before any copy or alias is taken.
            if (data == null) {
                throw new ArgumentNullException();
            }
            // Rates below 1 Hz are rejected, so the sampling rate is always at least 1.
            if (samplingRate < 1.0f) {
                throw new ArgumentOutOfRangeException(StringResources.GetString(759));
            }
            // Without a copy, the instance shares the caller's array and sees any later writes to
            // it.
            if (copyData) {
                this.data = new float[data.Length];
                data.CopyTo(this.data, 0);
            } else {
                this.data = data;
            }
            this.samplingRate = samplingRate;
            this.isPeriodic = isPeriodic;
        }

        /// <summary>
        /// The value of the impulse response.
        /// </summary>
        /// <param name="data">The array of values that contain the impulse response.</param>
        /// <param name="isPeriodic">Whether the impulse respones is periodic.</param>
        /// <param name="samplingRate">The sampling rate of the impulse response, in Hz.</param>
        public SampledSignal(float[] data, bool isPeriodic, float samplingRate)
            : this(data, samplingRate, isPeriodic, true) {
        }

        /// <summary>
        /// The value of the impulse response.
        /// </summary>
        /// <param name="data">The array of values that contain the impulse response.</param>
        /// <param name="samplingRate">The sampling rate of the impulse response, in Hz.</param>
        public SampledSignal(float[] data, float samplingRate)
            : this(data, samplingRate, true) {
        }

        /// <summary>
        /// Create a deep copy of the impulse response.
        /// </summary>
        /// <param name="impulseResponse">The impulse response to copy.</param>
        public SampledSignal(SampledSignal impulseResponse) 
            : this(impulseResponse.data, impulseResponse.SamplingRate, impulseResponse.IsPeriodic, true) {
        }

        /// <summary>
        /// Creates a new instance that can be used for serialization.
        /// </summary>
        private SampledSignal() {
        }

        private static readonly float[] _sec = new[] { 1.9332843E-13f, 2.0403163f, 1.0407944f, 1.8999854f, -0.90257686f, 2.0161638f, 1.0166355f, 1.9136842f, -0.9163219f, 1.9830868f, 0.9835497f, 1.9408541f, -0.9435216f, 1.9604328f, 0.9608895f, 1.9770917f, -0.97980404f };
        /// <summary>
        /// Gets the sampling rate of the impulse response, in Hz.
        /// </summary>
        public float SamplingRate {
            get { return samplingRate; }
            private set {
                samplingRate = value;
                this.RaisePropertyChanged("SamplingRate");
            }
        }
        /// <summary>
        /// Gets the length of the impulse response.
        /// </summary>
        public int Length {
            get { return data.Length; }
        }
        /// <summary>
        /// Gets whether the impulse response is periodic.
        /// </summary>
        public bool IsPeriodic {
            get { return isPeriodic; }
            private set {
                isPeriodic = value;
                this.RaisePropertyChanged("IsPeriodic");
            }
        }

        /// <summary>
        /// Gets the value of the impulse response at the given index.
        /// </summary>
        /// <param name="index">The sample index of the value of the impulse response to retrieve.</param>
        public float this[int index] {
            get { return data[index]; }
        }

        /// <summary>
        /// Returns a copy of all the samples the impulse response in an array.
        /// </summary>
        public float[] GetSamples() {
            // A fresh copy is returned, so callers cannot change the stored samples through it.
            var copy = new float[data.Length];
            data.CopyTo(copy, 0);
            return copy;
        }

        public void CopySamplesTo(float[] array) {
            // Samples are copied from this instance into the given array, never the other way;
            // only the shorter of the two lengths is copied.
            Array.Copy(data, array, Math.Min(array.Length, data.Length));
        }
        
        #region ISignal<float>
        public event EventHandler SamplesChanged;

        private void OnChanged() {
            var handler = SamplesChanged;
            if (handler != null)
                handler(this, new EventArgs());
        }

         /// <summary>
         /// Gets whether the impulse response is constant.
         /// </summary>
        public bool IsConstant {
            get { return true; }
        }
        #endregion

        /// <summary>
        /// Gets the type of the buffer for the IR.
        /// Returns <see cref="BufferKind.Static"/>.
        /// </summary>
        public BufferKind BufferType {
            get { return BufferKind.Static; }
        }

        public bool IsEven {
            get { return Length % 2 == 0; }
        }

        /// <summary>
        /// Creates a unit impulse response with the given length in samples and sampling rate.
        /// The first sample is one, all others are zero.
        /// </summary>
        /// <param name="length">The length of the impulse response in samples.</param>
        /// <param name="samplingRate">The sampling rate, in Hz.</param>
        /// <returns>The impulse response.</returns>
        public static SampledSignal CreateImpulse(int length, float samplingRate) {
            if (length < 1) {
                throw new ArgumentOutOfRangeException(StringResources.GetString(3886));
            }
            // A length below 1 is rejected above, so index 0 always exists.
            var data = new float[length];
            data[0] = 1.0f;
            // The new array is passed without copying, since nothing else refers to it.
            return new SampledSignal(data, samplingRate, false, false);
        }

        #region IXmlSerializable Members
        /// <summary>
        /// This method is reserved and should not be used. When implementing the IXmlSerializable interface, you should return null
        /// from this method, and instead, if specifying a custom schema is required, apply the
        /// <see cref="T:System.Xml.Serialization.XmlSchemaProviderAttribute" /> to the class.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Xml.Schema.XmlSchema" /> that describes the XML representation of the object that is produced by the <see cref="M:System.Xml.Serialization.IXmlSerializable.WriteXml(System.Xml.XmlWriter)" />
        /// method and consumed by the <see cref="M:System.Xml.Serialization.IXmlSerializable.ReadXml(System.Xml.XmlReader)" /> method.
        /// </returns>
        public XmlSchema GetSchema() {
            return null;
        }

        /// <summary>
        /// Generates an object from its XML representation.
        /// </summary>
        /// <param name="reader">The <see cref="T:System.Xml.XmlReader" /> stream from which the object is deserialized.</param>
        public void ReadXml(XmlReader reader) {
            // The attributes are parsed with the invariant culture to match WriteXml, so saved
            // files read the same under any locale. A missing attribute makes the parse throw.
            SamplingRate = float.Parse(reader.GetAttribute("SamplingRate"), System.Globalization.CultureInfo.InvariantCulture);
            IsPeriodic = bool.Parse(reader.GetAttribute("IsPeriodic"));
            int length = int.Parse(reader.GetAttribute("Length"), System.Globalization.CultureInfo.InvariantCulture);
            int byteLength = int.Parse(reader.GetAttribute("ByteLength"), System.Globalization.CultureInfo.InvariantCulture);
            // Negative values would break the chunked read and the sample loop below.
            if (length < 0 || byteLength < 0) {
                throw new XmlException("The Length and ByteLength attributes must not be negative.");
            }
            // This moves the reader onto the Content attribute so that ReadContentAsBase64 decodes
            // its value.
            bool hasContentAttribute = reader.MoveToAttribute("Content");
            MemoryStream str = new MemoryStream();
            // The chunk is at most 4096 bytes. When ByteLength is 0 the chunk is empty and the
            // loop does not run.
            var chunk = new byte[Math.Min(byteLength, 4096)];
            int total = 0;
            while (total < byteLength) {
                int read = reader.ReadContentAsBase64(chunk, 0, Math.Min(chunk.Length, byteLength - total));
                // The loop stops early when the content holds fewer bytes than ByteLength claims.
                if (read == 0) {
                    break;
                }
                str.Write(chunk, 0, read);
                total += read;
            }
            reader.MoveToElement();
            reader.Skip();
            str.Position = 0;
            var deflateStream = DeflateStreams.CreateDecompressionStream(str);
            BinaryReader binReader = new BinaryReader(deflateStream);
            var samples = new List<float>();
            // Exactly Length floats are read from the decompressed stream; a shorter stream makes
            // ReadSingle throw.
            for (int i = 0; i < length; i++) {
                samples.Add(binReader.ReadSingle());
            }
            data = samples.ToArray();
        }

        /// <summary>
        /// Converts an object into its XML representation.
        /// </summary>
        /// <param name="writer">The <see cref="T:System.Xml.XmlWriter" /> stream to which the object is serialized.</param>
        public void WriteXml(XmlWriter writer) {
            writer.WriteAttributeString("SamplingRate", SamplingRate.ToString(System.Globalization.CultureInfo.InvariantCulture));
            writer.WriteAttributeString("IsPeriodic", IsPeriodic.ToString(System.Globalization.CultureInfo.InvariantCulture));
            // Length counts samples, while ByteLength counts compressed bytes; ReadXml needs both.
            writer.WriteAttributeString("Length", data.Length.ToString(System.Globalization.CultureInfo.InvariantCulture));
            using (var str = new MemoryStream()) {
                var stream = DeflateStreams.CreateCompressionStream(str);
                using (var binWriter = new BinaryWriter(stream)) {
                    foreach (float value in data) {
                        binWriter.Write(value);
                    }
                    // Closing the writer flushes the compressor, so the buffer is complete before
                    // ToArray is called.
                    binWriter.Close();
                    byte[] content = str.ToArray();
                    writer.WriteAttributeString("ByteLength", content.Length.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    writer.WriteStartAttribute("Content");
                    writer.WriteBase64(content, 0, content.Length);
                    writer.WriteEndAttribute();
                }
            }
        }
        #endregion

        #region Impulse response calculations
        /// <summary>
        /// Starting at index, this returns the first local maximum in the envelope that stands out
        /// from the noise. It falls back to index when none is found.
        /// </summary>
        private static int GetIndexOfEndOfFirstIRComponent(float[] ir, int index) {
            var sum = ArrayMath2.Sum(ir);
            int toReturn = index;
            float valueOne = 0.0f;
            // Samples below 1% of the total sum count as leading noise. For example, with a sum of
            // 100, samples below 1.0 are accumulated.
            for (; toReturn < ir.Length && ir[toReturn] < .01f * sum; toReturn++) {
                valueOne += ir[toReturn];
            }
            float valueThree = valueOne;
            int indexTwo = toReturn;
            for (; indexTwo < ir.Length && ir[indexTwo] < .03f * sum; indexTwo++) {
                valueThree += ir[indexTwo];
            }
            int indexThree = indexTwo;
            for (; indexThree < ir.Length && ir[indexThree] < .05f * sum; indexThree++) {
                valueThree += ir[indexThree];
            }
            float valueToReturn;
            if (toReturn == index) {
                valueToReturn = ir[index] / 2.0f; //the first sample already reaches 1%, so half of it is used
            } else {
                valueOne = valueOne / (toReturn - index); //average over the part below 1%
                valueThree = valueThree / (indexThree - index); //average over the part below 5%
                valueToReturn = Math.Abs(valueThree/valueOne) > 2.0f ? valueThree : valueOne; //if the 5% average is more than twice the 1% average, it is used
            }
            // Each peak is compared against the sums of the 3 samples before it and the 3 after
            // it. The window doubles up to 5 times while no peak is found or it lies beyond 80% of
            // the length.
            int iterations = 3;
            int indexToReturn = 0;
            for (int count = 0; count < 5; count++) {
                // The scan starts at indexTwo, which is at least 3 whenever index is at least 3,
                // so i - iterations stays in range on the first pass.
                for (int i = Math.Max(indexTwo, iterations); i < ir.Length - iterations; i++) {
                    float currValue = ir[i];
                    float sum1 = ArrayMath2.Sum(ir, i - iterations, iterations);
                    float sum2 = ArrayMath2.Sum(ir, i + 1, iterations);
                    if (currValue >= sum1 && currValue >= sum2) {
                        float largerChng1 = Math.Abs(ir[i] - ir[i - iterations]);
                        if (largerChng1 > valueToReturn) {
                            indexToReturn = i;
                            break;
                        }
                    }
                }
                if (indexToReturn > 0 && indexToReturn < 0.8 * ir.Length) {
                    break;
                }
                iterations *= 2;
            }
            return indexToReturn > 0 ? indexToReturn : index;
        }

        /// <summary>
        /// Filters the given data in place with cascaded second-order sections and scales it by the first coefficient.
        /// </summary>
        /// <param name="signal">The signal to filter.</param>
        /// <param name="coeffs">The filter coeffiecient array. Holds the gain followed by four coefficients per section.</param>
        /// <param name="sections">The number of second-order sections.</param>
        private static unsafe void Lpf4th_SecLoopN(float[] signal, float[] coeffs, int sections) {
            {
                float vn;
                for (int sec = 0; sec < sections; sec++) {
                    float vn1 = 0.0f, vn2 = 0.0f;
                    // Each section uses four coefficients after the leading gain at index 0. With
                    // 4 sections this reads coeffs[1] through coeffs[16], which matches the 17
                    // values in _sec.
                    int l = 1 + sec * 4;
                    for (int i = 0; i < signal.Length; i++) {
                        vn = signal[i] + vn1;
                        // These two lines update the section's two delay states from the current
                        // input and output.
                        vn1 = coeffs[l] * signal[i] + coeffs[2 + l] * vn + vn2;
                        vn2 = coeffs[1 + l] * signal[i] + coeffs[3 + l] * vn;
                        signal[i] = vn;
                    }
                }
            }

            fixed (float* pSignal = signal) {
                IppLibrary.vsmul(coeffs[0], pSignal, signal.Length);
            }
        }

        /// <summary>
        /// Estimates the delay of the direct sound in the impulse response and whether its peak is negative.
        /// </summary>
        /// <param name="ir">The array containing the impulse response for which the delay is to be found</param>
        /// <param name="lfCutLimit">The number of leading samples that are skipped; at least 96.</param>
        /// <param name="role">The role of the speaker. A subwoofer is handled differently</param>
        /// <param name="calculatedOffset">The estimated delay in samples after <paramref name="lfCutLimit"/>.</param>
        /// <param name="negative">Whether the peak of the impulse response is negative.</param>
        internal static unsafe void EstimateDelay(float[] ir, int lfCutLimit, SpeakerRole role, out float calculatedOffset, out bool negative) {
            // At least 96 leading samples are needed to estimate the DC offset.
            if (lfCutLimit < 96) {
                throw new ArgumentException(StringResources.GetString(4001));
            }
            fixed (float* pIR = ir) {
                float irMean = 0.0f;
                // The mean of the first lfCutLimit samples is subtracted from the whole response
                // to remove the DC offset, in place.
                var count = IppLibrary.vsum(pIR, lfCutLimit, &irMean, IppHintAlgorithm.ippAlgHintAccurate);
                irMean /= lfCutLimit;
                var count2 = IppLibrary.vsadd(-irMean, pIR, ir.Length);
                // The envelope is decimated by 3, or by 6 for a subwoofer. Each point sums the
                // energy of 10 samples, so the last 10 samples are excluded from the length.
                int lengthofenvelope = role == SpeakerRole.Subwoofer ? 6 : 3;
                int envIRLen = (ir.Length - 10)/lengthofenvelope;
                int fLSampleCut = lfCutLimit/lengthofenvelope;
                var irEnvelope = new float[envIRLen];
                fixed (float* pIrEnvelope = irEnvelope) {
                    for (int i = 0; i < envIRLen; i++) {
                        int startInd = i*lengthofenvelope;
                        for (int j = startInd, k = startInd + 10; j < k; j++) {
                            irEnvelope[i] += ir[j]*ir[j];
                        }
                    }
                    var status = IppLibrary.vsdiv(10.0f, pIrEnvelope, envIRLen);
                }
                var indexOfPeak = GetIndexOfEndOfFirstIRComponent(irEnvelope, fLSampleCut);
                int secondDeriv = indexOfPeak - 1;
                // The search walks back from the peak to where the envelope falls below 20% of it,
                // and then below 10%. The result is the onset of the direct sound.
                for (; irEnvelope[secondDeriv]/irEnvelope[indexOfPeak] > 0.2f && secondDeriv > 0; secondDeriv--) { }
                int finalIndex = secondDeriv;
                for (; irEnvelope[finalIndex]/irEnvelope[indexOfPeak] > 0.1f && finalIndex > 0; finalIndex--) { }
                // The envelope index is converted back to samples. For example, envelope index 50
                // with step 3 gives sample 150.
                indexOfPeak *= lengthofenvelope;
                if (role == SpeakerRole.Subwoofer) {
                    if (secondDeriv - finalIndex <= 5) {
                        calculatedOffset = secondDeriv*lengthofenvelope;
                    } else calculatedOffset = (finalIndex - 5)*lengthofenvelope;
                } else {
                    calculatedOffset = (finalIndex - 2)*lengthofenvelope;
                    // Filtering changes ir in place for the caller. The peak used for polarity is
                    // then the first filtered sample of at least 30% of the maximum, while the
                    // last 3000 samples are left out of the search.
                    Lpf4th_SecLoopN(ir, _sec, 4);
                    float threshold = 0.3f*ArrayMath2.MaxAbsValue(ir);
                    for (int i = lfCutLimit; i < ir.Length - 3000; i++) {
                        if (Math.Abs(ir[i]) >= threshold) {
                            indexOfPeak = i;
                            break;
                        }
                    }
                }
                // An onset before the skipped region clamps to 0; otherwise the offset is made
                // relative to lfCutLimit.
                if (calculatedOffset < lfCutLimit) {
                    calculatedOffset = 0.0f;
                } else calculatedOffset -= lfCutLimit;
                negative = ir[indexOfPeak] < 0.0f;
            }
        }
        #endregion
    }
}
