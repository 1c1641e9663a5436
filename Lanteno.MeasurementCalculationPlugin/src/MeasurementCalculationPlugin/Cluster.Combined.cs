/*
 * Builds the cluster's combined response lazily: on first read, Summary passes through a
 * minimum-phase filter and a complex-to-real transform, and that chain is cached.
 */
namespace Lanteno.MeasurementCalculationPlugin
{
    using AudioProcessing;

    public partial class Cluster
    {
        /// <summary>
        /// Stays null until Combined is first read; after that, every read returns this one chain.
        /// </summary>
        private ISignal<float> _combined;

        /// <summary>
        /// The cluster's averaged response as a minimum-phase impulse response.
        /// </summary>
        public ISignal<float> Combined
        {
            get
            {
                if (this._combined == null)
                {
                    this._combined = new ComplexToRealTransform(new MinimumPhaseFilter(this.Summary));
                }
                return this._combined;
            }
        }
    }
}
