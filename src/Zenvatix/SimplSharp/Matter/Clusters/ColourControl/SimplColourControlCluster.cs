using System;
using System.Linq;
using System.Threading.Tasks;
using Zenvatix.Matter.Core.Utilities;
using Zenvatix.Matter.Core.Utilities.Clusters;
using Zenvatix.Matter.Core.Utilities.MessageFrames;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;
using midaLio;

namespace Zenvatix.SimplSharp.Matter.Clusters.ColourControl
{
    /// <summary>
    /// Holds the last known colour state of one light, sends colour commands to it and pushes
    /// converted values to the program's displays. Hue and saturation are cached in the light's 0
    /// to 254 units, and colour temperature in mireds.
    /// </summary>
    public class SimplColourControlCluster : ASimplCluster, IDataProcessor
    {
        /// <summary>
        /// Sets the cluster for Colour Control.
        /// </summary>
        public SimplColourControlCluster()
        {
            this.Cluster = Zenvatix.Matter.Core.Utilities.Clusters.Cluster.ColourControl;
        }
        #region Private Fields

        private byte currentHue;
        private byte currentSaturation;
        private ushort remainingTime;
        private ushort colourTemperatureMireds;
        /// <summary>
        /// This stays 0 until the light reports it. A caller's minimum of 0 is then sent as 0.
        /// </summary>
        private ushort minColourTemperatureMireds;
        /// <summary>
        /// This starts at a high ceiling so the clamp in the move and step commands passes the
        /// caller's maximum through until the light reports its real physical maximum.
        /// </summary>
        private ushort maxColourTemperatureMireds = 65279;
        private ColourMode colourMode;

        #endregion

        #region Public Properties

        /// <summary>
        /// The Current Hue in tenths of a degree.
        /// </summary>
        public IntDisplayDelegate CurrentHueDisplay { get; set; }

        /// <summary>
        /// The Current Saturation in percentage.
        /// </summary>
        public IntDisplayDelegate CurrentSaturationDisplay { get; set; }

        /// <summary>
        /// The value to report when the device is in Move to Hue or Move to Saturation.
        /// </summary>
        public IntDisplayDelegate RemainingTimeDisplay { get; set; }

        /// <summary>
        /// The current Colour Temperature in Kelvin.
        /// </summary>
        public IntDisplayDelegate ColourTemperatureMiredsDisplay { get; set; }

        /// <summary>
        /// The Colour Temperature in Kelvin of the minimum mireds.
        /// </summary>
        public IntDisplayDelegate MinColourTemperatureMiredsDisplay { get; set; }

        /// <summary>
        /// The Colour Temperature in Kelvin of the maximum mireds.
        /// </summary>
        public IntDisplayDelegate MaxColourTemperatureMiredsDisplay { get; set; }

        /// <summary>
        /// The mode that Colour Control is presently operating in.
        /// </summary>
        public IntDisplayDelegate ColourModeDisplay { get; set; }

        /// <summary>
        /// Whether Hue and Saturation Commands are supported.
        /// </summary>
        public IntDisplayDelegate SupportsHueSaturationDisplay { get; set; }

        /// <summary>
        /// Whether Enhanced Hue commands are supported.
        /// </summary>
        public IntDisplayDelegate SupportsEnhancedHueDisplay { get; set; }

        /// <summary>
        /// Whether Colour Loop commands are supported.
        /// </summary>
        public IntDisplayDelegate SupportsColourLoopDisplay { get; set; }

        /// <summary>
        /// Whether Colour Temperature commands are supported.
        /// </summary>
        public IntDisplayDelegate SupportsColourTemperatureDisplay { get; set; }
        #endregion 

        #region Public Methods

