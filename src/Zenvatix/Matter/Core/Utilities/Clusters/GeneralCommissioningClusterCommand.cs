/*
 * Command bytes pairing each even-valued request with its response at the next odd value, e.g.
 * ArmFailSafe 0x00, ArmFailSafeResponse 0x01.
 */
namespace Zenvatix.Matter.Core.Utilities.Clusters
{
    public enum GeneralCommissioningClusterCommand : byte
    {
        ArmFailSafe = 0x00,
        ArmFailSafeResponse = 0x01,
        SetRegulatoryConfig = 0x02,
        SetRegulatoryConfigResponse = 0x03,
        CommissioningComplete = 0x04,
        CommisioningCompleteResponse = 0x05,
        SetTcAcknowledgements = 0x06,
        SetTcAckowledgementsResponse = 0x07
    }
}
