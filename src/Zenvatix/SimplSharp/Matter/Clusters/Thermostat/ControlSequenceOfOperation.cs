/*
 * Thermostat control sequences, int-based and numbered 0x00 to 0x05 with no gaps; each pairs
 * cooling, heating or both with or without reheat.
 */
namespace Zenvatix.SimplSharp.Matter.Clusters.Thermostat;

public enum ControlSequenceOfOperation : int
{
    CoolingOnly = 0x00,
    CoolingWithReheat = 0x01,
    HeatingOnly = 0x02,
    HeatingWithReheat = 0x03,
    CoolingAndHeating = 0x04,
    CoolingAndHeatingWithReheat = 0x05,
}

/// <summary>
/// The thermostat's system mode (SystemModeEnum).
/// </summary>
public enum SystemMode : int
{
}
