namespace Zenvatix.SimplSharp.Matter.Clusters.PowerSource;

/// <summary>
/// Power Source attribute ids.
/// </summary>
public enum PowerSourceAttribute : ushort
{
    Status = 0x00,
    BatPercentRemaining = 0x0C,
    BatTimeRemaining = 0x0D,
    BatChargeLevel = 0x0E,
    BatPresent = 0x11,
    BatChargeState = 0x1A,
    BatTimeToFullCharge = 0x1B,
    BatChargingCurrent = 0x1D,
}

/// <summary>
/// The source's status (PowerSourceStatusEnum).
/// </summary>
public enum PowerSourceStatus : byte
{
}

/// <summary>
/// The battery's charge level (BatChargeLevelEnum).
/// </summary>
public enum BatChargeLevel : byte
{
}

/// <summary>
/// The battery's charging state (BatChargeStateEnum).
/// </summary>
public enum BatChargeState : byte
{
}
