/*
 * Mirrors a Matter fan control cluster for a SIMPL# program. Attribute reports arrive through
 * ProcessData, are converted from TLV to unsigned numbers, cached in private fields and passed to
 * the display delegates that the host assigns through the public properties. In the other
 * direction, StepCommandAsync builds a TLV structure for the step command, sends it through the
 * base class and hands the outcome to ProcessCommandResult. Sending a step does not change the
 * cached fields; they change only when ProcessData handles a new report.
 */
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;
using System;
using Zenvatix.Matter.Core.Connection.Exchange;
using Crestron.SimplSharp;
using Zenvatix.Matter.Core.Utilities.MessageFrames;
using Zenvatix.Matter.Core.Utilities;
using midaLio;

namespace Zenvatix.SimplSharp.Matter.Clusters.FanControl
{
    public class SimplFanControlCluster : ASimplCluster, IDataProcessor
    {
        public SimplFanControlCluster()
            : base()
        {
            // Fixes the cluster identity to fan control for every instance.
            Cluster = Zenvatix.Matter.Core.Utilities.Clusters.Cluster.FanControl;
        }

        /// <summary>
        /// Last decoded value of each attribute, written only by its own case in ProcessData; each
        /// stays zero (the default enum value) until a report arrives.
        /// </summary>
        FanMode _fanMode;
        FanModeSequence _fanModeSequence;
        ushort _percentSetting;
        ushort _percentCurrent;
        ushort _speedMax;
        ushort _speedSetting;
        ushort _speedCurrent;
        AirFlowDirection _airFlowDirection;

        /// <summary>
        /// Callbacks that ProcessData hands to the base update helpers right after caching a new
        /// value.
        /// </summary>
        IntDisplayDelegate fanModeDisplay;
        IntDisplayDelegate fanModeSequenceDisplay;
        IntDisplayDelegate percentSettingDisplay;
        IntDisplayDelegate percentCurrentDisplay;
        IntDisplayDelegate speedMaxDisplay;
        IntDisplayDelegate speedSettingDisplay;
        IntDisplayDelegate speedCurrentDisplay;
        IntDisplayDelegate airflowDirectionDisplay;

        #region Public Interface
        public IntDisplayDelegate FanModeDisplay
        {
            get { return this.fanModeDisplay; }
            set { this.fanModeDisplay = value; }
        }
        public IntDisplayDelegate FanModeSequenceDisplay
        {
            get { return this.fanModeSequenceDisplay; }
            set { this.fanModeSequenceDisplay = value; }
        }
        public IntDisplayDelegate PercentSettingDisplay
        {
            get { return this.percentSettingDisplay; }
            set { this.percentSettingDisplay = value; }
        }
        public IntDisplayDelegate PercentCurrentDisplay
        {
            get { return this.percentCurrentDisplay; }
            set { this.percentCurrentDisplay = value; }
        }
        public IntDisplayDelegate SpeedMaxDisplay
        {
            get { return this.speedMaxDisplay; }
            set { this.speedMaxDisplay = value; }
        }
        public IntDisplayDelegate SpeedSettingDisplay
        {
            get { return this.speedSettingDisplay; }
            set { this.speedSettingDisplay = value; }
        }
        public IntDisplayDelegate SpeedCurrentDisplay
        {
            get { return this.speedCurrentDisplay; }
            set { this.speedCurrentDisplay = value; }
        }
        public IntDisplayDelegate AirflowDirectionDisplay
        {
            get { return this.airflowDirectionDisplay; }
            set { this.airflowDirectionDisplay = value; }
        }
        #endregion

        public void ProcessData(ushort attribute, ATlvElement data)
        {
            // A null element has nothing to convert, so no field or display changes.
            if (data == null) return;

            // Attribute ids without a case reach default and are ignored, leaving every cache as
            // it was.
            switch ((FanControlAttribute)attribute)
            {
                case FanControlAttribute.FanMode:
                    // The enum cast does no range check, so an unknown code is stored and shown as
                    // its raw number.
                    _fanMode = (FanMode)TlvConverter.ConvertToUshort(data);
                    this.UpdateIntDisplay(FanModeDisplay, (int)_fanMode);
                    break;
                case FanControlAttribute.FanModeSequence:
                    _fanModeSequence = (FanModeSequence)TlvConverter.ConvertToUshort(data);
                    this.UpdateIntDisplay(FanModeSequenceDisplay, (int)_fanModeSequence);
                    break;
                case FanControlAttribute.PercentSetting:
                    // Percent values are capped at 100 before they are cached and shown, e.g. a
                    // reported 150 becomes 100 while 42 stays 42.
                    _percentSetting = Math.Min(Math.Max((ushort)0, TlvConverter.ConvertToUshort(data)), (ushort)100);
                    this.UpdateUshortDisplay(PercentSettingDisplay, _percentSetting);
                    break;
                case FanControlAttribute.PercentCurrent:
                    _percentCurrent = Math.Min(Math.Max((ushort)0, TlvConverter.ConvertToUshort(data)), (ushort)100);
                    this.UpdateUshortDisplay(PercentCurrentDisplay, _percentCurrent);
                    break;
                case FanControlAttribute.SpeedMax:
                    // Speed values are not clamped, so a reported SpeedSetting or SpeedCurrent can
                    // be larger than SpeedMax.
                    _speedMax = TlvConverter.ConvertToUshort(data);
                    this.UpdateUshortDisplay(SpeedMaxDisplay, _speedMax);
                    break;
                case FanControlAttribute.SpeedSetting:
                    _speedSetting = TlvConverter.ConvertToUshort(data);
                    this.UpdateUshortDisplay(SpeedSettingDisplay, _speedSetting);
                    break;
                case FanControlAttribute.SpeedCurrent:
                    _speedCurrent = TlvConverter.ConvertToUshort(data);
                    this.UpdateUshortDisplay(SpeedCurrentDisplay, _speedCurrent);
                    break;
                case FanControlAttribute.AirflowDirection:
                    _airFlowDirection = (AirFlowDirection)TlvConverter.ConvertToUshort(data);
                    this.UpdateIntDisplay(AirflowDirectionDisplay, (int)_airFlowDirection);
                    break;

                default: break;
            }
        }

        // Fan Step command with wrap or lowestOff
        public async void StepCommandAsync(ushort direction, ushort wrapValue, ushort lowestOffValue)
        {
            // Only exactly 1 counts as true, e.g. a wrap value of 2 is sent as false.
            var wrap = wrapValue==1;
            var lowestOff = lowestOffValue==1; 
            
            // The children carry context tags 0, 1 and 2 for direction, wrap and lowest-off;
            // direction is sent as its raw number with no range check.
            var payload = new TlvStructure(new TlvTag(TagControl.ContextSpecific, 0x01));
            payload.Children.Add(new TlvUnsignedInteger((uint)direction, new TlvTag(TagControl.ContextSpecific, 0x00)));
            payload.Children.Add(new TlvBoolean(wrap, new TlvTag(TagControl.ContextSpecific, 0x01)));
            payload.Children.Add(new TlvBoolean(lowestOff, new TlvTag(TagControl.ContextSpecific, 0x02)));

            // Sends command id 0, passing the label so the outcome can be reported under the
            // command's name.
            var result = await SendCommandAsync((byte)0, payload, "Fan Step");
            // Because the method is async void, the caller cannot await it or get a result; the
            // outcome goes only to ProcessCommandResult.
            ProcessCommandResult("Fan Step", result);
        }

    }
}
