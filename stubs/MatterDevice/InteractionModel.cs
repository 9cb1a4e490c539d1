// Stand-in Matter device: the interaction model. Reads, invokes and timed requests are answered
// from the data model on the request's exchange. A subscription is primed in chunks, each
// answered by the controller's status response, and then gets a report of every change on a new
// exchange, and an empty report as keep-alive.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using Zenvatix.Matter.Core.Connection.Protocol;
using Zenvatix.Matter.Core.Utilities.MessageFrames;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;
using static MatterDevice.DataModel;

namespace MatterDevice
{
    internal sealed class InteractionModel
    {
        private const int MaxReportBytes = 1000;
        private const ushort MaxInterval = 60;

        private readonly Node _node;
        private readonly DataModel _model;
        private readonly Timer _keepAlive;
        // Priming under way: the exchange, its remaining chunks, and the subscription it makes.
        private ushort _primingExchange;
        private Queue<byte[]> _primingChunks = new Queue<byte[]>();
        private uint _primingId;
        // The active subscription
        private Session _subscriber;
        private uint _subscriptionId;

        public InteractionModel(Node node, DataModel model)
        {
            _node = node;
            _model = model;
            _model.Changed += (cluster, attribute) => _ = Report(cluster, attribute);
            _model.EventAdded += index => _ = ReportEvent(index);
            _keepAlive = new Timer(_ => _ = KeepAlive(), null, MaxInterval * 1000, MaxInterval * 1000);
        }

        public Task Handle(Incoming message)
        {
            switch ((OpCodes)message.Opcode)
            {
                case OpCodes.ReadRequestMessage: return Read(message);
                case OpCodes.InvokeRequestMessage: return Invoke(message);
                // The timed request is always accepted and no timeout is started, so the invoke
                // that follows is not checked against it as a real device would check it.
                case OpCodes.TimedRequest: return Reply(message, OpCodes.StatusResponseMessage, Struct(U(0, 0)));
                case OpCodes.SubscribeRequestMessage: return Subscribe(message);
                case OpCodes.StatusResponseMessage when message.ExchangeId == _primingExchange: return NextPrimingChunk(message);
                // Write requests fall here and get no answer, while a real device replies to them.
                default: return Task.CompletedTask;
            }
        }

        private Task Reply(Incoming request, OpCodes opcode, TlvStructure body)
        {
            body.Children.Add(U(12, 0xFF));
            return _node.Reply(request, (byte)opcode, TlvSerialiser.Serialise(body));
        }

        private static ATlvContainer Parse(Incoming message) => (ATlvContainer)TlvSerialiser.Deserialise(message.Body);

        /// <summary>An AttributeReportIB with the value, or with UNSUPPORTED_ATTRIBUTE.</summary>
        public ATlvElement AttributeReport(ushort endpoint, uint cluster, uint attribute)
        {
            ATlvElement value = null;
            _model.Find(endpoint, cluster)?.Attributes.TryGetValue(attribute, out value);
            if (value == null)
                return Struct(Struct(0, Path(0, (2, endpoint), (3, cluster), (4, attribute)), Struct(1, U(UnsupportedAttribute, 0))));
            value.Tag = Tag(2);
            // One model-wide DataVersion is reported for every cluster, while Matter keeps a data
            // version for each cluster instance.
            return Struct(Struct(1, U(_model.DataVersion, 0), Path(1, (2, endpoint), (3, cluster), (4, attribute)), value));
        }

        /// <summary>An EventReportIB: path, number, priority (info) and the event's fields.</summary>
        private ATlvElement EventReport(int index)
        {
            var (cluster, eventId, number, data) = _model.Events[index];
            data.Tag = Tag(7);
            return Struct(Struct(1, Path(0, (1, cluster.Endpoint), (2, cluster.Id), (3, eventId)), U(number, 1), U(1, 2), data));
        }

        private Task ReportEvent(int index) =>
            _subscriber == null ? Task.CompletedTask : SendReport(Struct(U(_subscriptionId, 0), Array(2, EventReport(index)), U(12, 0xFF)));

        private Task Read(Incoming request)
        {
            var reports = new TlvArray(Tag(1));
            lock (_model.Lock)
                foreach (ATlvContainer path in ((ATlvContainer)Parse(request).GetTlvElement(0)).Children.Cast<ATlvContainer>())
                    reports.Children.Add(AttributeReport((ushort)path.GetTlvElement(2).ConvertToUlong(),
                        (uint)path.GetTlvElement(3).ConvertToUlong(), (uint)path.GetTlvElement(4).ConvertToUlong()));
            return Reply(request, OpCodes.ReportDataMessage, Struct(reports, B(true, 4)));
        }

