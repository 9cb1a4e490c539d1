namespace Zenvatix.Matter.Core.Utilities.Clusters
{
    /// <summary>
    /// Implementation of organisational information Descriptior attributes.
    /// For detailed information on these values, refer to the Matter spec, ch. 11.1.2 Attribute
    /// </summary>
    public enum DescriptorAttributes : byte
    {
        /// <summary>
        /// Attribute identifiers for the descriptor cluster; as a byte enum, each value must stay
        /// below 0x100.
        /// </summary>
        DeviceTypeList = 0x00,
        ServerList = 0x01,
        ClientList = 0x02,
        PartsList = 0x03,
        TagList = 0x04
    }
}
