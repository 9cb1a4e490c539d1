/*
 * Builds an outgoing subscribe request covering every cluster of every endpoint in a dictionary
 * and turns it into wire bytes. GetTlvBytes expands the dictionary into attribute and event path
 * arrays and wraps them with the interval bounds and fixed flags. GetEncryptedPayloadBytes puts an
 * Interaction Model payload header in front and encrypts with the initiator-to-responder key, and
 * GetMessageBytes puts the unencrypted packet header before that. The counter, session and node
 * ids are copied from the header at construction.
 */
using Zenvatix.Matter.Core.Connection.Protocol;
using Zenvatix.Matter.Core.Pase.Protocol;
using Zenvatix.Matter.Core.Utilities.Clusters;
using Zenvatix.Matter.Core.Utilities.Cryptography;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;
using Zenvatix.Matter.Shared;
using System.Collections.Generic;
using System.Linq;

namespace Zenvatix.Matter.Core.Utilities.MessageFrames;

public class SubscribeRequestMessage
{
    private const string MOD = "Matter/SubscribeRequestMessage";
    private readonly PacketHeader _packetHeader;
    private readonly byte[] _i2rKey;
    private readonly uint _messageCounter;
    private readonly ushort _sessionId;
    private readonly ushort _exchangeId;
    private readonly ulong _destinationNode;
    private readonly ulong _sourceNode;
    private readonly ExchangeFlags _exchangeFlags;
    /// <summary>
    /// Keys are endpoint numbers, and each array lists the clusters to subscribe to on that
    /// endpoint.
    /// </summary>
    private readonly Dictionary<ushort, Cluster[]> _endpoints;
    /// <summary>
    /// Written under context tag 2, after MIN_INTERVAL_FLOOR under tag 1.
    /// </summary>
    private readonly ushort _maxIntervalCeiling;

    const bool IS_URGENT = true;
    const ushort MIN_INTERVAL_FLOOR = 1;
    public const ushort DEFAULT_MAX_INTERVAL = 300;  // 5 minutes

    public SubscribeRequestMessage(PacketHeader header, byte[] i2rKey, ushort exchangeId, Dictionary<ushort, Cluster[]> endpoints, ExchangeFlags ack = ExchangeFlags.None, ushort maxIntervalCeiling = DEFAULT_MAX_INTERVAL)
    {
        _packetHeader = header;
        _i2rKey = i2rKey;
        _messageCounter = header.MessageCounter;
        _sessionId = header.SessionId;
        _exchangeId = exchangeId;
        _destinationNode = header.DestNodeId;
        _sourceNode = header.SourceNodeId;
        _exchangeFlags = ack;
        _endpoints = endpoints;
        _maxIntervalCeiling = maxIntervalCeiling;
    }

    public byte[] GetMessageBytes()
    {
        return GetHeaderBytes().Concat(GetEncryptedPayloadBytes()).ToArray();
    }

    public byte[] GetTlvBytes()
    {
        var AttributeRequests = new TlvArray(new TlvTag(TagControl.ContextSpecific, 3));
        var EventRequests = new TlvArray(new TlvTag(TagControl.ContextSpecific, 4));

        // Each cluster adds one attribute path and one event path. For example, {1: [A, B]} yields
        // two attribute lists (endpoint 1 with A, and endpoint 1 with B) and two identical event
        // lists for endpoint 1. An empty dictionary leaves both arrays empty, but they are still
        // written.
        foreach (var kvp in _endpoints)
        {
            foreach (Cluster value in kvp.Value)
            {
                Logger.Debug(MOD, nameof(GetTlvBytes), $"Adding {kvp.Key}, {value} to subscribe message");
                AttributeRequests.Add(
                    new TlvList
                    {
                        Children = {
                            new TlvUnsignedInteger(kvp.Key, new TlvTag(TagControl.ContextSpecific, 2)),
                            new TlvUnsignedInteger((ushort)value, new TlvTag(TagControl.ContextSpecific, 3))
                        }
                    }
                );
                // An event path carries only the endpoint under tag 1 and a true boolean under tag
                // 4; the cluster is not included.
                EventRequests.Add(new TlvList { Children = { new TlvUnsignedInteger(kvp.Key, new TlvTag(TagControl.ContextSpecific, 1)), new TlvBoolean(true, new TlvTag(TagControl.ContextSpecific, 4))  } });
            }
        }

        // Field order: false under tag 0, interval floor and ceiling under tags 1 and 2, the two
        // path arrays under tags 3 and 4, a tag 5 array with one structure holding 1 under tag 1,
        // IS_URGENT under tag 7 and 12 under tag 255.
        var subscribeDescriptor = new TlvStructure
        {
            Children =
                {
                    new TlvBoolean(false, new TlvTag(TagControl.ContextSpecific, 0)),
                    new TlvUnsignedInteger(MIN_INTERVAL_FLOOR, new TlvTag(TagControl.ContextSpecific, 1)),
                    new TlvUnsignedInteger(_maxIntervalCeiling, new TlvTag(TagControl.ContextSpecific, 2)),
                    AttributeRequests,
                    EventRequests,
                    new TlvArray(new TlvTag(TagControl.ContextSpecific, 5))
                    {
                        Children = { new TlvStructure { Children = { new TlvUnsignedInteger(1, new TlvTag(TagControl.ContextSpecific, 1)) } } }
                    },
                    new TlvBoolean(IS_URGENT, new TlvTag(TagControl.ContextSpecific, 7)),
                    new TlvUnsignedInteger(12, new TlvTag(TagControl.ContextSpecific, 255))
                }
        };
        return TlvSerialiser.Serialise(subscribeDescriptor);
    }

    /// <summary>
    /// This method is public, unlike its counterpart in ReadRequestMessage, so callers can get the
    /// encrypted part without the packet header.
    /// </summary>
    public byte[] GetEncryptedPayloadBytes()
    {
        var exchangeFlags = ExchangeFlags.I | _exchangeFlags;
        var payloadHeader = new PayloadHeader(exchangeFlags, OpCodes.SubscribeRequestMessage, _exchangeId, (ushort)ProtocolType.InteractionModel);
        var header = payloadHeader.ToBytes();
        var payload = header.Concat(GetTlvBytes()).ToArray();
        var encryptedPayload = Encryption.EncryptPayload(payload, _i2rKey, _messageCounter, _sessionId, _destinationNode, _sourceNode);
        return encryptedPayload;
    }

    private byte[] GetHeaderBytes()
    {
        return _packetHeader.ToBytes();
    }
}
