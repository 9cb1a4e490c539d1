/*
 * Numeric ids for the Boolean State Configuration cluster's attributes, commands and events, each
 * enum sized to its id field: ushort attributes, byte commands and uint events.
 */
namespace Zenvatix.SimplSharp.Matter.Clusters.BooleanStateConfiguration;

public enum BooleanConfigAttribute : ushort
{
    CurrentSensitivityLevel = 0x0000,
    SupportedSensitivityLevels = 0x0001,
    DefaultSensitivityLevel = 0x0002,
    AlarmsActive = 0x0003,
    AlarmsSuppressed = 0x0004,
    AlarmsEnabled = 0x0005,
    AlarmsSupported = 0x0006,
}

public enum BooleanConfigCommand : byte
{
    SuppressAlarm = 0x00,
    EnableDisableAlarm = 0x01,
}

public enum BooleanConfigEvent : uint
{
    AlarmsStateChanged = 0x00,
    SensorFault = 0x01,
}
