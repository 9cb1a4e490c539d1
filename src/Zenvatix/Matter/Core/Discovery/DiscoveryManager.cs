/*
 * Tracks Matter devices found over mDNS in one dictionary keyed by device name. Entries come from
 * two sources: one-off timed scans through DiscoverDevicesAsync, and device-found and device-lost
 * events from the mDNS client, which are forwarded as this class's own events. A shared
 * _isDiscovering flag stops a scan or continuous browse from starting while another is running,
 * because each start clears the dictionary. When two reports share a name, ShouldPreferNewDevice
 * decides which one is kept. Dispose stops browsing, unsubscribes from the client and disposes it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Zenvatix.Matter.Core.Discovery.Interfaces;
using Zenvatix.Matter.Core.Discovery.Models;
using Zenvatix.Matter.Shared;

namespace Zenvatix.Matter.Core.Discovery
{
    /// <summary>
    /// 发现管理器，负责 Matter 设备的发现和管理
    /// </summary>
    public class DiscoveryManager : IDiscoveryManager, IDisposable
    {
        /// <summary>
        /// Module tag passed as the first argument to every Logger call in this class.
        /// </summary>
        private const string MOD = "Matter/Discovery";

        /// <summary>
        /// 当发现新设备时触发
        /// </summary>
        public event EventHandler<DiscoveredDevice> DeviceDiscovered;

        /// <summary>
        /// 当设备离线时触发
        /// </summary>
        public event EventHandler<DiscoveredDevice> DeviceLost;

        /// <summary>
        /// 获取当前发现的所有设备
        /// </summary>
        public IEnumerable<DiscoveredDevice> DiscoveredDevices => _discoveredDevices.Values.ToList();

        /// <summary>
        /// Used for the whole lifetime of this object and disposed by Dispose.
        /// </summary>
        private readonly IMdnsClient _mdnsClient;
        /// <summary>
        /// Holds one entry per device name (see GenerateDeviceKey), so a name reported again
        /// replaces or keeps the stored entry and never adds a second one.
        /// </summary>
        private readonly ConcurrentDictionary<string, DiscoveredDevice> _discoveredDevices;
        /// <summary>
        /// Set while a scan or continuous browse runs and reset in each method's finally block, so
        /// a failed run does not block later ones.
        /// </summary>
        private bool _isDiscovering;
        private bool _disposed;

        public DiscoveryManager(IMdnsClient mdnsClient)
        {
            // Subscribing here means client events update the dictionary whenever the client
            // raises them, not only while a discovery method runs.
            _mdnsClient = mdnsClient ?? throw new ArgumentNullException(nameof(mdnsClient));
            _discoveredDevices = new ConcurrentDictionary<string, DiscoveredDevice>();

            // 订阅 mDNS 客户端事件
            _mdnsClient.DeviceDiscovered += OnDeviceDiscovered;
            _mdnsClient.DeviceLost += OnDeviceLost;
        }

        /// <summary>
        /// 发现 Matter 设备
        /// </summary>
        /// <param name="timeoutSeconds">发现超时时间（秒）</param>
        /// <param name="cancellationToken">取消令牌</param>
        /// <returns>发现的Matter设备集合</returns>
        public async Task<IEnumerable<DiscoveredDevice>> DiscoverDevicesAsync(int timeoutSeconds = Constants.DISCOVERY_TIMEOUT_SECONDS, CancellationToken cancellationToken = default)
        {
            // Rejects calls after Dispose, because the client has been disposed by then.
            if (_disposed)
                throw new ObjectDisposedException(nameof(DiscoveryManager));

            // Clamps the timeout to at least one second, so 0 or -5 becomes 1 and 30 stays 30.
            var actualTimeout = Math.Max(1, timeoutSeconds); // 确保至少1秒

            // A scan while continuous discovery runs would clear its results and its flag, so it
            // returns what continuous discovery holds instead.
            if (_isDiscovering)
            {
                // Returns a copy of the current entries without clearing them or resetting the
                // flag.
                Logger.Warning(MOD, nameof(DiscoverDevicesAsync), "Discovery is already running.");
                return DiscoveredDevices;
            }

            Logger.Debug(MOD, nameof(DiscoverDevicesAsync), $"Starting Matter device discovery (timeout: {actualTimeout}s)...");

            // 清空之前的发现结果
            _discoveredDevices.Clear();
            // The flag is set only after the dictionary is cleared, and both happen before the
            // browse is awaited.
            _isDiscovering = true;

            try
            {
                // The timeout starts counting from here.
                using var timeoutCts = new CancellationTokenSource(TimeSpan.FromSeconds(actualTimeout));
                // The linked token cancels when the caller cancels or the timeout elapses,
                // whichever comes first.
                using var combinedCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, timeoutCts.Token);

                // 使用共享的 BrowseAllMatterServicesAsync 方法
                var discoveredDevices = await _mdnsClient.BrowseAllMatterServicesAsync(combinedCts.Token);

                // 处理发现的设备并去重
                foreach (var device in discoveredDevices)
                {
                    // Null results from the client are skipped.
                    if (device == null) continue;

                    // 使用 IP 地址 + 设备名作为唯一键进行去重
                    var key = GenerateDeviceKey(device);
                    // Results from the same scan are deduplicated by name. For example, IPv4 and
                    // IPv6 reports of one device both map to the same key.
                    if (_discoveredDevices.TryGetValue(key, out var existingDevice))
                    {
                        // 如果设备已存在，检查是否需要更新
                        if (ShouldPreferNewDevice(existingDevice, device))
                        {
                            // TryUpdate replaces the entry only if it still holds existingDevice.
                            // If an event handler changed the entry in the meantime, this update
                            // is skipped.
                            _discoveredDevices.TryUpdate(key, device, existingDevice);
                            // 不触发事件，因为这是发现过程中的去重，不是真正的设备状态变化
                        }
                    }
                    else
                    {
                        // 添加新设备
                        _discoveredDevices.TryAdd(key, device);
                        // 不触发事件，因为这是发现过程中的新设备，只需要在刷新时显示即可
                    }
                }

                // The count includes every entry in the dictionary, including any added by client
                // events during the scan.
                Logger.Debug(MOD, nameof(DiscoverDevicesAsync), $"Discovery completed. Found {_discoveredDevices.Count} devices.");
            }
            catch (OperationCanceledException)
            {
                // If the caller's token was not cancelled, the cancellation came from the timeout.
                // That is treated as normal completion, and the method goes on to return what was
                // collected.
                Logger.Debug(MOD, nameof(DiscoverDevicesAsync), cancellationToken.IsCancellationRequested ? "Discovery cancelled by user." : "Discovery completed.");
            }
            catch (Exception ex)
            {
                // Any other failure is logged and rethrown, so the caller sees it after the
                // finally block resets the flag.
                Logger.Error(MOD, nameof(DiscoverDevicesAsync), $"Discovery failed: {ex.Message}");
                throw;
            }
            finally
            {
                // Runs on success, timeout and failure alike, so a later scan can start.
                _isDiscovering = false;
            }

            // Returns a new list, so later changes to the dictionary do not affect what the caller
            // holds.
            return DiscoveredDevices;
        }

        /// <summary>
        /// 开始持续发现（持续运行直到被取消）
        /// </summary>
        /// <param name="cancellationToken">取消令牌</param>
        /// <returns>启动任务</returns>
        public async Task StartContinuousDiscoveryAsync(CancellationToken cancellationToken = default)
        {
            // Same disposal guard as DiscoverDevicesAsync.
            if (_disposed)
                throw new ObjectDisposedException(nameof(DiscoveryManager));

            if (_isDiscovering)
            {
                Logger.Warning(MOD, nameof(StartContinuousDiscoveryAsync), "Discovery is already running.");
                return;
            }

            Logger.Debug(MOD, nameof(StartContinuousDiscoveryAsync), "Starting continuous Matter device discovery...");
            // Unlike the timed scan, this sets the flag before clearing the dictionary.
            _isDiscovering = true;
            _discoveredDevices.Clear();

            try
            {
                // 启动持续的 mDNS 浏览（会持续运行直到被取消）
                var tasks = new[]
                {
                    _mdnsClient.StartBrowsingAsync(Constants.MATTER_SERVICE_TYPE, cancellationToken),
                    _mdnsClient.StartBrowsingAsync(Constants.COMMISSIONABLE_SERVICE_TYPE, cancellationToken)
                };

                // Both service types are browsed at the same time. The await lasts until both
                // browse tasks finish, which normally happens through the caller's token.
                await Task.WhenAll(tasks);
            }
            catch (OperationCanceledException)
            {
                Logger.Debug(MOD, nameof(StartContinuousDiscoveryAsync), "Continuous discovery cancelled.");
                // Cancellation is logged and rethrown, so the caller can tell that the browse was
                // stopped.
                throw;
            }
            catch (Exception ex)
            {
                // Other failures are only logged. The returned task then completes normally.
                Logger.Error(MOD, nameof(StartContinuousDiscoveryAsync), $"Continuous discovery failed: {ex.Message}");
            }
            finally
            {
                _isDiscovering = false;
                Logger.Debug(MOD, nameof(StartContinuousDiscoveryAsync), "Continuous discovery stopped.");
            }
        }

        /// <summary>
        /// 停止发现过程
        /// </summary>
        public void StopDiscovery()
        {
            // Does nothing when no scan or browse is marked as running.
            if (!_isDiscovering)
                return;

            Logger.Debug(MOD, nameof(StopDiscovery), "Stopping discovery...");
            _mdnsClient.StopBrowsing();
            // Clears the flag here so a new discovery can start right away, even before the
            // awaiting method reaches its finally block.
            _isDiscovering = false;
        }

        /// <summary>
        /// 处理设备发现事件
        /// </summary>
        private void OnDeviceDiscovered(object sender, DiscoveredDevice device)
        {
            // Null reports from the client are ignored.
            if (device == null) return;

            var key = GenerateDeviceKey(device);

            // 使用同步锁确保线程安全
            lock (_discoveredDevices)
            {
                // The lookup and the write happen under the same lock, so two handlers for one
                // name cannot both treat it as new.
                if (_discoveredDevices.TryGetValue(key, out var existingDevice))
                {
                    // 如果设备已存在，检查是否需要更新
                    if (ShouldPreferNewDevice(existingDevice, device))
                    {
                        Logger.Debug(MOD, nameof(OnDeviceDiscovered), $"Updating device: {device}");
                        _discoveredDevices[key] = device;
                        // The event fires only when the stored entry changes. A report that loses
                        // to the existing entry raises nothing.
                        DeviceDiscovered?.Invoke(this, device);
                    }
                }
                else
                {
                    Logger.Debug(MOD, nameof(OnDeviceDiscovered), $"Device discovered: {device}");
                    _discoveredDevices[key] = device;
                    // Handlers run while the lock is held.
                    DeviceDiscovered?.Invoke(this, device);
                }
            }
        }

        /// <summary>
        /// 处理设备丢失事件
        /// </summary>
        private void OnDeviceLost(object sender, DiscoveredDevice device)
        {
            // Null reports are ignored, the same as in OnDeviceDiscovered.
            if (device == null) return;

            var key = GenerateDeviceKey(device);

            lock (_discoveredDevices)
            {
                // Removal is by name, so a loss reported for any address under that name removes
                // the entry.
                if (_discoveredDevices.TryRemove(key, out var removedDevice))
                {
                    Logger.Debug(MOD, nameof(OnDeviceLost), $"Device lost: {removedDevice}");
                    // Handlers get the stored instance that was removed, which may differ from the
                    // instance the client reported.
                    DeviceLost?.Invoke(this, removedDevice);
                }
            }
        }

        /// <summary>
        /// 判断是否应该使用新设备替换现有设备
        /// </summary>
        private bool ShouldPreferNewDevice(DiscoveredDevice existing, DiscoveredDevice newDevice)
        {
            // 现有设备为IPv4而新设备为IPv6时替换
            if (existing.IpAddress.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork &&
                newDevice.IpAddress.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)
            {
                // IPv6 always replaces IPv4, whatever the timestamps. For example, an IPv4 entry
                // from 10:00:05 is replaced by an IPv6 report from 10:00:01.
                return true;
            }

            // 如果新设备更新，使用新设备
            return newDevice.DiscoveredAt > existing.DiscoveredAt;
        }

        /// <summary>
        /// 生成设备的唯一键（用于去重）
        /// </summary>
        private string GenerateDeviceKey(DiscoveredDevice device)
        {
            // Keyed by device name alone, so one device announced over IPv4 and IPv6 is one entry.
            return $"name_{device.DeviceName}";
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // A second Dispose call returns here and does nothing.
            if (_disposed) return;

            // Browsing is stopped before unsubscribing, so the client is shut down while this
            // object is still attached to it.
            StopDiscovery();

            // 取消事件订阅
            _mdnsClient.DeviceDiscovered -= OnDeviceDiscovered;
            // Unsubscribing releases the client's references to this object's handlers.
            _mdnsClient.DeviceLost -= OnDeviceLost;

            // 释放 mDNS 客户端
            _mdnsClient.Dispose();

            // The flag is set last, so the public discovery methods keep working until disposal
            // has finished.
            _disposed = true;
        }
    }
}
