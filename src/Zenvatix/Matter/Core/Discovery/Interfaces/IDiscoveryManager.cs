/*
 * Declares how callers find devices. DiscoverDevicesAsync is a bounded scan that returns what it
 * found. StartContinuousDiscoveryAsync browses and raises DeviceDiscovered and DeviceLost as
 * devices come and go, until StopDiscovery. Implementations are disposable.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Zenvatix.Matter.Core.Discovery.Models;
using Zenvatix.Matter.Shared;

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
        /// <summary>
        /// When no timeout is given, it comes from the shared discovery constant.
        /// </summary>
        Task<IEnumerable<DiscoveredDevice>> DiscoverDevicesAsync(int timeoutSeconds = Constants.DISCOVERY_TIMEOUT_SECONDS, CancellationToken cancellationToken = default);
        Task StartContinuousDiscoveryAsync(CancellationToken cancellationToken = default);
        void StopDiscovery();
    }
}
