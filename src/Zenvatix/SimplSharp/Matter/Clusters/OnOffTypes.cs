namespace Zenvatix.SimplSharp.Matter.Clusters;

/// <summary>
/// On/off cluster commands.
/// </summary>
public enum OnOffCommand : byte
{
    /// <summary>
    /// Turns off.
    /// </summary>
    Off = 0x00,

    /// <summary>
    /// Turns on.
    /// </summary>
    On = 0x01,

    /// <summary>
    /// Toggles on/off.
    /// </summary>
    Toggle = 0x02,

    /// <summary>
    /// Turns off with effect.
    /// </summary>
    OffWithEffect = 0x40,

    /// <summary>
    /// Turns on and goes to recall global scene.
    /// </summary>
    OnWithRecallGlobalScene = 0x41,

    /// <summary>
    /// Turns on and sets off time.
    /// </summary>
    OnWithTimedOff = 0x42,
}

/// <summary>
/// The ids above OnOff sit in the 0x4000 range.
/// </summary>
public enum OnOffAttribute : ushort
{
    OnOff = 0x00,
    GlobalScenesControl = 0x4000,
    OnTime = 0x4001,
    OffWaitTime = 0x4002,
    StartUpOnOff = 0x4003,
}

/// <summary>
/// Toggle is 2; these values are separate from the OnOffCommand ids.
/// </summary>
public enum StartUpOnOff : int
{
    Off = 0,
    On = 1,
    Toggle = 2
}
