/*
 * Turns occupancy attribute reports into outputs. ProcessData matches the attribute number,
 * converts the element to an unsigned 16-bit value and sends it to a bool, int or ushort display,
 * depending on the attribute.
 */
using Crestron.SimplSharp;
using Zenvatix.Matter.Core.Utilities.Clusters;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;
using midaLio;

namespace Zenvatix.SimplSharp.Matter.Clusters.OccupancySensing;

/// <summary>
/// Relays occupancy state, sensor type and hold time to control program outputs.
/// </summary>
public class SimplOccupancySensingCluster : ASimplCluster, IDataProcessor
{
    /// <summary>
    /// Last reported values. occupiedType takes the converted number cast to the sensor type
    /// enumeration, even when that number has no named member.
    /// </summary>
    private bool occupied;
    private OccupancySensorType occupiedType;
    private ushort holdTime;

    private IntDisplayDelegate occupiedDisplay;
    private IntDisplayDelegate typeDisplay;
    private IntDisplayDelegate holdTimeDisplay;

    public SimplOccupancySensingCluster()
    {
        Cluster = Cluster.OccupancySensing;
    }

    public IntDisplayDelegate OccupiedDisplay
    {
        get => occupiedDisplay;
        set => occupiedDisplay = value;
    }

    public IntDisplayDelegate TypeDisplay
    {
        get => typeDisplay;
        set => typeDisplay = value;
    }

    public IntDisplayDelegate HoldTimeDisplay
    {
        get => holdTimeDisplay;
        set => holdTimeDisplay = value;
    }

    public void ProcessData(ushort attribute, ATlvElement data)
    {
        if (data == null)
        {
            return;
        }

        // An unknown attribute number still casts, then falls to default and is ignored.
        var occupancyAttribute = (OccupancyAttribute)attribute;

        switch (occupancyAttribute)
        {
            case OccupancyAttribute.Occupancy:
                // Only an exact 1 counts as occupied; any other value, including other bits set,
                // reads as not occupied.
                occupied = data.ConvertToUshort() == 1;
                UpdateBoolDisplay(OccupiedDisplay, occupied);
                break;

            case OccupancyAttribute.OccupancySensorType:
                occupiedType = (OccupancySensorType)data.ConvertToUshort();
                // The output gets the sensor type as a number, not as a name.
                UpdateIntDisplay(TypeDisplay, (int)occupiedType);
                break;

            case OccupancyAttribute.HoldTime:
                // The hold time is relayed as received, with no unit conversion.
                holdTime = data.ConvertToUshort();
                UpdateUshortDisplay(HoldTimeDisplay, holdTime);
                break;

            // The bitmap report is accepted but drives no output.
            case OccupancyAttribute.OccupancySensorTypeBitmap:
                break;

            default:
                break;
        }
    }
}
