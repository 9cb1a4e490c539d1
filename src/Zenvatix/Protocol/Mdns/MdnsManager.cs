using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;

namespace Zenvatix.Protocol.Mdns
{
    /// <summary>
    /// Static registry of one MdnsServer per mDNS-capable interface, plus the hostnames reported by
    /// any of them.
    /// </summary>
    public static class MdnsManager
    {
        // Keeps a list of all open MDNS servers
        private static List<MdnsServer> _servers = new List<MdnsServer>();
        private static object _initLock = new object();
        private static bool _isInitialised = false;
        private static object _updateLock = new object();

        /// <summary>
        /// Inform subscribers of an mDNS Update event for the specified service
        /// </summary>
        public static event EventHandler<ServiceDescriptionEventArgs> MdnsUpdate;

        /// <summary>
        /// A list of discovered MDNS services
        /// </summary>
        public static List<ServiceDescriptionEventArgs> Services = new List<ServiceDescriptionEventArgs>();

        private static List<NetworkInterface> GetMdnsInterfaces()
        {
            return NetworkInterface
                .GetAllNetworkInterfaces()
                .Where(iface => iface.IsMdnsCapable())
                .ToList();
        }

        /// <summary>
        /// Starts MDNS Servers for each network interface that is MDNS Capable, if one is not already running
        /// </summary>
        /// <param name="services">The names of mDNS service to listen to (eg. ["_maap._udp.local", "_http._tcp.local"])</param>
        /// <param name="pollPeriod">How often the device should scan for services (seconds)</param>
        public static void Initialise(string[] services, int pollPeriod)
        {
            // A second call is ignored until CloseServers resets the flag, so servers are never
            // duplicated per interface.
            lock (_initLock)
            {
                if (_isInitialised)
                {
                    return;
                }
                _servers.Clear();

                var interfaces = GetMdnsInterfaces();

                if (interfaces.Count == 0)
                {
                    return; // Exit if no suitable interface found
                }

                foreach (var iface in interfaces)
                {
                    var server = new MdnsServer(services, iface, pollPeriod);
                    server.MdnsUpdate += OnMdnsUpdate;
                    _servers.Add(server);
                }
                // Set only once every server is built, so a failed setup is tried again in full.
                _isInitialised = true;
            }
        }

        /// <summary>
        /// Subscribers are notified before the duplicate check, so they see every update, including
        /// repeats of a known host.
        /// </summary>
        private static void OnMdnsUpdate(object sender, ServiceDescriptionEventArgs e)
        {
            // Pass through anything we learn to our update event
            MdnsUpdate?.Invoke(sender, e);

            // Services keeps only the first event per HostName; later updates for the same host
            // leave the stored entry unchanged.
            lock (_updateLock)
            {
                // Add to list of services we know about
                if (!Services.Any(serv => serv.HostName == e.HostName))
                {
                    Services.Add(e);
                }
            }
        }

        /// <summary>
        /// Stops any running MDNS Servers
        /// </summary>
        public static void CloseServers()
        {
            // Takes the init lock so Initialise cannot build servers meanwhile, and the update lock
            // so no handler can add to Services while the list is being cleared.
            lock (_initLock)
            lock (_updateLock)
            {
                if (Services != null && Services.Count > 0)
                {
                    Services.Clear();
                }

                if (_servers != null && _servers.Count > 0)
                {
                    foreach (var server in _servers)
                    {
                        server.Dispose();
                    }
                    _servers.Clear();
                }
                // Cleared last, so a later Initialise builds a fresh set of servers.
                _isInitialised = false;
            }
        }
    }
}
