using System;
using System.Runtime.Serialization;
using AudioProcessing;

namespace Lanteno.Microphone
{
    /// <summary>
    /// The microphone's response and its correction as signals at 48 kHz.
    /// </summary>
    public partial class LantenoMic
    {
        private const float SamplingRate = 48000f;
        private const int ResponseLength = 8192;

        /// <summary>
        /// The impulse response stored with the microphone (older measurement data holds it);
        /// null when the response comes from the calibration points.
        /// </summary>
        [DataMember(Name = "TimeData")]
        private SampledSignal timeData;

        private ISignal<float> responseCurve;
        private ISignal<float> correctionCurve;

        /// <summary>
        /// Rebuilds a microphone from stored data: its file name, version, unbalanced adjustment,
        /// polarity and impulse response.
        /// </summary>
        public static LantenoMic Create(string fileName, Version version, float unbalancedAdjustment, bool polarityIsInverted, SampledSignal timeData)
        {
            LantenoMic microphone = new LantenoMic();
            microphone.fileName = fileName ?? string.Empty;
            microphone.version = version;
            microphone.unbalancedAdjustment = unbalancedAdjustment;
            microphone.polarityIsInverted = polarityIsInverted;
            microphone.timeData = timeData;
            return microphone;
        }

        /// <summary>
        /// The microphone's impulse response: the stored one, or a zero-phase response built from
        /// the calibration points (a unit impulse for a flat microphone).
        /// </summary>
        public ISignal<float> ResponseCurve
        {
            get
            {
                if (responseCurve == null)
                {
                    responseCurve = timeData ?? BuildResponse(1f);
                }
                return responseCurve;
            }
        }

        /// <summary>
        /// The impulse response that undoes the microphone's response: the inverse of the
        /// response's magnitude, zero phase.
        /// </summary>
        public ISignal<float> CorrectionCurve
        {
            get
            {
                if (correctionCurve == null)
                {
                    if (timeData != null)
                    {
                        ComplexValue[] spectrum = RealSpectrumTransform.ComputeSpectrum(timeData.GetSamples());
                        ComplexValue[] inverse = new ComplexValue[spectrum.Length];
                        for (int i = 0; i < spectrum.Length; i++)
                        {
                            double magnitude = Math.Sqrt(spectrum[i]._real * spectrum[i]._real + spectrum[i]._imag * spectrum[i]._imag);
                            inverse[i] = new ComplexValue(magnitude > 0 ? (float)(1.0 / magnitude) : 0f, 0f);
                        }
                        correctionCurve = new SampledSignal(ComplexToRealTransform.ToRealSamples(inverse, timeData.Length % 2 == 0), timeData.SamplingRate);
                    }
                    else
                    {
                        correctionCurve = BuildResponse(-1f);
                    }
                }
                return correctionCurve;
            }
        }

        /// <summary>
        /// A zero-phase impulse response whose magnitude is the calibration response raised to
        /// <paramref name="exponent"/> (1: the response, -1: its inverse).
        /// </summary>
        private SampledSignal BuildResponse(float exponent)
        {
            int bins = ResponseLength / 2 + 1;
            ComplexValue[] spectrum = new ComplexValue[bins];
            for (int i = 0; i < bins; i++)
            {
                float frequency = i * SamplingRate / ResponseLength;
                spectrum[i] = new ComplexValue((float)Math.Pow(10.0, exponent * GetResponse(frequency) / 20.0), 0f);
            }
            return new SampledSignal(ComplexToRealTransform.ToRealSamples(spectrum, true), SamplingRate);
        }
    }
}
