using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Xunit;
using Zenvatix.Matter.Core.Commissioning;

namespace Zenvatix.Tests
{
    public class CommissioningTests
    {
        [Fact]
        public void CommissionedDevicesAreSavedSideBySideWithTheirOwnNodeIds()
        {
            string dataHome = Programs.NewDataHome();
            using var first = Programs.Start("MatterDevice", "--port 5641");
            using var second = Programs.Start("MatterDevice", "--port 5642");
            first.WaitFor("Matter stand-in device on");
            second.WaitFor("Matter stand-in device on");

            // The last argument becomes the saved device id, so the two runs must store ids 1 and
            // 2 in that order.
            using var commission = Programs.Start("Example", "commission 127.0.0.1 5641 20202021 1", dataHome: dataHome);
            string output = commission.WaitForExit();
            Assert.True(commission.ExitCode == 0, output);
            Assert.Contains("Attempting Step 5 of 5", output);
            Assert.Contains("CertificateId: ZVXSTANDIN00000-001", output);
            Assert.Contains("ProductIdArray: 32768", output);
            Assert.Contains("CrestronDeviceId: 1, NodeId:", output);
            Assert.Contains("Endpoint 1: Descriptor, OnOff", output);
            // The device prints this when AddNOC sets its fabric count attribute, so it shows that
            // the NOC was installed.
            Assert.Contains("OperationalCredentials 0x0003 = 1", first.Output);

            using var again = Programs.Start("Example", "commission 127.0.0.1 5642 20202021 2", dataHome: dataHome);
            output = again.WaitForExit();
            Assert.True(again.ExitCode == 0, output);

            var config = JsonConvert.DeserializeObject<ConfigFile>(File.ReadAllText(Programs.DevicesFile(dataHome)));
            Assert.Equal(new ushort[] { 1, 2 }, config.Devices.Select(d => d.CrestronDeviceId));
            Assert.NotEqual(config.Devices[0].NodeId, config.Devices[1].NodeId);
            // The sizes match what the device's SecureChannel makes: a 16-byte resumption id, and
            // the ECDH shared secret kept for resumption.
            Assert.All(config.Devices, d => Assert.Equal(16, d.ResumptionId.Length));
            Assert.All(config.Devices, d => Assert.Equal(32, d.SharedSecret.Length));
            // The second device's stored secret must not appear in the output of the run that
            // commissioned it.
            Assert.DoesNotContain(System.Convert.ToHexString(config.Devices[1].SharedSecret), output);
        }

        [Fact]
        public void AWrongPasscodeFailsAtPase()
        {
            using var device = Programs.Start("MatterDevice", "--port 5643");
            device.WaitFor("Matter stand-in device on");

            using var commission = Programs.Start("Example", "commission 127.0.0.1 5643 11112222 1", dataHome: Programs.NewDataHome());
            string output = commission.WaitForExit();

            Assert.Equal(1, commission.ExitCode);
            Assert.Contains("PASE Failed", output);
            Assert.Contains("Failed to Commission Device", output);
            Assert.DoesNotContain("Attempting Step 2 of 5", output);
        }
    }
}