        /// <summary>
        /// Primes a new subscription with every attribute of the requested clusters, in reports
        /// that each fit one message.
        /// </summary>
        private Task Subscribe(Incoming request)
        {
            var paths = (ATlvContainer)Parse(request).GetTlvElement(3);
            var chunks = new Queue<byte[]>();
            uint subscriptionId = (uint)RandomNumberGenerator.GetInt32(1, int.MaxValue);
            lock (_model.Lock)
            {
                var reports = new TlvArray(Tag(1));
                foreach (ATlvContainer path in paths.Children.Cast<ATlvContainer>())
                {
                    ClusterState cluster = _model.Find((ushort)path.GetTlvElement(2).ConvertToUlong(), (uint)path.GetTlvElement(3).ConvertToUlong());
                    foreach (uint attribute in cluster?.Attributes.Keys.ToList() ?? new List<uint>())
                    {
                        reports.Children.Add(AttributeReport(cluster.Endpoint, cluster.Id, attribute));
                        if (TlvSerialiser.Serialise(reports).Length > MaxReportBytes)
                        {
                            var last = reports.Children[^1];
                            reports.Children.RemoveAt(reports.Children.Count - 1);
                            chunks.Enqueue(Chunk(subscriptionId, reports, true));
                            reports = new TlvArray(Tag(1));
                            reports.Children.Add(last);
                        }
                    }
                }
                var events = Array(2, Enumerable.Range(0, _model.Events.Count).Select(EventReport).ToArray());
                chunks.Enqueue(Chunk(subscriptionId, reports, false, events));
            }
            // A new subscription replaces the only one kept, and the intervals in the request are
            // ignored in favour of the fixed MaxInterval, while a real device keeps several
            // subscriptions and chooses the max interval from the request.
            _primingExchange = request.ExchangeId;
            _primingChunks = chunks;
            _primingId = subscriptionId;
            _subscriber = null;
            Console.WriteLine($"device: subscription {subscriptionId} priming in {chunks.Count} report(s)");
            return _node.Reply(request, (byte)OpCodes.ReportDataMessage, _primingChunks.Dequeue());
        }

        private static byte[] Chunk(uint subscriptionId, TlvArray reports, bool more, TlvArray events = null)
        {
            var body = Struct(U(subscriptionId, 0), reports);
            if (events != null && events.Children.Count > 0)
                body.Children.Add(events);
            if (more)
                body.Children.Add(B(true, 3));
            body.Children.Add(U(12, 0xFF));
            return TlvSerialiser.Serialise(body);
        }

        private Task NextPrimingChunk(Incoming statusResponse)
        {
            if (_primingChunks.Count > 0)
                return _node.Reply(statusResponse, (byte)OpCodes.ReportDataMessage, _primingChunks.Dequeue());
            _primingExchange = 0;
            _subscriber = statusResponse.Session;
            _subscriptionId = _primingId;
            Console.WriteLine($"device: subscription {_subscriptionId} active");
            return Reply(statusResponse, OpCodes.SubscribeResponseMessage, Struct(U(_subscriptionId, 0), U(MaxInterval, 2)));
        }

        /// <summary>A changed attribute, reported to the subscriber on a new exchange.</summary>
        private Task Report(ClusterState cluster, uint attribute)
        {
            if (_subscriber == null)
                return Task.CompletedTask;
            var body = Struct(U(_subscriptionId, 0), Array(1, AttributeReport(cluster.Endpoint, cluster.Id, attribute)), U(12, 0xFF));
            return SendReport(body);
        }

        private Task KeepAlive() =>
            _subscriber == null ? Task.CompletedTask : SendReport(Struct(U(_subscriptionId, 0), B(true, 4), U(12, 0xFF)));

        private Task SendReport(TlvStructure body) =>
            _node.Send(_subscriber.Peer, _subscriber, null, _node.NewExchangeId(), Node.InteractionModel, (byte)OpCodes.ReportDataMessage,
                TlvSerialiser.Serialise(body), null, ExchangeFlags.I | ExchangeFlags.R);

        private Task Invoke(Incoming request)
        {
            // Only the first command of the request is run, while a real device handles every
            // InvokeRequest in the list.
            var invoke = (ATlvContainer)((ATlvContainer)Parse(request).GetTlvElement(2)).Children[0];
            var path = (ATlvContainer)invoke.GetTlvElement(0);
            ushort endpoint = (ushort)path.GetTlvElement(0).ConvertToUlong();
            uint clusterId = (uint)path.GetTlvElement(1).ConvertToUlong();
            uint command = (uint)path.GetTlvElement(2).ConvertToUlong();
            ClusterState cluster = _model.Find(endpoint, clusterId);
            CommandResult result;
            lock (_model.Lock)
                result = cluster == null ? CommandResult.Failure(UnsupportedCluster)
                    : cluster.Invoke(command, invoke.GetTlvElement(1) as ATlvContainer, request);
            Console.WriteLine($"device: command 0x{command:X2} on {cluster?.Name ?? $"cluster 0x{clusterId:X4}"} endpoint {endpoint}: " +
                (result.ResponseCommand.HasValue ? $"response 0x{result.ResponseCommand:X2}" : $"status 0x{result.Status:X2}"));
            ATlvElement ib = result.ResponseCommand.HasValue
                ? Struct(Struct(0, Path(0, (0, endpoint), (1, clusterId), (2, result.ResponseCommand.Value)), Struct(1, result.Fields)))
                : Struct(Struct(1, Path(0, (0, endpoint), (1, clusterId), (2, command)), Struct(1, U(result.Status, 0))));
            return Reply(request, OpCodes.InvokeResponseMessage, Struct(B(false, 0), Array(1, ib)));
        }
    }
}
