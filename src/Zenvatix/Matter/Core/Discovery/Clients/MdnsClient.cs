using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Zenvatix.Matter.Core.Discovery.Interfaces;
using Zenvatix.Matter.Core.Discovery.Models;
using Zenvatix.Matter.Shared;
using Zenvatix.Protocol.Mdns;

namespace Zenvatix.Matter.Core.Discovery.Clients
{
    /// <summary>
    /// Real mDNS client that uses the actual Zenvatix.Protocol.Mdns library
    /// </summary>
    public class MdnsClient : IMdnsClient, IDisposable
    {
        private const string MOD = "Matter/MdnsClient";

        /// <summary>
        /// Guards the check-and-set of _isBrowsing, so one instance runs at most one continuous
        /// browse at a time.
        /// </summary>
        private readonly object _lockObject = new object();
        /// <summary>
        /// Keyed by instance name and address. One-shot browses attach the same OnMdnsUpdate handler, so they also
        /// fill this and raise DeviceDiscovered. Only the continuous browse runs the timer that
        /// removes entries.
        /// </summary>
        private readonly ConcurrentDictionary<string, DiscoveredDevice> _trackedDevices = new ConcurrentDictionary<string, DiscoveredDevice>();
        private bool _disposed;
        private bool _isBrowsing;
        private Timer _deviceCleanupTimer;

        string nonLocalIpAddress = string.Empty;

