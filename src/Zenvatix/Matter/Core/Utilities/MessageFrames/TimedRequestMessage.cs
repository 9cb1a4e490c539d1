/*
 * Builds an outgoing timed request whose body carries a fixed 10000 timeout, and turns it into
 * wire bytes. GetMessageBytes sends the packet header followed by the payload header and TLV body,
 * encrypted with the initiator-to-responder key. GetFullBytes sends the same parts without
 * encryption. The counter, session and node ids are copied from the header at construction.
 */
using Zenvatix.Matter.Core.Connection.Protocol;
using Zenvatix.Matter.Core.Pase.Protocol;
using Zenvatix.Matter.Core.Utilities.Cryptography;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;
using System.Linq;

namespace Zenvatix.Matter.Core.Utilities.MessageFrames;

public class TimedRequestMessage
{
    private readonly PacketHeader _packetHeader;
    private readonly byte[] _i2rKey;
    private readonly uint _messageCounter;
    private readonly ushort _sessionId;
    private readonly ushort _exchangeId;
    private readonly ulong _destinationNode;
    private readonly ulong _sourceNode;
    private readonly ExchangeFlags _exchangeFlags;

    public TimedRequestMessage(PacketHeader header, byte[] i2rKey, ushort exchangeId, ExchangeFlags ack = ExchangeFlags.None)
    {
        _packetHeader = header;
        _i2rKey = i2rKey;
        _messageCounter = header.MessageCounter;
        _sessionId = header.SessionId;
        _exchangeId = exchangeId;
        _destinationNode = header.DestNodeId;
        _sourceNode = header.SourceNodeId;
        _exchangeFlags = ack;
    }

    public byte[] GetMessageBytes()
    {
        return GetHeaderBytes().Concat(GetEncryptedPayloadBytes()).ToArray();
    }

    public byte[] GetTlvBytes()
    {
        // Nothing in the body can be set by the caller: it always holds the timeout under tag 0
        // and 12 under tag 255.
        var subscribeDescriptor = new TlvStructure
        {
            Children =
                {
                    new TlvUnsignedInteger(10000, new TlvTag(TagControl.ContextSpecific, 0)),  // Timeout in ms
                    new TlvUnsignedInteger(12, new TlvTag(TagControl.ContextSpecific, 255))
                }
        };
        return TlvSerialiser.Serialise(subscribeDescriptor);
    }

    public byte[] GetEncryptedPayloadBytes()
    {
        var exchangeFlags = ExchangeFlags.I | _exchangeFlags;
        var payloadHeader = new PayloadHeader(exchangeFlags, OpCodes.TimedRequest, _exchangeId, (ushort)ProtocolType.InteractionModel);
        var header = payloadHeader.ToBytes();
        var payload = header.Concat(GetTlvBytes()).ToArray();
        var encryptedPayload = Encryption.EncryptPayload(payload, _i2rKey, _messageCounter, _sessionId, _destinationNode, _sourceNode);
        return encryptedPayload;
    }

    /// <summary>
    /// Returns the header and payload with no encryption, under the TimedRequest opcode as the
    /// encrypted path.
    /// </summary>
    public byte[] GetFullBytes()
    {
        // The payload header is built the same way as in GetEncryptedPayloadBytes, so changing one
        // without the other would make the two outputs carry different headers.
        var exchangeFlags = ExchangeFlags.I | _exchangeFlags;
        var payloadHeader = new PayloadHeader(exchangeFlags, OpCodes.TimedRequest, _exchangeId, (ushort)ProtocolType.InteractionModel);
        var header = payloadHeader.ToBytes();
        var payload = header.Concat(GetTlvBytes()).ToArray();
        // The result has the same layout as GetMessageBytes, but with the plaintext payload in
        // place of the encrypted one, so its length differs by whatever the encryption adds.
        return GetHeaderBytes().Concat(payload).ToArray();
    }

    private byte[] GetHeaderBytes()
    {
        return _packetHeader.ToBytes();
    }
}
