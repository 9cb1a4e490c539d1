namespace Zenvatix.Matter.Core.Utilities.Clusters
{
    /// <summary>
    /// Numbering starts at 0x01; no member has the value 0x00.
    /// </summary>
    public enum GeneralDiagnosticsClusterCommand : byte
    {
        TestEventTrigger = 0x01,
        TimeSnapshot = 0x02,
        TimeSnapshotResponse = 0x03,
        PayloadTestRequest = 0x04,
        PayloadTestResponse = 0x05
    }
}
