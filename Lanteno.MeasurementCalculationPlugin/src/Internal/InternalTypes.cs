using AudioProcessing;
using Lanteno.Core;

namespace Lanteno.Internal
{
    /// <summary>
    /// An FIR filter evaluated as a frequency response (the DFT of its taps).
    /// </summary>
    public class FirFilter : DftFilter
    {
        /// <param name="taps">The filter's impulse response.</param>
        /// <param name="samplingRate">Its sampling rate, in Hz.</param>
        /// <param name="isPeriodic">Whether the response is periodic.</param>
        /// <param name="copyTaps">Whether the taps are copied (they always are here).</param>
        public FirFilter(float[] taps, int samplingRate, bool isPeriodic, bool copyTaps)
            : base(new SampledSignal(taps, isPeriodic, samplingRate))
        {
        }

        /// <summary>
        /// A pass-through filter: a unit impulse followed by <paramref name="length"/> - 1 zeros.
        /// </summary>
        public static FirFilter GetHrirFilter(int length, int samplingRate)
        {
            float[] taps = new float[length];
            taps[0] = 1f;
            return new FirFilter(taps, samplingRate, false, false);
        }
    }

    /// <summary>
    /// The base of the target curve sets.
    /// </summary>
    public abstract class TargetCurveBase : NotifyPropertyChangedBase
    {
    }

    /// <summary>
    /// A curve made from a source curve: rebuilt when the source changes, or when the modifier
    /// itself calls OnLimitsChanged.
    /// </summary>
    public abstract class CurveModifierBase : CachedBufferBase<float, float>, ISignal<float>, IBufferDescriptor, IChangeNotifier
    {
        protected CurveModifierBase(ISignal<float> source)
            : base(source)
        {
        }

        /// <summary>
        /// Never constant, even on a constant source: the modifier's own limits can change.
        /// </summary>
        public override bool IsConstant
        {
            get { return false; }
        }

        protected void OnLimitsChanged(object sender, System.EventArgs e)
        {
            ClearCache();
            RaiseBufferChanged();
        }
    }
}
