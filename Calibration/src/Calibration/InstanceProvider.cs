using Lanteno.Dsp2;

namespace Calibration
{
    /// <summary>
    /// GetInstance returns the one shared instance, the settings' default measurement-file format.
    /// </summary>
    public class InstanceProvider : EqualizerFileIO
    {
        protected static InstanceProvider instance;

        static InstanceProvider()
        {
            instance = new InstanceProvider();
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
