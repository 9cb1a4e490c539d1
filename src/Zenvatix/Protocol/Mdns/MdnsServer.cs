/*
 * Sends mDNS PTR queries for a fixed set of service names to the IPv4 multicast group through one
 * network interface, repeats them on a timer, and raises MdnsUpdate for each matching service
 * pointer found in a received packet. The constructor encodes one query packet per service.
 * ConfigureSockets then builds a connected multicast sender and a listener bound to the sender's
 * local endpoint, starts a receive loop and the poll timer, and sends the first round.
 * ConfigureSockets may be called again to rebuild everything on another address. Close sets a flag
 * that stops the receive loop before tearing down.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Timers;

namespace Zenvatix.Protocol.Mdns
{
    public class MdnsServer : IDisposable
    {
        private const int BUFFER_SIZE = 2048;
        /// <summary>
        /// Multicast time-to-live applied to the sender; 255 is the largest value the one-byte IP
        /// TTL field holds.
        /// </summary>
        private const int IP_TTL = 255;

        private const string MDNS_ADDRESS = "224.0.0.251";
        private const int MDNS_PORT = 5353;
        private const int MDNS_BUFFER_SIZE = 2048;

        /// <summary>
        /// Interval in milliseconds handed to System.Timers.Timer; the constructor always
        /// overwrites this default.
        /// </summary>
        private int _pollPeriod = 10000;
        private Socket _mdnsSender;
        private Socket _mdnsListener;

        public event EventHandler<ServiceDescriptionEventArgs> MdnsUpdate;

        private string[] _services;

        /// <summary>
        /// Taken only around timer-driven Discover calls, so overlapping Elapsed events on pool
        /// threads send one round at a time; direct Discover calls and the receive path do not take
        /// it.
        /// </summary>
        private object _mdnsLock = new object();

        /// <summary>
        /// One buffer shared by every BeginReceive and replaced on each ConfigureSockets, which is
        /// why received data is copied out before decoding.
        /// </summary>
        private byte[] _mdnsBuffer;
        private bool _disposed;

        private Timer _pollTimer;

        /// <summary>
        /// Encoded once at construction; each Discover resends these same bytes.
        /// </summary>
        private List<byte[]> _serviceQueryPackets = new List<byte[]>();

        private NetworkInterface _nic;

        /// <summary>
        /// A null iface yields a null address, which fails inside ConfigureSockets and surfaces as
        /// its wrapped exception; an interface without an IPv4 address throws from GetIpAddress
        /// before any socket is made.
        /// </summary>
        public MdnsServer(string[] services, NetworkInterface iface, int pollPeriod)
        {
            _services = services;
            _pollPeriod = pollPeriod;

            Initialise(iface);
        }
        
        private void Initialise(NetworkInterface iface)
        {
            _nic = iface;

            foreach (var service in _services)
            {
                _serviceQueryPackets.Add(BuildServiceQueryPacket(service).EncodePacket());
            }

            ConfigureSockets(_nic.GetIpAddress());
        }

        /// <summary>
        /// Tears down the timer and both sockets, rebuilds them on intfAddr, restarts the receive
        /// loop and timer and sends an immediate query round.
        /// </summary>
        public void ConfigureSockets(IPAddress intfAddr)
        {
            // The timer is stopped before the sockets close so no new tick sends on a socket being
            // disposed.
            StopPolling();
            // Close old listeners
            CloseSockets();
            
            try
            {
                var mdnsAddr = IPAddress.Parse(MDNS_ADDRESS);

                // Configure mDNS sender
                _mdnsSender = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

                // Only the sender joins the multicast group; the listener is bound to the sender's
                // endpoint further down.
                _mdnsSender.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership,
                    new MulticastOption(mdnsAddr));
                // ReuseAddress lets the listener bind the same local endpoint as this socket.
                _mdnsSender.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                _mdnsSender.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastTimeToLive, IP_TTL);
                // The option takes the interface's address bytes, so outgoing queries leave
                // through the chosen interface.
                _mdnsSender.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastInterface,
                    intfAddr.GetAddressBytes());

                var remoteEp = new IPEndPoint(mdnsAddr, MDNS_PORT);

                // Connecting fixes the destination, letting Discover call Send without an
                // endpoint; on an unbound UDP socket it also binds a local address and port picked
                // by the system.
                _mdnsSender.Connect(remoteEp);

                // Configure mDNS listener
                _mdnsListener = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                _mdnsListener.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                // LocalEndPoint exists only after Connect, so this bind must come after it, and
                // the listener receives on that system-picked port rather than on 5353.
                _mdnsListener.Bind(_mdnsSender.LocalEndPoint);

                // start listening
                _mdnsBuffer = new byte[MDNS_BUFFER_SIZE];
            }
            catch (Exception ex)
            {
                // Any setup failure is rethrown with its message prefixed and the original as
                // inner exception; the receive loop and timer are then not started.
                throw new Exception("Unable to create mDNS Listener: " + ex.Message, ex);
            }

            // Only one receive is outstanding at a time; each callback issues the next one.
            // The listener goes with the receive, so a callback after a reconfigure ends it on the
            // socket it began on.
            _mdnsListener.BeginReceive(_mdnsBuffer, 0, MDNS_BUFFER_SIZE, SocketFlags.None, OnMdnsDataReceived, _mdnsListener);

            // A new timer each configure; it keeps raising Elapsed every period until StopPolling.
            _pollTimer = new Timer(_pollPeriod);
            _pollTimer.Elapsed += OnPollTimerExpired;
            _pollTimer.Start();
            
            // Sends the first round now instead of waiting a full poll period.
            Discover();
        }

        /// <summary>
        /// Safe to call repeatedly, since StopPolling and CloseSockets skip members already null.
        /// </summary>
        public void Close()
        {
            // Set before the sockets close so a pending receive callback stops instead of
            // issuing another receive.
            _disposed = true;

            StopPolling();
            CloseSockets();
        }

        /// <summary>
        /// Closing a socket completes its pending BeginReceive, whose EndReceive then throws
        /// ObjectDisposedException, caught in OnMdnsDataReceived.
        /// </summary>
        private void CloseSockets()
        {
            if (_mdnsSender != null)
            {
                _mdnsSender.Close();
                _mdnsSender.Dispose();
                _mdnsSender = null;
            }

            if (_mdnsListener != null)
            {
                _mdnsListener.Close();
                _mdnsListener.Dispose();
                _mdnsListener = null;
            }
        }

        private void StopPolling()
        {
            if (_pollTimer != null)
            {
                _pollTimer.Stop();
                _pollTimer.Dispose();
                _pollTimer = null;
            }
        }

        private void OnPollTimerExpired(object sender, ElapsedEventArgs e)
        {
            lock (_mdnsLock)
            {
                Discover();
            }
        }

        /// <summary>
        /// Needs a configured sender; each packet goes to the multicast group through the connected
        /// socket, and a send failure propagates to the caller.
        /// </summary>
        public void Discover()
        {
            if (_serviceQueryPackets == null || _serviceQueryPackets.Count == 0)
            {
                return;
            }

            foreach (var queryPacket in _serviceQueryPackets)
            {
                _mdnsSender.Send(queryPacket, queryPacket.Length, SocketFlags.None);
            }
        }

        private void OnMdnsDataReceived(IAsyncResult ar)
        {
            if (_disposed || _mdnsListener == null)
            {
                return;
            }

            try
            {
                // Ends the receive on the socket it began on, taken from AsyncState, not on the
                // current field, which a reconfigure may have replaced.
                var len = ((Socket)ar.AsyncState).EndReceive(ar);

                // A zero-length datagram returns without issuing another receive, so the loop
                // stops there.
                if (len == 0)
                {
                    return;
                }

                // copy the received data with its exact length
                var dataClone = new byte[len];
                // Copied because the shared buffer is overwritten by the next receive.
                Array.Copy(_mdnsBuffer, dataClone, len);

                var input = new MdnsPacket();
                // The ushort cast holds, since len is at most MDNS_BUFFER_SIZE, 2048.
                if (!input.DecodePacket(dataClone, (ushort) dataClone.Length))
                {
                    // not a valid mDNS packet
                    if (!_disposed && _mdnsListener != null)
                    {
                        _mdnsListener.BeginReceive(_mdnsBuffer, 0, MDNS_BUFFER_SIZE, SocketFlags.None,
                            OnMdnsDataReceived, _mdnsListener);
                    }
                    return;
                }

                // A packet answering several configured services raises one event per pointer for
                // each.
                foreach (var service in _services)
                {
                    var serviceUrls = input.FindServicePointersByTLD(service);

                    if (serviceUrls != null && serviceUrls.Count > 0)
                    {
                        foreach (var serviceUrl in serviceUrls)
                        {
                            var args = new ServiceDescriptionEventArgs(serviceUrl);
                            args.Address = input.GetAddressForServiceIPv4(serviceUrl);
                            args.AddressV6 = input.GetAddressForServiceIPv6(serviceUrl);
                            args.Port = input.GetPortForService(serviceUrl);
                            args.Text = input.GetTextForService(serviceUrl);

                            if (MdnsUpdate != null)
                            {
                                // Handlers run synchronously on the socket callback thread with a
                                // null sender; a throwing handler lands in the general catch
                                // below.
                                MdnsUpdate(null, args);
                            }
                        }
                    }
                }

                // The next receive is issued only after every handler returns, so packets are
                // processed one at a time.
                if (!_disposed && _mdnsListener != null)
                {
                    _mdnsListener.BeginReceive(_mdnsBuffer, 0, MDNS_BUFFER_SIZE, SocketFlags.None,
                        OnMdnsDataReceived, _mdnsListener);
                }
            }
            catch (ObjectDisposedException)
            {
                // swallow
            }
            catch (Exception)
            {
                // A failing handler, lookup or receive drops this packet only: nothing is thrown
                // on the socket's callback thread, and the next receive is issued on the listener
                // this one began on, unless that has been replaced since.
                if (!_disposed && _mdnsListener != null && ar.AsyncState == _mdnsListener)
                {
                    _mdnsListener.BeginReceive(_mdnsBuffer, 0, MDNS_BUFFER_SIZE, SocketFlags.None,
                        OnMdnsDataReceived, _mdnsListener);
                }
            }
        }

        /// <summary>
        /// Builds a packet holding a single PTR question for the service name and nothing else.
        /// </summary>
        internal MdnsPacket BuildServiceQueryPacket(string service)
        {
            var packet = new MdnsPacket();
            
            packet.ResourceRecordQuestions.Add(new ResourceRecordPtr(MdnsPacket.CreateLabel(service), null));

            return packet;
        }

        #region IDisposable Members

        /// <summary>
        /// Same as Close.
        /// </summary>
        public void Dispose()
        {
            Close();
        }

        #endregion
    }
}
