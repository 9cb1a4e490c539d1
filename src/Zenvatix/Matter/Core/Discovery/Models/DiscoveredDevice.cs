using System;
using System.Net;
using Zenvatix.Matter.Shared;

namespace Zenvatix.Matter.Core.Discovery.Models
{
    /// <summary>
    /// Represents a discovered Matter device on the network.
    /// Uses a builder pattern for flexible construction from various discovery methods.
    /// </summary>
    public class DiscoveredDevice
    {
        #region Constants
        // Hash code calculation constants
        private const int HASH_PRIME_1 = 17;
        private const int HASH_PRIME_2 = 23;
        #endregion
        #region Properties

        /// <summary>
        /// Gets the 12-bit discriminator value of the device.
        /// </summary>
        public ushort Discriminator { get; }

        /// <summary>
        /// Gets the vendor ID of the Matter device.
        /// </summary>
        public ushort VendorId { get; }

        /// <summary>
        /// Gets the product ID of the Matter device.
        /// </summary>
        public ushort ProductId { get; }

        /// <summary>
        /// Gets the device type identifier that describes the functional category.
        /// Examples include Light, Thermostat, Lock, etc.
        /// </summary>
        public string DeviceType { get; }

        /// <summary>
        /// Gets the IP address where the device can be reached on the network.
        /// </summary>
        public IPAddress IpAddress { get; }

        /// <summary>
        /// Gets the human-readable name of the device, typically provided by the manufacturer.
        /// </summary>
        public string DeviceName { get; }

        /// <summary>
        /// Gets the commissioning port used by the device for Matter communication.
        /// </summary>
        public int Port { get; }

        /// <summary>
        /// Gets a value indicating whether the device has been commissioned,
        /// meaning it's already part of a Matter fabric with operational credentials.
        /// </summary>
        public bool IsCommissioned { get; }

        /// <summary>
        /// Gets the UTC timestamp when the device was discovered.
        /// </summary>
        public DateTime DiscoveredAt { get; }
        
        /// <summary>
        /// Gets a user-friendly identifier for the device.
        /// </summary>
        public string DeviceId
        {
            // The discriminator is shown as four uppercase hex digits, for example 3840 becomes
            // "0F00". A discriminator of 0 is shown as "Unknown", the same as one that was never
            // set.
            get => Discriminator > 0 ? $"{Discriminator:X4}" : ("Unknown");
        }

        /// <summary>
        /// Gets the commissioning mode indicating how the device allows pairing.
        /// </summary>
        public string CommissioningMode { get; }

        /// <summary>
        /// Gets the device instance name for fabric identification.
        /// </summary>
        public string DeviceInstanceName { get; }

        /// <summary>
        /// Gets the rotating device identifier for dynamic commissioning.
        /// </summary>
        public string RotatingDeviceId { get; }

        /// <summary>
        /// Gets the pairing hint bitmask indicating preferred pairing methods.
        /// </summary>
        public ushort PairingHint { get; }

        /// <summary>
        /// Gets the expiration time of the commissioning window.
        /// </summary>
        public ushort CommissioningWindow { get; }

        /// <summary>
        /// Gets the Thread network operational dataset for Thread-capable devices.
        /// </summary>
        public string ThreadNetworkData { get; }

