/*
 * Window Covering attribute and command ids, both byte-based, and the enums for covering type and
 * end product type.
 */
namespace Zenvatix.SimplSharp.Matter.Clusters.WindowCovering;

public enum WindowCoveringAttribute : byte
{
    Type = 0x00,
    /// <summary>
    /// Attribute ids skip 0x01, 0x02 and 0x05 to 0x07. The Percent100ths ids sit at 0x0B, 0x0C,
    /// 0x0E and 0x0F, next to the whole-percentage ids at 0x08 and 0x09.
    /// </summary>
    CurrentPositionLift = 0x03,
    CurrentPositionTilt = 0x04,
    CurrentPositionLiftPercentage = 0x08,
    CurrentPositionTiltPercentage = 0x09,
    OperationalStatus = 0x0A,
    TargetPositionLiftPercent100ths = 0x0B,
    TargetPositionTiltPercent100ths = 0x0C,
    EndProductType = 0x0D,
    CurrentPositionLiftPercent100ths = 0x0E,
    CurrentPositionTiltPercent100ths = 0x0F,
    Mode = 0x17,
    SafetyStatus = 0x1A,
}

public enum WindowCoveringCommand : byte
{
    UpOrOpen = 0x00,
    DownOrClose = 0x01,
    StopMotion = 0x02,
    GoToLiftValue = 0x04,
    GoToLiftPercentage = 0x05,
    GoToTiltValue = 0x07,
    GoToTiltPercentage = 0x08,
}

/// <summary>
/// The kind of window covering (Type attribute).
/// </summary>
public enum WindowCoveringType : byte
{
}

/// <summary>
/// The product the covering drives (EndProductType attribute).
/// </summary>
public enum EndProductType : byte
{
}
