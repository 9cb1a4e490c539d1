using System;
using System.Linq;
using System.Security.Cryptography;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Parameters;
using Zenvatix.Matter.Shared;

namespace Zenvatix.Matter.Core.Utilities.Icd
{
    // CheckInMessage
    //
    // On the wire the message is:
    //
    //   PaddingNonce | AES-CCM( IcdOpCounter | AppData ) | MIC
    //
    // The PaddingNonce is the first 13 bytes of:
    //   HMAC-SHA256( CheckInKey, IcdOpCounter )
    //
    // The encryption uses the CheckInKey, the PaddingNonce as the nonce, a 128-bit tag
    // and no associated data.
    public static class CheckInMessage
    {
        /// <summary>
        /// Tag used in log entries from this class.
        /// </summary>
        private const string MOD = "Matter/CheckInMessage";

        private const int NONCE_LENGTH = 13;
        private const int MIC_LENGTH = 16;
        /// <summary>
        /// The counter is encrypted as 4 little-endian bytes and always sits first in the
        /// plaintext.
        /// </summary>
        private const int COUNTER_LENGTH = 4;
        private const int TAG_LENGTH_BITS = 128;

        // nonce(13) + the encrypted counter(4) + the MIC(16). A payload
        // shorter than this cannot be a valid check-in message.
        public const int MIN_PAYLOAD_SIZE = NONCE_LENGTH + COUNTER_LENGTH + MIC_LENGTH;

        /// <summary>
        /// Attempts to parse a check-in message and extract its ICD operational counter.
        /// </summary>
        /// <param name="payload">The received check-in payload.</param>
        /// <param name="key">The shared 16-byte CheckInKey.</param>
        /// <param name="counter">The 32-bit ICD operational counter, if verified.</param>
        /// <returns>true if the message was parsed and its MIC verified against <paramref name="key"/>.</returns>
        public static bool TryParse(byte[] payload, byte[] key, out uint counter)
        {
            counter = 0;

            // The key must be 16 bytes, the same as the MIC length. Example: a 33-byte payload
            // holds nonce 13, counter 4 and MIC 16, with no AppData.
            if (payload is null || key is null || key.Length != MIC_LENGTH || payload.Length < MIN_PAYLOAD_SIZE)
            {
                return false;
            }

            try
            {
                // The slices follow the wire layout: the first 13 bytes, the last 16 bytes, and
                // everything in between.
                var nonce = payload.Take(NONCE_LENGTH).ToArray();
                var tag = payload.Skip(payload.Length - MIC_LENGTH).Take(MIC_LENGTH).ToArray();
                var cipherText = payload.Skip(NONCE_LENGTH).Take(payload.Length - NONCE_LENGTH - MIC_LENGTH).ToArray();

                // No associated data is used for the check-in message.
                var plainText = AesCcmDecrypt(key, nonce, cipherText.Concat(tag).ToArray());
                if (plainText is null || plainText.Length < COUNTER_LENGTH)
                {
                    return false;
                }

                var counterBytes = plainText.Take(COUNTER_LENGTH).ToArray();

                // Verify the PaddingNonce was derived from the CheckInKey.
                var expectedNonce = HmacSha256(key, counterBytes).Take(NONCE_LENGTH).ToArray();
                if (!expectedNonce.SequenceEqual(nonce))
                {
                    Logger.Warning(MOD, nameof(TryParse), "Check-in nonce did not match re-derived value - rejecting.");
                    return false;
                }

                // The counter is a clone, so the bytes used for the nonce check stay as they were.
                var counterBytesForLittleEndian = (byte[])counterBytes.Clone();
                if (!BitConverter.IsLittleEndian)
                {
                    Array.Reverse(counterBytesForLittleEndian);
                }

                // For example, the bytes 01 00 00 00 give a counter of 1.
                counter = BitConverter.ToUInt32(counterBytesForLittleEndian, 0);
                return true;
            }
            catch (Exception e)
            {
                // Any failure is logged at debug level and reported only as false, so callers
                // never see an exception.
                Logger.Debug(MOD, nameof(TryParse), "Check-in verification failed: " + e.Message);
                return false;
            }
        }
        /// <summary>
        /// Builds a check-in message as nonce, then ciphertext of counter and AppData, then a
        /// 16-byte MIC. Throws if the key is not 16 bytes.
        /// </summary>
        public static byte[] Generate(byte[] key, uint counter, byte[] appData = null)
        {
            if (key is null || key.Length != MIC_LENGTH) { throw new ArgumentException("Check-in key must be 16 bytes.", nameof(key)); }

            var counterBytes = BitConverter.GetBytes(counter);
            if (!BitConverter.IsLittleEndian) { Array.Reverse(counterBytes); }

            // The nonce is derived from the counter, so reusing a counter with the same key
            // reproduces the same nonce.
            var nonce = HmacSha256(key, counterBytes).Take(NONCE_LENGTH).ToArray();

            // With null AppData, the plaintext is just the 4 counter bytes, and the output is 33
            // bytes.
            var plainText = appData is null ? counterBytes : counterBytes.Concat(appData).ToArray();
            var encrypted = AesCcmEncrypt(key, nonce, plainText);

            // On-wire concatenation: nonce | counter | AppData | tag
            return nonce.Concat(encrypted).ToArray();
        }

        // AES-CCM encryption with no associated data - the result is the ciphertext followed by the MIC.
        private static byte[] AesCcmEncrypt(byte[] key, byte[] nonce, byte[] plainText)
        {
            var cipher = new CcmBlockCipher(new AesEngine());
            var parameters = new AeadParameters(new KeyParameter(key), TAG_LENGTH_BITS, nonce, null);

            cipher.Init(true, parameters);
            var output = new byte[cipher.GetOutputSize(plainText.Length)];
            var processed = cipher.ProcessBytes(plainText, 0, plainText.Length, output, 0);
            cipher.DoFinal(output, processed);
            return output;
        }

        /// <summary>
        /// The input must end with the 16-byte tag. DoFinal throws if that tag does not match.
        /// </summary>
        private static byte[] AesCcmDecrypt(byte[] key, byte[] nonce, byte[] cipherTextWithTag)
        {
            var cipher = new CcmBlockCipher(new AesEngine());
            var parameters = new AeadParameters(new KeyParameter(key), TAG_LENGTH_BITS, nonce, null);

            cipher.Init(false, parameters);
            var output = new byte[cipher.GetOutputSize(cipherTextWithTag.Length)];
            var processed = cipher.ProcessBytes(cipherTextWithTag, 0, cipherTextWithTag.Length, output, 0);
            cipher.DoFinal(output, processed);
            return output;
        }

        private static byte[] HmacSha256(byte[] key, byte[] data)
        {
            using (var hmac = new HMACSHA256(key))
            {
                return hmac.ComputeHash(data);
            }
        }
    }
}
