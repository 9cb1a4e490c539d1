using System;

namespace Zenvatix.Matter.Core.Commissioning.OperationalCredentials
{
    /// <summary>
    /// Hands out increasing node ids and certificate serial numbers for the certificates this
    /// fabric issues.
    /// </summary>
    public static class NocBuilder
    {
        private static readonly object _lock = new object();

        public static ulong LatestNodeId { get; private set; }
        public static ulong LatestNodeSerialNumber { get; private set; }

        public static void IncrementIds(ref ulong nodeId, ref ulong serialNumber)
        {
            lock (_lock)
            {
                nodeId = LatestNodeId = Math.Max(nodeId, LatestNodeId) + 1;
                serialNumber = LatestNodeSerialNumber = Math.Max(serialNumber, LatestNodeSerialNumber) + 1;
            }
        }

        /// <summary>Seeds the counters from the highest node id already issued.</summary>
        public static void UpdateNodeId(ulong nodeId)
        {
            lock (_lock)
            {
                LatestNodeId = Math.Max(LatestNodeId, nodeId);
                LatestNodeSerialNumber = Math.Max(LatestNodeSerialNumber, nodeId);
            }
        }
    }
}
