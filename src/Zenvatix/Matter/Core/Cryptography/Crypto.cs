/*
 * Derives the 48 bytes of session key material that CASE and CASE resumption both use, with
 * HKDF-SHA256 over the caller's secret, salt and label.
 */
using System.Security.Cryptography;
using System.Text;
using Zenvatix.Matter.Core.Utilities.Cryptography;

namespace Zenvatix.Matter.Core.Cryptography
{
    public static class Crypto
    {
        /// <summary>I2R‖R2I‖AttestationChallenge = HKDF-SHA256(ikm, salt, info, 48).</summary>
        public static EncryptionKeys CreateSessionKeys(byte[] ikm, byte[] salt, string info) =>
            new EncryptionKeys(HKDF.DeriveKey(HashAlgorithmName.SHA256, ikm, 48, salt, Encoding.ASCII.GetBytes(info)));
    }
}
