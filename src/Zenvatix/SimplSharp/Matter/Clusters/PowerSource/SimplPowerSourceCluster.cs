/*
 * Takes PowerSource attribute reports, turns each TLV value into a typed field and pushes it to
 * that attribute's display delegate through the base update helpers. Null data and attribute ids
 * not in the switch are ignored. The fields are written only by ProcessData, and each one holds
 * the last value reported.
 */
using Zenvatix.Matter.Core.Utilities.Clusters;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;
using Zenvatix.Matter.Shared;
using midaLio;

namespace Zenvatix.SimplSharp.Matter.Clusters.PowerSource
{
    /// <summary>
    /// PowerSource cluster logic
    /// </summary>
    public class SimplPowerSourceCluster : ASimplCluster, IDataProcessor
    {
        private PowerSourceStatus status;
        private ushort batPercentRemaining;
        private uint batTimeRemaining;
        private BatChargeLevel batChargeLevel;
        private bool batPresent;
        private BatChargeState batChargeState;
        private uint batTimeToFullCharge;
        private uint batChargingCurrent;

        public IntDisplayDelegate StatusDisplay { get; set; }
        public IntDisplayDelegate BatPercentRemainingDisplay { get; set; }
        public IntDisplayDelegate BatTimeRemainingDisplay { get; set; }
        public IntDisplayDelegate BatChargeLevelDisplay { get; set; }
        public IntDisplayDelegate BatPresentDisplay { get; set; }
        public IntDisplayDelegate BatChargeStateDisplay { get; set; }
        public IntDisplayDelegate BatTimeToFullChargeDisplay { get; set; }
        public IntDisplayDelegate BatChargingCurrentDisplay { get; set; }

        public SimplPowerSourceCluster()
        {
            // Sets the cluster identity on the base class before any data is processed.
            this.Cluster = Cluster.PowerSource;
        }

        /// <summary>
        /// Process subscription data
        /// </summary>
        /// <param name="attribute">attribute</param>
        /// <param name="data">data</param>
        public void ProcessData(ushort attribute, ATlvElement data)
        {
            if(data is null)
            {
                return;
            }

            var powerSourceAttribute = (PowerSourceAttribute)attribute;
            switch (powerSourceAttribute)
            {
                case PowerSourceAttribute.Status:
                    this.status = (PowerSourceStatus)data.ConvertToUshort();
                    // Status is stored as a ushort-based enum but shown as a byte, so values above
                    // 255 keep only their low byte.
                    UpdateIntDisplay(StatusDisplay, (byte)this.status);
                    break;
                case PowerSourceAttribute.BatPercentRemaining:
                    // The raw value is multiplied by 10 and divided by 2, which equals times 5.
                    // The maths runs in int, so raw 200 gives 1000. The ushort cast wraps any
                    // result above 65535: raw 13107 gives 65535, and raw 13108 gives 4.
                    var batPer = (ushort)(data.ConvertToUshort() * 10 / 2);
                    this.batPercentRemaining = batPer;
                    UpdateUshortDisplay(BatPercentRemainingDisplay, this.batPercentRemaining);
                    break;
                case PowerSourceAttribute.BatTimeRemaining:
                    var batTimeRemaining = data.ConvertToUint();
                    this.batTimeRemaining = batTimeRemaining;
                    // The uint is cast to int for display, so values above 2,147,483,647 show as
                    // negative. The same applies to the other uint attributes below.
                    UpdateIntDisplay(BatTimeRemainingDisplay, (int)this.batTimeRemaining);
                    break;
                case PowerSourceAttribute.BatChargeLevel:
                    var batChargeLevel = (BatChargeLevel)(data.ConvertToUshort());
                    this.batChargeLevel = batChargeLevel;
                    UpdateIntDisplay(BatChargeLevelDisplay, (byte)this.batChargeLevel);
                    break;
                case PowerSourceAttribute.BatPresent:
                    var batPresent = data.ConvertToBool();
                    this.batPresent = batPresent;
                    // The bool display helper is given an IntDisplayDelegate, so how the flag
                    // appears as a number depends on that helper.
                    UpdateBoolDisplay(BatPresentDisplay, this.batPresent);
                    break;
                case PowerSourceAttribute.BatChargeState:
                    var batChargeState = (BatChargeState)(data.ConvertToUshort());
                    this.batChargeState = batChargeState;
                    UpdateIntDisplay(BatChargeStateDisplay, (byte)this.batChargeState);
                    break;
                case PowerSourceAttribute.BatTimeToFullCharge:
                    var batTimeFullCharge = data.ConvertToUint();
                    this.batTimeToFullCharge = batTimeFullCharge;
                    UpdateIntDisplay(BatTimeToFullChargeDisplay, (int)this.batTimeToFullCharge);
                    break;
                case PowerSourceAttribute.BatChargingCurrent:
                    var batChargingCurrent = data.ConvertToUint();
                    this.batChargingCurrent = batChargingCurrent;
                    UpdateIntDisplay(BatChargingCurrentDisplay, (int)this.batChargingCurrent);
                    break;
                default:
                    break;
            }
        }
    }
}
