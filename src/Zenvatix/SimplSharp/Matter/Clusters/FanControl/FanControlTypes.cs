/*
 * Fan Control cluster ids and values: airflow direction, attribute and command ids, and the
 * fan-mode sequences.
 */
namespace Zenvatix.SimplSharp.Matter.Clusters.FanControl;

public enum AirFlowDirection : int
{
    Forward = 0x00,
    Reverse = 0x01
}

public enum FanControlAttribute : ushort
{
    FanMode         = 0x00,
    FanModeSequence = 0x01,
    PercentSetting  = 0x02,
    PercentCurrent  = 0x03,
    SpeedMax        = 0x04,
    SpeedSetting    = 0x05,
    SpeedCurrent    = 0x06,
    /// <summary>
    /// AirflowDirection jumps to 0x0B, so 0x07 to 0x0A have no member here.
    /// </summary>
    AirflowDirection = 0x0B,
}

public enum FanControlCommand : byte
{
    Step = 0x00
}

public enum FanModeSequence : int
{
    OffLowMedHigh           = 0x00,
    OffLowHigh              = 0x01,
    OffLowMedHighAuto       = 0x02,
    OffLowHighAuto          = 0x03,
    OffHighAuto             = 0x04,
    OffHigh                 = 0x05,
}

/// <summary>
/// Fan modes (FanModeEnum).
/// </summary>
public enum FanMode : int
{
}
