/*
 * Two cached float-signal transforms. One rotates its source circularly by a delay converted from
 * milliseconds to whole samples. The other keeps every factor-th sample and reports a
 * proportionally shorter length and lower sampling rate. Each rebuilds its samples in BuildValues
 * from the source's GetSamples, and changing the factor clears the cache before notifying
 * listeners.
 */
using System;

using Lanteno.Security;

namespace AudioProcessing
{
    /// <summary>
    /// Delays its source by a time given in milliseconds, rotating the samples circularly.
    /// </summary>
    public class DelayBuffer : CachedBufferBase<float, float>, ISignal<float>, IBufferDescriptor, IChangeNotifier
    {
        private float delayMs;

        public DelayBuffer(ISignal<float> source, float delayMs)
            : base(source)
        {
            this.delayMs = delayMs;
        }

        static DelayBuffer()
        {
            SignatureVerification.VerifyCaller();
        }

        private float DelayMS
        {
            get { return delayMs; }
            set
            {
                // Notifies only on a real change; BuildValues reads the field directly.
                if (value != delayMs)
                {
                    delayMs = value;
                    RaisePropertyChangedFor(() => DelayMS);
                }
            }
        }

        protected override float[] BuildValues(ISignal<float> source)
        {
            float[] samples = source.GetSamples();
            float[] rotated = RotateArray(samples, DelayToSampleCount(delayMs, source.SamplingRate));
            return rotated;
        }

        public static int DelayToSampleCount(float delayMs, float samplingRate)
        {
            // Rounds to the nearest whole sample; at 44100 Hz a 10 ms delay gives 44.1 * 10 = 441.
            return (int)Math.Round((double)(samplingRate / 1000f * delayMs));
        }

        public static float[] RotateArray(float[] data, int count)
        {
            // Brings the count into [0, data.Length) so both copies stay in range; a count of -1
            // on five samples becomes 4, a left rotation by one.
            int shift = count;
            if (count > 0)
            {
                shift = count % data.Length;
            }
            else
            {
                while (shift < 0)
                    shift += data.Length;
            }

            float[] result = new float[data.Length];
            // Moves each sample right by shift and wraps the last shift samples to the front:
            // [a,b,c,d,e] with shift 2 becomes [d,e,a,b,c].
            Array.Copy(data, 0, result, shift, data.Length - shift);
            Array.Copy(data, data.Length - shift, result, 0, shift);
            return result;
        }
    }

    /// <summary>
    /// Keeps every n-th sample of its source.
    /// </summary>
    internal class DownsampleFilter : CachedBufferBase<float, float>, ISignal<float>, IBufferDescriptor, IChangeNotifier
    {
        private int downsampleFactor = 2;

        public DownsampleFilter(ISignal<float> source, int downsampleFactor)
            : base(source)
        {
            this.downsampleFactor = downsampleFactor;
        }

        static DownsampleFilter()
        {
            SignatureVerification.VerifyCaller();
        }

        public int DownsampleFactor
        {
            get { return downsampleFactor; }
            set
            {
                downsampleFactor = value;
                // The cache is cleared before the events fire, so listeners that re-read the
                // samples get the new factor.
                ClearCache();
                RaisePropertyChangedFor(() => DownsampleFactor);
                RaiseBufferChanged();
                RaisePropertyChangedFor(() => Length);
            }
        }

        protected override float[] BuildValues(ISignal<float> source)
        {
            float[] result = new float[Length];
            float[] samples = source.GetSamples();
            DownsampleInto(samples, result, downsampleFactor, 0);
            return result;
        }

        public override int Length
        {
            // Rounds up so a partial final group still yields a sample: 10 source samples with
            // factor 3 give 4.
            get { return CeilDivide(base.Length, downsampleFactor); }
        }

        public override float SamplingRate
        {
            get { return base.SamplingRate / downsampleFactor; }
        }

        public static int CeilDivide(int value, int divisor)
        {
            int result = value / divisor;
            if (value % divisor > 0)
                result++;
            return result;
        }

        public static unsafe void DownsampleInto(float[] source, float[] dest, int factor, int phase)
        {
            // The destination must hold the ceil(source/factor) samples the native routine writes.
            if (dest.Length < CeilDivide(source.Length, factor))
                throw new ArgumentException(StringResources.GetString(1406));

            fixed (float* sourceData = source, destData = dest)
            {
                int destLength = dest.Length;
                // With phase 0 the kept samples are those at indices 0, factor, 2*factor and so
                // on; destLength receives the count written.
                IppLibrary.ippsSampleDown_32f(sourceData, source.Length, destData, &destLength, factor, &phase);
            }
        }
    }
}
