using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Zenvatix.Matter.Core.Discovery.Models;

namespace Zenvatix.Matter.Core.Discovery.Interfaces
{
    /// <summary>
    /// Finds Matter devices: one timed scan, or continuous browsing until StopDiscovery.
    /// </summary>
    public interface IDiscoveryManager : IDisposable
    {
        event EventHandler<DiscoveredDevice> DeviceDiscovered;
        event EventHandler<DiscoveredDevice> DeviceLost;
        IEnumerable<DiscoveredDevice> DiscoveredDevices { get; }
        Task<IEnumerable<DiscoveredDevice>> DiscoverDevicesAsync(int timeoutSeconds = 30, CancellationToken cancellationToken = default);
        Task StartContinuousDiscoveryAsync(CancellationToken cancellationToken = default);
        void StopDiscovery();
    }
}
