using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Zenvatix.Matter.Core.Commissioning.OperationalCredentials;
using Zenvatix.Matter.Core.Connection.Exchange;
using Zenvatix.Matter.Core.Connection.Protocol;
using Zenvatix.Matter.Core.Utilities;
using Zenvatix.Matter.Core.Utilities.Clusters;
using Zenvatix.Matter.Core.Utilities.MessageFrames;
using Zenvatix.Matter.Core.Utilities.MessageFrames.ProtocolMessages;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;

namespace midaLio
{
    /// <summary>
    /// The device's traffic on its resumed session: endpoint and cluster reads, unsolicited reports
    /// and the clusters' command exchanges.
    /// </summary>
    internal sealed partial class ConnectedDevice
    {
        private DeviceSession associatedSession;

        internal DeviceSession AssociatedSession() => associatedSession ??= new DeviceSession(this);

        /// <summary>The Descriptor PartsList of endpoint 0.</summary>
        private async Task<List<ushort>> GetEndpointIdsAsync()
        {
            ReportDataMessage report = await MessageSender.SendStandardReadRequestAsync(this, GetExchangeManager(), GetConnection(),
                0, Cluster.Descriptor, (byte)DescriptorAttributes.PartsList);
            return ReadUshortList((ATlvContainer)report.Data);
        }

        /// <summary>The Descriptor ServerList of an endpoint.</summary>
        private async Task<Cluster[]> ReadClustersAsync(ushort endpoint)
        {
            ReportDataMessage report = await MessageSender.SendStandardReadRequestAsync(this, GetExchangeManager(), GetConnection(),
                endpoint, Cluster.Descriptor, (byte)DescriptorAttributes.ServerList);
            return ReadUshortList((ATlvContainer)report.Data).Select(id => (Cluster)id).ToArray();
        }

        /// <summary>
        /// A report the device sent on its own exchange: attributes and events go to the clusters,
        /// and the report is answered with a status response.
        /// </summary>
        private async Task ProcessFrameAsync(MessageFrame frame)
        {
            if (frame.Payload.ProtocolOpcode != (byte)OpCodes.ReportDataMessage)
                return;
            ATlvContainer report = frame.Payload.PayloadStructure;
            if (report.TryGetTlvElement(1, out ATlvElement attributes) && attributes is ATlvContainer attributeReports)
                ProcessUpdatedProperties(ReadAttributeUpdates(attributeReports));
            if (report.TryGetTlvElement(2, out ATlvElement events) && events is ATlvContainer eventReports)
                ProcessEvents(ReadEventUpdates(eventReports));
            Exchange exchange = GetExchangeManager().JoinExchange(GetConnection(), SafeDataConversions.ConvertToUshort(frame.Payload.ExchangeId));
            await exchange.SendRequestAsync(MessageBuilder.BuildStatusReport(this, exchange, frame), OpCodes.MRP_STANDALONE_ACK);
        }

        /// <summary>Routes the exchange's replies through this device's connection.</summary>
        internal Task StartCommunication(Exchange exchange)
        {
            exchange.Attach(GetConnection(), GetExchangeManager());
            return Task.CompletedTask;
        }

        /// <summary>
        /// Sends a cluster command on the exchange (a timed one after its TimedRequest), acks the
        /// reply and returns it still encrypted, as ProcessCommandResult decrypts it.
        /// </summary>
        internal async Task<MessageFrame> SendMessage(byte sessionType, UserDataMessageFrame frame, Exchange exchange, ProtocolId protocol)
        {
            if (frame.Timed && await exchange.SendRequestAsync(
                    MessageBuilder.BuildTimedMessageRequest(this, exchange, frame.Cluster, (byte)frame.Endpoint, DestinationNodeId)) == null)
                return null;
            byte[] request = frame.Build(this, exchange);
            SetRequestPayload(request);
            MessageFrame reply = await exchange.SendRequestAsync(request);
            if (reply != null)
                await exchange.SendRequestAsync(MessageBuilder.BuildAck(exchange, SessionId, BitConverter.ToUInt32(reply.MessageCounter, 0),
                    CoreNodeCertificate.CoreNodeId, DestinationNodeId, EncryptionKeys.I2rKey), OpCodes.AckNoData);
            return reply;
        }
    }
}
