/*
 * Ids and values for the Colour Control cluster: attribute ids as ushort, command ids as byte, and
 * byte-sized values for colour mode, drift compensation, and move and step direction. The enums
 * hold ids only and no logic.
 */
namespace Zenvatix.SimplSharp.Matter.Clusters.ColourControl;

public enum ColourControlAttribute : ushort
{
    CurrentHue = 0x0000,
    CurrentSaturation = 0x0001,
    RemainingTime = 0x0002,
    CurrentX = 0x0003,
    CurrentY = 0x0004,
    DriftCompensation = 0x0005,
    CompensationText = 0x0006,
    ColourTemperatureMireds = 0x0007,
    ColourMode = 0x0008,
    Options = 0x000F,
    NumberOfPrimaries = 0x0010,
    /// <summary>
    /// Each primary has its own block of X, Y and Intensity ids, so ids between blocks are skipped,
    /// for example 0x0014 after Primary1Intensity and 0x0023 after Primary4Intensity; the values
    /// must stay exact rather than being renumbered to close the gaps.
    /// </summary>
    Primary1X = 0x0011,
    Primary1Y = 0x0012,
    Primary1Intensity = 0x0013,
    Primary2X = 0x0015,
    Primary2Y = 0x0016,
    Primary2Intensity = 0x0017,
    Primary3X = 0x0019,
    Primary3Y = 0x001A,
    Primary3Intensity = 0x001B,
    Primary4X = 0x0020,
    Primary4Y = 0x0021,
    Primary4Intensity = 0x0022,
    Primary5X = 0x0024,
    Primary5Y = 0x0025,
    Primary5Intensity = 0x0026,
    Primary6X = 0x0028,
    Primary6Y = 0x0029,
    Primary6Intensity = 0x002A,
    WhitePointX = 0x0030,
    WhitePointY = 0x0031,
    ColourPointRx = 0x0032,
    ColourPointRy = 0x0033,
    ColourPointRIntensity = 0x0034,
    ColourPointGx = 0x0036,
    ColourPointGy = 0x0037,
    ColourPointGIntensity = 0x0038,
    ColourPointBx = 0x003A,
    ColourPointBy = 0x003B,
    ColourPointBIntensity = 0x003C,
    /// <summary>
    /// The enhanced and loop attributes sit in the 0x4000 range, which still fits the ushort base
    /// type.
    /// </summary>
    EnhancedCurrentHue = 0x4000,
    EnhancedColourMode = 0x4001,
    ColourLoopActivate = 0x4002,
    ColourLoopDirection = 0x4003,
    ColourLoopTime = 0x4004,
    ColourLoopStartEnhancedHue = 0x4005,
    ColourLoopStoredEnhancedHue = 0x4006,
    ColourCapabilities = 0x400A,
    ColourTempPhysicalMinMireds = 0x400B,
    ColourTempPhysicalMaxMireds = 0x400C,
    CoupleColourTempToLevelMinMireds = 0x400D,
    StartUpColourTemperatureMireds = 0x4010,
}

public enum ColourControlCommand : byte
{
    MoveToHue = 0x00,
    MoveHue = 0x01,
    StepHue = 0x02,
    MoveToSaturation = 0x03,
    MoveSaturation = 0x04,
    StepSaturation = 0x05,
    MoveToHueAndSaturation = 0x06,
    MoveToColour = 0x07,
    MoveColour = 0x08,
    StepColour = 0x09,
    /// <summary>
    /// Command ids jump from 0x0A to 0x40, so an id cannot be worked out by counting members.
    /// </summary>
    MoveToColourTemperature = 0x0A,
    EnhancedMoveToHue = 0x40,
    EnhancedMoveHue = 0x41,
    EnhancedStepHue = 0x42,
    EnhancedMoveToHueAndSaturation = 0x43,
    ColourLoopSet = 0x44,
    StopMoveStep = 0x47,
    MoveColourTemperature = 0x4B,
    StepColourTemperature = 0x4C,
}

public enum ColourMode : byte
{
    CurrentHueAndCurrentSaturation = 0x00,
    CurrentXAndCurrentY = 0x01,
    ColourTemperatureMireds = 0x02,
}

public enum DriftCompensation : byte
{
    None = 0x00,
    OtherOrUnknown = 0x01,
    TemperatureMonitoring = 0x02,
    OpticalLuminanceMonitoringAndFeedback = 0x03,
    OpticalColourMonitoringAndFeedback = 0x04,
}

public enum MoveMode : byte
{
    /// <summary>
    /// Up is 1 and Down is 3, with 2 unused, so casting a raw 2 gives an unnamed value.
    /// </summary>
    Stop = 0x00,
    Up = 0x01,
    Down = 0x03,
}

/// <summary>
/// The direction of a step command (StepModeEnum).
/// </summary>
public enum StepMode : byte
{
    /// <summary>
    /// Same values as MoveMode's Up and Down, but StepMode has no Stop.
    /// </summary>
    Up = 1,
    Down = 3,
}
