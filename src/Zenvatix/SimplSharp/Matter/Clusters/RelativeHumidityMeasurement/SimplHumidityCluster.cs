/*
 * Takes relative-humidity attribute reports and stores each of the four ushort values: measured,
 * minimum, maximum and tolerance. Each value is forwarded to its display delegate unchanged, with
 * no scaling. Null data and unknown attribute ids leave every field and display as they were.
 */
using Zenvatix.Matter.Core.Utilities.Clusters;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;
using midaLio;

namespace Zenvatix.SimplSharp.Matter.Clusters.RelativeHumidityMeasurement
{
    /// <summary>
    /// Simpl wrapper to monitor the humidity cluster
    /// </summary>
    public class SimplHumidityCluster : ASimplCluster, IDataProcessor
    {
        private ushort value;
        private ushort minMeasured;
        private ushort maxMeasured;
        private ushort tolerance;

        public IntDisplayDelegate MeasuredDisplay { get; set; }
        public IntDisplayDelegate MinMeasuredDisplay { get; set; }
        public IntDisplayDelegate MaxMeasuredDisplay { get; set; }
        public IntDisplayDelegate ToleranceDisplay { get; set; }

        public SimplHumidityCluster()
        {
            // Sets the cluster identity on the base class before any reports arrive.
            this.Cluster = Cluster.RelativeHumidityMeasurement;
        }

        /// <summary>
        /// Process received data
        /// </summary>
        /// <param name="attribute">attribute</param>
        /// <param name="data">data</param>
        public void ProcessData(ushort attribute, ATlvElement data)
        {
            if (data is null)
            {
                return;
            }

            // Any attribute id outside these four cases falls through to default and is dropped.
            switch ((HumidityAttribute)attribute)
            {
                case HumidityAttribute.MeasuredValue:
                    value = data.ConvertToUshort();
                    UpdateUshortDisplay(MeasuredDisplay, value);
                    break;
                case HumidityAttribute.MinMeasuredValue:
                    minMeasured = data.ConvertToUshort();
                    UpdateUshortDisplay(MinMeasuredDisplay, minMeasured);
                    break;
                case HumidityAttribute.MaxMeasuredValue:
                    maxMeasured = data.ConvertToUshort();
                    UpdateUshortDisplay(MaxMeasuredDisplay, maxMeasured);
                    break;
                case HumidityAttribute.Tolerance:
                    tolerance = data.ConvertToUshort();
                    UpdateUshortDisplay(ToleranceDisplay, tolerance);
                    break;
                default:
                    break;
            }
        }
    }
}
