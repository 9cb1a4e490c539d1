/*
 * Builds one encrypted invoke-request frame from a prepared packet header, an
 * initiator-to-responder key, and the command's target and fields. The constructor copies the
 * counter, session and node ids out of the header, so the same values drive both the cleartext
 * header bytes and the encryption call. GetMessageBytes joins the header bytes with
 * GetEncryptedPayloadBytes. That method puts a payload header in front of the TLV body from
 * GetTlvBytes and encrypts the two together. Every field is readonly, so repeated calls produce
 * the same input for the same key and counter.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using Zenvatix.Matter.Core.Commissioning.OperationalCredentials;
using Zenvatix.Matter.Core.Connection.Protocol;
using Zenvatix.Matter.Core.Pase.Protocol;
using Zenvatix.Matter.Core.Utilities.Clusters;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;

namespace Zenvatix.Matter.Core.Utilities.MessageFrames;

public class InvokeRequestMessage
{
    private readonly PacketHeader _packetHeader;
    private readonly byte[] _i2rKey;
    private readonly Cluster _cluster;
    private readonly byte _attribute;
    private readonly ATlvContainer _commandFields;
    /// <summary>
    /// The counter, session and node ids are taken from the header instead of separate arguments,
    /// so the nonce inputs passed to encryption always match what the cleartext header carries.
    /// </summary>
    private readonly uint _messageCounter;
    private readonly ushort _sessionId;
    private readonly ushort _exchangeId;
    private readonly byte _endpoint;
    private readonly ulong _destinationNode;
    private readonly ulong _sourceNode;
    private readonly ExchangeFlags _exchangeFlags;
    private readonly bool _timed;
    private readonly uint _ackedMessageCounter;
    
    public InvokeRequestMessage(PacketHeader header, byte[] i2rKey, Cluster cluster, byte attribute, ushort exchangeId, ATlvContainer commandFields, byte endpoint = 0, bool timed = false, ExchangeFlags ack = ExchangeFlags.None, uint ackedMessageCounter = 0)
    {
        _packetHeader = header;
        _i2rKey = i2rKey;
        _cluster = cluster;
        _attribute = attribute;
        _commandFields = commandFields;
        _messageCounter = header.MessageCounter;
        _sessionId = header.SessionId;
        _exchangeId = exchangeId;
        _endpoint = endpoint;
        _destinationNode = header.DestNodeId;
        _sourceNode = header.SourceNodeId;
        _timed = timed;
        _exchangeFlags = ack;
        _ackedMessageCounter = ackedMessageCounter;
    }

    public byte[] GetMessageBytes()
    {
        return GetHeaderBytes().Concat(GetEncryptedPayloadBytes()).ToArray();
    }

    /// <summary>
    /// Builds the unencrypted TLV body as an anonymous structure. It holds the suppress-response
    /// and timed flags, then an array with one request. That request contains a path list naming
    /// the endpoint, the cluster and the byte passed as attribute. The caller's command-fields
    /// container is appended unchanged, so the caller must set its tag.
    /// </summary>
    public byte[] GetTlvBytes()
    {
        TlvStructure command = new TlvStructure
        {
            Children =
            {
                new TlvBoolean(false, new TlvTag(TagControl.ContextSpecific, 0)), // Suppress Response
                new TlvBoolean(_timed, new TlvTag(TagControl.ContextSpecific, 1)), // Timed Request
                new TlvArray(new TlvTag(TagControl.ContextSpecific, 2)) // Requests
                {
                    Children =
                    {
                        new TlvStructure
                        {
                            Children =
                            {
                                new TlvList(new TlvTag(TagControl.ContextSpecific, 0))
                                {
                                    Children =
                                    {
                                        new TlvUnsignedInteger(_endpoint, new TlvTag(TagControl.ContextSpecific, 0)),
                                        new TlvUnsignedInteger((ushort)_cluster, new TlvTag(TagControl.ContextSpecific, 1)),
                                        new TlvUnsignedInteger(_attribute, new TlvTag(TagControl.ContextSpecific, 2))
                                    }
                                },
                                _commandFields
                            }
                        }
                    }
                },
                new TlvUnsignedInteger(12, new TlvTag(TagControl.ContextSpecific, 0xFF))
            }
        };
        return TlvSerialiser.Serialise(command);
    }

    public byte[] GetEncryptedPayloadBytes()
    {
        ExchangeFlags flags = ExchangeFlags.I | _exchangeFlags;
        
        // The protocol id is always the Interaction Model one. The acked counter is serialised
        // only if A ended up in flags.
        PayloadHeader payloadHeader = new PayloadHeader(flags, OpCodes.InvokeRequestMessage, _exchangeId, (ushort)ProtocolType.InteractionModel, _ackedMessageCounter);
        byte[] headerBytes = payloadHeader.ToBytes();

        byte[] combined = headerBytes.Concat(GetTlvBytes()).ToArray();

        // The payload header and the TLV are encrypted as one block. The counter, session and node
        // ids are the ones stored in _packetHeader, which keeps the nonce consistent with the
        // header sent in clear.
        byte[] encrypted =
            Cryptography.Encryption.EncryptPayload(combined, _i2rKey, _messageCounter, _sessionId, _destinationNode, _sourceNode);

        return encrypted;
    }

    /// <summary>
    /// The packet header is sent in cleartext in front of the encrypted payload.
    /// </summary>
    private byte[] GetHeaderBytes()
    {
        return _packetHeader.ToBytes();
    }
}
