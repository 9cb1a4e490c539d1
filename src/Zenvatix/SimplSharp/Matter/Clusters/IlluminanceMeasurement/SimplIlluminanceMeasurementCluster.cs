/*
 * Turns light sensor attribute reports into control program outputs. ProcessData casts the
 * attribute number to the cluster's attribute enumeration and converts the TLV element with
 * ConvertToUshort. It stores the result in the matching field and passes it to the matching
 * display delegate through UpdateUshortDisplay. The display properties are the only link to the
 * outputs, so a report for an attribute whose delegate is unset still updates its cached field.
 */
using Crestron.SimplSharp;
using Zenvatix.Matter.Core.Utilities;
using Zenvatix.Matter.Core.Utilities.Clusters;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;
using midaLio;

namespace Zenvatix.SimplSharp.Matter.Clusters.IlluminanceMeasurement;

/// <summary>
/// Relays light sensor attributes to control program outputs. The cluster sends no commands.
/// </summary>
public class SimplIlluminanceMeasurementCluster : ASimplCluster, IDataProcessor
{
    /// <summary>
    /// Each field holds the last converted value for one attribute and is overwritten on every
    /// report for it.
    /// </summary>
    private ushort measuredValue;
    private ushort minMeasuredValue;
    private ushort maxMeasuredValue;
    private ushort tolerance;
    private ushort lightSensorType;

    /// <summary>
    /// Each delegate pairs with one field above. ProcessData reads the public property on each
    /// report, so a delegate replaced at run time is used from the next report on.
    /// </summary>
    private IntDisplayDelegate measuredValueDisplay;
    private IntDisplayDelegate minMeasuredValueDisplay;
    private IntDisplayDelegate maxMeasuredValueDisplay;
    private IntDisplayDelegate toleranceDisplay;
    private IntDisplayDelegate lightSensorTypeDisplay;

    public SimplIlluminanceMeasurementCluster()
    {
        Cluster = Cluster.IlluminanceMeasurement;
    }

    public IntDisplayDelegate MeasuredValueDisplay
    {
        get => measuredValueDisplay; 
        set => measuredValueDisplay = value;
    }

    public IntDisplayDelegate MinMeasuredValueDisplay
    {
        get => minMeasuredValueDisplay; 
        set => minMeasuredValueDisplay = value;
    }

    public IntDisplayDelegate MaxMeasuredValueDisplay
    {
        get => maxMeasuredValueDisplay;
        set => maxMeasuredValueDisplay = value;
    }

    public IntDisplayDelegate ToleranceDisplay
    {
        get => toleranceDisplay;
        set => toleranceDisplay = value;
    }

    public IntDisplayDelegate LightSensorTypeDisplay
    {
        get => lightSensorTypeDisplay; 
        set => lightSensorTypeDisplay = value;
    }

    public void ProcessData(ushort attribute, ATlvElement data)
    {
        // A missing value leaves both the cached field and the output untouched.
        if (data == null)
        {
            return;
        }

        // An attribute number with no matching case reaches default and is dropped, leaving every
        // field and output as it was.
        var illuminanceAttribute = (IlluminanceAttribute)attribute;

        switch (illuminanceAttribute)
        {
            // The raw ushort goes to the output as received; no unit conversion or scaling is
            // applied here.
            case IlluminanceAttribute.MeasuredValue:
                measuredValue = data.ConvertToUshort();
                UpdateUshortDisplay(MeasuredValueDisplay, measuredValue);
                break;

            case IlluminanceAttribute.MinMeasuredValue:
                // Minimum and maximum are relayed independently of each other and of
                // MeasuredValue; nothing here checks that a measured value lies between them.
                minMeasuredValue = data.ConvertToUshort();
                UpdateUshortDisplay(MinMeasuredValueDisplay, minMeasuredValue);
                break;

            case IlluminanceAttribute.MaxMeasuredValue:
                maxMeasuredValue = data.ConvertToUshort();
                UpdateUshortDisplay(MaxMeasuredValueDisplay, maxMeasuredValue);
                break;

            case IlluminanceAttribute.Tolerance:
                tolerance = data.ConvertToUshort();
                UpdateUshortDisplay(ToleranceDisplay, tolerance);
                break;

            // The sensor type stays a plain number here and is not mapped to a named type.
            case IlluminanceAttribute.LightSensorType:
                lightSensorType = data.ConvertToUshort();
                UpdateUshortDisplay(LightSensorTypeDisplay, lightSensorType);
                break;
            default:
                break;
        }
    }
}
