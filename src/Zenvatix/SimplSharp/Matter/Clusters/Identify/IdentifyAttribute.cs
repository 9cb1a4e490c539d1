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
}

/// <summary>
/// Identify cluster commands.
/// </summary>
public enum IdentifyCommand : byte
{
    Identify = 0x00,
    TriggerEffect = 0x40,
}
