/*
 * Administrator commissioning attribute identifiers, byte values 0x00 through 0x02.
 */
namespace Zenvatix.Matter.Core.Utilities.Clusters
{
    public enum AdministratorCommissioningClusterAttribute : byte
    {
        WindowStatus = 0x00,
        AdminFabricIndex = 0x01,
        AdminVendorId = 0x02
    }
}
