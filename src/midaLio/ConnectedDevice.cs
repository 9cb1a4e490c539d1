/*
 * Tracks one commissioned device over a secured session: it routes incoming frames, decodes
 * subscription reports into attribute and event updates, and hands them to per-endpoint objects.
 * Frames enter through OnDataReceived and FilterMessage. Unsecured frames go to the check-in path,
 * while secured frames are decrypted and then either passed to an open exchange or processed as
 * new traffic. The cluster lists found by LoadAllClustersAsync decide which clusters AddClusters
 * will attach, and only the endpoints built there receive data. Activity timestamps, guarded by a
 * lock, decide when a silent subscription is renewed, and an event-number high-water mark stops
 * ProcessEvents from delivering the same event twice.
 */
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
        /// Longest allowed gap between two counted frames. If a frame arrives after a longer
        /// silence, RecordActivity triggers a resubscribe.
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
        /// <summary>
        /// The device record shared with the rest of the program. The constructor writes the
        /// resumption id onto it, and the check-in counter is updated on it in place.
        /// </summary>
        private CommissionedDevice device;
        private ExchangeManager exchangeManager;
        private IConnection connection;
        private byte[] resumptionId;
        /// <summary>
        /// Endpoints built by AddClusters, keyed by endpoint id. Only ids in this map receive
        /// attribute data and events.
        /// </summary>
        private Dictionary<ushort, Endpoint> endpoints;

        /// <summary>
        /// Cluster lists read from the device itself, keyed by endpoint id. AddClusters checks this
        /// map before it attaches anything.
        /// </summary>
        private Dictionary<ushort, Cluster[]> endpointClusters;
        /// <summary>
        /// The payload that SendPendingRequest sends again when a duplicate frame arrives.
        /// </summary>
        private byte[] requestPayload;
        /// <summary>
        /// Highest event number seen so far. Events at or below it are not delivered again.
        /// </summary>
        private ulong lastEventNumber;
        /// <summary>
        /// Becomes true once a baseline event number has been taken. Until then, events only raise
        /// lastEventNumber and are not delivered to endpoints.
        /// </summary>
        private bool eventsPrimed;
        internal EventHandler<DataReceivedEventArgs> DataReceivedHandler()
        {
            // The delegate is created on the first call and cached, so every caller gets the same
            // instance.
            return this.dataReceivedHandler ?? (this.dataReceivedHandler = new EventHandler<DataReceivedEventArgs>(this.OnDataReceived));
        }
        internal bool AnyEndpointListsIcdManagement()
        {
            // True if any discovered endpoint lists the IcdManagement cluster. When there are no
            // endpoints, Any returns false.
            return GetEndpointClusters().Values.Any(clusters => clusters.Contains(Cluster.IcdManagement));
        }
        internal async Task LoadAllClustersAsync()
        {
            // Discovery runs one endpoint at a time. Each ReadClustersAsync call is awaited before
            // the next one starts.
            List<ushort> endpointIds = await GetEndpointIdsAsync();
            // Endpoint 0 is always read, and it is read first. If the device does not list it, it
            // is put at the front of the list.
            if (!endpointIds.Contains(0))
            {
                endpointIds.Insert(0, 0);
            }

            foreach (ushort endpointId in endpointIds)
            {
                Cluster[] clusters = await ReadClustersAsync(endpointId);
                // The indexer overwrites any earlier entry, so loading again replaces the cluster
                // list instead of failing.
                GetEndpointClusters()[endpointId] = clusters;
            }
        }
        /// <summary>
        /// The map is built from the endpoints attached by AddClusters, not from the discovered
        /// lists. An endpoint the device has but the program never attached does not appear here.
        /// </summary>
        internal Dictionary<ushort, Cluster[]> BuildClusterMap()
        {
            Dictionary<ushort, Cluster[]> dictionary = new Dictionary<ushort, Cluster[]>();
            foreach (Endpoint endpoint in GetEndpoints().Values)
            {
                dictionary.Add(endpoint.GetId(), endpoint.GetClusters().Keys.ToArray<Cluster>());
            }
            return dictionary;
        }
        private List<ushort> ReadUshortList(ATlvContainer container)
        {
            List<ushort> values = new List<ushort>();
            // Every child is cast to TlvUnsignedInteger, so a child of any other type throws an
            // InvalidCastException. Each value is then cut down to 16 bits, so 70000 becomes 4464.
            foreach (TlvUnsignedInteger value in container.Children)
            {
                values.Add((ushort)((ATlvPrimitive<ulong>)value).Value);
            }
            return values;

        }
        /// <summary>
        /// Call this after LoadAllClustersAsync. With empty discovered lists, every matching
        /// cluster only produces a warning and is skipped.
        /// </summary>
        internal void AddClusters(List<ASimplCluster> clusters)
        {
            foreach (ASimplCluster cluster in clusters)
            {
                // Clusters that belong to other devices are skipped without any log message.
                if (this.GetDevice().CrestronDeviceId == cluster.DeviceId)
                {
                    if (!this.GetEndpointClusters().ContainsKey(cluster.Endpoint))
                    {
                        Logger.Warning("Matter/ConnectedDevice", "AddClusters", string.Format("Device {0} is missing Endpoint {1}", cluster.DeviceId, cluster.Endpoint));
                    }
                    else if (!this.GetEndpointClusters()[cluster.Endpoint].Contains(cluster.Cluster))
                    {
                        Logger.Warning("Matter/ConnectedDevice", "AddClusters", string.Format("Device {0} is missing Cluster {1}", cluster.DeviceId, cluster.Cluster));
                    }
                    else
                    {
                        Endpoint endpoint = null;
                        // An endpoint is created the first time one of its clusters is accepted.
                        // Later clusters for the same endpoint id are added to that same object.
                        if (!this.GetEndpoints().TryGetValue(cluster.Endpoint, out endpoint))
                        {
                            endpoint = new Endpoint(cluster.Endpoint, this);
                            this.GetEndpoints().Add(cluster.Endpoint, endpoint);
                        }
                        endpoint.AddCluster(cluster);
                    }
                }
            }
        }
        private void RecordActivity()
        {
            // The time is read before taking the lock, so the lock only covers the comparison and
            // the write.
            DateTime utcNow = DateTime.UtcNow;
            bool idleTooLong = false;
            lock (this.activityLock)
            {
                // The first frame ever counted finds lastActivity still at MinValue, so it never
                // counts as a timeout. A frame that arrives 11 minutes after the previous one is
                // over the 10-minute limit and sets the flag.
                if (this.lastActivity != DateTime.MinValue && utcNow - this.lastActivity > SubscriptionIdleLimit)
                {
                    idleTooLong = true;
                }
                this.lastActivity = utcNow;
            }
            // Resubscribing happens outside the lock. It is skipped when any endpoint lists
            // IcdManagement, because such devices are brought back through check-ins instead.
            if (idleTooLong && !this.AnyEndpointListsIcdManagement())
            {
                this.HandleSubscriptionTimeout();
            }
        }
        internal TimeSpan GetIdleDuration()
        {
            TimeSpan result;
            lock (this.activityLock)
            {
                // Before the first counted frame, the idle time is reported as zero rather than
                // the time since MinValue.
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
                    // A frame whose message counter matches the previous secured frame counts as a
                    // duplicate and sends the stored request again. SendPendingRequest reads
                    // lastFrame before it is replaced below, so the exchange id comes from the
                    // earlier frame.
                    if (this.lastFrame != null && this.lastFrame.MessageCounter.SequenceEqual(messageFrame.MessageCounter))
                    {
                        this.SendPendingRequest();
                    }
                    this.lastFrame = messageFrame;
                }
                // The payload is decrypted with R2iKey, passing the node id as bytes in platform
                // byte order. DecodePayload then fills in the opcode and exchange id that are used
                // below.
                messageFrame.Payload.DecodePayload(Decryption.DecryptPayload(messageFrame, this.EncryptionKeys.R2iKey, true, BitConverter.GetBytes(this.GetDevice().NodeId)));
                // Status responses do not count as activity, so they never reset the idle timer
                // that drives resubscription.
                if (messageFrame.Payload.ProtocolOpcode != (byte)OpCodes.StatusResponseMessage)
                {
                    this.RecordActivity();
                }
                // Frames on an exchange this side already knows are handed to the exchange
                // manager. All other frames count as new traffic from the device and go to
                // ProcessFrameAsync.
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
                Logger.Error("Matter/ConnectedDevice", "FilterMessage", string.Format("Error handling message received: {0}", ex));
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
                // The returned task is awaited only so that a failure reaches the catch block. The
                // response frame itself is not used.
                ushort exchangeId = BitConverter.ToUInt16(this.lastFrame.Payload.ExchangeId, 0);
                await this.GetExchangeManager().JoinExchange(this.GetConnection(), exchangeId).SendRequestAsync(this.GetRequestPayload(), Array.Empty<OpCodes>());
            }
            catch (Exception ex)
            {
                Logger.Error("Matter/ConnectedDevice", "SendPendingRequest", string.Format("Error resending the last request: {0}", ex));
            }
        }
        private async void HandleSubscriptionTimeout()
        {
            try
            {
                // Renewal is delegated to the registry by node id. A failure is only logged, so
                // the next frame after a long silence will try again.
                await ClusterRegistry.ResubscribeAsync(this.GetDevice().NodeId);
            }
            catch (Exception ex)
            {
                Logger.Error("Matter/ConnectedDevice", "HandleSubscriptionTimeout", string.Format("Was unable to resubscribe to device : {0} : {1}", this.GetDevice().FriendlyName, ex));
            }
        }
        private void TryHandleCheckIn(MessageFrame frame)
        {
            try
            {
                // Unsecured frames are not encrypted, so the raw payload bytes are decoded
                // directly to read the opcode. Frames with any other opcode are ignored.
                frame.Payload.DecodePayload(frame.Payload.FullPayloadBytes);
                if (frame.Payload.ProtocolOpcode == (byte)OpCodes.IcdCheckIn)
                {

                    byte[] icdKey = this.GetDevice().IcdSymmetricKey;
                    // Verification needs a stored 16-byte key. Without one, the check-in is logged
                    // and dropped.
                    if (icdKey == null || icdKey.Length != 16)
                    {
                        Logger.Warning("Matter/ConnectedDevice", "TryHandleCheckIn", "Check-in from " + this.GetDevice().FriendlyName + " but no registration key stored - ignoring.");
                        return;
                    }
                    uint counter = 0;
                    // TryParse checks the message against the stored key and returns the device's
                    // counter. A message that fails the check is dropped.
                    if (!Zenvatix.Matter.Core.Utilities.Icd.CheckInMessage.TryParse(frame.Payload.PayloadBytes, icdKey, out counter))
                    {
                        Logger.Warning("Matter/ConnectedDevice", "TryHandleCheckIn", "Could not verify check-in from " + this.GetDevice().FriendlyName + " - ignoring.");
                        return;
                    }
                    // A counter equal to the stored one marks a repeated check-in, so recovery is
                    // not started a second time. Any different value, higher or lower, is
                    // accepted.
                    if (counter == this.GetDevice().IcdCheckInCounter)
                    {
                        return;
                    }
                    this.GetDevice().IcdCheckInCounter = counter;

                    Logger.Info("Matter/ConnectedDevice", "TryHandleCheckIn", string.Format("ICD check-in from {0} (counter {1}) - recovering subscription.", this.GetDevice().FriendlyName, counter));
                    // The counter is stored before recovery starts, so a copy of this check-in
                    // that arrives during recovery is dropped by the check above.
                    ClusterRegistry.RecoverSubscriptionAsync(this);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Matter/ConnectedDevice", "TryHandleCheckIn", "Error handling check-in: " + ex.Message);
            }
        }
        internal void HandleInitialDataMessage(List<MessageFrame> frames)
        {
            string printedPayloads = string.Empty;
            List<AttributeDataIb> attributes = new List<AttributeDataIb>();
            List<EventDataIb> events = new List<EventDataIb>();
            // Frames with no decoded payload structure are logged and skipped. All the other
            // frames are merged into one attribute list and one event list.
            foreach (MessageFrame messageFrame in frames)
            {
                ATlvContainer payload = (ATlvContainer)messageFrame.Payload.PayloadStructure;
                if (payload == null)
                {
                    Logger.Debug("Matter/ConnectedDevice", "HandleInitialDataMessage", "Payload is: null");
                }
                else
                {
                    printedPayloads += TlvPrinter.PrettyPrint(payload, 0);
                    ATlvElement attributeReportsElement;
                    // Tag 1 of a report holds attribute reports and tag 2 holds event reports. A
                    // tag that is missing, or is not a container, adds nothing.
                    if (payload.TryGetTlvElement(1UL, out attributeReportsElement))
                    {
                        ATlvContainer attributeReports = attributeReportsElement as ATlvContainer;
                        if (attributeReports != null)
                        {
                            attributes.AddRange(this.ReadAttributeUpdates(attributeReports));
                        }
                    }
                    ATlvElement eventReportsElement;
                    if (payload.TryGetTlvElement(2UL, out eventReportsElement))
                    {
                        ATlvContainer eventReports = eventReportsElement as ATlvContainer;
                        if (eventReports != null)
                        {
                            events.AddRange(this.ReadEventUpdates(eventReports));
                        }
                    }
                }
            }
            // Events in the first report only set the baseline event number and are not delivered.
            // Attributes are applied to the endpoints. If the first report has no events,
            // eventsPrimed stays false.
            this.UpdateLastEventNumber(events);
            this.ProcessUpdatedProperties(attributes);
        }
        private List<EventDataIb> ReadEventUpdates(ATlvContainer container)
        {
            List<EventDataIb> events = new List<EventDataIb>();
            foreach (ATlvElement child in container.Children)
            {
                try
                {
                    // A child that is not a container ends parsing, and the events collected so
                    // far are returned.
                    ATlvContainer report = child as ATlvContainer;
                    if (report == null)
                    {
                        // Returning here skips the remaining children as well as this one.
                        return events;
                    }
                    ATlvElement eventStatusElement;
                    // Tag 0 marks an event status report and tag 1 marks event data. Only event
                    // data is added to the result.
                    if (report.TryGetTlvElement(0UL, out eventStatusElement))
                    {
                        ATlvElement pathElement;
                        if ((eventStatusElement as ATlvContainer).TryGetTlvElement(0UL, out pathElement))
                        {
                            ATlvContainer statusPath = pathElement as ATlvContainer;
                            ATlvElement endpointElement;
                            // Inside an event path, tag 1 is the endpoint, 2 the cluster, 3 the
                            // event id and 4 the urgent flag. Missing fields default to 0 or
                            // false.
                            ushort endpoint = statusPath.TryGetTlvElement(1UL, out endpointElement) ? TlvConverter.ConvertToUshort(endpointElement) : (ushort)0;
                            ATlvElement clusterElement;
                            Cluster cluster = (Cluster)(statusPath.TryGetTlvElement(2UL, out clusterElement) ? TlvConverter.ConvertToUshort(clusterElement) : 0);
                            ATlvElement eventElement;
                            uint eventId = (uint)(statusPath.TryGetTlvElement(3UL, out eventElement) ? TlvConverter.ConvertToUshort(eventElement) : 0);
                            ATlvElement urgentElement;
                            bool isUrgent = statusPath.TryGetTlvElement(4UL, out urgentElement) && TlvConverter.ConvertToBool(urgentElement);
                            new EventPathIB(endpoint, cluster, eventId, isUrgent);
                        }
                    }
                    else
                    {
                        ATlvElement eventDataElement;
                        if (report.TryGetTlvElement(1UL, out eventDataElement))
                        {
                            ATlvContainer eventData = eventDataElement as ATlvContainer;
                            EventPathIB eventPathIB = null;
                            ATlvElement eventPathElement;
                            // Without a path at tag 0 the event keeps a null path. ProcessEvents
                            // then fails when it reads the endpoint, and that exception is not
                            // caught there.
                            if (eventData.TryGetTlvElement(0UL, out eventPathElement))
                            {
                                ATlvContainer eventPath = eventPathElement as ATlvContainer;
                                ATlvElement endpointElement;
                                ushort endpoint = eventPath.TryGetTlvElement(1UL, out endpointElement) ? TlvConverter.ConvertToUshort(endpointElement) : (ushort)0;
                                ATlvElement clusterElement;
                                Cluster cluster = (Cluster)(eventPath.TryGetTlvElement(2UL, out clusterElement) ? TlvConverter.ConvertToUshort(clusterElement) : 0);
                                ATlvElement eventElement;
                                uint eventId = (uint)(eventPath.TryGetTlvElement(3UL, out eventElement) ? TlvConverter.ConvertToUshort(eventElement) : 0);
                                ATlvElement urgentElement;
                                bool isUrgent = eventPath.TryGetTlvElement(4UL, out urgentElement) && TlvConverter.ConvertToBool(urgentElement);
                                eventPathIB = new EventPathIB(endpoint, cluster, eventId, isUrgent);
                            }
                            // A missing event number leaves 0, and a missing priority leaves
                            // DEBUG. Event data is read from tag 7 and stays null when it is
                            // absent or is not a container.
                            ulong eventNumber = 0UL;
                            ATlvElement eventNumberElement;
                            if (eventData.TryGetTlvElement(1UL, out eventNumberElement))
                            {
                                eventNumber = TlvConverter.ConvertToUlong(eventNumberElement);
                            }
                            EventPriority eventPriority = EventPriority.DEBUG;
                            ATlvElement priorityElement;
                            if (eventData.TryGetTlvElement(2UL, out priorityElement))
                            {
                                eventPriority = (EventPriority)TlvConverter.ConvertToUshort(priorityElement);
                            }
                            ATlvContainer data = null;
                            ATlvElement dataElement;
                            if (eventData.TryGetTlvElement(7UL, out dataElement))
                            {
                                data = (dataElement as ATlvContainer);
                            }
                            EventDataIb eventDataIb = new EventDataIb(eventPathIB, eventNumber, eventPriority, data);
                            events.Add(eventDataIb);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("Matter/ConnectedDevice", "ReadEventUpdates", string.Format("Failed to parse Event Updates : {0}", ex));
                }
            }
            return events;
        }
        private List<AttributeDataIb> ReadAttributeUpdates(ATlvContainer container)
        {
            List<AttributeDataIb> attributes = new List<AttributeDataIb>();
            foreach (ATlvElement child in container.Children)
            {
                try
                {
                    ATlvContainer report = child as ATlvContainer;
                    ATlvElement attributeDataElement;
                    // Only reports with attribute data at tag 1 are kept. Reports without that
                    // tag, such as status reports, are skipped.
                    if (report != null && report.TryGetTlvElement(1UL, out attributeDataElement))
                    {
                        ATlvContainer attributeData = attributeDataElement as ATlvContainer;
                        ushort endpoint = 0;
                        Cluster cluster = default(Cluster);
                        ushort attribute = 0;
                        ATlvElement data = null;
                        ATlvElement pathElement;
                        // In an attribute path, tag 2 is the endpoint, 3 the cluster and 4 the
                        // attribute. Any missing field stays 0.
                        if (attributeData.TryGetTlvElement(1UL, out pathElement))
                        {
                            ATlvContainer path = pathElement as ATlvContainer;
                            ATlvElement endpointElement;
                            endpoint = (path.TryGetTlvElement(2UL, out endpointElement) ? TlvConverter.ConvertToUshort(endpointElement) : (ushort)0);
                            ATlvElement clusterElement;
                            cluster = ((Cluster)(path.TryGetTlvElement(3UL, out clusterElement) ? TlvConverter.ConvertToUshort(clusterElement) : 0));
                            ATlvElement attributeElement;
                            attribute = (path.TryGetTlvElement(4UL, out attributeElement) ? TlvConverter.ConvertToUshort(attributeElement) : (ushort)0);
                        }
                        ATlvElement dataElement;
                        // The value at tag 2 is kept as the raw element, and each endpoint decodes
                        // it for its own cluster. When the tag is missing, the value is null.
                        if (attributeData.TryGetTlvElement(2UL, out dataElement))
                        {
                            data = dataElement;
                        }
                        AttributeDataIb attributeDataIb = new AttributeDataIb(endpoint, cluster, attribute, data);
                        attributes.Add(attributeDataIb);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("Matter/ConnectedDevice", "ReadAttributeUpdates", "Failed to parse Attribute Updates : " + ex.Message);
                }
            }
            return attributes;
        }
        private void ProcessUpdatedProperties(List<AttributeDataIb> attributes)
        {
            try
            {
                // The try block wraps the whole loop, so an exception from one endpoint stops the
                // attributes that come after it. Attributes for endpoints that were never attached
                // are dropped without a message.
                foreach (AttributeDataIb attributeDataIb in attributes)
                {
                    Endpoint endpoint;
                    if (this.GetEndpoints().TryGetValue(attributeDataIb.Endpoint, out endpoint))
                    {
                        endpoint.ProcessData(attributeDataIb.Cluster, attributeDataIb.Attribute, attributeDataIb.Data);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Matter/ConnectedDevice", "ProcessUpdatedProperties", string.Format("Failed to process updated properties : {0}", ex));
            }
        }
        private void ProcessEvents(List<EventDataIb> events)
        {
            // Events are handled in ascending event-number order, so the high-water mark only
            // moves forward. For example, with lastEventNumber 5 and events 7, 4 and 6: event 4 is
            // skipped, event 6 is delivered, then event 7 is delivered, leaving the mark at 7.
            foreach (EventDataIb eventDataIb in events.OrderBy(eventD => eventD.EventNumber))
            {
                // On the first batch after startup with no baseline, events only set the mark.
                // Earlier history is therefore not replayed.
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
                    Endpoint endpoint;
                    if (this.GetEndpoints().TryGetValue(eventDataIb.Path.Endpoint, out endpoint))
                    {
                        endpoint.ProcessEvent(eventDataIb.Path.Cluster, eventDataIb.Path.Event, eventDataIb.Data);
                    }
                }
            }
            // After any batch, even an empty one, later events are delivered.
            this.eventsPrimed = true;
        }
        private void UpdateLastEventNumber(List<EventDataIb> events)
        {
            // An empty or null list leaves both the mark and the primed flag unchanged.
            if (events == null || events.Count == 0)
            {
                return;
            }
            // Only the maximum matters here, so the list is scanned in any order.
            foreach (EventDataIb e in events)
            {
                if (e.EventNumber > this.lastEventNumber)
                {
                    this.lastEventNumber = e.EventNumber;
                }
            }
            this.eventsPrimed = true;
        }
        /// <summary>
        /// Registered on the exchange manager in the constructor. It only logs, so the request is
        /// not retried here.
        /// </summary>
        private void HandleExchangeTimeout()
        {
            Logger.Warning("Matter/ConnectedDevice", "HandleExchangeTimeout", "An exchange timed out. Please retry");
        }
        internal bool NeedsSessionRefresh()
        {
            // True when either call on the session returns true. The result is false when there is
            // no session.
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
            // Every received buffer is passed to FilterMessage, which catches and logs its own
            // errors.
            this.FilterMessage(e.Data);
        }
        private EventHandler<DataReceivedEventArgs> dataReceivedHandler;
        /// <summary>
        /// The previous secured frame, kept so that FilterMessage can spot a frame repeated with
        /// the same message counter.
        /// </summary>
        private MessageFrame lastFrame;
        private SubscriptionSession subscriptionSession;
        /// <summary>
        /// MinValue means no counted frame yet. RecordActivity and GetIdleDuration both treat it as
        /// a special case.
        /// </summary>
        private DateTime lastActivity = DateTime.MinValue;
        /// <summary>
        /// Guards lastActivity, because frames can be handled while other code reads the idle time.
        /// </summary>
        private readonly object activityLock = new object();
        public ConnectedDevice(EncryptionKeys encryptionKeys, CommissionedDevice device, ushort sessionId, ExchangeManager exchangeManager, IConnection connection, byte[] resumptionId) : base(sessionId, encryptionKeys, device.NodeId)
        {
            this.SetDevice(device);
            this.SetExchangeManager(exchangeManager);
            // The timeout handler is attached to the shared exchange manager for as long as that
            // manager lives.
            this.GetExchangeManager().OnExchangeTimeout += this.HandleExchangeTimeout;
            this.SetConnection(connection);
            this.SetResumptionId(resumptionId);
            // The resumption id is written both here and onto the device record.
            this.GetDevice().ResumptionId = resumptionId;
            // Both endpoint maps start empty. LoadAllClustersAsync fills the discovered lists, and
            // AddClusters fills the attached endpoints.
            this.SetEndpoints(new Dictionary<ushort, Endpoint>());
            this.SetEndpointClusters(new Dictionary<ushort, Cluster[]>());
            this.CreateSubscriptionSession();
        }
    }
}
