using Lanteno.MultEQ4;

namespace App.Calibration
{
    /// <summary>
    /// Device checks used by the device selection page.
    /// </summary>
    internal static class DeviceHelper
    {
        /// <summary>
        /// True for a device that is set up over its own WiFi link outside this program, which the
        /// device list leaves out. The device contract has no member that marks such a device, so
        /// every device that the factory finds is offered.
        /// </summary>
        internal static bool IsOutOfBandWifiSetup(IMultEQDevice device)
        {
            return false;
        }
    }
}
