using System;

namespace Zenvatix.Matter.Core.Utilities
{
    public static class HexHelper
    {
        /// <summary>Big-endian hex text to bytes, e.g. "FAB0" gives FA B0.</summary>
        public static byte[] ToByteArray(string hex) => Convert.FromHexString(hex);
    }
}
