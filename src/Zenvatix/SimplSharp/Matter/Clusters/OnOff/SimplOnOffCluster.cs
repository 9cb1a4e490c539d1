using System;
using Crestron.SimplSharp;
using Zenvatix.Matter.Core.Utilities;
using Zenvatix.Matter.Core.Utilities.Clusters;
using Zenvatix.Matter.Core.Utilities.MessageFrames;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;
using midaLio;

namespace Zenvatix.SimplSharp.Matter.Clusters.OnOff
{
    /// <summary>
    /// OnOff cluster.
    /// </summary>
    public class SimplOnOffCluster : ASimplCluster, IDataProcessor
    {
        /// <summary>
        /// Stores OnOff cluster attributes.
        /// </summary>
        private bool _onOff;

        /// <summary>
        /// Stores OnOff cluster attributes.
        /// </summary>
        private bool _globalSceneControl;

        /// <summary>
        /// Stores OnOff cluster attributes.
        /// </summary>
        private ushort _onTime;

        /// <summary>
        /// Stores OnOff cluster attributes.
        /// </summary>
        private ushort _offWaitTime;

        /// <summary>
        /// Stores OnOff cluster attributes.
        /// </summary>
        private StartUpOnOff _startUpOnOff;

        /// <summary>
        /// Bubbles StartUpOnOff attribute up to SIMPL.
        /// </summary>
        private IntDisplayDelegate _startUpOnOffDisplay;

        /// <summary>
        /// Bubbles StartUpOnOff attribute up to SIMPL.
        /// </summary>
        public IntDisplayDelegate StartUpOnOffDisplay
        {
            get => this._startUpOnOffDisplay;
            set => this._startUpOnOffDisplay = value;
        }

        /// <summary>
        /// Bubbles OnOff attribute up to SIMPL.
        /// </summary>
        private IntDisplayDelegate _onOffDisplay;

        /// <summary>
        /// Bubbles OnOff attribute up to SIMPL.
        /// </summary>
        public IntDisplayDelegate OnOffDisplay
        {
            get => this._onOffDisplay;
            set => this._onOffDisplay = value;
        }

        /// <summary>
        /// Bubbles GlobalSceneControl attribute up to SIMPL.
        /// </summary>
        private IntDisplayDelegate _globalSceneControlDisplay;

        /// <summary>
        /// Bubbles GlobalSceneControl attribute up to SIMPL.
        /// </summary>
        public IntDisplayDelegate GlobalSceneControlDisplay
        {
            get => this._globalSceneControlDisplay;
            set => this._globalSceneControlDisplay = value;
        }

        /// <summary>
        /// Bubbles Ontime attribute up to SIMPL.
        /// </summary>
        private IntDisplayDelegate _onTimeDisplay;

        /// <summary>
        /// Bubbles Ontime attribute up to SIMPL.
        /// </summary>
        public IntDisplayDelegate OnTimeDisplay
        {
            get => this._onTimeDisplay;
            set => this._onTimeDisplay = value;
        }

        /// <summary>
        /// Bubbles OffWaitTime attribute up to SIMPL.
        /// </summary>
        private IntDisplayDelegate _offWaitTimeDisplay;

        /// <summary>
        /// Bubbles OffWaitTime attribute up to SIMPL.
        /// </summary>
        public IntDisplayDelegate OffWaitTimeDisplay
        {
            get => this._offWaitTimeDisplay;
            set => this._offWaitTimeDisplay = value;
        }

        /// <summary>
        /// Simpl# Constructor.
        /// </summary>
        public SimplOnOffCluster()
        {
            // Fixes the cluster this instance addresses; the base class uses it when building
            // every command and matching incoming attributes.
            this.Cluster = Cluster.OnOff;
        }

        /// <summary>
        /// Passes updated attribute values to Simpl# Module.
        /// </summary>
        /// <param name="attribute">Attribute identifier.</param>
        /// <param name="data">Updated data.</param>
        public void ProcessData(ushort attribute, ATlvElement data)
        {
            // The cast never fails: an identifier outside the enum simply matches no case below
            // and is ignored. Null data is also ignored, so a cleared attribute leaves the last
            // stored value and display unchanged.
            OnOffAttribute onOffAttribute = (OnOffAttribute)attribute;

            if (data == null)
            {
                return;
            }

            switch (onOffAttribute)
            {
                case OnOffAttribute.OnOff:
                    this._onOff = TlvConverter.ConvertToBool(data);
                    this.UpdateBoolDisplay(this.OnOffDisplay, this._onOff);
                    break;
                case OnOffAttribute.GlobalScenesControl:
                    this._globalSceneControl = TlvConverter.ConvertToBool(data);
                    this.UpdateBoolDisplay(this.GlobalSceneControlDisplay, this._globalSceneControl);
                    break;
                case OnOffAttribute.OnTime:
                    this._onTime = TlvConverter.ConvertToUshort(data);
                    this.UpdateUshortDisplay(this.OnTimeDisplay, this._onTime);
                    break;
                case OnOffAttribute.OffWaitTime:
                    this._offWaitTime = TlvConverter.ConvertToUshort(data);
                    this.UpdateUshortDisplay(this.OffWaitTimeDisplay, this._offWaitTime);
                    break;
                case OnOffAttribute.StartUpOnOff:
                    // The raw ushort is cast without range checking, so a value outside the
                    // defined StartUpOnOff members is stored and displayed as its number.
                    this._startUpOnOff = (StartUpOnOff)TlvConverter.ConvertToUshort(data);
                    this.UpdateUshortDisplay(this.StartUpOnOffDisplay, (ushort)this._startUpOnOff);
                    break;
            }
        }

