// The example: plays the caller's part (a commissioning tool on a PC) and the host's part (the
// SIMPL program on a processor) for the project's library.
//   discover [seconds]
//   commission <ip> <port> <passcode> <crestronDeviceId>
//   run <name>=<module>:<deviceId>:<endpoint> ...
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Zenvatix.Matter.Core.Commissioning;
using Zenvatix.Matter.Core.Discovery;
using Zenvatix.Matter.Core.Discovery.Clients;
using Zenvatix.Matter.Core.Fabric;

internal static class Program
{
    private static async Task<int> Main(string[] args)
    {
        // With no arguments the switch tests the empty string, which matches no case and falls to
        // the usage message. A commission or run with the wrong argument count ends there too,
        // because the when guards reject it.
        switch (args.Length > 0 ? args[0] : "")
        {
            case "discover":
                // Without a second argument the search lasts 30 seconds; a second argument that is
                // not an integer makes int.Parse throw before any search starts.
                return await Discover(args.Length > 1 ? int.Parse(args[1]) : 30);
            case "commission" when args.Length == 5:
                // The passcode stays a string, while the port and the Crestron device id must each
                // parse as a ushort, 0 to 65535.
                return await Commission(IPAddress.Parse(args[1]), ushort.Parse(args[2]), args[3], ushort.Parse(args[4]));
            case "run" when args.Length > 1:
                return Run(args.Skip(1));
            default:
                Console.Error.WriteLine("usage: example discover [seconds] | commission <ip> <port> <passcode> <crestronDeviceId> | run <name>=<module>:<deviceId>:<endpoint> ...");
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

    private static async Task<int> Commission(IPAddress ipAddress, ushort port, string passcode, ushort crestronDeviceId)
    {
        // The certificates are fetched and the devices already on file are listed before a new one
        // is commissioned.
        FabricManager.GetCoreCertificates();
        FabricManager.LoadAndDisplayCommissionedDevices();
        using var commissionManager = new CommissionManager();
        commissionManager.ProgressUpdate = progress => Console.WriteLine(progress);
        CommissionedDevice device;
        try
        {
            device = await commissionManager.CommissionDeviceAsync(ipAddress, port, passcode);
        }
        catch (Exception)
        {
            // The progress line has already told why.
            return 1;
        }
        // A null result without an exception is also treated as a failure and gives exit code 1.
        if (device == null)
        {
            Console.WriteLine("The device did not complete commissioning");
            return 1;
        }

        // The id is set before the save, so the stored record carries it. The config is loaded
        // again just before the append, and ??= covers a Devices list that is null, so the new
        // device joins what is already stored.
        device.CrestronDeviceId = crestronDeviceId;
        ConfigFile config = FabricManager.LoadConfigFile();
        config.Devices ??= new List<CommissionedDevice>();
        config.Devices.Add(device);
        FabricManager.SaveConfigFile(config);
        Console.WriteLine(device);
        foreach (EndpointInfo endpoint in device.EndpointClusters)
            Console.WriteLine($"  {endpoint.EndpointName}: {string.Join(", ", endpoint.Clusters)}");
        return 0;
    }

    private static int Run(IEnumerable<string> placements)
    {
        var program = new SimplProgram(placements);
        string line;
        // Lines are read until end of input; blank or whitespace-only lines are skipped, and only
        // then does the method return 0.
        while ((line = Console.ReadLine()) != null)
            if (line.Trim().Length > 0)
                program.Input(line);
        return 0;
    }
}
