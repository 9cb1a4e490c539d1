/*
 * Decrypts and verifies a received frame's payload with AES-CCM and a 128-bit tag, rebuilding the
 * nonce and associated data from that frame's own header fields. Any failure is logged and then
 * rethrown with its original stack.
 */
using System;
using System.Linq;
using Zenvatix.Matter.Core.Utilities.MessageFrames;
using Zenvatix.Matter.Shared;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Parameters;

namespace Zenvatix.Matter.Core.Utilities.Cryptography
{
    public static class Decryption
    {
        private const string MOD = "Matter/Decryption";
        /// <summary>
        /// Eight zero bytes used as the node id in the CCM nonce when neither the operational
        /// argument nor the S flag selects nodeId.
        /// </summary>
        private static readonly byte[] UNKNOWN_NODE = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
        private const int TAG_LENGTH_BITS = 128;

        public static byte[] DecryptPayload(MessageFrame response, byte[] r2iKey, bool operational = false, byte[] nodeId = null)
        {
            try
            {
                if (response == null || r2iKey == null)
                {
                    throw new ArgumentNullException(response == null ? nameof(response) : nameof(r2iKey));
                }

                byte[] nonce;
                // The S flag check below overrides this choice with nodeId, so nodeId must be
                // non-null when operational or S is set, otherwise Concat throws.
                byte[] companion = operational ? nodeId : UNKNOWN_NODE;
                var messageFlags = new byte[] { (byte)response.MessageFlag };
                byte[] destinationNodeIdBytes = UNKNOWN_NODE;

                // Despite its name, this sequence of message flags, session id, security flags and
                // counter, extended below with optional node ids, is passed to the cipher as the
                // associated data.
                nonce = messageFlags.Concat(response.SessionId)
                    .Concat(new byte[] { (byte)response.SecurityFlag })
                    .Concat(response.MessageCounter)
                    .ToArray();

                if (response.MessageFlag.HasFlag(MessageFlags.S))
                {
                    companion = nodeId;
                    nonce = nonce.Concat(companion).ToArray();
                }

                if (response.MessageFlag.HasFlag(MessageFlags.DSIZ8) || response.MessageFlag.HasFlag(MessageFlags.DSIZ2))
                {
                    destinationNodeIdBytes = response.DestinationNodeId;
                    nonce = nonce.Concat(destinationNodeIdBytes).ToArray();
                }

                // The actual CCM nonce is security flags, counter and the chosen node id, e.g. 1 +
                // 4 + 8 = 13 bytes for a four-byte counter and an eight-byte node id.
                var temp = new byte[] { (byte)response.SecurityFlag }.Concat(response.MessageCounter).Concat(companion).ToArray();

                // Bouncy Castle을 이용한 복호화
                var cipher = new CcmBlockCipher(new AesEngine());
                var parameters = new AeadParameters(
                    new KeyParameter(r2iKey),
                    TAG_LENGTH_BITS,
                    temp,
                    nonce);

                cipher.Init(false, parameters);
                // Output is the payload length minus the 16-byte tag; DoFinal throws if the tag
                // does not verify, so altered data never comes back.
                byte[] output = new byte[cipher.GetOutputSize(response.Payload.FullPayloadBytes.Length)];
                var processed = cipher.ProcessBytes(response.Payload.FullPayloadBytes, 0, response.Payload.FullPayloadBytes.Length, output, 0);
                cipher.DoFinal(output, processed);

                return output;
            }
            catch (Exception e)
            {
                Logger.Error(MOD, nameof(DecryptPayload), $"Decryption exception: {e}");
                throw; // Rethrow to preserve exception details
            }
        }
    }
}
