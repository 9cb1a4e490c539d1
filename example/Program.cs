// The example: plays the caller's part (a commissioning tool on a PC) and the host's part (the
// SIMPL program on a processor) for the project's library.
//   discover [seconds]
using System;
using System.Threading.Tasks;
using Zenvatix.Matter.Core.Discovery;
using Zenvatix.Matter.Core.Discovery.Clients;

internal static class Program
{
    private static async Task<int> Main(string[] args)
    {
        switch (args.Length > 0 ? args[0] : "")
        {
            case "discover":
                return await Discover(args.Length > 1 ? int.Parse(args[1]) : 30);
            default:
                Console.Error.WriteLine("usage: example discover [seconds]");
                return 2;
        }
    }

    private static async Task<int> Discover(int seconds)
    {
        using var discovery = new DiscoveryManager(new MdnsClient());
        var devices = await discovery.DiscoverDevicesAsync(seconds);
        foreach (var device in devices)
            Console.WriteLine($"{device} discriminator {device.Discriminator} vendor {device.VendorId} product {device.ProductId}");
        return 0;
    }
}
