/*
 * Provides an equalizer correction curve as a cached buffer whose samples come from
 * normalizedCurve. Property-change handlers keep the pieces in step. A new normalization level
 * resets normalizedCurve's scale and rebuilds the cache. A new correction level multiplies the
 * correction scale. A cutoff change and the static boost and cut limits are copied into
 * filterConfig. The first position measurement supplies the low-frequency source. BuildFirFilter
 * exports the cached samples as a 48 kHz FIR filter, attenuated by the boost limit.
 */
using System;
using AudioProcessing;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Lanteno.Dsp2;
using Lanteno.MeasurementCalculationPlugin;

namespace Calibration
{
    internal partial class BoostCutFilter : CachedBufferBase<float, float>, ISignal<float>, System.Windows.IWeakEventListener, IFilterSource
    {
        /// <summary>
        /// The channel group this filter belongs to. Channel and IsFirstPosition read its channel
        /// list, and the copy constructor rebuilds the filter from it.
        /// </summary>
        private readonly Cluster cluster;

        private readonly ScalarBuffer correctionCurve;

        private readonly LpcBuffer lpcPredictor;

        private readonly ScalarBuffer normalizedCurve;

        private readonly NormalizedValueSource normalizationLevel;

        private readonly NormalizedValueSource correctionLevel;

        private readonly CutoffSource cutoffSource;

        private readonly FilterConfig filterConfig;

        private readonly SwitchableBuffer<float> lowFrequencySource;

        private readonly App.TrackedCollectionBase<PositionMeasurement> measurements;

        private readonly ChannelFilter channelFilter;

        private readonly FrequencyFunction frequencyFunction;

        private readonly Lanteno.Internal.TargetCurveSet targetResponse;

        private readonly FallbackFrequencyFunction cutoffHolder;

        private ConfigurableIir protectionCutoff;

        private readonly ChannelTracker channelTracker;

        /// <summary>
        /// Backing value for Length. Setting Length also pushes it into the LPC predictor.
        /// </summary>
        private int calculationLength;

        /// <summary>
        /// The whole filter is rebuilt from the other filter's cluster. After that, only Length is
        /// copied explicitly.
        /// </summary>
        public BoostCutFilter(BoostCutFilter other)
            : this(other.cluster)
        {
            Length = other.Length;
        }

        /// <summary>
        /// The defaults are +9 dB boost and -20 dB cut, in decibels like the device's limits.
        /// </summary>
        private static float boostLimit = 9f;
        private static float cutLimit = -20f;

        public static float BoostLimit
        {
            get
            {
                return boostLimit;
            }
            set
            {
                // Change notification only fires on a real change, so assigning the current value
                // raises nothing.
                if (value != boostLimit)
                {
                    boostLimit = value;
                    OnStaticPropertyChanged(() => BoostLimit);
                }
            }
        }

        public static float CutLimit
        {
            get
            {
                return cutLimit;
            }
            set
            {
                if (value != cutLimit)
                {
                    cutLimit = value;
                    OnStaticPropertyChanged(() => CutLimit);
                }
            }
        }

        public Lanteno.Internal.TargetCurveSet TargetCurve
        {
            get
            {
                return targetResponse;
            }
        }

        public ConfigurableIir ProtectionCutoff
        {
            get
            {
                return protectionCutoff;
            }
            set
            {
                protectionCutoff = value;
                // The value is cast to ICurveFilter before it goes to cutoffHolder, so a
                // ConfigurableIir that doesn't implement that interface throws
                // InvalidCastException. Null passes through.
                cutoffHolder.Source = (ICurveFilter)protectionCutoff;
            }
        }

        public override BufferKind BufferType
        {
            get
            {
                return BufferKind.Static;
            }
        }

        public override int Length
        {
            get
            {
                return calculationLength;
            }
            set
            {
                calculationLength = value;
                if (lpcPredictor != null)
                {
                    lpcPredictor.LpcLength = value;
                }
            }
        }

        internal PositionMeasurement FirstPositionMeasurement
        {
            get
            {
                // Returns null when there are no measurements.
                return measurements.FirstOrDefault();
            }
        }

        internal ConfigurableIir Cutoff
        {
            get
            {
                return cutoffSource;
            }
        }

        internal int Channel
        {
            get
            {
                // The first cluster channel's tag is parsed as a decimal integer, so a tag that
                // isn't a number throws FormatException.
                return int.Parse(cluster.Channels.FirstOrDefault().ChannelTag.ToString());
            }
        }

