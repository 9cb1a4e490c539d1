/*
 * Byte flag masks on bits 0 to 4 that combine by OR, e.g. I | R gives 0x05.
 */
using System;

namespace Zenvatix.Matter.Core.Utilities.MessageFrames
{
    [Flags]
    public enum ExchangeFlags : byte
    {
        None = 0x00,
        I = 1 << 0, // 0x01
        A = 1 << 1, // 0x02
        R = 1 << 2, // 0x04
        SX = 1 << 3, // 0x08
        V = 1 << 4, // 0x10
    }
}
