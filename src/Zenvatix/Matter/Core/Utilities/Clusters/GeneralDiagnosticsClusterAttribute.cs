/*
 * General diagnostics attribute byte identifiers, contiguous from NetworkInterfaces at 0x00 to
 * DoNotUse at 0x09; casting a member yields its identifier directly.
 */
namespace Zenvatix.Matter.Core.Utilities.Clusters
{
    public enum GeneralDiagnosticsClusterAttribute : byte
    {
        NetworkInterfaces = 0x00,
        RebootCount = 0x01,
        UpTime = 0x02,
        TotalOperationalHours = 0x03,
        BootReason = 0x04,
        ActiveHardwareFaults = 0x05,
        ActiveRadioFaults = 0x06,
        ActiveNetworkFaults = 0x07,
        TestEventTriggersEnabled = 0x08,
        DoNotUse = 0x09
    }
}