        /// <summary>
        /// Processes the data recevied back from the Matter server
        /// </summary>
        /// <param name="attribute">The attribute.</param>
        /// <param name="data">The data.</param>
        public void ProcessData(ushort attribute, ATlvElement data)
        {
            
            // A missing element leaves every cached value and display as it was.
            if (data == null)
                return;

            // Attribute IDs with no case below fall through the switch and change no state.
            ColourControlAttribute currentAttribute = (ColourControlAttribute)attribute;

            ushort tempValue;
            switch (currentAttribute)
            {
                case ColourControlAttribute.CurrentHue:
                    // Only the low byte of the reported value is kept, so the cached hue is always
                    // 0 to 254.
                    this.currentHue = (byte)TlvConverter.ConvertToUshort(data);
                    // The light reports hue as 0 to 254, but the display works in tenths of a
                    // degree (0 to 3600). For example, 127 becomes round(127 / 254 × 3600) = 1800,
                    // and 254 becomes 3600.
                    tempValue = (ushort)Math.Round((this.currentHue / (double)254) * 3600);
                    UpdateUshortDisplay(CurrentHueDisplay, tempValue);
                    break;
                case ColourControlAttribute.CurrentSaturation:
                    this.currentSaturation = (byte)TlvConverter.ConvertToUshort(data);
                    // Reported saturation (0 to 254) is scaled to the display's 0 to 65535 range.
                    // For example, 254 becomes 65535 and 127 becomes about 32768.
                    tempValue = (ushort)Math.Round(((this.currentSaturation) / (double)254) * 65535);
                    UpdateUshortDisplay(CurrentSaturationDisplay, tempValue);
                    break;
                case ColourControlAttribute.RemainingTime:
                    this.remainingTime = TlvConverter.ConvertToUshort(data);
                    UpdateUshortDisplay(RemainingTimeDisplay, this.remainingTime);
                    break;
                case ColourControlAttribute.ColourTemperatureMireds:
                    this.colourTemperatureMireds = TlvConverter.ConvertToUshort(data);
                    // The light reports in mireds while the display shows Kelvin. For example, 370
                    // mireds becomes round(1000000 / 370) = 2703 K. A reported 0 shows as 0 rather
                    // than dividing by zero.
                    tempValue = ConvertFromMiredToKelvin(this.colourTemperatureMireds);
                    UpdateUshortDisplay(ColourTemperatureMiredsDisplay, tempValue);
                    break;
                case ColourControlAttribute.ColourTempPhysicalMinMireds:
                    this.minColourTemperatureMireds = TlvConverter.ConvertToUshort(data);
                    //Reversing the min temp conversation as 1000000/0 is zero.
                    tempValue = ConvertFromMiredToKelvin(this.minColourTemperatureMireds); 
                    UpdateUshortDisplay(MinColourTemperatureMiredsDisplay, tempValue);
                    break;
                case ColourControlAttribute.ColourTempPhysicalMaxMireds:
                    // This replaces the 65279 default, so later move and step commands clamp their
                    // maximum to what the light says it can reach.
                    this.maxColourTemperatureMireds = TlvConverter.ConvertToUshort(data);
                    tempValue = ConvertFromMiredToKelvin(this.maxColourTemperatureMireds);
                    UpdateUshortDisplay(MaxColourTemperatureMiredsDisplay, tempValue);
                    break;
                case ColourControlAttribute.ColourMode:
                    this.colourMode = ((ColourMode)(byte)TlvConverter.ConvertToUshort(data));
                    UpdateUshortDisplay(ColourModeDisplay, (ushort)this.colourMode);
                    break;
                case ColourControlAttribute.ColourCapabilities:
                    ushort value = TlvConverter.ConvertToUshort(data);
                    // The capability value is a bit field. It is not cached; only the feature
                    // flags below are pushed to the displays.
                    ColourCapabilityFlags(value);
                    break;
                //Ignoring such properties when getting the attribute in an update
                case ColourControlAttribute.CurrentX:
                case ColourControlAttribute.CurrentY:
                case ColourControlAttribute.DriftCompensation:
                case ColourControlAttribute.CompensationText:
                    break;
            }
        }

        /// <summary>
        /// Uses the ColorCapabilities 
        /// </summary>
        /// <param name="value"></param>
        private void ColourCapabilityFlags(ushort value)
        {
            //colour controller flags right shifted by when required.
            UpdateBoolDisplay(SupportsHueSaturationDisplay, ((value & 1) == 1));
            // Bit 1 is tested here, after bit 0 for hue and saturation. Bit 3 is skipped, and bit
            // 4 is read for colour temperature.
            UpdateBoolDisplay(SupportsEnhancedHueDisplay, ((value >> 1 & 1) == 1));
            UpdateBoolDisplay(SupportsColourLoopDisplay, ((value >> 2 & 1) == 1));
            UpdateBoolDisplay(SupportsColourTemperatureDisplay, ((value >> 4 & 1) == 1));
        }
        #endregion


        #region Move to Hue