        public MdnsClient()
        {
            // Scan failures are logged inside, not thrown out of the constructor.
            FindNonLocalIpAddress();
        }
        private void FindNonLocalIpAddress()
        {
            try
            {
                NetworkInterface[] networks = NetworkInterface.GetAllNetworkInterfaces();

                foreach (NetworkInterface network in networks)
                {
                    // Only the first unicast address of each interface is examined. Any exception,
                    // including one from an interface without addresses, ends the whole scan with
                    // the field left empty.
                    var address = network.GetIPProperties().UnicastAddresses[0].Address;

                    if (!address.IsIPv6LinkLocal && address.ToString().Length >= 20)
                    {
                        // Keeps only the first 20 characters of the address text; shorter
                        // addresses are skipped.
                        nonLocalIpAddress = address.ToString().Substring(0, 20);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(
                    MOD,
                    nameof(FindNonLocalIpAddress),
                    $"Error finding nonLocalAddress {ex}");
            }
        }
        /// <summary>
        /// Event raised when a new device is discovered
        /// </summary>
        public event EventHandler<DiscoveredDevice> DeviceDiscovered;

        /// <summary>
        /// Event raised when a device is no longer available
        /// </summary>
        public event EventHandler<DiscoveredDevice> DeviceLost;


        /// <summary>
        /// Browse for all Matter service types
        /// </summary>
        public async Task<IEnumerable<DiscoveredDevice>> BrowseAllMatterServicesAsync(CancellationToken cancellationToken = default)
        {
            if (_disposed)
                throw new ObjectDisposedException(nameof(MdnsClient));

            Logger.Debug(
                MOD,
                nameof(BrowseAllMatterServicesAsync),
                "mDNS client browsing for all Matter service types");

            var devices = new List<DiscoveredDevice>();

            try
            {
                // Initialise mDNS manager for all Matter service types with error handling
                await RetryPolicies.MdnsInitialisationRetry.ExecuteAsync(() =>
                {
                    try
                    {
                        string[] serviceTypes = { Constants.MATTER_SERVICE_TYPE, Constants.COMMISSIONABLE_SERVICE_TYPE };
                        MdnsManager.Initialise(serviceTypes, 10000); // 10 second timeout
                        return Task.CompletedTask;
                    }
                    catch (Exception ex)
                    {
                        throw new MatterMdnsInitialisationException("Failed to initialise mDNS for Matter services", ex);
                    }
                }, cancellationToken);

                // Set up event handler for mDNS updates
                MdnsManager.MdnsUpdate += OnMdnsUpdate;

                // Wait for discovery until the caller's token ends it, or 30 seconds when it cannot
                try
                {
                    await Task.Delay(cancellationToken.CanBeCanceled ? Timeout.InfiniteTimeSpan : TimeSpan.FromSeconds(Constants.DISCOVERY_TIMEOUT_SECONDS), cancellationToken);
                }
                catch (OperationCanceledException)
                {
                }

                // Get discovered services
                foreach (ServiceDescriptionEventArgs service in MdnsManager.Services)
                {
                    DiscoveredDevice device = ConvertToDiscoveredDevice(service, DetermineServiceType(service));
                    if (device != null)
                    {
                        devices.Add(device);
                    }
                }

                Logger.Debug(
                    MOD,
                    nameof(BrowseAllMatterServicesAsync),
                    $"Real mDNS client found {devices.Count} total Matter devices");
            }
            catch (OperationCanceledException)
            {
                // Cancellation can only arrive here during initialisation, before the list is
                // filled. The caller therefore gets an empty result instead of an exception.
                // BrowseServicesAsync rethrows in the same case.
                Logger.Debug(
                    MOD,
                    nameof(BrowseAllMatterServicesAsync),
                    "mDNS browsing completed within timeout");
            }
            catch (Shared.MatterException)
            {
                // Re-throw Matter-specific exceptions
                throw;
            }
            catch (Exception ex)
            {
                throw new MatterDiscoveryException($"mDNS browsing failed for Matter services", ex);
            }
            finally
            {
                // Clean up
                MdnsManager.MdnsUpdate -= OnMdnsUpdate;
                // Runs on success, cancellation and failure alike, and detaches the handler before
                // the servers close. A continuous browse on this client still needs them open.
                if (!_isBrowsing)
                    MdnsManager.CloseServers();
            }

            return devices;
        }

        /// <summary>
        /// Browse for Matter services of a specific type
        /// </summary>
        public async Task<IEnumerable<DiscoveredDevice>> BrowseServicesAsync(string serviceType, CancellationToken cancellationToken = default)
        {
            if (_disposed)
                throw new ObjectDisposedException(nameof(MdnsClient));

            if (serviceType == null)
                throw new ArgumentNullException(nameof(serviceType));

            Logger.Debug(
                MOD,
                nameof(BrowseServicesAsync),
                $"Real mDNS client browsing for service type: {serviceType}");

            var devices = new List<DiscoveredDevice>();

            try
            {
                // Initialise mDNS manager with error handling
                await RetryPolicies.MdnsInitialisationRetry.ExecuteAsync(() =>
                {
                    try
                    {
                        string[] serviceTypes = { Constants.MATTER_SERVICE_TYPE, Constants.COMMISSIONABLE_SERVICE_TYPE };
                        // Both Matter types are always initialised; the requested type is applied
                        // afterwards by ServiceMatchesType.
                        MdnsManager.Initialise(serviceTypes, 10000); // 10 second timeout
                        return Task.CompletedTask;
                    }
                    catch (Exception ex)
                    {
                        throw new MatterMdnsInitialisationException($"Failed to initialise mDNS for service {serviceType}", ex);
                    }
                }, cancellationToken);

                // Set up event handler for mDNS updates
                MdnsManager.MdnsUpdate += OnMdnsUpdate;

                // Wait for discovery with timeout
                await Task.Delay(TimeSpan.FromSeconds(Constants.DISCOVERY_TIMEOUT_SECONDS), cancellationToken);

                // Get discovered services and filter by type
                foreach (ServiceDescriptionEventArgs service in MdnsManager.Services)
                {
                    if (ServiceMatchesType(service, serviceType))
                    {
                        DiscoveredDevice device = ConvertToDiscoveredDevice(service, serviceType);
                        if (device != null)
                        {
                            devices.Add(device);
                        }
                    }
                }

                Logger.Debug(
                    MOD,
                    nameof(BrowseServicesAsync),
                    $"Real mDNS client found {devices.Count} devices for service type: {serviceType}");
            }
            catch (OperationCanceledException)
            {
                Logger.Info(
                    MOD,
                    nameof(BrowseServicesAsync),
                    "mDNS browsing was cancelled");
                // Unlike BrowseAllMatterServicesAsync, cancellation here reaches the caller.
                throw;
            }
            catch (Shared.MatterException)
            {
                // Re-throw Matter-specific exceptions
                throw;
            }
            catch (Exception ex)
            {
                throw new MatterDiscoveryException($"mDNS browsing failed for service {serviceType}", ex);
            }
            finally
            {
                // Clean up; a continuous browse on this client still needs the servers open.
                MdnsManager.MdnsUpdate -= OnMdnsUpdate;
                if (!_isBrowsing)
                    MdnsManager.CloseServers();
            }

            return devices;
        }

        /// <summary>
        /// Start continuous browsing for Matter services
        /// </summary>
        public async Task StartBrowsingAsync(string serviceType, CancellationToken cancellationToken = default)
        {
            if (_disposed)
                throw new ObjectDisposedException(nameof(MdnsClient));

            if (serviceType == null)
                throw new ArgumentNullException(nameof(serviceType));

            // The check-and-set happens before the try, so a second call returns at once without
            // reaching the finally below. Otherwise that finally would clear the flag, stop the
            // timer and close the servers under the browse already running.
            lock (_lockObject)
            {
                if (_isBrowsing)
                    return;
                _isBrowsing = true;
            }

            Logger.Debug(
                MOD,
                nameof(StartBrowsingAsync),
                $"Real mDNS client starting continuous browsing for: {serviceType}");

            try
            {
                // Initialise mDNS manager with error handling
                await RetryPolicies.MdnsInitialisationRetry.ExecuteAsync(() =>
                {
                    try
                    {
                        string[] serviceTypes = { Constants.MATTER_SERVICE_TYPE, Constants.COMMISSIONABLE_SERVICE_TYPE };
                        MdnsManager.Initialise(serviceTypes, 10000); // 10 second timeout
                        return Task.CompletedTask;
                    }
                    catch (Exception ex)
                    {
                        throw new MatterMdnsInitialisationException($"Failed to initialise mDNS for service {serviceType}", ex);
                    }
                }, cancellationToken);

                // Set up event handler for continuous discovery
                MdnsManager.MdnsUpdate += OnMdnsUpdate;


                // Create a timer to periodically remove devices that have disappeared
                StartDeviceCleanupTimer();

                // Keep browsing until cancelled or stopped
                while (!cancellationToken.IsCancellationRequested && _isBrowsing)
                {
                    // StopBrowsing only clears _isBrowsing. This loop sees that within about a
                    // second and then runs the cleanup in the finally. Cancellation instead makes
                    // Task.Delay throw.
                    await Task.Delay(Timing.CANCELLATION_CHECK_INTERVAL_MS, cancellationToken);
                }
            }
            catch (OperationCanceledException)
            {
                Logger.Info(
                    MOD,
                    nameof(StartBrowsingAsync),
                    "Continuous mDNS browsing was cancelled");
                throw;
            }
            catch (Shared.MatterException)
            {
                // Re-throw Matter-specific exceptions
                throw;
            }
            catch (Exception ex)
            {
                Logger.Error(
                    MOD,
                    nameof(StartBrowsingAsync),
                    $"Continuous mDNS browsing failed: {ex.Message}");
                throw new MatterDiscoveryException($"Continuous mDNS browsing failed for service {serviceType}", ex);
            }
            finally
            {
                lock (_lockObject)
                {
                    _isBrowsing = false;
                }

                // Clean up
                StopDeviceCleanupTimer();
                MdnsManager.MdnsUpdate -= OnMdnsUpdate;
                // MdnsManager is reached through static members, so this closes the servers for
                // every user of it in the process, not only for this browse.
                MdnsManager.CloseServers();
            }
        }

        /// <summary>
        /// Stop browsing for Matter services
        /// </summary>
        public void StopBrowsing()
        {
            lock (_lockObject)
            {
                if (_isBrowsing)
                {
                    Logger.Debug(
                        MOD,
                        nameof(StopBrowsing),
                        $"Real mDNS client stopping browsing");
                    _isBrowsing = false;
                }
            }
        }

        /// <summary>
        /// Check if a service matches the requested service type
        /// </summary>
        private bool ServiceMatchesType(ServiceDescriptionEventArgs service, string requestedServiceType)
        {
            // "_matterc" begins with "_matter", so the operational test must also exclude
            // "_matterc". Otherwise commissionable records would match both types.
            if (service.Type == null)
                return false;

            // Matter-specific service filtering using proper DNS-SD service types
            if (requestedServiceType == Constants.COMMISSIONABLE_SERVICE_TYPE)
            {
                // Only match actual Matter commissionable services
                return service.Type.Contains("_matterc");
            }
            else if (requestedServiceType == Constants.MATTER_SERVICE_TYPE)
            {
                // Only match actual Matter operational services
                return service.Type.Contains("_matter") && !service.Type.Contains("_matterc");
            }

            // Any other requested type matches nothing, so BrowseServicesAsync returns an empty
            // list for it.
            return false;
        }

        /// <summary>
        /// Convert mDNS service record to DiscoveredDevice
        /// </summary>
        private DiscoveredDevice? ConvertToDiscoveredDevice(ServiceDescriptionEventArgs service, string serviceType)
        {
            try
            {
                // Determine if device is commissioned based on service type and characteristics
                bool isCommissioned = serviceType == Constants.MATTER_SERVICE_TYPE;

                if (isCommissioned)
                {
                    return CreateCommissionedDevice(service);
                }
                else
                {
                    return CreateCommissionableDevice(service);
                }
            }
            catch (Exception ex)
            {
                Logger.Warning(
                    MOD,
                    nameof(ConvertToDiscoveredDevice),
                    $"Failed to convert mDNS service to Matter device {service.FullName}: {ex.Message}");
                return null;
            }
        }

        /// <summary>
        /// Create a DiscoveredDevice for a commissioned Matter device
        /// </summary>
        private DiscoveredDevice? CreateCommissionedDevice(ServiceDescriptionEventArgs service)
        {
            // Extract device identification from service name
            string deviceName = service.HostName ?? Constants.MatterDefaults.UNKNOWN_DEVICE_NAME;
            // IPv6 wins when both addresses are present. A record with neither is dropped and
            // never tracked or reported.
            IPAddress? ipAddress = service.AddressV6 ?? service.Address;

            if (ipAddress == null)
            {
                Logger.Debug(
                    MOD,
                    nameof(CreateCommissionedDevice),
                    $"No valid IP address for commissioned device {deviceName}");
                return null;
            }

            // For commissioned devices, use basic information
            var txtRecords = service.Text ?? new Dictionary<string, string>();

            var builder = DiscoveredDevice.Create()
                .WithDeviceName(deviceName)
                .WithIpAddress(ipAddress)
                .WithPort(service.Port)
                .WithIsCommissioned(true);

            // Parse commissioned device specific fields
            if (txtRecords.TryGetValue(Constants.MatterTxtFields.DISCRIMINATOR, out string? discriminatorStr) &&
                ushort.TryParse(discriminatorStr, out ushort discriminator))
            {
                // Reached only for a decimal value within 0–65535, zero included. Anything else
                // leaves the discriminator unset.
                builder.WithDiscriminator(discriminator);
            }

            if (txtRecords.TryGetValue(Constants.MatterTxtFields.VENDOR_PRODUCT, out string? vendorProdStr))
            {
                var parts = vendorProdStr.Split('+');
                // The value must be exactly two decimal numbers joined by '+', each within
                // 0–65535. "65521+32768" gives vendor 65521 and product 32768, while "1+2+3" or
                // "70000+1" sets neither. Zero is accepted here, unlike in TryParseVendorProduct.
                if (parts.Length == Constants.MatterTxtFields.VENDOR_PRODUCT_PARTS_COUNT &&
                    ushort.TryParse(parts[0], out ushort vendorId) &&
                    ushort.TryParse(parts[1], out ushort productId))
                {
                    builder.WithVendorId(vendorId).WithProductId(productId);
                }
            }

            if (txtRecords.TryGetValue(Constants.MatterTxtFields.DEVICE_TYPE, out string? deviceType))
            {
                builder.WithDeviceType(deviceType);
            }

            return builder.Build();
        }

        /// <summary>
        /// Create a DiscoveredDevice for a commissionable Matter device
        /// </summary>
        private DiscoveredDevice? CreateCommissionableDevice(ServiceDescriptionEventArgs service)
        {
            string deviceName = service.HostName ?? Constants.MatterDefaults.UNKNOWN_DEVICE_NAME;
            var txtRecords = service.Text ?? new Dictionary<string, string>();

            // The Keys and Values of one Dictionary enumerate in the same order, so the n-th
            // entries of these two log lines belong together.
            Logger.Debug(
                MOD,
                nameof(CreateCommissionableDevice),
                string.Join(", ", txtRecords.Keys));
            Logger.Debug(
                MOD,
                nameof(CreateCommissionableDevice),
                string.Join(", ", txtRecords.Values));

            // Validate required fields for commissionable devices
            IPAddress? ipAddress = service.AddressV6 ?? service.Address;
            if (ipAddress == null)
            {
                Logger.Debug(
                    MOD,
                    nameof(CreateCommissionableDevice),
                    $"No valid IP address for commissionable device {deviceName}");
                return null;
            }

            // Extract device type with fallback
            string deviceType = txtRecords.ContainsKey(Constants.MatterTxtFields.DEVICE_TYPE) ? txtRecords[Constants.MatterTxtFields.DEVICE_TYPE] : Constants.MatterDefaults.UNKNOWN_DEVICE_TYPE;

            var builder = DiscoveredDevice.Create()
                .WithDeviceName(deviceName)
                .WithIpAddress(ipAddress)
                .WithPort(service.Port)
                .WithDeviceType(deviceType)
                .WithIsCommissioned(false);

            // Parse and validate commissionable device specific fields
            if (TryParseDiscriminator(txtRecords, deviceName, out ushort discriminator))
                builder.WithDiscriminator(discriminator);
            if (TryParseVendorProduct(txtRecords, deviceName, out ushort vendorId, out ushort productId))
                builder.WithVendorId(vendorId).WithProductId(productId);
            ParseOptionalFields(txtRecords, builder);

            return builder.Build();
        }


        /// <summary>
        /// Parse optional fields and add to builder
        /// </summary>
        private void ParseOptionalFields(Dictionary<string, string> txtRecords, DiscoveredDevice.Builder builder)
        {
            if (txtRecords.TryGetValue(Constants.MatterTxtFields.COMMISSIONING_MODE, out string? commissioningMode))
            {
                builder.WithCommissioningMode(commissioningMode);
            }

            if (txtRecords.TryGetValue(Constants.MatterTxtFields.DEVICE_INSTANCE_NAME, out string? deviceInstanceName))
            {
                builder.WithDeviceInstanceName(deviceInstanceName);
            }

            if (txtRecords.TryGetValue(Constants.MatterTxtFields.ROTATING_DEVICE_ID, out string? rotatingDeviceId))
            {
                builder.WithRotatingDeviceId(rotatingDeviceId);
            }

            if (txtRecords.TryGetValue(Constants.MatterTxtFields.PAIRING_HINT, out string? pairingHintStr) &&
                ushort.TryParse(pairingHintStr, out ushort pairingHint))
            {
                // PH and CW are kept only when they parse as decimal 0–65535. The other keys are
                // passed on as raw strings, empty values included.
                builder.WithPairingHint(pairingHint);
            }

            if (txtRecords.TryGetValue(Constants.MatterTxtFields.COMMISSIONING_WINDOW, out string? commissioningWindowStr) &&
                ushort.TryParse(commissioningWindowStr, out ushort commissioningWindow))
            {
                builder.WithCommissioningWindow(commissioningWindow);
            }

            if (txtRecords.TryGetValue(Constants.MatterTxtFields.THREAD_NETWORK_DATA, out string? threadNetworkData))
            {
                builder.WithThreadNetworkData(threadNetworkData);
            }

            if (txtRecords.TryGetValue(Constants.MatterTxtFields.WIFI_NETWORK_DATA, out string? wifiNetworkData))
            {
                builder.WithWifiNetworkData(wifiNetworkData);
            }
        }

        /// <summary>
        /// Parse device discriminator from TXT records
        /// </summary>
        private bool TryParseDiscriminator(Dictionary<string, string> txtRecords, string deviceName, out ushort discriminator)
        {
            discriminator = 0;

            if (!txtRecords.TryGetValue(Constants.MatterTxtFields.DISCRIMINATOR, out string? discriminatorStr))
            {
                Logger.Debug(
                    MOD,
                    nameof(TryParseDiscriminator),
                    $"Missing discriminator for commissionable device {deviceName}");
                return false;
            }

            // Zero counts as invalid, as does text that is not a decimal within 0–65535. On false,
            // discriminator is 0 either way.
            if (!ushort.TryParse(discriminatorStr, out discriminator) || discriminator == 0)
            {
                Logger.Debug(
                    MOD,
                    nameof(TryParseDiscriminator),
                    $"Invalid discriminator '{discriminatorStr}' for commissionable device {deviceName}");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Parse vendor and product IDs from TXT records
        /// </summary>
        private bool TryParseVendorProduct(Dictionary<string, string> txtRecords, string deviceName, out ushort vendorId, out ushort productId)
        {
            vendorId = 0;
            productId = 0;

            if (!txtRecords.TryGetValue(Constants.MatterTxtFields.VENDOR_PRODUCT, out string? vendorProdStr))
            {
                Logger.Debug(
                    MOD,
                    nameof(TryParseVendorProduct),
                    $"Missing vendor/product ID for commissionable device {deviceName}");
                return false;
            }

            var parts = vendorProdStr.Split('+');
            // The outputs may be partly set when this fails: "5+x" leaves vendorId 5 and productId
            // 0. Callers must ignore them on false.
            if (parts.Length != Constants.MatterTxtFields.VENDOR_PRODUCT_PARTS_COUNT ||
                !ushort.TryParse(parts[0], out vendorId) ||
                !ushort.TryParse(parts[1], out productId) ||
                vendorId == 0 || productId == 0)
            {
                Logger.Debug(
                    MOD,
                    nameof(TryParseVendorProduct),
                    $"Invalid vendor/product ID '{vendorProdStr}' for commissionable device {deviceName}");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Handle mDNS updates
        /// </summary>
        private void OnMdnsUpdate(object? sender, ServiceDescriptionEventArgs e)
        {
            try
            {
                // Determine service type from the event
                string serviceType = DetermineServiceType(e);
                var device = ConvertToDiscoveredDevice(e, serviceType);

                // DeviceDiscovered is raised for every update that converts, including repeat
                // announcements of a device already tracked. The catch below keeps a throwing
                // subscriber or a bad record from propagating back into the mDNS manager's event
                // dispatch.
                if (device != null)
                {
                    // Track the device
                    TrackDevice(device);

                    // Raise discovery event
                    DeviceDiscovered?.Invoke(this, device);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(
                    MOD,
                    nameof(OnMdnsUpdate),
                    $"Error handling mDNS update: {ex.Message}");
            }
        }

        /// <summary>
        /// Determine service type from mDNS service record
        /// </summary>
        private string DetermineServiceType(ServiceDescriptionEventArgs service)
        {
            // Matter-specific service type detection using proper DNS-SD service types
            if (service.Type?.Contains("_matterc") == true)
            {
                return Constants.COMMISSIONABLE_SERVICE_TYPE; // Commissionable Matter devices
            }
            else
            {
                // Also reached when Type is null or names some other service, so such records are
                // converted as commissioned devices.
                return Constants.MATTER_SERVICE_TYPE; // Operational Matter devices (including commissioned)
            }
        }

        /// <summary>
        /// Track a discovered device
        /// </summary>
        private void TrackDevice(DiscoveredDevice device)
        {
            string key = $"{device.DeviceName}@{device.IpAddress}";
            // The newest record replaces the stored one, so the lost-device check compares against
            // the timestamp of the latest record for that instance and address.
            _trackedDevices.AddOrUpdate(key, device, (existingKey, existingDevice) => device);
        }

        /// <summary>
        /// Start timer to clean up devices that have disappeared
        /// </summary>
        private void StartDeviceCleanupTimer()
        {
            // The first tick comes after 30 seconds, then one every 30 seconds. With the 60-second
            // cutoff, a device is reported lost between 60 and 90 seconds after its last update.
            _deviceCleanupTimer = new Timer(CheckForLostDevices, null, TimeSpan.FromSeconds(30), TimeSpan.FromSeconds(30));
        }

        /// <summary>
        /// Stop the device cleanup timer
        /// </summary>
        private void StopDeviceCleanupTimer()
        {
            _deviceCleanupTimer?.Dispose();
            _deviceCleanupTimer = null;
        }

        /// <summary>
        /// Check for devices that are no longer available and remove them
        /// </summary>
        private void CheckForLostDevices(object state)
        {
            // A tick that fires after StopBrowsing or Dispose, but before the timer is disposed,
            // reports nothing.
            if (!_isBrowsing || _disposed)
                return;

            try
            {
                var cutoffTime = DateTime.UtcNow.AddSeconds(-60); // Devices older than 60 seconds are considered lost
                var lostDevices = new List<DiscoveredDevice>();

                // Find devices that haven't been seen recently
                foreach (var kvp in _trackedDevices)
                {
                    if (kvp.Value.DiscoveredAt < cutoffTime)
                    {
                        // ConcurrentDictionary allows removal while it is being enumerated.
                        // TryRemove fails only when the key is already gone, so each removed
                        // device raises DeviceLost once. The events are raised after this loop, so
                        // handlers never run during the enumeration.
                        if (_trackedDevices.TryRemove(kvp.Key, out var device))
                        {
                            lostDevices.Add(device);
                        }
                    }
                }

                // Raise device lost events
                foreach (var device in lostDevices)
                {
                    Logger.Debug(
                        MOD,
                        nameof(CheckForLostDevices),
                        $"Device lost: {device}");
                    DeviceLost?.Invoke(this, device);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(
                    MOD,
                    nameof(CheckForLostDevices),
                    $"Error checking for lost devices: {ex.Message}");
            }
        }

        /// <summary>
        /// Dispose of the mDNS client resources
        /// </summary>
        public void Dispose()
        {
            // Repeated calls are no-ops.
            if (_disposed)
                return;

            // Only clears the flag. A running StartBrowsingAsync leaves its loop within about a
            // second and does its own cleanup.
            StopBrowsing();
            StopDeviceCleanupTimer();

            // Clean up any remaining mDNS resources
            MdnsManager.CloseServers();

            // Clear tracked devices
            _trackedDevices.Clear();

            _disposed = true;
        }
    }
}
