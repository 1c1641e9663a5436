using AudioProcessing;

namespace Calibration
{
    /// <summary>
    /// A frequency function that can be switched off: while disabled it is flat (1), and switching it
    /// tells its listeners to evaluate it again.
    /// </summary>
    internal class FrequencyFunction : FallbackFrequencyFunction
    {
        private readonly ICurveFilter function;

        public FrequencyFunction(ICurveFilter function)
            : base(function)
        {
            this.function = function;
        }

        public bool Enabled
        {
            get { return Source != null; }
            set { Source = value ? function : null; }
        }
    }
}
