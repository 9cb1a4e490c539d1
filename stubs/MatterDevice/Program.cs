// Stand-in Matter device (not a real device): a console program that plays one Matter device on a
// loopback address and UDP port so the controller's code runs end to end: mDNS, PASE, attestation,
// operational credentials, CASE, reads and invokes on the clusters of endpoints 0 and 1. Usage:
//   MatterDevice [--addr 127.0.0.1] [--port 5540] [--passcode 20202021] [--discriminator 3840]
//                [--vid 65521] [--pid 32768]
// Its console takes "set <cluster> <attribute> <value>", "event <cluster> <event> [<value>]" and
// "checkin <key>".
using System;
using System.Threading;

namespace MatterDevice
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            var options = DeviceOptions.Parse(args);
            var fabric = new Fabric(options);
            var model = new DataModel();
            RootEndpoint.Add(model, fabric, options);
            Endpoint1.Add(model);
            var node = new Node(options);
            var secureChannel = new SecureChannel(node, options, fabric);
            var interactionModel = new InteractionModel(node, model);
            node.OnSecureChannel = secureChannel.Handle;
            node.OnInteractionModel = interactionModel.Handle;
            _ = node.Run();
            using var mdns = new MdnsResponder(options, () => fabric.OperationalInstance);
            Console.WriteLine($"Matter stand-in device on {options.Address}:{options.Port}, discriminator {options.Discriminator}, vendor {options.VendorId}, product {options.ProductId}");
            string line;
            while ((line = Console.ReadLine()) != null)
                if (line.Trim().Length > 0)
                    DeviceConsole.Run(model, node, line);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
