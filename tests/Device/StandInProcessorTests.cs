using System.Linq;
using Calibration;
using Lanteno.MultEQ4;
using StandInProcessor;
using Xunit;

namespace Lanteno.Tests
{
    /// <summary>
    /// Device discovery: the program finds the stand-in processor in its folder as it finds any
    /// device plug-in.
    /// </summary>
    public class DeviceDiscoveryTests
    {
        [Fact]
        public void CreateAllDevices_FindsTheStandInProcessor()
        {
            IMultEQDevice[] devices = DeviceFactory.CreateAllDevices();

            IMultEQDevice device = Assert.Single(devices.OfType<StandInProcessorDevice>());
            Assert.True(device.GetRequiresLicensing());
        }
    }
}
