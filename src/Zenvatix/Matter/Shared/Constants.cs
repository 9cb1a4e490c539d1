namespace Zenvatix.Matter.Shared
{
    /// <summary>
    /// Centralised constants for the Matter solution
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Minimum timeout for any device discovery operation in seconds
        /// </summary>
        public const int MIN_TIMEOUT_SECONDS = 1;

        /// <summary>
        /// Default maximum time to wait for discovery operations in seconds (Clause 4.4.2 compliance)
        /// </summary>
        public const int DISCOVERY_TIMEOUT_SECONDS = 30;

        /// <summary>
        /// Matter service type for mDNS discovery
        /// </summary>
        public const string MATTER_SERVICE_TYPE = "_matter._tcp.local";

        /// <summary>
        /// Commissionable service type for Matter devices
        /// </summary>
        public const string COMMISSIONABLE_SERVICE_TYPE = "_matterc._udp.local";

        /// <summary>
        /// Default Matter port
        /// </summary>
        public const int MATTER_PORT = 5540;

        /// <summary>
        /// Standard Matter test vendor ID
        /// </summary>
        public const int TEST_VENDOR_ID = 0xFFF1; // 65521

        /// <summary>
        /// Default device types
        /// </summary>
        public const int ON_OFF_LIGHT_DEVICE_TYPE = 0x0100;

        public const int DIMMABLE_LIGHT_DEVICE_TYPE = 0x0101;
        public const int ON_OFF_SWITCH_DEVICE_TYPE = 0x0103;

        /// <summary>
        /// Matter-specific constants for protocol compliance
        /// </summary>
        public static class MatterDefaults
        {
            /// <summary>
            /// Default device type when none is specified
            /// </summary>
            public const string UNKNOWN_DEVICE_TYPE = "Unknown Device Type";

            /// <summary>
            /// Default device name when none is specified
            /// </summary>
            public const string UNKNOWN_DEVICE_NAME = "Unknown Device";

            /// <summary>
            /// Default Matter operational port
            /// </summary>
            public const int DEFAULT_MATTER_PORT = MATTER_PORT;

            /// <summary>
            /// Minimum valid port number
            /// </summary>
            public const int MIN_PORT_NUMBER = 1;

            /// <summary>
            /// Maximum valid port number
            /// </summary>
            public const int MAX_PORT_NUMBER = 65535;

            /// <summary>
            /// Default pairing hint value when not available
            /// </summary>
            public const ushort DEFAULT_PAIRING_HINT = 0;

            /// <summary>
            /// Default commissioning window when not available
            /// </summary>
            public const ushort DEFAULT_COMMISSIONING_WINDOW = 0;
        }

        /// <summary>
        /// TXT record field names as defined in Matter specification
        /// </summary>
        public static class MatterTxtFields
        {
            /// <summary>
            /// TXT record field name for discriminator
            /// </summary>
            public const string DISCRIMINATOR = "D";

            /// <summary>
            /// TXT record field name for vendor ID and product ID
            /// </summary>
            public const string VENDOR_PRODUCT = "VP";

            /// <summary>
            /// TXT record field name for device type
            /// </summary>
            public const string DEVICE_TYPE = "DT";

            /// <summary>
            /// TXT record field name for commissioning mode
            /// </summary>
            public const string COMMISSIONING_MODE = "CM";

            /// <summary>
            /// TXT record field name for device instance name
            /// </summary>
            public const string DEVICE_INSTANCE_NAME = "DN";

            /// <summary>
            /// TXT record field name for rotating device ID
            /// </summary>
            public const string ROTATING_DEVICE_ID = "RI";

            /// <summary>
            /// TXT record field name for pairing hint
            /// </summary>
            public const string PAIRING_HINT = "PH";

            /// <summary>
            /// TXT record field name for commissioning window
            /// </summary>
            public const string COMMISSIONING_WINDOW = "CW";

            /// <summary>
            /// TXT record field name for Thread network data
            /// </summary>
            public const string THREAD_NETWORK_DATA = "TH";

            /// <summary>
            /// TXT record field name for WiFi network data
            /// </summary>
            public const string WIFI_NETWORK_DATA = "W";

            /// <summary>
            /// Expected number of parts in vendor/product field
            /// </summary>
            public const int VENDOR_PRODUCT_PARTS_COUNT = 2;
        }
    }

    /// <summary>
    /// Timing constants used across the Matter solution
    /// </summary>
    public static class Timing
    {
        /// <summary>
        /// Maximum time to wait for mDNS service initialisation in milliseconds
        /// </summary>
        public const int MDNS_INITIALISATION_TIMEOUT_MS = 10000;

        /// <summary>
        /// Cancellation check interval during discovery in milliseconds
        /// </summary>
        public const int CANCELLATION_CHECK_INTERVAL_MS = 1000;

        /// <summary>
        /// Base interval for mock device discovery in milliseconds
        /// </summary>
        public const int MOCK_DISCOVERY_INTERVAL_MS = 5000;

        /// <summary>
        /// Mock delay before device generation in milliseconds
        /// </summary>
        public const int MOCK_GENERATION_DELAY_MS = 1000;

        /// <summary>
        /// Chance of device discovery per interval (0-100)
        /// </summary>
        public const int MOCK_DEVICE_DISCOVERY_CHANCE_PERCENT = 30;

        /// <summary>
        /// Multiplier for device loss profile timeout window (interval * multiplier)
        /// </summary>
        public const int DEVICE_LOSS_MULTIPLIER = 2;
    }
}
