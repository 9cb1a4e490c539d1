/*
 * Immutable holder pairing an attribute's location, as endpoint, cluster and attribute id, with
 * its value as a TLV element. The constructor stores each argument as given, with no copying or
 * validation.
 */
using Zenvatix.Matter.Core.Utilities.Clusters;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;

namespace Zenvatix.Matter.Core.Utilities.MessageFrames.InformationBlocks
{
    public class AttributeDataIb
    {
        public ushort Endpoint { get; private set; }
        public Cluster Cluster { get; private set; }
        public ushort Attribute { get; private set; }
        public ATlvElement Data { get; private set; }

        public AttributeDataIb(ushort endpoint, Cluster cluster, ushort attribute, ATlvElement data)
        {
            Endpoint = endpoint;
            Cluster = cluster;
            Attribute = attribute;
            Data = data;
        }
    }
}
