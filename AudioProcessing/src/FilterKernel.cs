/*
 * Produces a static kernel whose tap count and shape depend only on the sampling rate, computing
 * samples on demand instead of storing them. The SamplingRate setter raises change notices so
 * listeners re-read Length and the samples. Length, GetSamples and CopySamplesTo all go through
 * the static ComputeTapCount and ComputeKernel, which also work without an instance.
 */
using System;
using Lanteno.Dsp2;
using Lanteno.Security;

namespace AudioProcessing
{
    public class FilterKernel : BufferChangedBase, ISignal<float>, IBufferDescriptor, IChangeNotifier
    {
        float samplingRate = 48000f;

        public FilterKernel() { }

        static FilterKernel()
        {
            SignatureVerification.VerifyCaller();
        }

        #region Sampling Rate

        public float SamplingRate
        {
            get { return samplingRate; }
            set
            {
                if (samplingRate != value)
                {
                    // Parity is captured before the change so IsEven is announced only when it
                    // flips. Length is announced on every change, even when the tap count stays
                    // the same.
                    var even = IsEven;

                    samplingRate = value;
                    RaisePropertyChanged("SamplingRate");
                    RaisePropertyChanged("Length");

                    if (IsEven != even)
                        RaisePropertyChanged("IsEven");

                    RaiseBufferChanged();
                }
            }
        }

        #endregion

        public bool IsConstant
        {
            get { return false; }
        }

        public BufferKind BufferType
        {
            get { return BufferKind.Static; }
        }

        public int Length
        {
            get { return FilterKernel.ComputeTapCount(SamplingRate); }
        }

        public bool IsEven
        {
            // The rise width is always odd, so the total is even exactly when the fall width is
            // odd. The 48000 default gives 480049 taps, so IsEven is false.
            get { return Length % 2 == 0; }
        }

        public float[] GetSamples()
        {
            var copy = new float[Length];
            CopySamplesTo(copy);
            return copy;
        }

        /// <summary>
        /// array must hold at least Length elements; a null or shorter array throws from
        /// ComputeKernel.
        /// </summary>
        public void CopySamplesTo(float[] array)
        {
            ComputeKernel(SamplingRate, array);
        }

        static int CalculateRiseWidth(float samplingRate)
        {
            // Example: 48000 gives 48 + 1 = 49, which is already odd; 44100 gives 45 + 1 = 46,
            // which is bumped to 47. The result always has a single centre index.
            var length = (int)Math.Ceiling(samplingRate / 1000f);
            length++;
            
            if (length % 2 == 0)
                length++;
            
            return length;
        }

        static int CalculateFallWidth(float samplingRate)
        {
            // Math.Round rounds a .5 midpoint to even; 48000 gives 480000.
            return (int)Math.Round(samplingRate * 10f);
        }

        public static int ComputeTapCount(float samplingRate)
        {
            return FilterKernel.CalculateFallWidth(samplingRate) +
                   FilterKernel.CalculateRiseWidth(samplingRate);
        }

        public static float[] ComputeKernel(float samplingRate)
        {
            int diracLength = FilterKernel.ComputeTapCount(samplingRate);
            
            var array = new float[diracLength];
            ComputeKernel(samplingRate, array);

            return array;
        }

        public static unsafe void ComputeKernel(float samplingRate, float[] array)
        {
            if (array == null)
                throw new ArgumentNullException("array");

            int fallLength = FilterKernel.CalculateFallWidth(samplingRate);
            int impulseLength = FilterKernel.CalculateRiseWidth(samplingRate);
            
            int diracLength = fallLength + impulseLength;
            
            if (array.Length < diracLength)
                throw new ArgumentException("Invalid array, length is less than: ", "array");

            var impulseSequence = new float[impulseLength];

            fixed (float* ptrArray = array, ptrImpulseSequence = impulseSequence)
            {
                // The rise width is odd, so it equals 2d + 1. For 49 taps, d = 24: 24 values
                // before index d, the centre, and 24 after it.
                int d = (impulseLength - 1) / 2;
                IppLibrary.VectorZero(ptrArray, d, d, 1f);
                IppLibrary.VectorZero(ptrArray + d + 1, d, d, 1f);
                // The angle ramp is written into the front of array as scratch space, and its
                // cosines go to impulseSequence. The placement below then overwrites that front.
                IppLibrary.VectorRampUp((float)(2.0 * Math.PI / impulseLength), ptrArray, impulseLength);
                IppvmNative.ippsCos_32f_A24(ptrArray, ptrImpulseSequence, impulseLength);

                IppLibrary.VectorVectorMulOut(1f, ptrImpulseSequence, d);
                IppLibrary.VectorSetToScaler(1f, ptrImpulseSequence + d, d + 1);
                IppLibrary.VectorVectorAddOut(2f, ptrImpulseSequence, impulseLength);

                // The shaped sequence is placed at the start and again at offset fallLength, so
                // the second copy ends exactly at diracLength. For 48000 that is indices 0 to 48
                // and 480000 to 480048.
                IppLibrary.VectorSet(ptrImpulseSequence, ptrArray, impulseLength);
                IppLibrary.VectorSet(ptrImpulseSequence, ptrArray + fallLength, impulseLength);
            }
        }
    }
}
