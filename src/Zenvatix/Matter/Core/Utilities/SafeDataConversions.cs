using System;

namespace Zenvatix.Matter.Core.Utilities
{
    public static class SafeDataConversions
    {
        /// <summary>The first two bytes, little-endian, as on the wire.</summary>
        public static ushort ConvertToUshort(byte[] bytes) => BitConverter.ToUInt16(bytes, 0);

        /// <summary>Rescales a value from the range 0..fromMax to 0..toMax.</summary>
        public static ushort ScaleValue(ushort value, ushort fromMax, ushort toMax) =>
            (ushort)((uint)value * toMax / fromMax);
    }
}
