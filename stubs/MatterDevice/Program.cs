// Stand-in Matter device (not a real device): a console program that plays one Matter device on a
// loopback address and UDP port so the controller's code runs end to end. Usage:
//   MatterDevice [--addr 127.0.0.1] [--port 5540] [--passcode 20202021] [--discriminator 3840]
//                [--vid 65521] [--pid 32768] [--state FILE] [--icd-key HEX16]
using System;
using System.Threading;

namespace MatterDevice
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            var options = DeviceOptions.Parse(args);
            using var mdns = new MdnsResponder(options, () => null);
            Console.WriteLine($"Matter stand-in device on {options.Address}:{options.Port}, discriminator {options.Discriminator}, vendor {options.VendorId}, product {options.ProductId}");
            while (Console.ReadLine() != null)
            {
            }
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
