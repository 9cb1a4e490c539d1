/*
 * Byte flag masks on bits 0 to 2; None means no bit is set.
 */
using System;

namespace Zenvatix.Matter.Core.Utilities.MessageFrames
{
    [Flags]
    public enum MessageFlags : byte
    {
        None = 0x00,
        DSIZ8 = 1 << 0, // 0x01
        DSIZ2 = 1 << 1, // 0x02
        S = 1 << 2, // 0x04
    }
}