        /// <summary>
        /// Toggles the onoff state of the primary entity.
        /// </summary>
        public async void ToggleCommandAsync()
        {
            // The new state is not read from the response; it is flipped locally only after a
            // Success status. If a report from ProcessData lands between send and reply, the flip
            // is applied to that reported value, so local state can end up opposite to the device
            // until the next report.
            MessageFrame response = await this.SendCommandAsync((byte)OnOffCommand.Toggle, ControlStructure, "Toggle");

            // Any status other than Success, including a missing or failed response handled by
            // ProcessCommandResult, leaves _onOff and the display untouched.
            if (this.ProcessCommandResult("Toggle", response) == StatusCode.Success)
            {
                this._onOff = !this._onOff;
                this.UpdateBoolDisplay(this.OnOffDisplay, this._onOff);
            }
        }

        /// <summary>
        /// Turns onoff state to on.
        /// </summary>
        public async void OnCommandAsync()
        {
            MessageFrame response = await this.SendCommandAsync((byte)OnOffCommand.On, ControlStructure, "On");

            if (this.ProcessCommandResult("On", response) == StatusCode.Success)
            {
                this._onOff = true;
                this.UpdateBoolDisplay(this.OnOffDisplay, this._onOff);
            }
        }

        /// <summary>
        /// Turns onoff state to off.
        /// </summary>
        public async void OffCommandAsync()
        {
            MessageFrame response = await this.SendCommandAsync((byte)OnOffCommand.Off, ControlStructure, "Off");

            if (this.ProcessCommandResult("Off", response) == StatusCode.Success)
            {
                this._onOff = false;
                this.UpdateBoolDisplay(this.OnOffDisplay, this._onOff);
            }
        }

        /// <summary>
        /// Turns onoff state to on.
        /// </summary>
        public async void OnWithRecallGlobalSceneCommandAsync()
        {
            // The label string is used only for send and result reporting; it must match the one
            // passed to ProcessCommandResult so both refer to the same command.
            MessageFrame response = await this.SendCommandAsync((byte)OnOffCommand.OnWithRecallGlobalScene, ControlStructure, "On with Recall Glboal Scene");

            if(this.ProcessCommandResult("On with Recall Glboal Scene", response) == StatusCode.Success)
            {
                this._onOff = true;
                this.UpdateBoolDisplay(this.OnOffDisplay, this._onOff);
            }
        }

        /// <summary>
        /// Turns onoff state to on.
        /// </summary>
        public async void OnWithTimedOffCommandAsync(ushort onTime, ushort offWaitTime)
        {
            // Command fields travel as an anonymous-tagged list of context-tagged values; tag 0
            // carries a fixed 0 here, tag 1 the on time and tag 2 the off wait time, in the order
            // the device expects them.
            TlvStructure field = new TlvStructure(new TlvTag(TagControl.ContextSpecific, 1));
            field.Children.Add(new TlvUnsignedInteger(0, new TlvTag(TagControl.ContextSpecific, 0)));
            field.Children.Add(new TlvUnsignedInteger(onTime, new TlvTag(TagControl.ContextSpecific, 1)));
            field.Children.Add(new TlvUnsignedInteger(offWaitTime, new TlvTag(TagControl.ContextSpecific, 2)));

            MessageFrame response = await this.SendCommandAsync((byte)OnOffCommand.OnWithTimedOff, field, "On with Timed Off");

            if (this.ProcessCommandResult("On with Timed Off", response) == StatusCode.Success)
            {
                // Only the on/off state is assumed after success; _onTime and _offWaitTime are
                // left as last reported, since the device's timers may adjust them.
                this._onOff = true;
                this.UpdateBoolDisplay(this.OnOffDisplay, this._onOff);
            }
        }

        /// <summary>
        /// Turns onoff state to off with fade.
        /// </summary>
        public async void OffWithEffectCommandAsync(ushort effectIdentifier, ushort effectVariant)
        {
            TlvStructure field = new TlvStructure(new TlvTag(TagControl.ContextSpecific, 1));
            // The identifier is narrowed to a byte, so only its low 8 bits are sent: 0x0101 (257)
            // goes out as 1.
            field.Children.Add(new TlvUnsignedInteger((byte)effectIdentifier, new TlvTag(TagControl.ContextSpecific, 0)));
            field.Children.Add(new TlvUnsignedInteger(effectVariant, new TlvTag(TagControl.ContextSpecific, 1)));

            MessageFrame response = await this.SendCommandAsync((byte)OnOffCommand.OffWithEffect, field, "Off with Effect");

            if (this.ProcessCommandResult("Off with Effect", response) == StatusCode.Success)
            {
                // State is set off on success whatever the effect, even though the device may
                // still be fading.
                this._onOff = false;
                this.UpdateBoolDisplay(this.OnOffDisplay, this._onOff);
            }
        }
    }
}
