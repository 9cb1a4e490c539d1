/*
 * Level Control attribute ids as ushort and command ids as byte.
 */
namespace Zenvatix.SimplSharp.Matter.Clusters.LevelControl;

public enum LevelControlAttribute : ushort
{
    CurrentLevel = 0x00,
    RemainingTime = 0x01,
    MinLevel = 0x02,
    MaxLevel = 0x03,
    CurrentFrequency = 0x04,
    MinFrequency = 0x05,
    MaxFrequency = 0x06,
    OnOffTransitionTime = 0x10,
    OnLevel = 0x11,
    OnTransitionTime = 0x12,
    OffTransitionTime = 0x13,
    DefaultMoveRate = 0x14,
    /// <summary>
    /// Option is 0x0F even though it is listed after 0x13, because member order has no effect on
    /// values; StartUpCurrentLevel at 0x4000 still fits ushort.
    /// </summary>
    Option = 0x0F,
    StartUpCurrentLevel = 0x4000,
}

public enum LevelControlCommand : byte
{
    MoveToLevel = 0x00,
    Move = 0x01,
    Step = 0x02,
    Stop = 0x03,
    MoveToLevelWithOnOff = 0x04,
    MoveWithOnOff = 0x05,
    StepWithOnOff = 0x06,
    StopWithOnOff = 0x07,
    MoveToClosestFrequency = 0x08,
}
