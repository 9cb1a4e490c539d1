/*
 * Attribute ids of the Temperature Measurement cluster, as ushort.
 */
namespace Zenvatix.SimplSharp.Matter.Clusters.TemperatureMeasurement;

public enum TemperatureAttribute : ushort
{
    MeasuredValue = 0x0000,
    MinMeasuredValue = 0x0001,
    MaxMeasuredValue = 0x0002,
    Tolerance = 0x0003
}
