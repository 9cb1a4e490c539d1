using System;
using System.Threading.Tasks;
using Zenvatix.Matter.Core.Commissioning.OperationalCredentials;
using Zenvatix.Matter.Core.Connection.Exchange;
using Zenvatix.Matter.Core.Connection.Protocol;
using Zenvatix.Matter.Core.Pase.Connection.Transport;
using Zenvatix.Matter.Core.Utilities.Clusters;

namespace Zenvatix.Matter.Core.Utilities.MessageFrames;

public static class MessageSender
{
    /// <summary>
    /// Reads one attribute on a new exchange, acks the report and decodes it. Over PASE (no
    /// destination node) both node ids are 0; over CASE the source is this controller and the
    /// report is decrypted with the device's node id.
    /// </summary>
    public static async Task<ReportDataMessage> SendStandardReadRequestAsync(AResult session, ExchangeManager exchangeManager,
        IConnection connection, int endpoint, Cluster cluster, byte attribute)
    {
        bool commissioned = session.DestinationNodeId != 0;
        ulong sourceNodeId = commissioned ? CoreNodeCertificate.CoreNodeId : 0;
        Exchange exchange = exchangeManager.CreateExchange(connection);
        byte[] request = MessageBuilder.BuildReadRequest(session, exchange, cluster, attribute, (byte)endpoint,
            sourceNodeId, session.DestinationNodeId);
        MessageFrame reply = await exchange.SendRequestAsync(request);
        if (reply == null)
            throw new Exception($"No report for {cluster} attribute {attribute} on endpoint {endpoint}");

        byte[] ack = MessageBuilder.BuildAck(exchange, session.SessionId, BitConverter.ToUInt32(reply.MessageCounter, 0),
            sourceNodeId, session.DestinationNodeId, session.EncryptionKeys.I2rKey);
        await exchange.SendRequestAsync(ack, OpCodes.AckNoData);
        return new ReportDataMessage(reply, session.EncryptionKeys.R2iKey, commissioned, session.DestinationNodeId);
    }
}
