/*
 * Attribute ids of the Illuminance Measurement cluster, held as int and numbered 0x00 to 0x04.
 */
namespace Zenvatix.SimplSharp.Matter.Clusters.IlluminanceMeasurement;

public enum IlluminanceAttribute : int
{
    MeasuredValue = 0x00,
    MinMeasuredValue = 0x01,
    MaxMeasuredValue = 0x02,
    Tolerance = 0x03,
    LightSensorType = 0x04,
}
