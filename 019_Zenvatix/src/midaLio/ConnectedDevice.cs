using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Zenvatix.Matter.Core.Commissioning;
using Zenvatix.Matter.Core.Utilities.Clusters;
using Zenvatix.Matter.Core.Utilities.MessageFrames;
using Zenvatix.Matter.Core.Utilities.MessageFrames.InformationBlocks;
using Zenvatix.Matter.Core.Utilities.Serialisation;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;
using Zenvatix.Matter.Core.Connection;
using Zenvatix.Matter.Core.Connection.Protocol;
using Zenvatix.Matter.Core.Utilities;
using Zenvatix.Matter.Core.Utilities.Cryptography;
using Zenvatix.Matter.Core.Pase.Connection.Transport;
using Zenvatix.Matter.Core.Pase.Connection.Events;
using Zenvatix.Matter.Shared;
using Zenvatix.Matter.Core.Connection.Exchange;
using Zenvatix.SimplSharp.Matter;

namespace midaLio
{
    internal sealed partial class ConnectedDevice : AResult
    {
        /// <summary>
        /// Largest silence on a subscribed device before RecordActivity starts a resubscribe.
        /// </summary>
        private static readonly TimeSpan SubscriptionIdleLimit = TimeSpan.FromMinutes(10);

        public CommissionedDevice GetDevice() => device;

        public void SetDevice(CommissionedDevice value)
        {
            device = value;
        }
        public ExchangeManager GetExchangeManager() => exchangeManager;

        public void SetExchangeManager(ExchangeManager value)
        {
            exchangeManager = value;
        }
        public IConnection GetConnection() => connection;

        public void SetConnection(IConnection value)
        {
            connection = value;
        }
        public byte[] GetResumptionId() => resumptionId;

        public void SetResumptionId(byte[] value)
        {
            resumptionId = value;
        }
        private Dictionary<ushort, Endpoint> GetEndpoints() => endpoints;

        private void SetEndpoints(Dictionary<ushort, Endpoint> value)
        {
            endpoints = value;
        }
        private Dictionary<ushort, Cluster[]> GetEndpointClusters() => endpointClusters;

        private void SetEndpointClusters(Dictionary<ushort, Cluster[]> value)
        {
            endpointClusters = value;
        }
        private byte[] GetRequestPayload() => requestPayload;

        private void SetRequestPayload(byte[] value)
        {
            requestPayload = value;
        }
        private CommissionedDevice device;
        private ExchangeManager exchangeManager;
        private IConnection connection;
        private byte[] resumptionId;
        private Dictionary<ushort, Endpoint> endpoints;

