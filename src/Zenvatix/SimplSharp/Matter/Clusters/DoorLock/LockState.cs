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

/// <summary>
/// Door Lock attribute ids.
/// </summary>
public enum DoorLockAttribute : byte
{
    LockState = 0x00,
    LockType = 0x01,
    ActuatorEnabled = 0x02,
    DoorState = 0x03,
    OpenPeriod = 0x06,
    AutoRelockTime = 0x23,
    OperatingMode = 0x25,
    SupportedOperatingModes = 0x26,
}

/// <summary>
/// The kind of lock (LockTypeEnum).
/// </summary>
public enum LockType : byte
{
}

/// <summary>
/// The state of the door (DoorStateEnum).
/// </summary>
public enum DoorState : byte
{
}

/// <summary>
/// The lock's operating mode (OperatingModeEnum).
/// </summary>
public enum OperatingMode : byte
{
}