        /// <summary>
        /// Moves To Hue.
        /// </summary>
        /// <param name="hue">The hue in tenths of a degree.</param>
        /// <param name="direction">The direction.
        /// shortest distance 0x00, longest distance 0x01, up 0x02, or down 0x03.</param>
        /// <param name="transitionTime">The transition in tenths of a second.</param>
        public async void MoveToHueAsync(ushort hue, ushort direction, ushort transitionTime)
        {
            // When the helper returns true, the command is dropped without sending anything and no
            // state changes.
            if (await CommandHelper.DelayCommand(this))
                return;

            // The caller gives tenths of a degree (0 to 3600). The light takes 0 to 254, so 1800
            // is sent as 127.
            var changedHue = Convert255Hue(hue);

            // Fields must keep these context tag numbers, because the light identifies each
            // argument by its tag and not by its position.
            var tlvStructure = new TlvStructure
                (new TlvTag(TagControl.ContextSpecific, 1))
              {
                 Children =
                 {
                     new TlvUnsignedInteger(changedHue, new TlvTag(TagControl.ContextSpecific, 0)), //Hue
                     new TlvUnsignedInteger((byte)direction, new TlvTag(TagControl.ContextSpecific, 1)), //Directtion
                     new TlvUnsignedInteger(transitionTime, new TlvTag(TagControl.ContextSpecific, 2)), //transition time
                     new TlvUnsignedInteger(0, new TlvTag(TagControl.ContextSpecific, 3)), //OptionsMask
                     new TlvUnsignedInteger(0, new TlvTag(TagControl.ContextSpecific, 4)) //OptionsOverride
                 }
             };

            var messageFrame = await this.SendCommandAsync((byte)ColourControlCommand.MoveToHue, tlvStructure, "Move To Hue");
            // The cache and display only change after the light confirms success, so a rejected
            // command leaves the previous hue showing.
            if (this.ProcessCommandResult("Move To Hue", messageFrame) == StatusCode.Success)
            {
                // The cache stores the converted device value, but the display gets the caller's
                // own tenths-of-degree value. This avoids showing a value shifted by the round
                // trip through 0 to 254.
                this.currentHue = (byte)Convert255Hue(hue);
                UpdateUshortDisplay(this.CurrentHueDisplay, hue);
            }
        }

        #endregion

       
        #region Move Hue
        
        /// <summary>
        /// Cycles the hue up asynchronous.
        /// </summary>
        /// <param name="rate">The step rate per 100ms.</param>
        public async void CycleHueUpAsync(ushort rate)
        {
            // Rate is passed through unconverted, in the light's own units.
            await this.MoveHueAsync((byte)MoveMode.Up, rate);
        }

        /// <summary>
        /// Cycles the hue down asynchronous.
        /// </summary>
        /// <param name="rate">The step rate per 100ms.</param>
        public async void CycleHueDownAsync(ushort rate)
        {
            await this.MoveHueAsync((byte)MoveMode.Down, rate);
        }
        /// <summary>
        /// Stops the hue cycles.
        /// </summary>
        /// <param name="rate"></param>
        public async void StopHueAsync(ushort rate)
        {
            await this.MoveHueAsync((byte)MoveMode.Stop, rate);
        }

        /// <summary>
        /// Shared by the up, down and stop hue entry points, which differ only in the move mode
        /// byte. Nothing is cached afterwards, because the final hue arrives later as a reported
        /// attribute.
        /// </summary>
        private async Task MoveHueAsync(byte direction, ushort rate)
        {
            if (await CommandHelper.DelayCommand(this))
                return;

            var tlvStructure = new TlvStructure
                (new TlvTag(TagControl.ContextSpecific, 1))
            {
                Children =
                {
                    new TlvUnsignedInteger(direction, new TlvTag(TagControl.ContextSpecific, 0)), //Move Mode
                    new TlvUnsignedInteger(rate, new TlvTag(TagControl.ContextSpecific, 1)), //Rate
                    new TlvUnsignedInteger(0, new TlvTag(TagControl.ContextSpecific, 2)), //OptionsMask
                    new TlvUnsignedInteger(0, new TlvTag(TagControl.ContextSpecific, 3)) //OptionsOverride
                }
            };

            var messageFrame = await this.SendCommandAsync((byte)ColourControlCommand.MoveHue, tlvStructure, "Move Hue");
            // The status is logged through the helper, but the result is otherwise ignored.
            this.ProcessCommandResult("Move Hue", messageFrame);
        }
        #endregion