        /// <summary>
        /// Gets the Wi-Fi network operational dataset for Wi-Fi-capable devices.
        /// </summary>
        public string WifiNetworkData { get; }
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DiscoveredDevice"/> class.
        /// </summary>
        /// <param name="discriminator">The 12-bit device discriminator.</param>
        /// <param name="vendorId">The vendor ID of the device.</param>
        /// <param name="productId">The product ID of the device.</param>
        /// <param name="deviceType">The functional device type.</param>
        /// <param name="ipAddress">The IP address of the device.</param>
        /// <param name="deviceName">The human-readable device name.</param>
        /// <param name="port">The commissioning port.</param>
        /// <param name="isCommissioned">Whether the device is already commissioned.</param>
        /// <param name="discoveredAt">The UTC timestamp when the device was discovered.</param>
        /// <param name="commissioningMode">The commissioning mode indicating pairing capabilities.</param>
        /// <param name="deviceInstanceName">The instance name for fabric identification.</param>
        /// <param name="rotatingDeviceId">The rotating device identifier for dynamic commissioning.</param>
        /// <param name="pairingHint">The pairing hint bitmask indicating preferred pairing methods.</param>
        /// <param name="commissioningWindow">The expiration time of the commissioning window.</param>
        /// <param name="threadNetworkData">The Thread network operational dataset for Thread-capable devices.</param>
        /// <param name="wifiNetworkData">The Wi-Fi network operational dataset for Wi-Fi-capable devices.</param>
        /// <exception cref="ArgumentNullException">
        /// Thrown when ipAddress is null.
        /// </exception>
        private DiscoveredDevice(
            ushort discriminator,
            ushort vendorId,
            ushort productId,
            string deviceType,
            IPAddress ipAddress,
            string deviceName,
            int port,
            bool isCommissioned,
            DateTime discoveredAt,
            string commissioningMode = null,
            string deviceInstanceName = null,
            string rotatingDeviceId = null,
            ushort pairingHint = 0,
            ushort commissioningWindow = 0,
            string threadNetworkData = null,
            string wifiNetworkData = null)
        {
            

            // The constructor is private, so instances come only from Builder.Build, and the IP
            // and port checks there always run before this code.
            Discriminator = discriminator;
            VendorId = vendorId;
            ProductId = productId;

            // Regular string properties use null coalescing to default to "Unknown *"
            DeviceType = deviceType ?? Constants.MatterDefaults.UNKNOWN_DEVICE_TYPE;

            // Required properties use explicit null checks
            IpAddress = ipAddress ?? throw new ArgumentNullException(nameof(ipAddress));

            // The name and type get placeholder text, while the optional strings below stay null.
            // ToString skips the null or empty ones.
            DeviceName = deviceName ?? Constants.MatterDefaults.UNKNOWN_DEVICE_NAME;
            Port = port;
            IsCommissioned = isCommissioned;
            DiscoveredAt = discoveredAt;
            // The optional values are stored as given, with no checks on format or range.
            CommissioningMode = commissioningMode;
            DeviceInstanceName = deviceInstanceName;
            RotatingDeviceId = rotatingDeviceId;
            PairingHint = pairingHint;
            CommissioningWindow = commissioningWindow;
            ThreadNetworkData = threadNetworkData;
            WifiNetworkData = wifiNetworkData;
        }
        #endregion
        #region Overrides
        /// <summary>
        /// Returns a string representation of the discovered device.
        /// </summary>
        public override string ToString()
        {
            var status = IsCommissioned ? "Commissioned" : "Commissionable";
                
            var commissioningInfo = "";

            if (!string.IsNullOrEmpty(CommissioningMode))
            {
                commissioningInfo += $" [CM: {CommissioningMode}]";
            }

            if (!string.IsNullOrEmpty(DeviceInstanceName))
            {
                commissioningInfo += $" [DN: {DeviceInstanceName}]";
            }

            // The pairing hint is printed in decimal and is omitted when it is 0.
            if (PairingHint > 0)
            {
                commissioningInfo += $" [PH: {PairingHint}]";
            }

            return $"{DeviceName} ({DeviceType}) - {IpAddress}:{Port} [{status}] [ID: {DeviceId}]{commissioningInfo}";
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current device.
        /// Equality is based on the discriminator and IP address, or on IP address and port when the discriminator is unknown.
        /// </summary>
        public override bool Equals(object obj)
        {
            // Comparing with null or with any other type returns false.
            if (!(obj is DiscoveredDevice device))
            {
                return false;
            }

            // If discriminator is 0 (unknown), compare by IP address and port
            if (Discriminator == 0 && device.Discriminator == 0)
            {
                // This branch is taken only when both discriminators are 0. If only one of them is
                // 0, the discriminators differ and the final comparison returns false.
                return IpAddress.Equals(device.IpAddress) && Port == device.Port;
            }

            // Otherwise compare by discriminator and IP address only
            return Discriminator == device.Discriminator &&
                   IpAddress.Equals(device.IpAddress);
        }

        /// <summary>
        /// Returns a hash code for the DiscoveredDevice.
        /// </summary>
        /// <remarks>
        /// The hash code is computed by combining the hash codes of: Discriminator, IpAddress and,
        /// when the discriminator is unknown (0), Port, the fields that Equals compares.
        /// </remarks>
        /// <returns>
        /// A 32-bit signed integer that serves as the hash code for this instance.
        /// </returns>
        public override int GetHashCode()
        {
            unchecked
            {
                // Unchecked lets the multiply-add wrap around instead of throwing on overflow. The
                // result is 17*23^3 plus each field's hash multiplied by its power of 23.
                int hash = HASH_PRIME_1;
                hash = hash * HASH_PRIME_2 + Discriminator.GetHashCode();
                hash = hash * HASH_PRIME_2 + IpAddress.GetHashCode();
                hash = hash * HASH_PRIME_2 + (Discriminator == 0 ? Port.GetHashCode() : 0);
                return hash;
            }
        }
        #endregion
        #region Builder Pattern
        /// <summary>
        /// Creates a new Builder instance for constructing a DiscoveredDevice.
        /// </summary>
        /// <returns>A new Builder instance.</returns>
        public static Builder Create() => new Builder();

        /// <summary>
        /// Builder class for creating DiscoveredDevice instances with fluent interface.
        /// </summary>
        public class Builder
        {
            /// <summary>
            /// The builder keeps its values between calls, so Build can be called more than once.
            /// Each call returns a new instance made from the current values.
            /// </summary>
            private ushort _discriminator;
            private ushort _vendorId;
            private ushort _productId;
            private string _deviceType;
            private IPAddress _ipAddress;
            private string _deviceName;
            /// <summary>
            /// This port is used unless WithPort is called.
            /// </summary>
            private int _port = 5540; // Default Matter port
            private bool _isCommissioned;
            /// <summary>
            /// The timestamp is taken when the builder is created, not when Build runs. A builder
            /// that is kept around will stamp later devices with its creation time unless
            /// WithDiscoveredAt is called.
            /// </summary>
            private DateTime _discoveredAt = DateTime.UtcNow;
            private string _commissioningMode;
            private string _deviceInstanceName;
            private string _rotatingDeviceId;
            private ushort _pairingHint = 0;
            private ushort _commissioningWindow = 0;
            private string _threadNetworkData;
            private string _wifiNetworkData;

            /// <summary>
            /// Sets the device discriminator.
            /// </summary>
            public Builder WithDiscriminator(ushort discriminator)
            {
                _discriminator = discriminator;
                return this;
            }

            /// <summary>
            /// Sets the vendor ID.
            /// </summary>
            public Builder WithVendorId(ushort vendorId)
            {
                _vendorId = vendorId;
                return this;
            }

            /// <summary>
            /// Sets the product ID.
            /// </summary>
            public Builder WithProductId(ushort productId)
            {
                _productId = productId;
                return this;
            }

            /// <summary>
            /// Sets the device type.
            /// </summary>
            public Builder WithDeviceType(string deviceType)
            {
                _deviceType = deviceType;
                return this;
            }

            /// <summary>
            /// Sets the IP address.
            /// </summary>
            public Builder WithIpAddress(IPAddress ipAddress)
            {
                _ipAddress = ipAddress;
                return this;
            }

            /// <summary>
            /// Sets the device name.
            /// </summary>
            public Builder WithDeviceName(string deviceName)
            {
                _deviceName = deviceName;
                return this;
            }

            /// <summary>
            /// Sets the port number.
            /// </summary>
            public Builder WithPort(int port)
            {
                _port = port;
                return this;
            }

            /// <summary>
            /// Sets whether the device is commissioned.
            /// </summary>
            public Builder WithIsCommissioned(bool isCommissioned)
            {
                _isCommissioned = isCommissioned;
                return this;
            }

            /// <summary>
            /// Sets the discovery timestamp.
            /// </summary>
            public Builder WithDiscoveredAt(DateTime discoveredAt)
            {
                _discoveredAt = discoveredAt;
                return this;
            }

            /// <summary>
            /// Sets the commissioning mode indicating pairing capabilities.
            /// </summary>
            public Builder WithCommissioningMode(string commissioningMode)
            {
                _commissioningMode = commissioningMode;
                return this;
            }

            /// <summary>
            /// Sets the device instance name for fabric identification.
            /// </summary>
            public Builder WithDeviceInstanceName(string deviceInstanceName)
            {
                _deviceInstanceName = deviceInstanceName;
                return this;
            }

            /// <summary>
            /// Sets the rotating device identifier for dynamic commissioning.
            /// </summary>
            public Builder WithRotatingDeviceId(string rotatingDeviceId)
            {
                _rotatingDeviceId = rotatingDeviceId;
                return this;
            }

            /// <summary>
            /// Sets the pairing hint bitmask indicating preferred pairing methods.
            /// </summary>
            public Builder WithPairingHint(ushort pairingHint)
            {
                _pairingHint = pairingHint;
                return this;
            }

            /// <summary>
            /// Sets the expiration time of the commissioning window.
            /// </summary>
            public Builder WithCommissioningWindow(ushort commissioningWindow)
            {
                _commissioningWindow = commissioningWindow;
                return this;
            }

            /// <summary>
            /// Sets the Thread network operational dataset for Thread-capable devices.
            /// </summary>
            public Builder WithThreadNetworkData(string threadNetworkData)
            {
                _threadNetworkData = threadNetworkData;
                return this;
            }

            /// <summary>
            /// Sets the Wi-Fi network operational dataset for Wi-Fi-capable devices.
            /// </summary>
            public Builder WithWifiNetworkData(string wifiNetworkData)
            {
                _wifiNetworkData = wifiNetworkData;
                return this;
            }

            /// <summary>
            /// Builds and returns a new DiscoveredDevice instance.
            /// </summary>
            public DiscoveredDevice Build()
            {
                // Validation: IP address is required and must be a valid endpoint for connectivity
                if (_ipAddress == null || _ipAddress.Equals(IPAddress.None) || _ipAddress.Equals(IPAddress.Any))
                    throw new ArgumentException("Valid IP address is required for device connectivity", nameof(_ipAddress));
                // The check above rejects a null address, IPAddress.None and IPAddress.Any with
                // ArgumentException. Any other address, including the IPv6 ones, passes. Ports
                // must be 1 to 65535, so 0 or a negative value throws even though the field
                // defaults to 5540.
                if (_port < 1 || _port > 65535)
                    throw new ArgumentException($"Port must be between {1} and {65535}", nameof(_port));

                // Because Build has already rejected a null address, the constructor's
                // ArgumentNullException cannot be reached through the builder. Callers see
                // ArgumentException instead.
                return new DiscoveredDevice(
                    _discriminator,
                    _vendorId,
                    _productId,
                    _deviceType,
                    _ipAddress,
                    _deviceName,
                    _port,
                    _isCommissioned,
                    _discoveredAt,
                    _commissioningMode,
                    _deviceInstanceName,
                    _rotatingDeviceId,
                    _pairingHint,
                    _commissioningWindow,
                    _threadNetworkData,
                    _wifiNetworkData);
            }
        }
        #endregion
    }
}
