/*
 * Builds an encrypted write request that sets one attribute to a 16-bit value. The constructor
 * captures the packet header with its counter and session id. GetMessageBytes joins the header
 * bytes with an encrypted payload made from a payload header and the TLV from GetTlvBytes. Nothing
 * advances the counter, so repeated calls on one instance give identical bytes.
 */
using System.Linq;
using Zenvatix.Matter.Core.Connection.Protocol;
using Zenvatix.Matter.Core.Pase.Protocol;
using Zenvatix.Matter.Core.Utilities.Clusters;
using Zenvatix.Matter.Core.Utilities.Cryptography;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;

namespace Zenvatix.Matter.Core.Utilities.MessageFrames
{
    public class WriteRequestMessage
    {
        private readonly PacketHeader _packetHeader;
        private readonly byte[] _i2rKey;
        private readonly Cluster _cluster;
        /// <summary>
        /// The attribute id and endpoint are single bytes, so only ids 0–255 fit; the cluster is
        /// cast to ushort when encoded.
        /// </summary>
        private readonly byte _attribute;
        private readonly ushort _value;
        private readonly uint _messageCounter;
        private readonly ushort _sessionId;
        private readonly ushort _exchangeId;
        private readonly byte _endpoint;
        private readonly bool _timed;

        public WriteRequestMessage(PacketHeader header, byte[] i2rKey, Cluster cluster, byte attribute, ushort value, ushort exchangeId, byte endpoint = 0, bool timed = false)
        {
            _packetHeader = header;
            _i2rKey = i2rKey;
            _cluster = cluster;
            _attribute = attribute;
            _value = value;

            // The counter and session id are copied once here and feed the nonce and associated
            // data of every later encryption.
            _messageCounter = header.MessageCounter;
            _sessionId = header.SessionId;

            _exchangeId = exchangeId;
            _endpoint = endpoint;

            _timed = timed;
        }

        public byte[] GetMessageBytes()
        {
            return GetHeaderBytes().Concat(GetEncryptedPayloadBytes()).ToArray();
        }

        public byte[] GetTlvBytes()
        {
            // In the top-level structure, tag 0 is always false, tag 1 carries the timed flag, tag
            // 2 holds a one-entry array and tag 255 holds a fixed revision of 12.
            var structure = new TlvStructure()
            {
                Children =
                {
                    new TlvBoolean (false, new TlvTag(TagControl.ContextSpecific, 0)), // SuppressResponse
                    new TlvBoolean (_timed, new TlvTag(TagControl.ContextSpecific, 1)), // TimedRequest
                    new TlvArray (new TlvTag (TagControl.ContextSpecific, 2)) {
                        Children =
                        {
                            new TlvStructure ()
                            {
                                // The single write entry is a path list under tag 1 with the
                                // endpoint, cluster and attribute at tags 2, 3 and 4, then the
                                // value under tag 2.
                                Children =
                                {
                                    new TlvList (new TlvTag (TagControl.ContextSpecific, 1))
                                    {
                                        Children =
                                        {
                                            new TlvUnsignedInteger (_endpoint, new TlvTag (TagControl.ContextSpecific, 2)), // Endpoint
                                            new TlvUnsignedInteger ((ushort)_cluster, new TlvTag(TagControl.ContextSpecific, 3)), // Cluster
                                            new TlvUnsignedInteger (_attribute, new TlvTag(TagControl.ContextSpecific, 4))
                                        }
                                    },
                                    new TlvUnsignedInteger (_value, new TlvTag(TagControl.ContextSpecific, 2))
                                }
                            }
                        }
                    },
                    new TlvUnsignedInteger (12, new TlvTag(TagControl.ContextSpecific, 255)) // InteractionModelRevision (BASE_INTERACTION_MODEL_REVISION)
                }
            };

            return TlvSerialiser.Serialise(structure);
        }

        private byte[] GetEncryptedPayloadBytes()
        {
            var exchangeFlags = ExchangeFlags.I | ExchangeFlags.R;
            var protoHeader = new PayloadHeader(exchangeFlags, OpCodes.WriteRequestMessage, _exchangeId, (ushort)ProtocolType.InteractionModel, 0);
            var protoHeaderBytes = protoHeader.ToBytes();
            var tlvBytes = GetTlvBytes();
            var payloadBytes = protoHeaderBytes.Concat(tlvBytes).ToArray();

            // No message flags are passed, so EncryptPayload's default flag byte goes into the
            // associated data. The node ids come from the stored header.
            var payloadenc = Encryption.EncryptPayload(payloadBytes, _i2rKey, _messageCounter, _sessionId, _packetHeader.DestNodeId, _packetHeader.SourceNodeId);

            return payloadenc;
        }

        private byte[] GetHeaderBytes()
        {
            return _packetHeader.ToBytes();
        }
    }
}