        #region Step Hue Up

        /// <summary>
        /// Steps the Hue.
        /// </summary>
        /// <param name="stepSize">Size of the step.</param>
        /// <param name="transitionTime">The transition time in tenths of a second.</param>
        public async void IncrementHueAsync(ushort stepSize, ushort transitionTime)
        {
            await this.StepHueAsync((byte)StepMode.Up, stepSize, transitionTime);
        }

        /// <summary>
        /// Decrements the hue asynchronous.
        /// </summary>
        /// <param name="stepSize">Size of the step.</param>
        /// <param name="transitionTime">The transition time in tenths of a second.</param>
        public async void DecrementHueAsync(ushort stepSize, ushort transitionTime)
        {
            await this.StepHueAsync((byte)StepMode.Down, stepSize, transitionTime);
        }
            

        /// <summary>
        /// Step size is sent as given, in the light's 0 to 254 hue units, not tenths of a degree.
        /// </summary>
        private async Task StepHueAsync(byte stepMode , ushort stepSize, ushort transitionTime)
        {
            if (await CommandHelper.DelayCommand(this))
                return;

            var tlvStructure = new TlvStructure
                (new TlvTag(TagControl.ContextSpecific, 1))
            {
                Children =
                {
                    new TlvUnsignedInteger(stepMode, new TlvTag(TagControl.ContextSpecific, 0)), //Hue Mode
                    new TlvUnsignedInteger(stepSize, new TlvTag(TagControl.ContextSpecific, 1)), //Step Size
                    new TlvUnsignedInteger(transitionTime, new TlvTag(TagControl.ContextSpecific, 2)), //TransitionTime
                    new TlvUnsignedInteger(0, new TlvTag(TagControl.ContextSpecific, 3)), //OptionsMask
                    new TlvUnsignedInteger(0, new TlvTag(TagControl.ContextSpecific, 4)) //OptionsOverride
                }
            };

            var messageFrame = await this.SendCommandAsync((byte)ColourControlCommand.StepHue, tlvStructure, "Step Hue");
            this.ProcessCommandResult("Step Hue", messageFrame);
        }

        #endregion

        #region Move To Saturation

        /// <summary>
        /// Moves To Saturation.
        /// </summary>
        /// <param name="saturation">The saturation.</param>
        /// <param name="transitionTime">In tenths of a second.</param>
        public async void MoveToSaturationAsync(ushort saturation, ushort transitionTime)
        {
            if (await CommandHelper.DelayCommand(this))
                return;

            // The caller gives 0 to 65535. The light takes 0 to 254, so 32768 is sent as 127.
            var changedSaturation = Convert255Saturation(saturation);

            var tlvStructure = new TlvStructure
                (new TlvTag(TagControl.ContextSpecific, 1))
              {
                 Children =
                 {
                     new TlvUnsignedInteger(changedSaturation, new TlvTag(TagControl.ContextSpecific, 0)), 
                     new TlvUnsignedInteger(transitionTime, new TlvTag(TagControl.ContextSpecific, 1)), //transition time
                     new TlvUnsignedInteger(0, new TlvTag(TagControl.ContextSpecific, 2)), //OptionsMask
                     new TlvUnsignedInteger(0, new TlvTag(TagControl.ContextSpecific, 3)) //OptionsOverride
                 }
             };

            var messageFrame = await this.SendCommandAsync((byte)ColourControlCommand.MoveToSaturation, tlvStructure, "Move to Saturation");
            if (this.ProcessCommandResult("Move to Saturation", messageFrame) == StatusCode.Success)
            {
                // As with hue, the cache holds device units while the display is given the
                // caller's 0 to 65535 value unchanged.
                this.currentSaturation = (byte)Convert255Saturation(saturation);
                UpdateUshortDisplay(this.CurrentSaturationDisplay, saturation);
            }
        }

        #endregion

        #region Move Saturation
        /// <summary>
        /// Another term for saturation is color intensity, where 0% corresponds with white, producing a pastel color that undergoes a change of hue if the color
        /// temperature changes and 100% results in a fully saturated pure color.
        /// Moves the Saturation up asynchronous.
        /// </summary>
        /// <param name="rate">The step rate per 100ms.</param>
        public async void MoveSaturationUpAsync(ushort rate)
        {
            await this.MoveSaturationAsync((byte)MoveMode.Up, rate);
        }

