/*
 * Byte-backed attribute identifiers for a basic information cluster, running without gaps from
 * DataModelRevision at 0x00 to MaxPathsPerInvoke at 0x16; casting a member to byte yields its
 * identifier directly, e.g. (byte)SerialNumber is 0x0f.
 */
namespace Zenvatix.Matter.Core.Utilities.Clusters
{
    public enum BasicInformationClusterAttribute : byte
    {
        DataModelRevision = 0x00,
        VendorName = 0x01,
        VendorId = 0x02,
        ProductName = 0x03,
        ProductId = 0x04,
        NodeLabel = 0x05,
        Location = 0x06,
        HardwareVersion = 0x07,
        HardwareVersionString = 0x08,
        SoftwareVersion = 0x09,
        SoftwareVersionString = 0x0a,
        ManufacturingDate = 0x0b,
        PartNumber = 0x0c,
        ProductUrl = 0x0d,
        ProductLabel = 0x0e,
        SerialNumber = 0x0f,
        LocalConfigDisabled = 0x10,
        Reachable = 0x11,
        UniqueId = 0x12,
        CapabilityMinima = 0x13,
        ProductAppearance = 0x14,
        SpecificationVersion = 0x15,
        MaxPathsPerInvoke = 0x16
    }
}
