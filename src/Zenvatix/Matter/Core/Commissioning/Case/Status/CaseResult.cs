using Zenvatix.Matter.Core.Utilities;
using Zenvatix.Matter.Core.Utilities.Cryptography;

namespace Zenvatix.Matter.Core.Commissioning.Case.Status;

/// <summary>
/// The outcome of CASE or its resumption: the device's session id, the session keys and the
/// device's node id, plus what a later resumption needs (the ECDH shared secret and the
/// resumption id) and the device's operational mDNS instance name.
/// </summary>
public class CaseResult : AResult
{
    public byte[] SharedSecret { get; }
    public byte[] ResumptionId { get; }
    public string NodeMdnsIdentifier { get; }

    public CaseResult(ushort sessionId, EncryptionKeys encryptionKeys, ulong destinationNodeId,
        byte[] sharedSecret, byte[] resumptionId, string nodeMdnsIdentifier)
        : base(sessionId, encryptionKeys, destinationNodeId)
    {
        SharedSecret = sharedSecret;
        ResumptionId = resumptionId;
        NodeMdnsIdentifier = nodeMdnsIdentifier;
    }
}
