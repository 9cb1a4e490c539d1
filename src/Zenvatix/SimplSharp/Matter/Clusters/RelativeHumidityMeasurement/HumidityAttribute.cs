/*
 * Attribute ids of the Relative Humidity Measurement cluster, as ushort.
 */
namespace Zenvatix.SimplSharp.Matter.Clusters.RelativeHumidityMeasurement;

public enum HumidityAttribute : ushort
{
    MeasuredValue = 0x0000,
    MinMeasuredValue = 0x0001,
    MaxMeasuredValue = 0x0002,
    Tolerance = 0x0003
}
