/*
 * Operational credentials attribute byte identifiers, contiguous from Nocs at 0x00 to
 * CurrentFabricIndex at 0x05.
 */
namespace Zenvatix.Matter.Core.Utilities.Clusters
{
    public enum OperationalCredentialsClusterAttribute : byte
    {
        Nocs = 0x00,
        Fabrics = 0x01,
        SupportedFabrics = 0x02,
        CommissionedFabrics = 0x03,
        TrustedRootCertificates = 0x04,
        CurrentFabricIndex = 0x05
    }
}
