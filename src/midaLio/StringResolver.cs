/*
 * Turns a Base64 string back into text by XOR-ing its bytes with a fixed 8-byte key, which the
 * static constructor builds once before Decode first runs.
 */
using System.Text;

namespace midaLio
{
    internal static class StringResolver
    {
        private static readonly byte[] key;

        static StringResolver()
        {
            long seed = -8315919905272503734L;
            key = new byte[8];
            for (var i = 0; i < key.Length; i++)
            {
                // Takes the seed's lowest byte first, so key[0] is its least significant byte and
                // key[7] its most significant.
                key[i] = (byte)seed;
                seed >>= 8;
            }
        }

        public static string Decode(string encoded)
        {
            var bytes = System.Convert.FromBase64String(encoded);
            // i & 7 cycles through the key, so byte 8 reuses key[0]; invalid Base64 throws
            // FormatException before any XOR.
            for (var i = 0; i < bytes.Length; i++)
                bytes[i] ^= key[i & 7];
            return Encoding.UTF8.GetString(bytes, 0, bytes.Length);
        }
    }
}
