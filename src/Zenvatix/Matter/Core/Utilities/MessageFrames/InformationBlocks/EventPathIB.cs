/*
 * Immutable path naming an event by endpoint, cluster and event id, plus an urgency flag, with a
 * multi-line ToString.
 */
using Zenvatix.Matter.Core.Utilities.Clusters;

namespace Zenvatix.Matter.Core.Utilities.MessageFrames.InformationBlocks
{
    public class EventPathIB
    {
        public ushort Endpoint { get; private set; }

        public Cluster Cluster { get; private set; }

        public uint Event { get; private set; }

        public bool IsUrgent { get; private set; }

        /// <summary>
        /// The eventNumber argument is stored in Event; no field is range-checked.
        /// </summary>
        public EventPathIB(ushort endpoint, Cluster cluster, uint eventNumber, bool isUrgent)
        {
            Endpoint = endpoint;
            Cluster = cluster;
            Event = eventNumber;
            IsUrgent = isUrgent;
        }

        public override string ToString()
        {
            return $"Endpoint {Endpoint}\n Cluster {Cluster}\n Event {Event}\n IsUrgent {IsUrgent}";
        }
    }
}