        /// <summary>
        /// Moves the Saturation down asynchronous.
        /// </summary>
        /// <param name="rate">The step rate per 100ms.</param>
        public async void MoveSaturationDownAsync(ushort rate)
        {
            await this.MoveSaturationAsync((byte)MoveMode.Down, rate);
        }
        /// <summary>
        /// Stops the Saturation.
        /// </summary>
        /// <param name="rate">The step rate per 100ms.</param>
        public async void StopSaturationAsync(ushort rate)
        {
            await this.MoveSaturationAsync((byte)MoveMode.Stop, rate);
        }

        /// <summary>
        /// Shared by the up, down and stop saturation entry points. The rate is sent unconverted.
        /// </summary>
        private async Task MoveSaturationAsync(byte direction, ushort rate)
        {
            if (await CommandHelper.DelayCommand(this))
                return;

            var tlvStructure = new TlvStructure
                (new TlvTag(TagControl.ContextSpecific, 1))
            {
                Children =
                {
                    new TlvUnsignedInteger(direction, new TlvTag(TagControl.ContextSpecific, 0)), //Move Mode
                    new TlvUnsignedInteger(rate, new TlvTag(TagControl.ContextSpecific, 1)), //Rate
                    new TlvUnsignedInteger(0, new TlvTag(TagControl.ContextSpecific, 2)), //OptionsMask
                    new TlvUnsignedInteger(0, new TlvTag(TagControl.ContextSpecific, 3)) //OptionsOverride
                }
            };

            var messageFrame = await this.SendCommandAsync((byte)ColourControlCommand.MoveSaturation, tlvStructure, "Move Saturation");
            this.ProcessCommandResult("Move Saturation", messageFrame);
        }

        #endregion

        #region Step Saturation Up

        /// <summary>
        /// Steps the Saturation.
        /// </summary>
        /// <param name="stepSize">Size of the step.</param>
        /// <param name="transitionTime">The transition time in tenths of a second.</param>
        public async void IncrementSaturationAsync(ushort stepSize, ushort transitionTime)
        {
            await this.StepSaturationAsync((byte)StepMode.Up, stepSize, transitionTime);
        }

        /// <summary>
        /// Decrements the Saturation asynchronous.
        /// </summary>
        /// <param name="stepSize">Size of the step.</param>
        /// <param name="transitionTime">The transition time in tenths of a second.</param>
        public async void DecrementSaturationAsync(ushort stepSize, ushort transitionTime)
        {
            await this.StepSaturationAsync((byte)StepMode.Down, stepSize, transitionTime);
        }


        /// <summary>
        /// Step size is in the light's 0 to 254 saturation units and is sent unconverted.
        /// </summary>
        private async Task StepSaturationAsync(byte stepMode, ushort stepSize, ushort transitionTime)
        {
            if (await CommandHelper.DelayCommand(this))
                return;

            var tlvStructure = new TlvStructure
                (new TlvTag(TagControl.ContextSpecific, 1))
            {
                Children =
                {
                    new TlvUnsignedInteger(stepMode, new TlvTag(TagControl.ContextSpecific, 0)), //Saturation Mode
                    new TlvUnsignedInteger(stepSize, new TlvTag(TagControl.ContextSpecific, 1)), //Step Size
                    new TlvUnsignedInteger(transitionTime, new TlvTag(TagControl.ContextSpecific, 2)), //TransitionTime
                    new TlvUnsignedInteger(0, new TlvTag(TagControl.ContextSpecific, 3)), //OptionsMask
                    new TlvUnsignedInteger(0, new TlvTag(TagControl.ContextSpecific, 4)) //OptionsOverride
                }
            };
            var messageFrame = await this.SendCommandAsync((byte)ColourControlCommand.StepSaturation, tlvStructure, "Step Saturation");
            this.ProcessCommandResult("Step Saturation", messageFrame);
        }
        #endregion
    
        #region Move To Hue and Saturation

