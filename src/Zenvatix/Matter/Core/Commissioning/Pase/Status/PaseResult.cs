/*
 * Holds PASE output: the responder's session id goes both to the base result and to
 * ResponderSessionId, alongside a copy of the initiator-to-responder key.
 */
using Zenvatix.Matter.Core.Utilities;
using Zenvatix.Matter.Core.Utilities.Cryptography;

namespace Zenvatix.Matter.Core.Commissioning.Pase.Status;

public class PaseResult : AResult
{
    public ushort ResponderSessionId { get; private set; }
    public byte[] I2rKey { get; private set; }

    public PaseResult(ushort sessionId, EncryptionKeys encryptionKeys) : base(sessionId, encryptionKeys, 0)
    {
        ResponderSessionId = sessionId;
        I2rKey = encryptionKeys.I2rKey;
    }
}
