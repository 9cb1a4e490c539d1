/*
 * Per-endpoint commissioning result: id, display name, server clusters, and device type ids that
 * are filled only when Descriptor is present.
 */
using System.Collections.Generic;
using Zenvatix.Matter.Core.Utilities.Clusters;

namespace Zenvatix.Matter.Core.Commissioning;

public class EndpointInfo
{
    public int EndpointId { get; set; }

    public string EndpointName { get; set; }
    
    public List<Cluster> Clusters { get; set; } = new List<Cluster>();
    
    public List<ushort> DeviceType { get; set; }
}
