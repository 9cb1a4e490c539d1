namespace Zenvatix.SimplSharp.Matter.Clusters.Identify;

/// <summary>
/// Identify attribute ids.
/// </summary>
public enum IdentifyAttribute : int
{
    IdentifyTime = 0x00,
    IdentifyType = 0x01,
}

/// <summary>
/// How the device identifies itself (IdentifyTypeEnum).
/// </summary>
public enum IdentifyType : int
{
    None = 0,
    LightOutput = 1,
    VisibleIndicator = 2,
    AudibleBeep = 3,
    Display = 4,
    Actuator = 5,
}

/// <summary>
/// Identify cluster commands.
/// </summary>
public enum IdentifyCommand : byte
{
    Identify = 0x00,
    TriggerEffect = 0x40,
}
