// Stand-in Matter device: its command line.
using System;
using System.Net;

namespace MatterDevice
{
    /// <summary>
    /// Reads the command line as flag and value pairs over the defaults; an unknown flag throws,
    /// and a last flag with no value is ignored.
    /// </summary>
    internal sealed class DeviceOptions
    {
        public IPAddress Address { get; private set; } = IPAddress.Loopback;
        public ushort Port { get; private set; } = 5540;
        public uint Passcode { get; private set; } = 20202021;
        public ushort Discriminator { get; private set; } = 3840;
        public ushort VendorId { get; private set; } = 65521;
        public ushort ProductId { get; private set; } = 32768;

        public static DeviceOptions Parse(string[] args)
        {
            var options = new DeviceOptions();
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                var value = args[i + 1];
                switch (args[i])
                {
                    case "--addr": options.Address = IPAddress.Parse(value); break;
                    case "--port": options.Port = ushort.Parse(value); break;
                    case "--passcode": options.Passcode = uint.Parse(value); break;
                    case "--discriminator": options.Discriminator = ushort.Parse(value); break;
                    case "--vid": options.VendorId = ushort.Parse(value); break;
                    case "--pid": options.ProductId = ushort.Parse(value); break;
                    default: throw new ArgumentException("unknown option " + args[i]);
                }
            }
            return options;
        }
    }
}
