/*
 * Switch cluster attribute ids and event ids. Both are ushort and start at zero, so an id alone
 * does not tell an attribute from an event.
 */
namespace Zenvatix.SimplSharp.Matter.Clusters.Switch;

public enum SwitchAttribute : ushort
{
    NumberOfPositions = 0x0000,
    CurrentPosition = 0x0001,
    MultiPressMax = 0x0002,
}

public enum SwitchEvent : ushort
{
    SwitchLatched   = 0x0000,
    InitialPress    = 0x0001,
    LongPress       = 0x0002,
    ShortPress      = 0x0003,
    LongRelease     = 0x0004,
    MultiPressOngoing = 0x0005,
    MultiPressComplete = 0x0006,
}
