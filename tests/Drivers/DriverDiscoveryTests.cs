using System.Linq;
using Calibration;
using Xunit;

namespace Lanteno.Tests
{
    /// <summary>
    /// The program's device selection: DeviceFactory finds the drivers and the stand-in
    /// processor in the program folder.
    /// </summary>
    public class DriverDiscoveryTests
    {
        [Fact]
        public void CreateAllDevices_ListsTheReceiversTheDspBoxAndTheStandIn()
        {
            string[] names = DeviceFactory.CreateAllDevices().Select(d => d.GetType().FullName).ToArray();

            Assert.Contains("SydaTo.AvrXX14Device", names);
            Assert.Contains("SydaTo.AvrXX15Device", names);
            Assert.Contains("SydaTo.SelbebexDevice16", names);
            Assert.Contains("PHASE.DP4000.MultEQPro.DevMultEQDevice", names);
            Assert.Contains("StandInProcessor.StandInProcessorDevice", names);
        }
    }
}
