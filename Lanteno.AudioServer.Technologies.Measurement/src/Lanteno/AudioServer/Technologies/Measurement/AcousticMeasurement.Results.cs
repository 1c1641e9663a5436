using AudioProcessing;

namespace Lanteno.AudioServer.Technologies.Measurement
{
    /// <summary>
    /// The results that calibration and clusters read from a measurement.
    /// </summary>
    public partial class AcousticMeasurement
    {
        private ISignal<float> _lowFrequency;

        /// <summary>
        /// The measured impulse response: the transfer function (with the microphone's
        /// correction) back in the time domain.
        /// </summary>
        public ISignal<float> Combined
        {
            get { return ScaledSignal; }
        }

        /// <summary>
        /// The magnitude response of the measurement, the curve clusters average.
        /// </summary>
        public ISignal<float> Summary
        {
            get { return EnvelopeSignal; }
        }

        /// <summary>
        /// The magnitude response of the full-scale-limited impulse response.
        /// </summary>
        public ISignal<float> LowFrequency
        {
            get
            {
                if (_lowFrequency == null)
                {
                    _lowFrequency = new ComplexToFloatFilter(new RealSpectrumTransform(ClampedSignal));
                }
                return _lowFrequency;
            }
        }

        /// <summary>
        /// How many listening positions this measurement stands for; a cluster weighs it by the
        /// inverse. Each measurement is taken at one position.
        /// </summary>
        public int PrimaryPositions
        {
            get { return 1; }
        }

        /// <summary>
        /// True when the measurement holds both the recording and the reference, so its results
        /// can be computed.
        /// </summary>
        public bool IsCalculated
        {
            get { return RecordedResponse != null && _referenceResponse != null; }
        }

        public ClusterStatus Status
        {
            get { return IsCalculated ? ClusterStatus.Measured : ClusterStatus.NotAvailable; }
        }

        /// <summary>
        /// The filter class from the detected speaker type: speakers are small, subwoofers medium,
        /// anything else large.
        /// </summary>
        public virtual FilterKind Category
        {
            get
            {
                switch (DetectedType)
                {
                    case SpeakerRole.Speaker:
                        return FilterKind.Small;
                    case SpeakerRole.Subwoofer:
                        return FilterKind.Medium;
                    default:
                        return FilterKind.Large;
                }
            }
        }
    }
}