        /// <summary>
        /// The taps are scaled down by the boost limit so that a gain of +BoostLimit dB lands at 0
        /// dB, and offset records that shift. With BoostLimit 9, offset is -9 and the taps are
        /// multiplied by the linear value of -9 dB. designLength is the current Length.
        /// </summary>
        internal Lanteno.MultEQ4.FIRFilter BuildFirFilter()
        {
            Lanteno.MultEQ4.FIRFilter fIRFilter = new Lanteno.MultEQ4.FIRFilter();
            fIRFilter.designLength = Length;
            fIRFilter.sampleRate = 48000;
            fIRFilter.offset = -BoostLimit;
            // The samples come from the cached buffer, which BuildValues fills from
            // normalizedCurve. The scaling on the next line applies to the array returned here.
            fIRFilter.taps = base.GetSamples();
            ScalarBuffer.ScaleBuffer(fIRFilter.taps, ArrayMath.DecibelsToLinear(-BoostLimit));
            return fIRFilter;
        }

        private void OnCutoffChanged(object sender, PropertyChangedEventArgs e)
        {
            filterConfig.CutoffFrequency = ((ConfigurableIir)cutoffSource).Frequency;
        }

        private void OnCorrectionLevelChanged(object sender, PropertyChangedEventArgs e)
        {
            // The reciprocal is multiplied into the scalar rather than assigned, so successive
            // changes accumulate. For example, level 2 gives 0.5, whose dB magnitude is well above
            // 0.01, so the scalar halves. Within ±0.01 dB the scalar is left alone.
            float value = 1f / correctionLevel.Value;
            if (Math.Abs(ArrayMath.ToDecibels(value)) > 0.01f)
            {
                correctionCurve.Scalar *= value;
                return;
            }
            // On this near-unity path the scalar does not change. The function is switched off and
            // back on, and it ends enabled.
            frequencyFunction.Enabled = false;
            frequencyFunction.Enabled = true;
        }

        private void OnNormalizationLevelChanged(object sender, PropertyChangedEventArgs e)
        {
            // Unlike the correction handler, this assigns the scalar, so level 4 gives 0.25
            // whatever the previous value was. The cache is cleared before listeners are notified,
            // so their next read rebuilds the values through BuildValues.
            normalizedCurve.Scalar = 1f / normalizationLevel.Value;
            base.ClearCache();
            base.RaiseBufferChanged();
        }

        protected override float[] BuildValues(ISignal<float> data)
        {
            // The input signal is ignored. The values depend only on normalizedCurve.
            return normalizedCurve.GetSamples();
        }

        private void OnMeasurementsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            PositionMeasurement value = measurements.FirstOrDefault();
            // The low-frequency source follows the first measurement, and it becomes null once the
            // collection is empty.
            lowFrequencySource.Source = ((value == null) ? null : value.LowFrequency);
        }

        public static event EventHandler<PropertyChangedEventArgs> StaticPropertyChanged;

        private static void OnStaticPropertyChanged<T>(System.Linq.Expressions.Expression<Func<T>> propertyExpression)
        {
            // The declaring type is passed along because there is no instance sender for a static
            // property.
            WeakEventHelper.OnStaticPropertyChanged(StaticPropertyChanged, propertyExpression, typeof(BoostCutFilter));
        }

        public override bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (managerType.Equals(typeof(System.ComponentModel.PropertyChangedEventManager)))
            {
                PropertyChangedEventArgs args = e as PropertyChangedEventArgs;
                if (args != null)
                {
                    // Only PropertyChanged events named after one of the two static limits are
                    // copied into filterConfig.
                    if (args.PropertyName.Equals(nameof(BoostLimit)))
                    {
                        filterConfig.BoostLimit = boostLimit;
                    }
                    else if (args.PropertyName.Equals(nameof(CutLimit)))
                    {
                        filterConfig.CutLimit = cutLimit;
                    }
                }
            }

            // Every event, handled here or not, is also passed to the base.
            return base.ReceiveWeakEvent(managerType, sender, e);
        }

        private bool IsFirstPosition(PositionMeasurement measurement)
        {
            // A measurement from another channel is never treated as first, even at position 0.
            if (cluster.Channels.Contains(measurement.OutputChannel))
            {
                return measurement.PositionIndex == 0;
            }
            return false;
        }
    }
}
