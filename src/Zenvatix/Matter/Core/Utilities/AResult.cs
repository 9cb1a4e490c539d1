using Zenvatix.Matter.Core.Utilities.Cryptography;

namespace Zenvatix.Matter.Core.Utilities
{
    /// <summary>
    /// One secure session: the peer's session id for outgoing headers, the session keys and the
    /// peer's node id (0 for PASE).
    /// </summary>
    public abstract class AResult
    {
        protected AResult(ushort sessionId, EncryptionKeys encryptionKeys, ulong destinationNodeId)
        {
            SessionId = sessionId;
            EncryptionKeys = encryptionKeys;
            DestinationNodeId = destinationNodeId;
        }

        public ushort SessionId { get; }
        public EncryptionKeys EncryptionKeys { get; }
        public ulong DestinationNodeId { get; }
    }
}
