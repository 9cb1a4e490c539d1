/*
 * Builds an outgoing read request for one attribute of one cluster on one endpoint and turns it
 * into wire bytes. GetMessageBytes writes the stored packet header as it is and appends the
 * encrypted part. GetEncryptedPayloadBytes builds that part from a payload header plus the TLV
 * body from GetTlvBytes, encrypted with the initiator-to-responder key. The message counter and
 * session id used for encryption are copied from the header when the object is constructed.
 */
using Zenvatix.Matter.Core.Connection.Protocol;
using Zenvatix.Matter.Core.Pase.Protocol;
using Zenvatix.Matter.Core.Utilities.Clusters;
using Zenvatix.Matter.Core.Utilities.Cryptography;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;
using System.Linq;

namespace Zenvatix.Matter.Core.Utilities.MessageFrames;

public class ReadRequestMessage
{
    private readonly PacketHeader _packetHeader;
    private readonly byte[] _i2rKey;
    private readonly Cluster _cluster;
    private readonly byte _attribute;
    private readonly uint _messageCounter;
    private readonly ushort _sessionId;
    private readonly ushort _exchangeId;
    private readonly byte _endpoint;

    /// <summary>
    /// When the caller gives no endpoint, the request targets endpoint 0.
    /// </summary>
    public ReadRequestMessage(PacketHeader header, byte[] i2rKey, Cluster cluster, byte attribute, ushort exchangeId, byte endpoint = 0)
    {
        _packetHeader = header;
        _i2rKey = i2rKey;
        _cluster = cluster;
        _attribute = attribute;
        _messageCounter = header.MessageCounter;
        _sessionId = header.SessionId;
        _exchangeId = exchangeId;
        _endpoint = endpoint;
    }

    public byte[] GetMessageBytes()
    {
        return GetHeaderBytes().Concat(GetEncryptedPayloadBytes()).ToArray();
    }

    public byte[] GetTlvBytes()
    {
        // The body is an anonymous structure. It holds an array under context tag 0 with a single
        // path list (endpoint under tag 2, cluster as its ushort value under tag 3, attribute
        // under tag 4), then a true boolean under tag 3 and the fixed value 12 under tag 255.
        var subscribeDescriptor = new TlvStructure
        {
            Children =
    {
        new TlvArray(new TlvTag(TagControl.ContextSpecific, 0))
        {
            Children =
            {
                new TlvList
                {
                    Children =
                    {
                        new TlvUnsignedInteger(_endpoint, new TlvTag(TagControl.ContextSpecific, 2)),
                        new TlvUnsignedInteger((ushort)_cluster, new TlvTag(TagControl.ContextSpecific, 3)),
                        new TlvUnsignedInteger(_attribute, new TlvTag(TagControl.ContextSpecific, 4))
                    }
                }
            }
        },
        new TlvBoolean(true, new TlvTag(TagControl.ContextSpecific, 3)),
        new TlvUnsignedInteger(12, new TlvTag(TagControl.ContextSpecific, 255))
    }
        };
        return TlvSerialiser.Serialise(subscribeDescriptor);
    }

    private byte[] GetEncryptedPayloadBytes()
    {
        var exchangeFlags = ExchangeFlags.I | ExchangeFlags.R;
        var payloadHeader = new PayloadHeader(exchangeFlags, OpCodes.ReadRequestMessage, _exchangeId, (ushort)ProtocolType.InteractionModel);
        var header = payloadHeader.ToBytes();
        var payload = header.Concat(GetTlvBytes()).ToArray();

        // The node ids come straight from the packet header, so it must already hold the
        // destination and source nodes of the session.
        var encryptedPayload = Encryption.EncryptPayload(payload, _i2rKey, _messageCounter, _sessionId, _packetHeader.DestNodeId, _packetHeader.SourceNodeId);
        return encryptedPayload;
    }

    private byte[] GetHeaderBytes()
    {
        return _packetHeader.ToBytes();
    }
}
