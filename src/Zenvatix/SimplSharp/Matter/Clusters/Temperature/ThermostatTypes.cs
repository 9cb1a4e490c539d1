/*
 * Thermostat attribute ids and the setpoint raise/lower command id.
 */
namespace Zenvatix.SimplSharp.Matter.Clusters.Temperature;

public enum ThermostatAttribute : ushort
{
    LocalTemperature            = 0x00,
    OutdoorTemperature          = 0x01,
    AbsMinHeatSetpointLimit     = 0x03,
    AbsMaxHeatSetpointLimit     = 0x04,
    AbsMinCoolSetpointLimit     = 0x05,
    AbsMaxCoolSetpointLimit     = 0x06,
    /// <summary>
    /// The ids are not sequential: 0x02 is skipped after OutdoorTemperature, and the setpoint
    /// attributes jump from 0x06 to 0x11.
    /// </summary>
    OccupiedCoolSettingPoint    = 0x11,
    OccupiedHeatSettingPoint    = 0x12,
    ControlSequenceOfOperation  = 0x1B,
    SystemMode                  = 0x1C,
}

public enum ThermostatCommand : byte
{
    SetpointRaiseLower = 0x00,
}
