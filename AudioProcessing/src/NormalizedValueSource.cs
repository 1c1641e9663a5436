namespace AudioProcessing {
    using Lanteno.Core;
    
    
    /// <summary>
    /// Provides the band value of a signal relative to the band value of a reference curve.
    /// </summary>
    public class NormalizedValueSource : NotifyPropertyChangedBase {
        
        private FrequencyBandValue _PeakValley;
        
        private float _Peak;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="NormalizedValueSource"/> class.
        /// </summary>
        /// <param name="series">The series.</param>
        /// <param name="role">The role.</param>
        public NormalizedValueSource(ISignal<float> series, SpeakerRole role) : 
                this(series, CreateFilter(role)) {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="NormalizedValueSource"/> class.
        /// </summary>
        /// <param name="series">The series.</param>
        /// <param name="filter">The reference curve.</param>
        public NormalizedValueSource(ISignal<float> series, ICurveFilter filter) : 
                this(series, (ISignal<float>)new SampledFunction(filter, series.Length, series.SamplingRate)) {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="NormalizedValueSource"/> class.
        /// </summary>
        /// <param name="series">The series.</param>
        /// <param name="reference">The reference.</param>
        public NormalizedValueSource(ISignal<float> series, ISignal<float> reference) {
            // The reference band value is computed once here and never updated, so later changes
            // to the reference signal do not change the divisor.
            _Peak = new FrequencyBandValue(reference).Value;
            // Only this band value is watched for changes; it is taken over the pairing of series
            // and reference.
            _PeakValley = new FrequencyBandValue(new BinaryBuffer(series, reference));
            _PeakValley.PropertyChanged += _PeakValley_PropertyChanged;
        }
        
        static NormalizedValueSource() {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }
        
        /// <summary>
        /// Subwoofer and Speaker each get a dedicated curve; any other role falls back to a
        /// composite of two functions, in the order given.
        /// </summary>
        private static ICurveFilter CreateFilter(SpeakerRole role) {
            SpeakerRole role2 = role;
            if (role2 == SpeakerRole.Subwoofer) {
                return new AlternateCombinedFunction();
            }
            if (role2 == SpeakerRole.Speaker) {
                return new LinearPhaseFunction();
            }
            ICurveFilter[] filters = new ICurveFilter[2];
            filters[0] = new SqrtTenFunction();
            filters[1] = new MagnitudeFunction();
            return new CompositeFunction(filters);
        }
        
        /// <summary>
        /// Forwards changes of the band value as a change of Value, so listeners re-read the ratio.
        /// </summary>
        private void _PeakValley_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            this.RaisePropertyChanged("Value");
        }
        
        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>The value.</value>
        public float Value {
            get {
                // A reference band value of zero gives infinity or NaN here rather than an
                // exception.
                return _PeakValley.Value / _Peak;
            }
        }
    }
}
