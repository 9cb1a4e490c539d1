/*
 * Command ids of the General Diagnostics cluster, one byte each; each request sits beside its
 * response.
 */
namespace Zenvatix.Matter.Core.Utilities.Clusters
{
    public enum GeneralDiagnosticsClusterCommand : byte
    {
        TestEventTrigger = 0x00,
        TimeSnapshot = 0x01,
        TimeSnapshotResponse = 0x02,
        PayloadTestRequest = 0x03,
        PayloadTestResponse = 0x04
    }
}