        /// <summary>
        /// Moves to Hue and Saturation.
        /// </summary>
        /// <param name="hue">The hue in tenths of a degree.</param>
        /// <param name="saturation">The saturation.</param>
        /// <param name="transitionTime">The transition time in tenths of a second..</param>
        public async void MoveToHueAndSaturationAsync(ushort hue, ushort saturation, ushort transitionTime)
        {
            if (await CommandHelper.DelayCommand(this))
                return;

            // Both values are converted before sending. They are cached together only when the
            // single combined command succeeds.
            var changedHue = Convert255Hue(hue);
            var changedSaturation = Convert255Saturation(saturation);

            var tlvStructure = new TlvStructure
                (new TlvTag(TagControl.ContextSpecific, 1))
              {
                 Children =
                 {
                     new TlvUnsignedInteger(changedHue, new TlvTag(TagControl.ContextSpecific, 0)), //Hue
                     new TlvUnsignedInteger(changedSaturation, new TlvTag(TagControl.ContextSpecific, 1)), //Saturation
                     new TlvUnsignedInteger(transitionTime, new TlvTag(TagControl.ContextSpecific, 2)), //transition time
                     new TlvUnsignedInteger(0, new TlvTag(TagControl.ContextSpecific, 3)), //OptionsMask
                     new TlvUnsignedInteger(0, new TlvTag(TagControl.ContextSpecific, 4)) //OptionsOverride
                 }
             };

            var messageFrame = await this.SendCommandAsync((byte)ColourControlCommand.MoveToHueAndSaturation, tlvStructure, "Move to Hue and Saturation");
            if (this.ProcessCommandResult("Move to Hue and Saturation", messageFrame) == StatusCode.Success)
            {
                // Hue and saturation are updated as a pair, so the displays never show one new
                // value alongside one stale value.
                this.currentHue = (byte)Convert255Hue(hue);
                this.currentSaturation = (byte)Convert255Saturation(saturation);
                UpdateUshortDisplay(this.CurrentHueDisplay, hue);
                UpdateUshortDisplay(this.CurrentSaturationDisplay, saturation);
            }
        }

        #endregion

        #region Move To Colour Temperature

        /// <summary>
        /// Moves (directly) to the assigned Colour Temperature.
        /// </summary>
        /// <param name="colourTemperatureKelvin">The colour temperature in Kelvin.</param>
        /// <param name="transitionTime">The transition in tenths of a second.</param>
        public async void MoveToColourTemperatureAsync(ushort colourTemperatureKelvin, ushort transitionTime)
        {
            if (await CommandHelper.DelayCommand(this))
                return;

            // Kelvin is converted to mireds for sending. For example, 2700 K becomes round(1000000
            // / 2700) = 370 mireds. A Kelvin value of 0 is sent as 0.
            var colourTemperatureMireds = ConvertFromKelvinToMired(colourTemperatureKelvin);

            var tlvStructure = new TlvStructure
                (new TlvTag(TagControl.ContextSpecific, 1))
              {
                 Children =
                 {
                     new TlvUnsignedInteger(colourTemperatureMireds, new TlvTag(TagControl.ContextSpecific, 0)), //Colour Mireds
                     new TlvUnsignedInteger(transitionTime, new TlvTag(TagControl.ContextSpecific, 1)), //transition time
                     new TlvUnsignedInteger(0, new TlvTag(TagControl.ContextSpecific, 2)), //OptionsMask
                     new TlvUnsignedInteger(0, new TlvTag(TagControl.ContextSpecific, 3)) //OptionsOverride
                 }
             };

            var messageFrame = await this.SendCommandAsync((byte)ColourControlCommand.MoveToColourTemperature, tlvStructure, "Move to Colour Temperature");
            if (this.ProcessCommandResult("Move to Colour Temperature", messageFrame) == StatusCode.Success)
            {
                // The display gets the caller's Kelvin value, not one recomputed from mireds, so
                // 2700 stays 2700 instead of becoming 2703.
                this.colourTemperatureMireds = ConvertFromKelvinToMired(colourTemperatureKelvin);
                UpdateUshortDisplay(this.ColourTemperatureMiredsDisplay, colourTemperatureKelvin);
            }
        }

        #endregion

        #region Move Colour Temperature
        /// <summary>
        /// Moves the Colour Temperature up asynchronous.
        /// </summary>
        /// <param name="rate">The step rate in mireds per second.</param>
        /// <param name="minColourTempMireds">The minimum colour temp in mireds.</param>
        /// <param name="maxColourTempMireds">The maximum colour temp in mireds.</param>
        public async void MoveColourTemperatureUpAsync(ushort rate, ushort minColourTempMireds, ushort maxColourTempMireds)
        {
            // Unlike the target value, the minimum and maximum here are taken in mireds and are
            // not converted from Kelvin.
            await this.MoveColourTemperatureAsync((byte)MoveMode.Up, rate, minColourTempMireds, maxColourTempMireds);
        }

