/*
 * Operational State attribute and command ids, all byte-based.
 */
namespace Zenvatix.SimplSharp.Matter.Clusters.OperationalState;

public enum OperationalStateAttribute : byte
{
    PhaseList = 0x00,
    CurrentPhase = 0x01,
    CountdownTime = 0x02,
    OperationalStateList = 0x03,
    OperationalState = 0x04,
    OperationalError = 0x05,
}

public enum OperationalStateCommand : byte
{
    /// <summary>
    /// Pause through Resume take 0x00 to 0x03, while GoHome sits apart at 0x80.
    /// </summary>
    Pause = 0x00,
    Stop = 0x01,
    Start = 0x02,
    Resume = 0x03,
    /// <summary>
    /// RVC Operational State only.
    /// </summary>
    GoHome = 0x80
}
