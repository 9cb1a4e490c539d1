namespace Zenvatix.SimplSharp.Matter.Clusters.DoorLock;

/// <summary>
/// NotFullyLocked is 0, so a zero-initialised value reads as not fully locked.
/// </summary>
public enum LockState : byte
{
    NotFullyLocked = 0x00,
    Locked = 0x01,
    Unlocked = 0x02,
    Unlatched = 0x03,
}
