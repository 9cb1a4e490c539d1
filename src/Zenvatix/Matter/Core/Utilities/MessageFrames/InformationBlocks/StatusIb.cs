/*
 * Holds a status code and a one-byte cluster status. Unlike the neighbouring blocks, both
 * properties stay publicly settable after construction.
 */
namespace Zenvatix.Matter.Core.Utilities.MessageFrames.InformationBlocks
{
    public class StatusIb
    {
        public StatusCode Status { get; set; }
        public byte ClusterStatus { get; set; }
        public StatusIb(StatusCode status, byte clusterStatus)
        {
            Status = status;
            ClusterStatus = clusterStatus;
        }

        public override string ToString()
        {
            return $"Status {Status} with Cluster Status {ClusterStatus}";
        }
    }
}
