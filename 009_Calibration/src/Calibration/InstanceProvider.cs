using Lanteno.Dsp2;

namespace Calibration
{
    /// <summary>
    /// GetInstance returns the static field, which stays null until a subclass assigns it.
    /// </summary>
    public class InstanceProvider : EqualizerFileIO
    {
        protected static InstanceProvider instance;

        static InstanceProvider()
        {
        }

        public InstanceProvider()
        {
        }

        public static IMessageFormatter GetInstance()
        {
            return instance;
        }
    }
}
