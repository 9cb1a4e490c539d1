/*
 * Helpers on a network interface that pick its first IPv4 unicast address, read its hardware
 * address bytes and judge whether it can carry mDNS. Each returns null or false for a null
 * interface instead of throwing.
 */
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace Zenvatix.Protocol.Mdns
{
    internal static class NetworkInterfaceExtensions
    {
        public static IPAddress GetIpAddress(this NetworkInterface nic)
        {
            if (nic == null)
            {
                return null;
            }

            // First throws InvalidOperationException when there is no IPv4 address; IsMdnsCapable
            // returning true rules that out.
            return
                nic.GetIPProperties()
                    .UnicastAddresses.First(info => info.Address.AddressFamily == AddressFamily.InterNetwork)
                    .Address;
        }

        public static byte[] GetPhysicalAddressBytes(this NetworkInterface nic)
        {
            if (nic == null)
            {
                return null;
            }

            return nic.GetPhysicalAddress().GetAddressBytes();
        }

        public static bool IsMdnsCapable(this NetworkInterface nic)
        {
            if (nic == null)
            {
                return false;
            }

            // Loopback, tunnel and every other interface type are rejected here.
            bool type = nic.NetworkInterfaceType == NetworkInterfaceType.Ethernet ||
                        nic.NetworkInterfaceType == NetworkInterfaceType.Wireless80211;
            bool hasUnicastAddress = nic.GetIPProperties()
                .UnicastAddresses.Any(u => u.Address.AddressFamily == AddressFamily.InterNetwork);

            // All four conditions must hold: interface up, multicast supported, Ethernet or Wi-Fi,
            // and at least one IPv4 address.
            return nic.OperationalStatus == OperationalStatus.Up && nic.SupportsMulticast && type && hasUnicastAddress;
        }
    }
}
