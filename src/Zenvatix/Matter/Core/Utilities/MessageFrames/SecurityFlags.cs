/*
 * Byte flags; Unicast is zero, so it means the Group bit is clear.
 */
using System;

namespace Zenvatix.Matter.Core.Utilities.MessageFrames
{
    [Flags]
    public enum SecurityFlags : byte
    {
        Unicast = 0x00,
        Group = 1 << 0, // 0x01
        P = 1 << 7, // 0x80
        C = 1 << 6, // 0x40
        MX = 1 << 5, // 0x20
    }
}
