/*
 * Declares an mDNS browsing contract with two modes: awaitable browse calls that return a
 * collection of devices, and StartBrowsingAsync with StopBrowsing, whose results arrive through
 * the DeviceDiscovered and DeviceLost events.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Zenvatix.Matter.Core.Discovery.Models;

namespace Zenvatix.Matter.Core.Discovery.Interfaces
{
    public interface IMdnsClient : IDisposable
    {
        Task<IEnumerable<DiscoveredDevice>> BrowseAllMatterServicesAsync(CancellationToken cancellationToken = default);
        Task<IEnumerable<DiscoveredDevice>> BrowseServicesAsync(string serviceType, CancellationToken cancellationToken = default);
        event EventHandler<DiscoveredDevice> DeviceDiscovered;
        event EventHandler<DiscoveredDevice> DeviceLost;
        Task StartBrowsingAsync(string serviceType, CancellationToken cancellationToken = default);
        void StopBrowsing();
    }
}
