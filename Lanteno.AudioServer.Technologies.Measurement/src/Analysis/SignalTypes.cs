using System;
using AudioProcessing;

namespace Analysis
{
    /// <summary>
    /// The kind of system measured; it selects the band edges of the low-band level.
    /// </summary>
    public enum DetectionMode
    {
        HomeTheater,
        Automotive,
        Television,
    }

    /// <summary>
    /// The verdict of speaker detection on one measurement against its noise measurement.
    /// </summary>
    public enum DetectionResult
    {
        Unknown,
        SpeakerDetectedIdeal,
        SpeakerDetectedMinimum,
        SpeakerDetectedInadequateSnr,
        SubwooferDetectedIdeal,
        SubwooferDetectedMinimum,
        NoSpeaker,
        NoMic,
        TooMuchNoise,
        TooLoud,
    }

    /// <summary>
    /// The transfer function of a measurement: the recording's spectrum divided bin by bin by the
    /// reference's spectrum. A reference bin of zero gives a zero bin.
    /// </summary>
    public class SignalPair : BinaryBufferBase<ComplexValue, ComplexValue, ComplexValue>, ISignal<ComplexValue>, IBufferDescriptor, IChangeNotifier
    {
        public SignalPair(ISignal<ComplexValue> reference, ISignal<ComplexValue> recording)
            : base(reference, recording)
        {
        }

        static SignalPair()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }

        protected override ComplexValue[] BuildValues(ISignal<ComplexValue> reference, ISignal<ComplexValue> recording)
        {
            ComplexValue[] denominator = reference.GetSamples();
            ComplexValue[] numerator = recording.GetSamples();
            int length = Math.Min(denominator.Length, numerator.Length);
            ComplexValue[] result = new ComplexValue[length];
            for (int i = 0; i < length; i++)
            {
                float power = denominator[i]._real * denominator[i]._real + denominator[i]._imag * denominator[i]._imag;
                if (power > 0f)
                {
                    // (a + jb) / (c + jd) = (a + jb)(c - jd) / (c² + d²)
                    result[i] = new ComplexValue(
                        (numerator[i]._real * denominator[i]._real + numerator[i]._imag * denominator[i]._imag) / power,
                        (numerator[i]._imag * denominator[i]._real - numerator[i]._real * denominator[i]._imag) / power);
                }
            }
            return result;
        }
    }

    /// <summary>
    /// The square of each sample of a signal (a magnitude spectrum becomes a power spectrum).
    /// </summary>
    public class SquaredSignal : CachedBufferBase<float, float>, ISignal<float>, IBufferDescriptor, IChangeNotifier
    {
        public SquaredSignal(ISignal<float> source)
            : base(source)
        {
        }

        static SquaredSignal()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }

        protected override float[] BuildValues(ISignal<float> signal)
        {
            float[] values = signal.GetSamples();
            Compute(values);
            return values;
        }

        /// <summary>
        /// Squares the values in place.
        /// </summary>
        public static void Compute(float[] values)
        {
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = values[i] * values[i];
            }
        }
    }

    /// <summary>
    /// A signal with every sample limited to full scale, -1 to 1.
    /// </summary>
    public class ClampedSignal : CachedBufferBase<float, float>, ISignal<float>, IBufferDescriptor, IChangeNotifier
    {
        public ClampedSignal(ISignal<float> source)
            : base(source)
        {
        }

        static ClampedSignal()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }

        protected override float[] BuildValues(ISignal<float> signal)
        {
            float[] values = signal.GetSamples();
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = Math.Max(-1f, Math.Min(1f, values[i]));
            }
            return values;
        }
    }
}
