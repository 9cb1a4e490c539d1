/*
 * Byte-sized operational error codes. 0 means no error, 1 to 3 are general errors, and 0x40 to
 * 0x4E are device conditions such as Stuck or WaterTankEmpty, numbered without gaps.
 */
namespace midaLio;

internal enum OperationalErrorCode : byte
{
    NoError = 0,
    UnableToStartOrResume = 1,
    UnableToCompleteOperation = 2,
    CommandInvalidInState = 3,
    FailedToFindChargingDock = 0x40,
    Stuck = 0x41,
    DustBinMissing = 0x42,
    DustBinFull = 0x43,
    WaterTankEmpty = 0x44,
    WaterTankMissing = 0x45,
    WaterTankLidOpen = 0x46,
    MopCleaningPadMissing = 0x47,
    LowBattery = 0x48,
    CannotReachTargetArea = 0x49,
    DirtyWaterTankFull = 0x4A,
    DirtyWaterTankMissing = 0x4B,
    WheelsJammed = 0x4C,
    BrushJammed = 0x4D,
    NavigationSensorObscured = 0x4E,
    /// <summary>
    /// No answer to a command: the Interaction Model's UNSUPPORTED_COMMAND status.
    /// </summary>
    UnsupportedCommand = 0x81,
}
