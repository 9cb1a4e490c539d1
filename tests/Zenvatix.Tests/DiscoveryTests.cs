using Xunit;

namespace Zenvatix.Tests
{
    public class DiscoveryTests
    {
        [Fact]
        public void DiscoverInTheNamespaceFindsTheStandInDeviceWithItsTxtRecord()
        {
            using var device = Programs.Start("MatterDevice", "--addr 10.213.0.2 --discriminator 3001 --vid 65522 --pid 32770", inNamespace: true);
            device.WaitFor("Matter stand-in device on");
            using var example = Programs.Start("Example", "discover 3", inNamespace: true);

            var output = example.WaitForExit();

            // The ID is the discriminator in hex: 3001 is 0x0BB9.
            Assert.Contains("[Commissionable] [ID: 0BB9]", output);
            Assert.Contains("discriminator 3001 vendor 65522 product 32770", output);
        }
    }
}
