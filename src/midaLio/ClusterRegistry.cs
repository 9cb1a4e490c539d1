/*
 * Collects registered clusters and connects their devices after registration goes quiet. Register
 * restarts a one-shot timer, so the connect pass only runs after registrations stop arriving.
 * ConnectRegisteredAsync runs one pass at a time. It groups clusters by DeviceId, matches each
 * group to a commissioned device by CrestronDeviceId, gets a connection through ConnectAsync and
 * then calls SubscribeAsync. _lock guards the shared cluster list, device cache and timer, and is
 * never held across an await. ResubscribeAsync reuses the cached connection by node id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Zenvatix.Matter.Core.Commissioning;
using Zenvatix.Matter.Core.Commissioning.OperationalCredentials;
using Zenvatix.Matter.Core.Connection.Exchange;
using Zenvatix.Matter.Core.Connection.Protocol;
using Zenvatix.Matter.Core.Fabric;
using Zenvatix.Matter.Core.Utilities.MessageFrames;
using Zenvatix.Matter.Shared;
using Zenvatix.SimplSharp.Matter;

namespace midaLio
{
    /// <summary>
    /// Where the processor side starts. Each SIMPL+ module registers its cluster; once the
    /// registrations settle, every device they name is loaded from the commissioned devices,
    /// its CASE session resumed, its endpoints read, the clusters attached and a subscription
    /// made whose reports reach the clusters.
    /// </summary>
    internal static class ClusterRegistry
    {
        private const string MOD = "Matter/ClusterRegistry";
        /// <summary>
        /// Every Register call pushes the pass back by this much. For example, registrations at 0,
        /// 200 and 400 ms start the pass at 900 ms.
        /// </summary>
        private const int SETTLE_MS = 500;

        private static readonly object _lock = new object();
        /// <summary>
        /// Allows one connect pass at a time. A timer that fires during a pass waits for the
        /// running pass to finish.
        /// </summary>
        private static readonly SemaphoreSlim _connecting = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Clusters are never removed here. Each pass groups the whole list again.
        /// </summary>
        private static readonly List<ASimplCluster> _clusters = new List<ASimplCluster>();
        /// <summary>
        /// Holds connected devices by node id. ConnectAsync returns a cached entry rather than
        /// reconnecting.
        /// </summary>
        private static readonly Dictionary<ulong, ConnectedDevice> _devices = new Dictionary<ulong, ConnectedDevice>();
        private static Timer _settleTimer;

        public static void Register(ASimplCluster cluster)
        {
            lock (_lock)
            {
                _clusters.Add(cluster);
                // The timer is created on the first registration only. Its callback discards the
                // task, and ConnectRegisteredAsync logs its own failures.
                _settleTimer ??= new Timer(_ => _ = ConnectRegisteredAsync());
                // A period of Infinite makes the timer fire once, and each call restarts the
                // countdown.
                _settleTimer.Change(SETTLE_MS, Timeout.Infinite);
            }
        }

        /// <summary>Subscribes again to the device with this node id.</summary>
        public static async Task ResubscribeAsync(ulong nodeId)
        {
            ConnectedDevice device;
            // The lookup runs under the lock, but the subscribe runs outside it, because an await
            // cannot be inside a lock. An unknown node id does nothing.
            lock (_lock)
                _devices.TryGetValue(nodeId, out device);
            if (device != null)
                await SubscribeAsync(device);
        }

        /// <summary>Recovers the subscription of a device that checked in.</summary>
        public static Task RecoverSubscriptionAsync(ConnectedDevice device) => ResubscribeAsync(device.GetDevice().NodeId);

        private static async Task ConnectRegisteredAsync()
        {
            await _connecting.WaitAsync();
            try
            {
                List<IGrouping<ushort, ASimplCluster>> byDevice;
                // The snapshot is taken under the lock, so registrations that arrive mid-pass
                // don't change the groups being walked. They start another pass once they settle.
                lock (_lock)
                    byDevice = _clusters.GroupBy(cluster => cluster.DeviceId).ToList();
                // CASE and every message after it carry this controller's node id.
                FabricManager.GetCoreCertificates();
                // A missing device list counts as empty, so each group logs the warning below.
                List<CommissionedDevice> commissioned = FabricManager.LoadConfigFile().Devices ?? new List<CommissionedDevice>();
                foreach (IGrouping<ushort, ASimplCluster> clusters in byDevice)
                {
                    // Each device has its own try, so one failure doesn't stop the other devices.
                    try
                    {
                        // If several commissioned devices share the id, only the first is used.
                        CommissionedDevice found = commissioned.FirstOrDefault(device => device.CrestronDeviceId == clusters.Key);
                        if (found == null)
                        {
                            Logger.Warning(MOD, "Connect", $"No commissioned device has Crestron id {clusters.Key}");
                            continue;
                        }
                        ConnectedDevice device = await ConnectAsync(found);
                        // Null means the session could not be resumed. That device is skipped
                        // without subscribing.
                        if (device == null)
                            continue;
                        // The clusters are attached before subscribing because SubscribeAsync
                        // builds its map from them. Without them the map is empty and nothing is
                        // subscribed.
                        device.AddClusters(clusters.ToList());
                        foreach (ASimplCluster cluster in clusters)
                            cluster.SetDeviceContext(device);
                        await SubscribeAsync(device);
                    }
                    catch (Exception e)
                    {
                        Logger.Error(MOD, "Connect", $"Could not connect device {clusters.Key}: {e.Message}");
                    }
                }
            }
            catch (Exception e)
            {
                // Reached when loading certificates or the config fails, which ends the whole
                // pass.
                Logger.Error(MOD, "Connect", $"Could not load the commissioned devices: {e.Message}");
            }
            finally
            {
                // The semaphore is released in finally, so a failed pass doesn't block later ones.
                _connecting.Release();
            }
        }

        /// <summary>
        /// The device's connection, resumed once; the new resumption id is stored for the next start.
        /// </summary>
        private static async Task<ConnectedDevice> ConnectAsync(CommissionedDevice commissioned)
        {
            lock (_lock)
                if (_devices.TryGetValue(commissioned.NodeId, out ConnectedDevice known))
                    return known;
            // A new DeviceSessionManager is made for every reconnect.
            ConnectedDevice device = await new DeviceSessionManager().ReconnectDeviceAsync(commissioned);
            if (device == null)
                return null;
            // The new resumption id is stored under the device's shared secret before its clusters
            // are loaded.
            FabricManager.UpdateResumptionIdBySharedSecret(commissioned.SharedSecret, device.GetResumptionId());
            await device.LoadAllClustersAsync();
            Logger.Info(MOD, "Connect", $"Resumed {commissioned.FriendlyName}, node {commissioned.NodeId}");
            // The device is cached only after a successful resume and cluster load. A failure
            // leaves nothing cached, and the next call tries again.
            lock (_lock)
                _devices[commissioned.NodeId] = device;
            return device;
        }

        /// <summary>
        /// Subscribes to every registered cluster of the device: each priming report is answered
        /// with a status response until the subscribe response, then the reports are applied.
        /// </summary>
        private static async Task SubscribeAsync(ConnectedDevice device)
        {
            var clusterMap = device.BuildClusterMap();
            // No registered clusters means no subscribe request is sent.
            if (clusterMap.Count == 0)
                return;
            Exchange exchange = device.GetExchangeManager().CreateExchange(device.GetConnection());
            // S and DSIZ8 mark a header that carries this controller's source node id and a 64-bit
            // destination node id.
            var header = new PacketHeader(MessageFlags.DSIZ8 | MessageFlags.S, device.SessionId, exchange.GetNextMessageCounter(),
                device.DestinationNodeId, CoreNodeCertificate.CoreNodeId);
            var request = new SubscribeRequestMessage(header, device.EncryptionKeys.I2rKey, exchange.ExchangeId, clusterMap, ExchangeFlags.R);
            var primingReports = new List<MessageFrame>();
            MessageFrame reply = await exchange.SendRequestAsync(request.GetMessageBytes());
            // Each ReportData reply is a priming report. It is kept and answered with a status
            // report, until a reply of any other opcode arrives, which is taken as the subscribe
            // response, or no reply arrives at all.
            while (reply != null && reply.Payload.ProtocolOpcode == (byte)OpCodes.ReportDataMessage)
            {
                primingReports.Add(reply);
                reply = await exchange.SendRequestAsync(MessageBuilder.BuildStatusReport(device, exchange, reply, ExchangeFlags.I));
            }
            // This exception reaches the caller: ConnectRegisteredAsync logs it, and
            // ResubscribeAsync passes it on.
            if (reply == null)
                throw new Exception($"No subscribe response from {device.GetDevice().FriendlyName}");
            // Acknowledges the subscribe response by its message counter, and expects no reply.
            await exchange.SendRequestAsync(MessageBuilder.BuildAck(exchange, device.SessionId, BitConverter.ToUInt32(reply.MessageCounter, 0),
                CoreNodeCertificate.CoreNodeId, device.DestinationNodeId, device.EncryptionKeys.I2rKey), OpCodes.AckNoData);
            // Priming reports are applied only after the subscription is confirmed. If anything
            // throws earlier, none are applied.
            device.HandleInitialDataMessage(primingReports);
            Logger.Info(MOD, "Subscribe", $"Subscribed to {device.GetDevice().FriendlyName}");
        }
    }
}
