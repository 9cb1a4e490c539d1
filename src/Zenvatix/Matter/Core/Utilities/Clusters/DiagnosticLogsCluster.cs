/*
 * Diagnostic logs command bytes: request 0x00 paired with response 0x01.
 */
namespace Zenvatix.Matter.Core.Utilities.Clusters
{
    public enum DiagnosticLogsCluster : byte
    {
        RetrieveLogsRequest = 0x00,
        RetrieveLogsResponse = 0x01
    }
}
