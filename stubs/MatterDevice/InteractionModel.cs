// Stand-in Matter device: the interaction model. Reads, invokes and timed requests are answered
// from the data model on the request's exchange.
using System;
using System.Linq;
using System.Threading.Tasks;
using Zenvatix.Matter.Core.Connection.Protocol;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;
using static MatterDevice.DataModel;

namespace MatterDevice
{
    internal sealed class InteractionModel
    {
        private readonly Node _node;
        private readonly DataModel _model;

        public InteractionModel(Node node, DataModel model)
        {
            _node = node;
            _model = model;
        }

        public Task Handle(Incoming message)
        {
            switch ((OpCodes)message.Opcode)
            {
                case OpCodes.ReadRequestMessage: return Read(message);
                case OpCodes.InvokeRequestMessage: return Invoke(message);
                case OpCodes.TimedRequest: return Reply(message, OpCodes.StatusResponseMessage, Struct(U(0, 0)));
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
            return Struct(Struct(1, U(_model.DataVersion, 0), Path(1, (2, endpoint), (3, cluster), (4, attribute)), value));
        }

        private Task Read(Incoming request)
        {
            var reports = new TlvArray(Tag(1));
            lock (_model.Lock)
                foreach (ATlvContainer path in ((ATlvContainer)Parse(request).GetTlvElement(0)).Children.Cast<ATlvContainer>())
                    reports.Children.Add(AttributeReport((ushort)path.GetTlvElement(2).ConvertToUlong(),
                        (uint)path.GetTlvElement(3).ConvertToUlong(), (uint)path.GetTlvElement(4).ConvertToUlong()));
            return Reply(request, OpCodes.ReportDataMessage, Struct(reports, B(true, 4)));
        }

        private Task Invoke(Incoming request)
        {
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
