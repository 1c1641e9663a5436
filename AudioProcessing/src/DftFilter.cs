/*
 * Evaluates the magnitude of the discrete-time Fourier transform of a float signal at any list of
 * frequencies in hertz. Samples are fetched on the first Evaluate and cached. For a non-constant
 * source, a weak listener drops the cache and raises OnChanged when the source changes.
 * ComputeSpectrum picks one of two loop orders; both give |Σ x[n]·e^(-i2πfn/fs)|.
 */
using System;
using System.Windows;

using Lanteno.Dsp2;
using Lanteno.Security;

namespace AudioProcessing
{
    /// <summary>
    /// Magnitude spectrum of a sampled buffer, evaluated at arbitrary frequencies.
    /// </summary>
    public class DftFilter : FrequencyFunctionBase, IWeakEventListener
    {
        private ISignal<float> source;
        private bool isConstant;
        private float samplingRate;
        private float[] cachedSamples;

        public DftFilter(ISignal<float> source)
        {
            if (source == null)
                throw new ArgumentNullException();

            this.source = source;
            // A constant source never changes, so only its sampling rate is kept and no listener
            // is attached.
            isConstant = this.source.IsConstant;
            if (source.IsConstant)
            {
                samplingRate = source.SamplingRate;
                return;
            }

            WeakEventRelay.AddListener(this.source, this);
        }

        static DftFilter()
        {
            SignatureVerification.VerifyCaller();
        }

        #region Weak Event Pattern

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Clearing the cache makes the next Evaluate re-read both the samples and the sampling
            // rate.
            cachedSamples = null;
            OnChanged();
            return true;
        }

        #endregion

        public override float[] Evaluate(float[] freqs, float fStart)
        {
            if (cachedSamples == null)
            {
                cachedSamples = source.GetSamples();
                samplingRate = source.SamplingRate;
                // Once a constant source's samples are cached they are never cleared, since no
                // listener exists, so the reference is released.
                if (source.IsConstant)
                    source = null;
            }

            return ComputeSpectrum(freqs, cachedSamples, samplingRate);
        }

        public static float[] ComputeSpectrum(float[] freqs, float[] data, float samplingRate)
        {
            // More frequencies than samples loops over samples with frequency-length vectors;
            // otherwise it loops over frequencies with sample-length vectors.
            if (freqs.Length > data.Length)
                return ComputeDftOverKernel(freqs, data, samplingRate);

            return ComputeDftOverInput(freqs, data, samplingRate);
        }

        public static unsafe float[] ComputeDftOverKernel(float[] freqs, float[] data, float samplingRate)
        {
            int length = freqs.Length;
            // The phase for frequency f at sample n is -2π·f·n/fs; at fs = 8000 Hz, f = 1000 Hz
            // and n = 2 it is -π/2.
            float scale = -6.2831855f / samplingRate;
            float[] phases = new float[length];
            float[] trig = new float[length];
            float[] real = new float[length];
            float[] imag = new float[length];

            fixed (float* phaseData = phases, freqData = freqs, trigData = trig, realData = real, imagData = imag)
            {
                for (int sampleIndex = 0; sampleIndex < data.Length; sampleIndex++)
                {
                    IppLibrary.ippsMulC_32f(freqData, scale * sampleIndex, phaseData, length);
                    IppvmNative.ippsCos_32f_A24(phaseData, trigData, length);
                    // real and imag start at zero and accumulate x[n]·cos and x[n]·sin for every
                    // frequency at once.
                    IppLibrary.ippsAddProductC_32f(trigData, data[sampleIndex], realData, length);
                    IppvmNative.ippsSin_32f_A24(phaseData, trigData, length);
                    IppLibrary.ippsAddProductC_32f(trigData, data[sampleIndex], imagData, length);
                }

                // The phases buffer is reused as the output, holding sqrt(real² + imag²) per
                // frequency.
                IppLibrary.ippsMagnitude_32f(realData, imagData, phaseData, length);
            }

            return phases;
        }

        public static unsafe float[] ComputeDftOverInput(float[] freqs, float[] data, float samplingRate)
        {
            int length = freqs.Length;
            float scale = -6.2831855f / samplingRate;
            float[] result = new float[length];
            float[] ramp = new float[data.Length];
            float[] phases = new float[data.Length];
            float[] trig = new float[data.Length];
            float[] real = new float[length];
            float[] imag = new float[length];

            fixed (float* phaseData = phases, sampleData = data, trigData = trig, rampData = ramp, realData = real, imagData = imag, resultData = result)
            {
                IppLibrary.ippsVectorSlope_32f(rampData, data.Length, 0f, 1f);
                // The ramp 0, 1, 2, … times the scale gives -2π·n/fs once, so each frequency needs
                // a single multiply.
                IppLibrary.ippsMulC_32f_I(scale, rampData, data.Length);

                for (int index = 0; index < freqs.Length; index++)
                {
                    IppLibrary.ippsMulC_32f(rampData, freqs[index], phaseData, data.Length);
                    IppvmNative.ippsCos_32f_A24(phaseData, trigData, data.Length);
                    // Each dot product is one frequency's real sum (the next one its imaginary
                    // sum), written straight into its slot.
                    IppLibrary.ippsDotProd_32f(trigData, sampleData, data.Length, realData + index);
                    IppvmNative.ippsSin_32f_A24(phaseData, trigData, data.Length);
                    IppLibrary.ippsDotProd_32f(trigData, sampleData, data.Length, imagData + index);
                }

                IppLibrary.ippsMagnitude_32f(realData, imagData, resultData, length);
            }

            return result;
        }

        public static void ComputeMeanSpectrum(ComplexValue[] values, float[] output)
        {
            // output[k] = (1/N)·Σ Re(values[n]·e^(i·2πkn/M)), with N = values.Length and M =
            // output.Length; with M = 4 and k = 1 the phasor advances π/2 per sample.
            float bias = (float)(2.0 * Math.PI / output.Length);
            for (int index = 0; index < output.Length; index++)
            {
                float sum = 0f;
                float indexBias = bias * index;
                for (int sampleIndex = 0; sampleIndex < values.Length; sampleIndex++)
                {
                    ComplexValue phasor = new ComplexValue();
                    float currentBias = indexBias * sampleIndex;
                    phasor._real = (float)Math.Cos(currentBias);
                    phasor._imag = (float)Math.Sin(currentBias);

                    sum = sum + ComplexValue.Multiply(values[sampleIndex], phasor)._real;
                }

                // With no values this is 0/0, which gives NaN.
                output[index] = sum / values.Length;
            }
        }
    }
}
