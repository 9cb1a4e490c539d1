/*
 * Carries one discovered service instance to MdnsUpdate handlers: the full name split at its first
 * dot into host and type, plus the port, addresses and text pairs that the receiver fills in.
 * Equality and hashing look only at the port and IPv4 address.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace Zenvatix.Protocol.Mdns
{
    public class ServiceDescriptionEventArgs : EventArgs, IEquatable<ServiceDescriptionEventArgs>
    {
        public ServiceDescriptionEventArgs(string fullname)
        {
            this.FullName = fullname;
        }

        /// <summary>
        /// Setting "printer._ipp._tcp.local" gives HostName "printer" and Type "_ipp._tcp.local",
        /// and the getter rejoins them; a name without a dot gives an empty HostName, so the getter
        /// returns Type alone.
        /// </summary>
        public string FullName
        {
            get
            {
                if (string.IsNullOrEmpty(HostName))
                {
                    return Type;
                }
                return HostName + "." + Type;
            }
            set
            {
                var index = value.IndexOf('.');
                if (index >= 0)
                {
                    HostName = value.Substring(0, index);
                    Type = value.Substring(index + 1);
                }
                else
                {
                    HostName = string.Empty;
                    Type = value;
                }
            }
        }

        public string HostName
        {
            get;
            private set;          
        }

        public string Type
        {
            get;
            private set;
        }

        public ushort Port { get; set; }

        public IPAddress Address { get; set; }
        public IPAddress AddressV6 { get; set; }

        public Dictionary<string, string> Text { get; set; }

        #region IEquatable<ServiceDescriptionEventArgs> Members

        public bool Equals(ServiceDescriptionEventArgs other)
        {
            // A null other is not equal, and two missing IPv4 addresses are; the name, IPv6
            // address and text are ignored.
            return other != null && Port.Equals(other.Port) &&
                   object.Equals(Address, other.Address);
        }

        /// <summary>
        /// The hash of the fields that Equals compares, so equal descriptions share a hash set entry.
        /// </summary>
        public override int GetHashCode() => GetHashCode(this);

        /// <summary>
        /// Sums the port's hash and the address's hash, with a missing address adding 0, so port 80
        /// with no address hashes to 80; a null obj throws.
        /// </summary>
        public int GetHashCode(ServiceDescriptionEventArgs obj)
        {
            return obj.Port.GetHashCode() + (obj.Address?.GetHashCode() ?? 0);
        }

        #endregion
    }
}
