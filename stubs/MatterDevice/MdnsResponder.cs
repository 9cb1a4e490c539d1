// Stand-in Matter device: the mDNS responder. It answers PTR questions for the device's service
// (commissionable until it has an operational identity, operational after) with one unicast reply
// to the asker, as the controller only hears replies sent to its query's source port. It listens
// only on the interface that holds the device's address, so a device on loopback makes no mDNS.
using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Makaretu.Dns;

namespace MatterDevice
{
    internal sealed class MdnsResponder : IDisposable
    {
        private const string CommissionableService = "_matterc._udp.local";
        private const string OperationalService = "_matter._tcp.local";
        private static readonly IPAddress Group = IPAddress.Parse("224.0.0.251");

        private readonly DeviceOptions _options;
        private readonly Func<string> _operationalInstance;
        private readonly string _commissionableInstance;
        private readonly UdpClient _socket;

        public MdnsResponder(DeviceOptions options, Func<string> operationalInstance)
        {
            _options = options;
            _operationalInstance = operationalInstance;
            _commissionableInstance = Convert.ToHexString(RandomNumberGenerator.GetBytes(8));
            if (!LocalIPv4Addresses().Contains(options.Address))
                return;
            _socket = new UdpClient();
            _socket.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            _socket.Client.Bind(new IPEndPoint(IPAddress.Any, 5353));
            _socket.JoinMulticastGroup(Group, options.Address);
            _ = Task.Run(ReceiveLoop);
        }

        private static IPAddress[] LocalIPv4Addresses() =>
            NetworkInterface.GetAllNetworkInterfaces()
                .Where(nic => nic.OperationalStatus == OperationalStatus.Up && nic.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .SelectMany(nic => nic.GetIPProperties().UnicastAddresses)
                .Select(unicast => unicast.Address)
                .Where(address => address.AddressFamily == AddressFamily.InterNetwork)
                .ToArray();

        private async Task ReceiveLoop()
        {
            while (true)
            {
                UdpReceiveResult received;
                try
                {
                    received = await _socket.ReceiveAsync();
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                try
                {
                    var query = new Message();
                    query.Read(received.Buffer);
                    if (query.QR)
                        continue;
                    var operational = _operationalInstance();
                    var service = operational == null ? CommissionableService : OperationalService;
                    // Only PTR questions for the current service are answered, and only by
                    // unicast, while a Matter device also announces itself unsolicited and answers
                    // SRV, TXT and address questions.
                    if (query.Questions.Any(q => q.Type == DnsType.PTR && q.Name == new DomainName(service)))
                    {
                        var reply = BuildReply(service, operational ?? _commissionableInstance, operational == null);
                        await _socket.SendAsync(reply, reply.Length, received.RemoteEndPoint);
                        Console.WriteLine($"mdns: answered {service} for {received.RemoteEndPoint}");
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("mdns: dropped a query: " + e.Message);
                }
            }
        }

        private byte[] BuildReply(string service, string instance, bool commissionable)
        {
            var instanceName = instance + "." + service;
            var host = _commissionableInstance + ".local";
            var reply = new Message { QR = true, AA = true };
            reply.Answers.Add(new PTRRecord { Name = service, DomainName = instanceName });
            reply.AdditionalRecords.Add(new SRVRecord { Name = instanceName, Port = _options.Port, Target = host });
            var text = new TXTRecord { Name = instanceName };
            text.Strings.Add($"D={_options.Discriminator}");
            text.Strings.Add($"VP={_options.VendorId}+{_options.ProductId}");
            if (commissionable)
            {
                text.Strings.Add("CM=1");
                text.Strings.Add("DT=256");
                text.Strings.Add("DN=Zenvatix stand-in");
                text.Strings.Add("PH=33");
            }
            reply.AdditionalRecords.Add(text);
            reply.AdditionalRecords.Add(new ARecord { Name = host, Address = _options.Address });
            return reply.ToByteArray();
        }

        public void Dispose() => _socket?.Dispose();
    }
}
