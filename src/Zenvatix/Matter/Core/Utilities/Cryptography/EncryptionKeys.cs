/*
 * Splits a 48-byte buffer into three copied 16-byte arrays: bytes 0–15 are the I2R key, 16–31 the
 * R2I key and 32–47 the attestation challenge. A shorter buffer makes Slice throw.
 */
using System;

namespace Zenvatix.Matter.Core.Utilities.Cryptography
{
    public class EncryptionKeys
    {
        public byte[] I2rKey { get; private set; }

        public byte[] R2iKey { get; private set; }

        public byte[] DeviceAttestationChallenge { get; private set; }

        public EncryptionKeys(byte[] keys)
        {
            I2rKey = keys.AsSpan().Slice(0, 16).ToArray();
            R2iKey = keys.AsSpan().Slice(16, 16).ToArray();
            DeviceAttestationChallenge = keys.AsSpan().Slice(32, 16).ToArray();
        }
    }
}
