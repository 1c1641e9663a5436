using System;

namespace Lanteno.MultEQ4
{
    /// <summary>
    /// One designed FIR filter as handed to a device: the taps, the length it was designed for, the
    /// level offset (dB) applied to the taps, its sample rate and the target curve it was built for.
    /// </summary>
    [Serializable]
    public class FIRFilter
    {
        public float[] taps;
        public int designLength;
        public float offset;
        public int sampleRate;
        public int targetCurveIndex;

        /// <summary>
        /// Copies the filter; the taps are copied too, so the copy can be resampled alone.
        /// </summary>
        public virtual object Clone()
        {
            FIRFilter filter = (FIRFilter)MemberwiseClone();
            filter.taps = (taps == null) ? null : (float[])taps.Clone();
            return filter;
        }
    }

    /// <summary>
    /// A filter split for multirate (Mrate3) processors: the full-rate band (highFilter), the
    /// decimated stages and the per-band delays; taps holds the recombined filter.
    /// </summary>
    [Serializable]
    public class Mrate3FIRFilter : FIRFilter
    {
        public FIRFilter highFilter;
        public FIRFilter[] stageFilters;
        public int[] delays;

        public override object Clone()
        {
            Mrate3FIRFilter filter = (Mrate3FIRFilter)base.Clone();
            filter.highFilter = (highFilter == null) ? null : (FIRFilter)highFilter.Clone();
            filter.stageFilters = (stageFilters == null) ? null : Array.ConvertAll(stageFilters, f => (FIRFilter)f.Clone());
            filter.delays = (delays == null) ? null : (int[])delays.Clone();
            return filter;
        }
    }
}