        private Dictionary<ushort, Cluster[]> endpointClusters;
        private byte[] requestPayload;
        private ulong lastEventNumber;
        private bool eventsPrimed;
        internal EventHandler<DataReceivedEventArgs> DataReceivedHandler()
        {
            return this.dataReceivedHandler ?? (this.dataReceivedHandler = new EventHandler<DataReceivedEventArgs>(this.OnDataReceived));
        }
        internal bool AnyEndpointListsCluster()
        {
            return GetEndpointClusters().Values.Any(clusters => clusters.Contains(Cluster.IcdManagement));
        }
        /// <summary>
        /// Endpoint 0 is always read, even if the device does not list it, and it is read first.
        /// </summary>
        internal async Task LoadAllClustersAsync()
        {
            List<ushort> list = await GetEndpointIdsAsync();
            if (!list.Contains(0))
            {
                list.Insert(0, 0);
            }

            foreach (ushort endpointId in list)
            {
                Cluster[] value = await ReadClustersAsync(endpointId);
                GetEndpointClusters()[endpointId] = value;
            }
        }
        /// <summary>
        /// Throws if two Endpoint objects report the same key from hi.
        /// </summary>
        internal Dictionary<ushort, Cluster[]> BuildClusterMap()
        {
            Dictionary<ushort, Cluster[]> dictionary = new Dictionary<ushort, Cluster[]>();
            foreach (Endpoint q in GetEndpoints().Values)
            {
                dictionary.Add(q.hi(), q.hj().Keys.ToArray<Cluster>());
            }
            return dictionary;
        }
        /// <summary>
        /// Every child must be an unsigned integer, or the cast throws. Values are truncated to 16
        /// bits.
        /// </summary>
        private List<ushort> ReadUshortList(ATlvContainer container)
        {
            List<ushort> list = new List<ushort>();
            foreach (TlvUnsignedInteger tlvUnsignedInteger in container.Children)
            {
                list.Add((ushort)((ATlvPrimitive<ulong>)tlvUnsignedInteger).Value);
            }
            return list;

        }
        /// <summary>
        /// Only clusters for this device's Crestron id are attached, and only when the device
        /// reported that endpoint and cluster during LoadAllClustersAsync. Endpoint objects are
        /// created lazily on first use.
        /// </summary>
        internal void AddClusters(List<ASimplCluster> clusters)
        {
            foreach (ASimplCluster asimpleCluster in clusters)
            {
                if (this.GetDevice().CrestronDeviceId == asimpleCluster.DeviceId)
                {
                    if (!this.GetEndpointClusters().ContainsKey(asimpleCluster.Endpoint))
                    {
                        Logger.Warning("Matter/ConnectedDevice", "AddClusters", string.Format("Device {0} is missing Endpoint {1}", asimpleCluster.DeviceId, asimpleCluster.Endpoint), new object[0]);
                    }
                    else if (!this.GetEndpointClusters()[asimpleCluster.Endpoint].Contains(asimpleCluster.Cluster))
                    {
                        Logger.Warning("Matter/ConnectedDevice", "AddClusters", string.Format("Device {0} is missing Cluster {1}", asimpleCluster.DeviceId, asimpleCluster.Cluster), new object[0]);
                    }
                    else
                    {
                        Endpoint q = null;
                        if (!this.GetEndpoints().TryGetValue(asimpleCluster.Endpoint, out q))
                        {
                            q = new Endpoint(asimpleCluster.Endpoint, this);
                            this.GetEndpoints().Add(asimpleCluster.Endpoint, q);
                        }
                        q.f(asimpleCluster);
                    }
                }
            }
        }
        /// <summary>
        /// Updates the last-activity time under the lock, but decides on resubscription outside it,
        /// so the resubscribe call never runs while holding the lock.
        /// </summary>
        private void RecordActivity()
        {
            DateTime utcNow = DateTime.UtcNow;
            bool flag = false;
            lock (this.activityLock)
            {
                // The first activity, while lastActivity is still MinValue, never counts as a gap.
                // A later gap longer than SubscriptionIdleLimit, for example 12 minutes against
                // the 10-minute limit, triggers a resubscribe.
                if (this.lastActivity != DateTime.MinValue && utcNow - this.lastActivity > SubscriptionIdleLimit)
                {
                    flag = true;
                }
                this.lastActivity = utcNow;
            }
            // Devices with the ICD management cluster on any endpoint are skipped here, because
            // their silence is expected and they recover through check-in messages instead.
            if (flag && !this.AnyEndpointListsCluster())
            {
                this.HandleSubscriptionTimeout();
            }
        }
        /// <summary>
        /// Returns zero until the first activity has been recorded, so a device that has never
        /// spoken reads as not idle.
        /// </summary>
        internal TimeSpan GetIdleDuration()
        {
            object obj = this.activityLock;
            TimeSpan result;
            lock (obj)
            {
                if (this.lastActivity == DateTime.MinValue)
                {
                    result = TimeSpan.Zero;
                }
                else
                {
                    result = DateTime.UtcNow - this.lastActivity;
                }
            }
            return result;
        }
        /// <summary>
        /// Entry point for every raw frame from the connection. As async void, its failures are
        /// logged here, as no caller observes them. Session id 0 marks an unsecured frame, which is
        /// only treated as a possible check-in and never decrypted with the session key.
        /// </summary>
        internal async void FilterMessage(byte[] frameBytes)
        {
            try
            {
                MessageFrame messageFrame = new MessageFrame(frameBytes);
                if (SafeDataConversions.ConvertToUshort(messageFrame.SessionId) == 0)
                {
                    this.TryHandleCheckIn(messageFrame);
                    return;
                }
                else
                {
                    // A repeated message counter on consecutive secured frames is taken as the peer
                    // not having seen our last request, so the stored request payload is sent again on
                    // the same exchange. The frame is still decoded and dispatched afterwards.
                    if (this.lastFrame != null && this.lastFrame.MessageCounter.SequenceEqual(messageFrame.MessageCounter))
                    {
                        this.SendPendingRequest();
                    }
                    // Only the most recent secured frame is kept, so duplicate detection compares
                    // adjacent frames, not a history window.
                    this.lastFrame = messageFrame;
                }
                // The node id bytes are passed as the nonce source in machine byte order from
                // BitConverter, which is little-endian on the supported platform.
                messageFrame.Payload.DecodePayload(Decryption.DecryptPayload(messageFrame, this.EncryptionKeys.R2iKey, true, BitConverter.GetBytes(this.GetDevice().NodeId)));
                // Opcode 1 frames do not count as activity, so they never reset the idle timer
                // that drives resubscription.
                if (messageFrame.Payload.ProtocolOpcode != 1)
                {
                    this.RecordActivity();
                }
                // Frames on an unknown exchange are treated as unsolicited and processed here.
                // Frames on a known exchange go to the exchange manager so a pending request can
                // complete.
                if (!this.GetExchangeManager().HasExchange(SafeDataConversions.ConvertToUshort(messageFrame.Payload.ExchangeId)))
                {
                    await this.ProcessFrameAsync(messageFrame);
                }
                else
                {
                    this.GetExchangeManager().HandleIncomingFrame(messageFrame);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Matter/ConnectedDevice", "FilterMessage", string.Format("Error handling message received: {0}", ex), new object[0]);
            }
        }
        /// <summary>
        /// Resends the last request payload on the exchange of the duplicated frame. The exchange
        /// id is read little-endian from its first two bytes. The returned frame is discarded, and
        /// as async void a failure is logged here.
        /// </summary>
        private async void SendPendingRequest()
        {
            try
            {
                ushort num = BitConverter.ToUInt16(this.lastFrame.Payload.ExchangeId, 0);
                MessageFrame messageFrame = await this.GetExchangeManager().JoinExchange(this.GetConnection(), num).SendRequestAsync(this.GetRequestPayload(), Array.Empty<OpCodes>());
            }
            catch (Exception ex)
            {
                Logger.Error("Matter/ConnectedDevice", "SendPendingRequest", string.Format("Error resending the last request: {0}", ex), new object[0]);
            }
        }
        private async void HandleSubscriptionTimeout()
        {
            try
            {
                await ClusterRegistry.f(this.GetDevice().NodeId);
            }
            catch (Exception ex)
            {
                Logger.Error("Matter/ConnectedDevice", "HandleSubscriptionTimeout", string.Format("Was unable to resubscribe to device : {0} : {1}", this.GetDevice().FriendlyName, ex), new object[0]);
            }
        }
        /// <summary>
        /// Handles an unsecured frame that may be a check-in from a low-power device. Any failure
        /// is logged and swallowed so a bad frame cannot break the receive path.
        /// </summary>
        private void TryHandleCheckIn(MessageFrame frame)
        {
            try
            {
                frame.Payload.DecodePayload(frame.Payload.FullPayloadBytes);
                if (frame.Payload.ProtocolOpcode == 80)
                {

                    byte[] icdKey = this.GetDevice().IcdSymmetricKey;
                    // The check-in can only be verified with a 16-byte key. Devices without one
                    // stored have their check-ins ignored.
                    if (icdKey == null || icdKey.Length != 16)
                    {
                        Zenvatix.Matter.Shared.Logger.Warning("Matter/ConnectedDevice", "TryHandleCheckIn", "Check-in from " + this.GetDevice().FriendlyName + " but no registration key stored - ignoring.", Array.Empty<object>());
                        return;
                    }
                    uint counter = 0;
                    if (!Zenvatix.Matter.Core.Utilities.Icd.CheckInMessage.TryParse(frame.Payload.PayloadBytes, icdKey, out counter))
                    {
                        Zenvatix.Matter.Shared.Logger.Warning("Matter/ConnectedDevice", "TryHandleCheckIn", "Could not verify check-in from " + this.GetDevice().FriendlyName + " - ignoring.", Array.Empty<object>());
                        return;
                    }
                    // A counter equal to the stored one is a repeat of an already handled
                    // check-in, so no second recovery is started.
                    if (counter == this.GetDevice().IcdCheckInCounter)
                    {
                        return;
                    }
                    // The counter is stored before recovery starts, so a recovery failure still
                    // suppresses a retry for the same counter.
                    this.GetDevice().IcdCheckInCounter = counter;

                    Zenvatix.Matter.Shared.Logger.Info("Matter/ConnectedDevice", "TryHandleCheckIn", string.Format("ICD check-in from {0} (counter {1}) - recovering subscription.", this.GetDevice().FriendlyName, counter), Array.Empty<object>());
                    ClusterRegistry.ir(this);
                }
            }
            catch (Exception arg)
            {
                Zenvatix.Matter.Shared.Logger.Error("Matter/ConnectedDevice", "TryHandleCheckIn", "Error handling check-in: " + arg.Message, Array.Empty<object>());
            }
        }
        /// <summary>
        /// Merges attribute reports (tag 1) and event reports (tag 2) across all frames of the
        /// initial report. Events here only advance the event-number baseline and are never
        /// dispatched, while attributes are applied to endpoints.
        /// </summary>
        internal void HandleInitialDataMessage(List<MessageFrame> frames)
        {
            string text = string.Empty;
            List<AttributeDataIb> list = new List<AttributeDataIb>();
            List<EventDataIb> list2 = new List<EventDataIb>();
            foreach (MessageFrame messageFrame in frames)
            {
                ATlvContainer atlvContainer = (ATlvContainer)messageFrame.Payload.PayloadStructure;
                if (atlvContainer == null)
                {
                    Logger.Debug("Matter/ConnectedDevice", "HandleInitialDataMessage", "Payload is: null", new object[0]);
                }
                else
                {
                    text += TlvPrinter.PrettyPrint(atlvContainer, 0);
                    ATlvElement atlvElement;
                    if (atlvContainer.TryGetTlvElement(1UL, out atlvElement))
                    {
                        ATlvContainer atlvContainer2 = atlvElement as ATlvContainer;
                        if (atlvContainer2 != null)
                        {
                            list.AddRange(this.ReadAttributeUpdates(atlvContainer2));
                        }
                    }
                    ATlvElement atlvElement2;
                    if (atlvContainer.TryGetTlvElement(2UL, out atlvElement2))
                    {
                        ATlvContainer atlvContainer3 = atlvElement2 as ATlvContainer;
                        if (atlvContainer3 != null)
                        {
                            list2.AddRange(this.ReadEventUpdates(atlvContainer3));
                        }
                    }
                }
            }
            // Setting the baseline first means ProcessEvents later dispatches only events numbered
            // above what the initial report contained.
            this.UpdateLastEventNumber(list2);
            this.ProcessUpdatedProperties(list);
        }
        /// <summary>
        /// Reads event reports. Each child holding tag 1 yields an EventDataIb with the event
        /// number under tag 1, the priority under tag 2 (default Debug) and the data under tag 7.
        /// Missing path fields default to 0 or false.
        /// </summary>
        private List<EventDataIb> ReadEventUpdates(ATlvContainer container)
        {
            List<EventDataIb> list = new List<EventDataIb>();
            foreach (ATlvElement atlvElement in container.Children)
            {
                try
                {
                    ATlvContainer atlvContainer = atlvElement as ATlvContainer;
                    if (atlvContainer == null)
                    {
                        // The first child that is not a container ends parsing and returns the
                        // events read so far. A parse error in one child is logged and the
                        // remaining children are still read.
                        return list;
                    }
                    ATlvElement atlvElement2;
                    if (atlvContainer.TryGetTlvElement(0UL, out atlvElement2))
                    {
                        ATlvElement pathElement;
                        if ((atlvElement2 as ATlvContainer).TryGetTlvElement(0UL, out pathElement))
                        {
                            ATlvContainer atlvContainer2 = pathElement as ATlvContainer;
                            ATlvElement atlvElement3;
                            ushort endpoint = atlvContainer2.TryGetTlvElement(1UL, out atlvElement3) ? TlvConverter.ConvertToUshort(atlvElement3) : (ushort)0;
                            ATlvElement atlvElement4;
                            Cluster cluster = (Cluster)(atlvContainer2.TryGetTlvElement(2UL, out atlvElement4) ? TlvConverter.ConvertToUshort(atlvElement4) : 0);
                            ATlvElement atlvElement5;
                            uint num = (uint)(atlvContainer2.TryGetTlvElement(3UL, out atlvElement5) ? TlvConverter.ConvertToUshort(atlvElement5) : 0);
                            ATlvElement atlvElement6;
                            bool isUrgent = atlvContainer2.TryGetTlvElement(4UL, out atlvElement6) && TlvConverter.ConvertToBool(atlvElement6);
                            new EventPathIB(endpoint, cluster, num, isUrgent);
                        }
                    }
                    else
                    {
                        ATlvElement atlvElement7;
                        if (atlvContainer.TryGetTlvElement(1UL, out atlvElement7))
                        {
                            ATlvContainer atlvContainer3 = atlvElement7 as ATlvContainer;
                            EventPathIB eventPathIB = null;
                            ATlvElement atlvElement8;
                            if (atlvContainer3.TryGetTlvElement(0UL, out atlvElement8))
                            {
                                ATlvContainer atlvContainer4 = atlvElement8 as ATlvContainer;
                                ATlvElement atlvElement9;
                                ushort endpoint2 = atlvContainer4.TryGetTlvElement(1UL, out atlvElement9) ? TlvConverter.ConvertToUshort(atlvElement9) : (ushort)0;
                                ATlvElement atlvElement10;
                                Cluster cluster2 = (Cluster)(atlvContainer4.TryGetTlvElement(2UL, out atlvElement10) ? TlvConverter.ConvertToUshort(atlvElement10) : 0);
                                ATlvElement atlvElement11;
                                uint num2 = (uint)(atlvContainer4.TryGetTlvElement(3UL, out atlvElement11) ? TlvConverter.ConvertToUshort(atlvElement11) : 0);
                                ATlvElement atlvElement12;
                                bool isUrgent2 = atlvContainer4.TryGetTlvElement(4UL, out atlvElement12) && TlvConverter.ConvertToBool(atlvElement12);
                                eventPathIB = new EventPathIB(endpoint2, cluster2, num2, isUrgent2);
                            }
                            ulong num3 = 0UL;
                            ATlvElement atlvElement13;
                            if (atlvContainer3.TryGetTlvElement(1UL, out atlvElement13))
                            {
                                num3 = TlvConverter.ConvertToUlong(atlvElement13);
                            }
                            EventPriority eventPriority = EventPriority.DEBUG;
                            ATlvElement atlvElement14;
                            if (atlvContainer3.TryGetTlvElement(2UL, out atlvElement14))
                            {
                                eventPriority = (EventPriority)TlvConverter.ConvertToUshort(atlvElement14);
                            }
                            ATlvContainer atlvContainer5 = null;
                            ATlvElement atlvElement15;
                            if (atlvContainer3.TryGetTlvElement(7UL, out atlvElement15))
                            {
                                atlvContainer5 = (atlvElement15 as ATlvContainer);
                            }
                            EventDataIb item = new EventDataIb(eventPathIB, num3, eventPriority, atlvContainer5);
                            list.Add(item);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("Matter/ConnectedDevice", "ReadEventUpdates", string.Format("Failed to parse Event Updates : {0}", ex), new object[0]);
                }
            }
            return list;
        }
        /// <summary>
        /// Reads attribute reports. Each child with tag 1 becomes an AttributeDataIb with endpoint
        /// tag 2, cluster tag 3 and attribute tag 4 from the path under tag 1, and data under tag
        /// 2. Absent path fields become 0 and absent data stays null.
        /// </summary>
        private List<AttributeDataIb> ReadAttributeUpdates(ATlvContainer container)
        {
            List<AttributeDataIb> list = new List<AttributeDataIb>();
            foreach (ATlvElement atlvElement in container.Children)
            {
                try
                {
                    ATlvContainer atlvContainer = atlvElement as ATlvContainer;
                    ATlvElement atlvElement2;
                    if (atlvContainer != null && atlvContainer.TryGetTlvElement(1UL, out atlvElement2))
                    {
                        ATlvContainer atlvContainer2 = atlvElement2 as ATlvContainer;
                        ushort endpoint = 0;
                        Cluster cluster = default(Cluster);
                        ushort attribute = 0;
                        ATlvElement data = null;
                        ATlvElement atlvElement3;
                        if (atlvContainer2.TryGetTlvElement(1UL, out atlvElement3))
                        {
                            ATlvContainer atlvContainer3 = atlvElement3 as ATlvContainer;
                            ATlvElement atlvElement4;
                            endpoint = (atlvContainer3.TryGetTlvElement(2UL, out atlvElement4) ? TlvConverter.ConvertToUshort(atlvElement4) : (ushort)0);
                            ATlvElement atlvElement5;
                            cluster = ((Cluster)(atlvContainer3.TryGetTlvElement(3UL, out atlvElement5) ? TlvConverter.ConvertToUshort(atlvElement5) : 0));
                            ATlvElement atlvElement6;
                            attribute = (atlvContainer3.TryGetTlvElement(4UL, out atlvElement6) ? TlvConverter.ConvertToUshort(atlvElement6) : (ushort)0);
                        }
                        ATlvElement atlvElement7;
                        if (atlvContainer2.TryGetTlvElement(2UL, out atlvElement7))
                        {
                            data = atlvElement7;
                        }
                        AttributeDataIb item = new AttributeDataIb(endpoint, cluster, attribute, data);
                        list.Add(item);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("Matter/ConnectedDevice", "ReadAttributeUpdates", "Failed to parse Attribute Updates : " + ex.Message, new object[0]);
                }
            }
            return list;
        }
        /// <summary>
        /// Updates for endpoints with no registered Endpoint are dropped silently. One exception
        /// stops the rest of the batch.
        /// </summary>
        private void ProcessUpdatedProperties(List<AttributeDataIb> attributes)
        {
            try
            {
                foreach (AttributeDataIb attributeDataIb in attributes)
                {
                    Endpoint q;
                    if (this.GetEndpoints().TryGetValue(attributeDataIb.Endpoint, out q))
                    {
                        q.f(attributeDataIb.Cluster, attributeDataIb.Attribute, attributeDataIb.Data);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Matter/ConnectedDevice", "ProcessUpdatedProperties", string.Format("Failed to process updated properties : {0}", ex), new object[0]);
            }
        }
        /// <summary>
        /// Events are handled in ascending event number. Until a baseline exists, events only raise
        /// lastEventNumber. Afterwards, only events numbered above it reach endpoints, so replays
        /// and duplicates are dropped.
        /// </summary>
        private void ProcessEvents(List<EventDataIb> events)
        {
            foreach (EventDataIb eventDataIb in events.OrderBy(eventD => eventD.EventNumber))
            {
                if (!this.eventsPrimed)
                {
                    if (eventDataIb.EventNumber > this.lastEventNumber)
                    {
                        this.lastEventNumber = eventDataIb.EventNumber;
                    }
                }
                else if (eventDataIb.EventNumber > this.lastEventNumber)
                {
                    this.lastEventNumber = eventDataIb.EventNumber;
                    Endpoint q;
                    if (this.GetEndpoints().TryGetValue(eventDataIb.Path.Endpoint, out q))
                    {
                        q.f(eventDataIb.Path.Cluster, eventDataIb.Path.Event, eventDataIb.Data);
                    }
                }
            }
            // After the first call, even one with no events, the next calls dispatch events.
            this.eventsPrimed = true;
        }
        /// <summary>
        /// An empty or null list leaves eventsPrimed unchanged, so a report with no events does not
        /// block the first real batch from serving as the baseline.
        /// </summary>
        private void UpdateLastEventNumber(List<EventDataIb> events)
        {
            if (events == null || events.Count == 0)
            {
                return;
            }
            foreach (EventDataIb e in events)
            {
                if (e.EventNumber > this.lastEventNumber)
                {
                    this.lastEventNumber = e.EventNumber;
                }
            }
            this.eventsPrimed = true;
        }
        private void HandleExchangeTimeout()
        {
            Logger.Warning("Matter/ConnectedDevice", "HandleExchangeTimeout", "An exchange timed out. Please retry", new object[0]);
        }
        /// <summary>
        /// True if the subscription session reports either condition. False when no session exists.
        /// </summary>
        internal bool NeedsSessionRefresh()
        {
            return (this.subscriptionSession?.R() ?? false) || (this.subscriptionSession?.L() ?? false);
        }
        private void CreateSubscriptionSession()
        {
            ConnectionOptions options = new ConnectionOptions();
            options.R("UCMMATTER");
            options.f("Matter");
            options.L("YOUR_SHARED_SECRET");
            options.R(true);
            options.f(true);
            this.subscriptionSession = new SubscriptionSession(options);
        }
        private void OnDataReceived(object sender, DataReceivedEventArgs e)
        {
            this.FilterMessage(e.Data);
        }
        private EventHandler<DataReceivedEventArgs> dataReceivedHandler;
        private MessageFrame lastFrame;
        private SubscriptionSession subscriptionSession;
        private DateTime lastActivity = DateTime.MinValue;
        private readonly object activityLock = new object();
        /// <summary>
        /// The exchange-timeout handler is attached here and never detached in this class. The
        /// resumption id is also copied onto the commissioned device so it persists with it.
        /// </summary>
        public ConnectedDevice(Zenvatix.Matter.Core.Utilities.Cryptography.EncryptionKeys encryptionKeys, CommissionedDevice device, ushort sessionId, Zenvatix.Matter.Core.Connection.Exchange.ExchangeManager exchangeManager, Zenvatix.Matter.Core.Pase.Connection.Transport.IConnection connection, byte[] resumptionId) : base(sessionId, encryptionKeys, device.NodeId)
        {
            this.SetDevice(device);
            this.SetExchangeManager(exchangeManager);
            this.GetExchangeManager().OnExchangeTimeout += this.HandleExchangeTimeout;
            this.SetConnection(connection);
            this.SetResumptionId(resumptionId);
            this.GetDevice().ResumptionId = resumptionId;
            this.SetEndpoints(new Dictionary<ushort, Endpoint>());
            this.SetEndpointClusters(new Dictionary<ushort, Cluster[]>());
            this.CreateSubscriptionSession();
        }
    }
}
