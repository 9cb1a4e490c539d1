/*
 * Produces deterministic pseudo-random bytes. The constructor mixes the seed into the key and the
 * value through Update. Each Generate call chains HMACs of the value into the output and then runs
 * Update with no data. The same seed with the same sequence of lengths always gives the same
 * bytes.
 */
using System;
using System.Security.Cryptography;

namespace Zenvatix.Matter.Core.Utilities
{
    /// <summary>
    /// HMAC_DRBG with SHA-256 (NIST SP 800-90A), instantiated from the seed alone.
    /// </summary>
    public class Drbg
    {
        private byte[] _key = new byte[32];
        private byte[] _value = new byte[32];

        public Drbg(byte[] seed)
        {
            Array.Fill(_value, (byte)0x01);
            Update(seed);
        }

        private void Update(byte[] providedData)
        {
            // Empty data takes one round, with round byte 0. Non-empty data adds a second round
            // with byte 1, which mixes the data in again under the new key.
            for (byte round = 0; round < (providedData.Length == 0 ? 1 : 2); round++)
            {
                byte[] input = new byte[_value.Length + 1 + providedData.Length];
                _value.CopyTo(input, 0);
                input[_value.Length] = round;
                providedData.CopyTo(input, _value.Length + 1);
                _key = HMACSHA256.HashData(_key, input);
                _value = HMACSHA256.HashData(_key, _value);
            }
        }

        public byte[] Generate(int length)
        {
            byte[] output = new byte[length];
            // For example, length 70 takes three 32-byte blocks, and only 6 bytes of the last one
            // are copied. Length 0 skips the loop but still updates the state.
            for (int offset = 0; offset < length; offset += _value.Length)
            {
                _value = HMACSHA256.HashData(_key, _value);
                Array.Copy(_value, 0, output, offset, Math.Min(_value.Length, length - offset));
            }
            Update(Array.Empty<byte>());
            return output;
        }
    }
}
