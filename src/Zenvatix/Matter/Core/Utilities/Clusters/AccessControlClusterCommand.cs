/*
 * Byte command identifiers: a review request 0x00, its response 0x01.
 */
namespace Zenvatix.Matter.Core.Utilities.Clusters
{
    public enum AccessControlClusterCommand : byte
    {
        ReviewFabricRestrictions = 0x00,
        ReviewFabricRestrictionsResponse = 0x01
    }
}
