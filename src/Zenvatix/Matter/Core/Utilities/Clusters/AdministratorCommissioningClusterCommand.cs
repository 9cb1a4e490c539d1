/*
 * Administrator commissioning command byte identifiers 0x00 to 0x02; no response codes listed.
 */
namespace Zenvatix.Matter.Core.Utilities.Clusters
{
    public enum AdministratorCommissioningClusterCommand : byte
    {
        OpenCommissioningWindow = 0x00,
        OpenBasicCommissioningWindow = 0x01,
        RevokeCommissioning = 0x02
    }
}
