/*
 * Provides static helpers that assemble complete outgoing frames for an exchange: a bare
 * acknowledgement, invoke, read and timed requests, and a status report. Each helper draws the
 * next message counter from the exchange exactly once. It uses that value both in the cleartext
 * packet header and as an encryption input, so callers must not take a separate counter for the
 * same frame. The request builders hand payload construction to the matching message classes.
 * BuildAck and BuildStatusReport build their payload header and encrypt it inline.
 */
using System;
using System.Linq;
using Zenvatix.Matter.Core.Commissioning.OperationalCredentials;
using Zenvatix.Matter.Core.Connection.Exchange;
using Zenvatix.Matter.Core.Connection.Protocol;
using Zenvatix.Matter.Core.Utilities.Cryptography;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;
using Zenvatix.Matter.Core.Utilities.Clusters;
using static Zenvatix.Matter.Core.Utilities.MessageFrames.MessageFrame;

namespace Zenvatix.Matter.Core.Utilities.MessageFrames;

public static class MessageBuilder
{
    public static byte[] BuildAck(Exchange exchange, ushort sessionId, uint ackedMessageId, ulong sourceNodeId = 0, ulong destinationNodeId = 0, byte[]? i2rKey = null)
    {
        // The counter is consumed even when no key is given and the ack is sent unencrypted.
        uint messageCounter = exchange.GetNextMessageCounter();
        
        MessageFlags    headerFlags = MessageFlags.S;
        PayloadHeader payloadHeader = new(ExchangeFlags.I | ExchangeFlags.A, 
                                          OpCodes.AckNoData, 
                                          exchange.ExchangeId, 
                                          ackedMessageCounter: ackedMessageId);

        byte[] payloadBytes = payloadHeader.ToBytes();
        
        // Without a key, the header carries only the source id: an 8-byte base plus 8 bytes plus
        // the 10-byte payload header gives 26 bytes in total. With a key, DSIZ8 adds the 8-byte
        // destination id and the payload is encrypted.
        if (i2rKey != null)
        {
            headerFlags |= MessageFlags.DSIZ8;
            payloadBytes = Encryption.EncryptPayload(payloadBytes, i2rKey, messageCounter, sessionId, destinationNodeId,
                                                     sourceNodeId);
        }
        
        // The header is created only after the key check because PacketHeader.ToBytes reads
        // headerFlags to decide which node ids to write.
        PacketHeader packetHeader = new PacketHeader(headerFlags, sessionId, 
                                                     messageCounter, destinationNodeId, 
                                                     sourceNodeId);
        
        return packetHeader.ToBytes().Concat(payloadBytes).ToArray();
    }

    public static byte[] BuildInvokeRequest(AResult sessionResult, 
                                            Exchange exchange, Cluster cluster, byte clusterAttribute, 
                                            TlvStructure commandFields, ulong sourceNodeId = 0, ulong destinationNodeId = 0,
                                            ExchangeFlags ack = ExchangeFlags.None, byte endpoint = 0, uint ackCounter = 0, bool timed = false)
    {
        // DSIZ8 together with S writes both 8-byte node ids, giving a 24-byte cleartext header
        // before the encrypted invoke payload.
        PacketHeader header = new(MessageFlags.DSIZ8 | MessageFlags.S, sessionResult.SessionId, exchange.GetNextMessageCounter(), destinationNodeId, sourceNodeId);
        InvokeRequestMessage command =  new (header, sessionResult.EncryptionKeys.I2rKey, cluster, clusterAttribute, exchange.ExchangeId, commandFields, endpoint, timed, ack, ackCounter);
        
        return command.GetMessageBytes();
    }

    public static byte[] BuildReadRequest(AResult sessionResult, Exchange exchange, Cluster cluster, byte clusterAttribute, byte endpoint = 0, ulong sourceNodeId = 0, ulong destNodeId = 0)
    {
        PacketHeader header = new(MessageFlags.DSIZ8 | MessageFlags.S, sessionResult.SessionId, exchange.GetNextMessageCounter(), destNodeId, sourceNodeId);
        // Uses the same header shape as the invoke request; ReadRequestMessage builds and encrypts
        // its own payload with the session's I2R key.
        ReadRequestMessage readRequest = new(header, sessionResult.EncryptionKeys.I2rKey, cluster, clusterAttribute, exchange.ExchangeId, endpoint);
        
        return readRequest.GetMessageBytes();
    }

    public static byte[] BuildTimedMessageRequest(AResult sessionResult, Exchange exchange, Cluster cluster, byte endpoint, ulong destNodeId)
    {
        // The source node here is always CoreNodeCertificate.CoreNodeId rather than a caller
        // value, and ExchangeFlags.R is passed on to the timed request.
        PacketHeader header = new(MessageFlags.DSIZ8 | MessageFlags.S, sessionResult.SessionId, exchange.GetNextMessageCounter(), destNodeId, CoreNodeCertificate.CoreNodeId);
        TimedRequestMessage timedRequest = new(header, sessionResult.EncryptionKeys.I2rKey, exchange.ExchangeId, ExchangeFlags.R);
        
        return timedRequest.GetMessageBytes();
    }

    public static byte[] BuildStatusReport(AResult connectedDevice, Exchange exchange, MessageFrame response, ExchangeFlags flags = ExchangeFlags.None)
    {
        TlvStructure singleStruct = new TlvStructure
        {
            Children =
            {
                new TlvUnsignedInteger(0, new TlvTag(TagControl.ContextSpecific, 0)),
                new TlvUnsignedInteger(0x000C, new TlvTag(TagControl.ContextSpecific, 0xFF))
            }
        };

        byte[] statusTlvBytes = TlvSerialiser.Serialise(singleStruct);

        // Ack Exchange Header
        PayloadHeader payloadHeader = new(ExchangeFlags.A | flags, OpCodes.StatusResponseMessage, exchange.ExchangeId, 1, BitConverter.ToUInt32(response.MessageCounter, 0));

        // The counter is drawn once and reused below for both the packet header and the encryption
        // call, so the two stay consistent.
        uint messageCounter = exchange.GetNextMessageCounter();

        // Header
        PacketHeader header = new(MessageFlags.DSIZ8 | MessageFlags.S, connectedDevice.SessionId, 
                                  messageCounter, connectedDevice.DestinationNodeId, CoreNodeCertificate.CoreNodeId);
        
        byte[] header_bytes  = payloadHeader.ToBytes();
        byte[] payload_bytes = header_bytes.Concat(statusTlvBytes).ToArray();
        
        // Encrypts the payload header and status TLV with the session's I2R key, using the same
        // session, destination and core source ids written in the header above.
        byte[] encrypted = Encryption.EncryptPayload(payload_bytes, connectedDevice.EncryptionKeys.I2rKey, 
                                                     messageCounter, connectedDevice.SessionId,
                                                     connectedDevice.DestinationNodeId, CoreNodeCertificate.CoreNodeId);
        
        // Combine: packetHeader + encryptedPayload
        return header.ToBytes().Concat(encrypted).ToArray();
    }
}
