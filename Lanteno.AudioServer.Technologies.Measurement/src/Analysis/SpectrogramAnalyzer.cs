/*
 * Builds a grid of spectra from a stored signal held at 48 kHz. For each output row, it cuts a
 * Hann-windowed block centred at a position proportional to the row index, wrapping past either
 * end of the signal. It passes the block with the stimulus to DftFilter.ComputeSpectrum, runs
 * SquaredSignal.Compute on the result, and copies it into that row of a 2D array. A lock lets only
 * one computation run at a time. RequestCancel sets a flag that the loop checks before each row,
 * and a cancelled run returns null. The ISpectralProcessor members forward to the public methods.
 */
using System;
using System.Linq;
using AudioProcessing;

using Lanteno.Core;
using Lanteno.HardwareApi;
using Lanteno.Security;


namespace Analysis
{
    public class SpectrogramAnalyzer : ISpectralProcessor
    {
        private ISignal<float> wavSignal;
        /// <summary>
        /// RequestCancel sets stopTrace only while this is true, so a cancel issued when no
        /// computation is running has no effect.
        /// </summary>
        private bool traceInUse;
        private bool stopTrace;
        private int windowSize;
        /// <summary>
        /// Taken by ComputeSpectrogram, so concurrent callers run one after another.
        /// </summary>
        private object lockObject = new object();
        public SpectrogramAnalyzer(ISignal<float> wavSignal)
        {
            this.wavSignal = wavSignal;              
            WindowSize = 512;
        }


        static SpectrogramAnalyzer()
        {
            SignatureVerification.VerifyCaller();
        }

        /// <summary>
        /// Specifies the size of the analysis window.
        /// </summary>
        public int WindowSize
        {
            set
            {
                windowSize = value;
            }

            get
            {
                return windowSize;
            }
        }
        

        /// <summary>
        /// Extracts a block of the signal centered on the given position, wrapping around at the ends.
        /// </summary>
        private float[] WindowData(float[] signal, float[]window, int position, int windowSize)
        {
            // Example: size 512, half 256, position 100, signal length 10000 gives the last 156
            // samples in data[0..155], then signal[0..355] in data[156..511].
            var data = new float[windowSize];

            // assume windowSize is even
            var halfSize = windowSize / 2;
            // Counts the front slots already filled by the wrap-around copy, so the main copy
            // starts after them.
            int zeroCount = 0;			// zeroCount points before start
            if (position < halfSize)
            {
                // copy from the end of the array
                int padSize = halfSize - position;
                Array.Copy(signal, signal.Length - padSize, data, 0, padSize);
                zeroCount = padSize;
            }
            // Clamping keeps the main copy inside the signal; the parts that fall outside come
            // from the wrap-around copies.
            int copyBegin = Math.Max(position - halfSize, 0);
            int copyEnd = Math.Min(position + halfSize, signal.Length);

            Array.Copy(signal, copyBegin, data, zeroCount, copyEnd - copyBegin);
            if (position > signal.Length - halfSize)
            {
                // copy from the start of the array into the end of the block
                int padSize = position - (signal.Length - halfSize);
                // Example: position 9900 of 10000 with half 256 copies signal[9644..9999] first,
                // then signal[0..155] into the last 156 slots.
                Array.Copy(signal, 0, data, data.Length - padSize, padSize);
            }
            for (int k = 0; k < data.Length; k++)
            {
                // The window array needs at least windowSize samples.
                data[k] *= window[k];
            }
            return data;
        }



        public float[,] ComputeSpectrogram(float[] stimulus, float[] distortedStimulus, float scaleFactor)
        {
            lock (lockObject)
            {
                traceInUse = true;

                // Buffer.BlockCopy counts bytes, so this is one row of 4-byte floats, and row i
                // starts at byte i times this value.
                var cMemoryNeeded = stimulus.Length * 4;
                var signal = wavSignal.GetSamples();
                // There is one row per distortedStimulus element and one column per stimulus
                // element.
                var distortionTrace = new float[distortedStimulus.Length, stimulus.Length];


                var window = new WindowFunction(WindowType.Hann, WindowSize, 48000.0f);
                window.Parameter = 0.4f;
                var hanningWindow = window.GetSamples();

                // compute one spectrum per row of the result
                for (int i = 0; i < distortedStimulus.Length; i++)
                {
                    if (stopTrace)
                    {
                        break;
                    }

                    // calculate the appropriate position in the wav file per chirp:
                    var position = (int)Math.Round((float)i * signal.Length / distortedStimulus.Length);

                    var windowData = WindowData(signal, hanningWindow, position, WindowSize);

                    var magnitudes = DftFilter.ComputeSpectrum(stimulus, windowData, 48000.0f);

                    SquaredSignal.Compute(magnitudes);

                    // Copies stimulus.Length floats, so magnitudes must hold at least that many.
                    Buffer.BlockCopy(magnitudes, 0, distortionTrace, i * cMemoryNeeded, cMemoryNeeded);
                }

                // A cancelled run discards the partial result, and clearing the flag lets the next
                // call run in full.
                if (stopTrace)
                {
                    distortionTrace = null;
                    stopTrace = false;
                }

                traceInUse = false;
                return distortionTrace;
            }
        }

        public float DurationSeconds
        {
            get
            {
                // Converts samples to seconds at 48 kHz: 96000 samples give 2 seconds.
                return wavSignal.Length / 48000f;
            }
        }

        public void RequestCancel()
        {
            if (traceInUse)
            {
                stopTrace = true;
            }
        }

        /// <summary>
        /// The kernel takes the place of distortedStimulus, so its length sets the number of rows.
        /// </summary>
        float[,] ISpectralProcessor.Convolve(float[] signal, float[] kernel, float scale)
        {
            return ComputeSpectrogram(signal, kernel, scale);
        }

        float ISpectralProcessor.Coefficient
        {
            get { return DurationSeconds; }
        }

        void ISpectralProcessor.Reset()
        {
            RequestCancel();
        }
    }
   
}
