/*
 * General commissioning attribute identifiers as bytes, contiguous from Breadcrumb at 0x00 to
 * TcUpdateDeadline at 0x09; the Tc-prefixed entries occupy 0x05 through 0x09.
 */
namespace Zenvatix.Matter.Core.Utilities.Clusters
{
    public enum GeneralCommissioningClusterAttribute : byte
    {
        Breadcrumb = 0x00,
        BasicCommissioningInfo = 0x01,
        RegulatoryConfig = 0x02,
        LocationCapability = 0x03,
        SupportsConcurrentConnection = 0x04,
        TcAcceptedVersion = 0x05,
        TcMinRequiredVersion = 0x06,
        TcAcknowledgements = 0x07,
        TcAcknowledgementsRequired = 0x08,
        TcUpdateDeadline = 0x09
    }
}