        /// <summary>
        /// Moves the Colour Temperature down asynchronous.
        /// </summary>
        /// <param name="rate">The step rate in mireds per second.</param>
        /// <param name="minColourTempMireds">The minimum colour temp in mireds.</param>
        /// <param name="maxColourTempMireds">The maximum colour temp in mireds.</param>
        public async void MoveColourTemperatureDownAsync(ushort rate, ushort minColourTempMireds, ushort maxColourTempMireds)
        {
            await this.MoveColourTemperatureAsync((byte)MoveMode.Down, rate, minColourTempMireds, maxColourTempMireds);
        }
        /// <summary>
        /// Stops the Colour Temperature.
        /// </summary>
        /// <param name="rate">The step rate per 100ms.</param>
        /// <param name="minColourTempMireds">The minimum colour temp in mireds.</param>
        /// <param name="maxColourTempMireds">The maximum colour temp in mireds.</param>
        public async void StopColourTemperatureAsync(ushort rate, ushort minColourTempMireds, ushort maxColourTempMireds)
        {
            await this.MoveColourTemperatureAsync((byte)MoveMode.Stop, rate, minColourTempMireds, maxColourTempMireds);
        }

        /// <summary>
        /// Shared by the up, down and stop colour temperature entry points. The limits are resolved
        /// against the light's reported physical range before sending.
        /// </summary>
        private async Task MoveColourTemperatureAsync(byte direction, ushort rate, ushort minColourTempMireds, ushort maxColourTempMireds)
        {
            if (await CommandHelper.DelayCommand(this))
                return;

            // A minimum of 0 means no limit was given, so the last reported physical minimum is
            // used instead.
            var srcColourTempMireds = minColourTempMireds == 0 ? this.minColourTemperatureMireds : minColourTempMireds;
            // A requested maximum above the reported physical maximum is cut down to that maximum.
            // For example, if the light reports 500 and the caller asks for 600, then 500 is sent.
            var dstColourTempMireds = maxColourTempMireds > this.maxColourTemperatureMireds ? this.maxColourTemperatureMireds : maxColourTempMireds;

            var tlvStructure = new TlvStructure
                (new TlvTag(TagControl.ContextSpecific, 1))
            {
                Children =
                {
                    new TlvUnsignedInteger(direction, new TlvTag(TagControl.ContextSpecific, 0)), //Move Mode
                    new TlvUnsignedInteger(rate, new TlvTag(TagControl.ContextSpecific, 1)), //Rate
                    new TlvUnsignedInteger(srcColourTempMireds, new TlvTag(TagControl.ContextSpecific, 2)), //Minimum
                    new TlvUnsignedInteger(dstColourTempMireds, new TlvTag(TagControl.ContextSpecific, 3)), //Maximum
                    new TlvUnsignedInteger(0, new TlvTag(TagControl.ContextSpecific, 4)), //OptionsMask
                    new TlvUnsignedInteger(0, new TlvTag(TagControl.ContextSpecific, 5)) //OptionsOverride
                }
            };

            var messageFrame = await this.SendCommandAsync((byte)ColourControlCommand.MoveColourTemperature, tlvStructure, "Move Colour Temperature");
            this.ProcessCommandResult("Move Colour Temperature", messageFrame);
        }
        #endregion


        #region Step Colour Temperature

        /// <summary>
        /// Incrimenents the Colour Temperature respective to the Step Size and Transition Time with an optional minimum and maximum boundary within the Color Temperature Minimum and the Color Temperature Maximum.
        /// </summary>
        /// <param name="stepSize">Size of the step in mireds.</param>
        /// <param name="transitionTime">The transition time in tenths of a second.</param>
        /// <param name="minColourTempMireds">The minimum colour temp in mireds.</param>
        /// <param name="maxColourTempMireds">The maximum colour temp in mireds.</param>
        public async void IncrementColourTemperatureAsync(ushort stepSize, ushort transitionTime, ushort minColourTempMireds, ushort maxColourTempMireds)
        {
            await this.StepColourTemperatureAsync((byte)StepMode.Up, stepSize, transitionTime, minColourTempMireds, maxColourTempMireds);
        }

