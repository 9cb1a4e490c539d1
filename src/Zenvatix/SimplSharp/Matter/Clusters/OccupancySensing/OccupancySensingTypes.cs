/*
 * Occupancy Sensing attribute ids and sensor types, both int-based and numbered from zero with no
 * gaps.
 */
namespace Zenvatix.SimplSharp.Matter.Clusters.OccupancySensing;

public enum OccupancyAttribute : int
{
    Occupancy = 0x00,
    OccupancySensorType = 0x01,
    OccupancySensorTypeBitmap = 0x02,
    HoldTime = 0x03,
}

public enum OccupancySensorType : int
{
    Pir = 0x00,
    Ultrasonic = 0x01,
    PirAndUltrasonic = 0x02,
    PhysicalContact = 0x03,
}
