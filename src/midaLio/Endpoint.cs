using System.Collections.Generic;
using Zenvatix.Matter.Core.Utilities.Clusters;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;
using Zenvatix.SimplSharp.Matter;

namespace midaLio;

/// <summary>
/// One endpoint of a connected device and the SIMPL+ clusters registered on it; reports for the
/// endpoint are handed to the matching cluster.
/// </summary>
internal sealed class Endpoint
{
    private readonly ushort _id;
    private readonly Dictionary<Cluster, ASimplCluster> _clusters = new Dictionary<Cluster, ASimplCluster>();

    public Endpoint(ushort id, ConnectedDevice device)
    {
        _id = id;
    }

    /// <summary>The endpoint id.</summary>
    public ushort GetId() => _id;

    /// <summary>The registered clusters, by cluster id.</summary>
    public Dictionary<Cluster, ASimplCluster> GetClusters() => _clusters;

    /// <summary>Adds a registered cluster.</summary>
    public void AddCluster(ASimplCluster cluster) => _clusters[cluster.Cluster] = cluster;

    /// <summary>Hands an attribute report to its cluster.</summary>
    public void ProcessData(Cluster cluster, ushort attributeId, ATlvElement data)
    {
        if (_clusters.TryGetValue(cluster, out ASimplCluster simplCluster) && simplCluster is IDataProcessor processor)
            processor.ProcessData(attributeId, data);
    }

    /// <summary>Hands an event to its cluster.</summary>
    public void ProcessEvent(Cluster cluster, uint eventId, ATlvContainer data)
    {
        if (_clusters.TryGetValue(cluster, out ASimplCluster simplCluster) && simplCluster is IEventProcessor processor)
            processor.ProcessEvent(eventId, data);
    }
}