        /// <summary>
        /// Decrements the Colour Temperature respective to the Step Size and Transition Time with an optional minimum and maximum boundary within the Color Temperature Minimum and the Color Temperature Maximum.
        /// </summary>
        /// <param name="stepSize">Size of the step in mireds.</param>
        /// <param name="transitionTime">The transition time in tenths of a second.</param>
        /// <param name="minColourTempMireds">The minimum colour temp in mireds.</param>
        /// <param name="maxColourTempMireds">The maximum colour temp in mireds.</param>
        public async void DecrementColourTemperatureAsync(ushort stepSize, ushort transitionTime, ushort minColourTempMireds, ushort maxColourTempMireds)
        {
            await this.StepColourTemperatureAsync((byte)StepMode.Down, stepSize, transitionTime, minColourTempMireds, maxColourTempMireds);
        }

        /// <summary>
        /// This applies the same limit rules as the move command. The step size is in mireds.
        /// </summary>
        private async Task StepColourTemperatureAsync(byte stepMode, ushort stepSize, ushort transitionTime, ushort minColourTempMireds, ushort maxColourTempMireds)
        {
            if (await CommandHelper.DelayCommand(this))
                return;

            // A minimum of 0 falls back to the light's reported physical minimum.
            var srcColourTempMireds = minColourTempMireds == 0 ? this.minColourTemperatureMireds : minColourTempMireds;
            // A maximum above the reported physical maximum is clamped to it.
            var dstColourTempMireds = maxColourTempMireds > this.maxColourTemperatureMireds ? this.maxColourTemperatureMireds : maxColourTempMireds;

            var tlvStructure = new TlvStructure
                (new TlvTag(TagControl.ContextSpecific, 1))
            {
                Children =
                {
                    new TlvUnsignedInteger(stepMode, new TlvTag(TagControl.ContextSpecific, 0)), //Colour Temp Mode
                    new TlvUnsignedInteger(stepSize, new TlvTag(TagControl.ContextSpecific, 1)), //Step Size
                    new TlvUnsignedInteger(transitionTime, new TlvTag(TagControl.ContextSpecific, 2)), //TransitionTime
                    new TlvUnsignedInteger(srcColourTempMireds, new TlvTag(TagControl.ContextSpecific, 3)), //Minimum
                    new TlvUnsignedInteger(dstColourTempMireds, new TlvTag(TagControl.ContextSpecific, 4)), //Maximum
                    new TlvUnsignedInteger(0, new TlvTag(TagControl.ContextSpecific, 5)), //OptionsMask
                    new TlvUnsignedInteger(0, new TlvTag(TagControl.ContextSpecific, 6)) //OptionsOverride
                }
            };
            var messageFrame = await this.SendCommandAsync((byte)ColourControlCommand.StepColourTemperature, tlvStructure, "Step Colour Temperature");
            this.ProcessCommandResult("Step Colour Temperature", messageFrame);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Maps tenths of a degree to the light's 0 to 254 scale. For example, 900 becomes
        /// round(254 × 0.25) = 64. The result fits a byte only for inputs up to 3600.
        /// </summary>
        private ushort Convert255Hue(ushort deg3600)
        {
            if (deg3600 == 0)
                return 0;

            return (ushort)Math.Round((254 * (deg3600 / 3600d)));
        }

        /// <summary>
        /// Maps 0 to 65535 onto 0 to 254. For example, 65535 becomes 254.
        /// </summary>
        private ushort Convert255Saturation(ushort sat65535)
        {
            if (sat65535 == 0)
                return 0;

            return (ushort)Math.Round((254 * (sat65535 / 65535d)));
        }

        /// <summary>
        /// Mireds are one million divided by Kelvin. For example, 6500 K becomes 154. A zero input
        /// returns 0 instead of dividing by zero.
        /// </summary>
        private ushort ConvertFromKelvinToMired(ushort kelvin)
        {
            if (kelvin == 0)
                return 0;

            return (ushort)Math.Round((1000000d / kelvin));
        }

        /// <summary>
        /// This is the same formula in reverse. For example, 154 mireds becomes 6494 K, so a round
        /// trip through mireds does not always give back the same Kelvin value.
        /// </summary>
        private ushort ConvertFromMiredToKelvin(ushort mired)
        {
            if (mired == 0)
                return 0;

            return (ushort)Math.Round((1000000d / mired));
        }

        #endregion
    }
}
