/*
 * Access control attribute identifiers as bytes, contiguous from ACL at 0x00 to ARL at 0x06.
 */
namespace Zenvatix.Matter.Core.Utilities.Clusters
{
    public enum AccessControlClusterAttribute : byte
    {
        ACL = 0x00,
        Extension = 0x01,
        SubjectsPerAcessControlEntry = 0x02,
        TargetsPerAccessControlEntry = 0x03,
        AccessControlEntriesPerFabric = 0x04,
        CommissioningARL = 0x05,
        ARL = 0x06
    }
}
