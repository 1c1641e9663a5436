using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using App;
using AudioProcessing;
using Lanteno.MeasurementCalculationPlugin;
using Lanteno.MultEQ4;

namespace Calibration
{
    internal partial class BoostCutFilter
    {
        /// <summary>
        /// The taps start at 1024 until the device's filter length is set (BuildCutoffs).
        /// </summary>
        private const int DefaultLength = 1024;

        /// <summary>
        /// Designs the correction of a cluster. The cluster's averaged magnitude response, divided by
        /// the target curve (with the protection high-pass once one is set) and brought to 1 in the
        /// speaker's band, is limited to the boost and cut limits around the speaker's own cutoff
        /// (FilterConfig), and linear prediction of that curve gives
        /// the minimum-phase taps that undo it. The taps are scaled until the corrected response of
        /// the cluster has the level of the target, and the result is normalized to the level of the
        /// filter's own band.
        /// </summary>
        public BoostCutFilter(Cluster cluster)
            : base(cluster.Summary)
        {
            this.cluster = cluster;
            calculationLength = DefaultLength;
            measurements = cluster.Measurements.CastObservable<PositionMeasurement>().FilterObservable(IsFirstPosition);
            PositionMeasurement first = measurements.FirstOrDefault();
            SpeakerRole role = first != null && first.SpeakerType == VSpeakerType.SUBWOOFER ? SpeakerRole.Subwoofer : SpeakerRole.Speaker;

            lowFrequencySource = new SwitchableBuffer<float>(cluster.Summary);
            cutoffSource = new CutoffSource(lowFrequencySource, role == SpeakerRole.Subwoofer);
            targetResponse = new Lanteno.Internal.TargetCurveSet(cluster.Summary);
            cutoffHolder = new FallbackFrequencyFunction(null);
            channelFilter = new ChannelFilter(cluster.Summary, new BinaryBuffer(targetResponse.Curve, (ISignal<float>)new SampledFunction(cutoffHolder, cluster.Summary)));
            filterConfig = new FilterConfig(new InverseScalarBuffer(channelFilter, role), boostLimit, cutLimit, cutoffSource.Frequency);
            lpcPredictor = new LpcBuffer(filterConfig, calculationLength);
            correctionCurve = new ScalarBuffer(lpcPredictor, 1f);
            channelTracker = new ChannelTracker(correctionCurve, cluster.Combined);
            correctionLevel = new NormalizedValueSource(new ComplexToFloatFilter(new RealSpectrumTransform(channelTracker)), role);
            normalizationLevel = new NormalizedValueSource(new ComplexToFloatFilter(new RealSpectrumTransform(correctionCurve)), role);
            normalizedCurve = new ScalarBuffer(correctionCurve, 1f / normalizationLevel.Value);
            frequencyFunction = new FrequencyFunction(new DftFilter(normalizedCurve));

            ((INotifyPropertyChanged)cutoffSource).PropertyChanged += OnCutoffChanged;
            correctionLevel.PropertyChanged += OnCorrectionLevelChanged;
            normalizationLevel.PropertyChanged += OnNormalizationLevelChanged;
            ((INotifyCollectionChanged)measurements).CollectionChanged += OnMeasurementsChanged;
            WeakEventRelay.AddListener(normalizedCurve, this);
            PropertyChangedEventManager.AddListener(WeakEventHelper.GetNotifier(typeof(BoostCutFilter)), this, string.Empty);
            WeakListenerManager.AddListener(frequencyFunction, this);
            OnMeasurementsChanged(measurements, null);
        }
    }
}
