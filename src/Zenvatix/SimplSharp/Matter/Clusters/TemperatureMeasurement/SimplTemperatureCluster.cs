using Zenvatix.Matter.Core.Utilities.Clusters;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;
using midaLio;

namespace Zenvatix.SimplSharp.Matter.Clusters.TemperatureMeasurement
{
    /// <summary>
    /// Provides a SIMPL# interface to the Matter Temperature Measurement cluster (0x0402).
    /// </summary>
    public class SimplTemperatureCluster : ASimplCluster, IDataProcessor
    {
        int _MeasuredValue;                                      // In hundredths of a degree Celsius
        int _MinMeasuredValue;                                   // In hundredths of a degree Celsius
        int _MaxMeasuredValue;                                   // In hundredths of a degree Celsius
        int _Tolerance;                                          // In hundredths of a degree Celsius

        /// <summary>
        /// Constructor
        /// </summary>
        public SimplTemperatureCluster()
        {
            // Tags this instance with the Temperature Measurement cluster, so incoming reports for
            // that cluster are routed here.
            Cluster = Cluster.TemperatureMeasurement;
        }

        /// <summary>
        /// Stays null until the SIMPL program assigns a delegate. Each reading is passed to
        /// UpdateIntDisplay with whatever delegate is current at that moment.
        /// </summary>
        IntDisplayDelegate _MeasuredDisplay = null;
        /// <summary>
        /// Display delegate for MeasuredValue. Public property used for DigitalJoin database.
        /// </summary>
        public IntDisplayDelegate MeasuredDisplay
        {
            get { return _MeasuredDisplay; }
            set { _MeasuredDisplay = value; }
        }

        IntDisplayDelegate _MinMeasuredDisplay = null;
        /// <summary>
        /// Display delegate for MinMeasuredValue. Public property used for DigitalJoin database.
        /// </summary>
        public IntDisplayDelegate MinMeasuredDisplay
        {
            get { return _MinMeasuredDisplay; }
            set { _MinMeasuredDisplay = value; }
        }

        IntDisplayDelegate _MaxMeasuredDisplay = null;
        /// <summary>
        /// Display delegate for MaxMeasuredValue. Public property used for DigitalJoin database.
        /// </summary>
        public IntDisplayDelegate MaxMeasuredDisplay
        {
            get { return _MaxMeasuredDisplay; }
            set { _MaxMeasuredDisplay = value; }
        }

        IntDisplayDelegate _ToleranceDisplay = null;
        /// <summary>
        /// Display delegate for Tolerance. Public property used for DigitalJoin database.
        /// </summary>
        public IntDisplayDelegate ToleranceDisplay
        {
            get { return _ToleranceDisplay; }
            set { _ToleranceDisplay = value; }
        }

        /// <summary>
        /// ProcessData : Processes the data received from the process message and updates the local variables and SIMPL+
        /// outputs accordingly.
        /// </summary>
        /// <param name="attribute">The attribute identifier.</param>
        /// <param name="data">The attribute value.</param>
        public void ProcessData(ushort attribute, ATlvElement data)
        {
            // A null element is dropped without touching the stored value or any display, so the
            // last value shown stays on the output.
            if (data == null)
                return;

            // Attribute ids that match none of the cases fall through the switch unhandled, so
            // other attributes of the cluster are ignored rather than rejected.
            switch ((TemperatureAttribute)attribute)
            {
                case TemperatureAttribute.MeasuredValue:
                    // The value is stored before the display is updated, so the field always holds
                    // the last reading even when no display delegate is assigned. Example: a
                    // reading of 2150 is 21.50 degrees Celsius.
                    _MeasuredValue = TlvConverter.ConvertToInt(data);
                    UpdateIntDisplay(MeasuredDisplay, _MeasuredValue);
                    break;
                case TemperatureAttribute.MinMeasuredValue:
                    _MinMeasuredValue = TlvConverter.ConvertToInt(data);
                    UpdateIntDisplay(MinMeasuredDisplay, _MinMeasuredValue);
                    break;
                case TemperatureAttribute.MaxMeasuredValue:
                    _MaxMeasuredValue = TlvConverter.ConvertToInt(data);
                    UpdateIntDisplay(MaxMeasuredDisplay, _MaxMeasuredValue);
                    break;
                case TemperatureAttribute.Tolerance:
                    // Tolerance is stored and shown in the same hundredths unit as the readings,
                    // so 50 means plus or minus 0.50 degrees.
                    _Tolerance = TlvConverter.ConvertToInt(data);
                    UpdateIntDisplay(ToleranceDisplay, _Tolerance);
                    break;
            }
        }
    }
}
