namespace AudioProcessing
{
    /// <summary>
    /// Represents the minimum-phase complex spectrum derived from a
    /// <see cref="ISignal{T}"/> of magnitudes.
    /// </summary>
    public class MinimumPhaseFilter : CachedBufferBase<float, ComplexValue>, ISignal<ComplexValue>, IBufferDescriptor, IChangeNotifier
    {
        private ComplexSpectrumTransform spectrum;

        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="MinimumPhaseFilter"/> class.
        /// </summary>
        /// <param name="source">A signal of magnitudes.</param>
        public MinimumPhaseFilter(ISignal<float> source)
            : base(source)
        {
            // The chain is built once here: log, conversion to real samples, window, then
            // spectrum. Each stage reads its predecessor's values.
            var cepstrum = new ComplexToRealTransform(
                new ComplexBuffer(new ComplexLogFilter(source)));

            this.spectrum = new ComplexSpectrumTransform(
                new RealSpectrumTransform(
                    (ISignal<float>)new AlternatingSignTransform(cepstrum, WindowType.MinimumPhase)));
        }

        static MinimumPhaseFilter()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }

        /// <summary>
        /// Gets the buffer type of the function.
        /// </summary>
        public override BufferKind BufferType
        {
            get
            {
                return BufferKind.Circular;
            }
        }

        /// <summary>
        /// Gets the minimum-phase spectrum.
        /// </summary>
        /// <returns>An array of complex values.</returns>
        protected override ComplexValue[] BuildValues(
            ISignal<float> function)
        {
            // The function argument is not used, because the chain above already reads the source
            // itself.
            return this.spectrum.GetSamples();
        }

        /// <summary>
        /// Build the minimum-phase spectrum for the given spectrum.
        /// </summary>
        /// <param name="spectrum">The spectrum, overwritten in the process.</param>
        /// <param name="normalize">Passed on to the conversion to real samples.</param>
        /// <returns>The minimum-phase spectrum.</returns>
        public static ComplexValue[] BuildMinimumPhase(ComplexValue[] spectrum, bool normalize)
        {
            // These steps follow the same order as the constructor's chain, but work on arrays
            // instead of signals.
            var values = new float[spectrum.Length];
            ComplexToFloatFilter.ConvertToFloat(spectrum, values);
            ComplexLogFilter.ApplyLogInPlace(values);
            // The log values are written back into the caller's array, which is why the spectrum
            // argument is overwritten.
            ComplexBuffer.FillComplex(values, spectrum);

            // normalize affects only this conversion. The later steps take no such option.
            var realSamples = ComplexToRealTransform.ToRealSamples(spectrum, normalize);
            AlternatingSignTransform.ScaleAlternateSamples(realSamples, WindowType.MinimumPhase);
            RealSpectrumTransform.ComputeSpectrum(realSamples, spectrum);

            return ComplexSpectrumTransform.ComputeComplexSpectrum(spectrum);
        }
    }
}
