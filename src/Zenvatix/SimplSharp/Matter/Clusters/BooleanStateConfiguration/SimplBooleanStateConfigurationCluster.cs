/*
 * Mirrors a device's boolean-state configuration values and events into SIMPL outputs and sends
 * two alarm commands back to it. ProcessData maps an attribute ID to one private field, converts
 * the TLV payload to a ushort, stores it and pushes it to the matching display delegate.
 * ProcessEvent reads no payload and only fires a parameterless event delegate. Each command method
 * wraps one value in a TLV structure, awaits SendCommandAsync and hands the response to
 * ProcessCommandResult.
 */
using System;
using Zenvatix.Matter.Core.Utilities.Clusters;
using Zenvatix.Matter.Core.Utilities.MessageFrames;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;
using midaLio;

namespace Zenvatix.SimplSharp.Matter.Clusters.BooleanStateConfiguration
{
    public class SimplBooleanStateConfigurationCluster : ASimplCluster, IDataProcessor, IEventProcessor
    {
        #region Constructor
        /// <summary>
        /// The constructor.
        /// </summary>
        public SimplBooleanStateConfigurationCluster()
        {
            // Set in the constructor so the instance carries its cluster identity before any
            // attribute, event or command passes through it.
            Cluster = Cluster.BooleanStateConfiguration;
        }
        #endregion

        #region Private Fields

        /// <summary>
        /// The three sensitivity fields are bytes, so the ushort produced by TlvConverter is cut to
        /// its low byte: 300 (0x012C) is stored as 44 (0x2C).
        /// </summary>
        private byte currentSensitivty = 0;
        private byte supportedSensitivities = 0;
        private byte defaultSensitivity = 0;
        /// <summary>
        /// The alarm fields keep the full 16-bit value received, with no truncation.
        /// </summary>
        private ushort alarmsActive = 0;
        private ushort alarmsSuppressed = 0;
        private ushort alarmsEnabled = 0;
        private ushort alarmsSupported = 0;
        #endregion

        #region Simpl Delegates/Properties
        /// <summary>
        /// Each display delegate pairs with exactly one attribute case in ProcessData and stays
        /// null until the SIMPL side assigns it.
        /// </summary>
        private IntDisplayDelegate intCurrentSensitivityLevelDisplay;
        public IntDisplayDelegate CurrentSensitivityLevelDisplay
        {
            get { return intCurrentSensitivityLevelDisplay; }
            set { intCurrentSensitivityLevelDisplay = value; }
        }
        private IntDisplayDelegate intSupportedSensitivityLevelsDisplay;
        public IntDisplayDelegate SupportedSensitivityLevelsDisplay
        {
            get { return intSupportedSensitivityLevelsDisplay; }
            set { intSupportedSensitivityLevelsDisplay = value; }
        }
        private IntDisplayDelegate intDefaultSensitivityLevelDisplay;
        public IntDisplayDelegate DefaultSensitivityLevelDisplay
        {
            get { return intDefaultSensitivityLevelDisplay; }
            set { intDefaultSensitivityLevelDisplay = value; }
        }

        private IntDisplayDelegate intAlarmsActiveDisplay;
        public IntDisplayDelegate AlarmsActiveDisplay
        {
            get { return intAlarmsActiveDisplay; }
            set { intAlarmsActiveDisplay = value; }
        }

        private IntDisplayDelegate intAlarmsSuppressedDisplay;
        public IntDisplayDelegate AlarmsSuppressedDisplay
        {
            get { return intAlarmsSuppressedDisplay; }
            set { intAlarmsSuppressedDisplay = value; }
        }

        private IntDisplayDelegate intAlarmsEnabledDisplay;
        public IntDisplayDelegate AlarmsEnabledDisplay
        {
            get { return intAlarmsEnabledDisplay; }
            set { intAlarmsEnabledDisplay = value; }
        }

        private IntDisplayDelegate intAlarmsSupportedDisplay;
        public IntDisplayDelegate AlarmsSupportedDisplay
        {
            get { return intAlarmsSupportedDisplay; }
            set { intAlarmsSupportedDisplay = value; }
        }

        /// <summary>
        /// These two event delegates are invoked with a null-conditional call, so one that has not
        /// been assigned is skipped.
        /// </summary>
        private EventDisplayDelegate eventAlarmsStateChanged;
        public EventDisplayDelegate AlarmsStateChangedEvent
        {
            get { return eventAlarmsStateChanged; }
            set { eventAlarmsStateChanged = value; }
        }
        private EventDisplayDelegate eventSensorFault;
        public EventDisplayDelegate SensorFaultEvent
        {
            get { return eventSensorFault; }
            set { eventSensorFault = value; }
        }
        #endregion

        /// <summary>
        /// Null data is ignored and leaves every stored value unchanged.
        /// </summary>
        public void ProcessData(ushort attribute, ATlvElement data)
        {
            if (data == null) { return; }

            // Casting to the enum never fails, so an attribute ID with no matching case falls
            // through the switch and is ignored.
            switch ((BooleanConfigAttribute)attribute)
            {
                case BooleanConfigAttribute.CurrentSensitivityLevel:
                    currentSensitivty = (byte)TlvConverter.ConvertToUshort(data);
                    UpdateUshortDisplay(CurrentSensitivityLevelDisplay, currentSensitivty);
                    break;
                case BooleanConfigAttribute.SupportedSensitivityLevels:
                    supportedSensitivities = (byte)TlvConverter.ConvertToUshort(data);
                    UpdateUshortDisplay(SupportedSensitivityLevelsDisplay, supportedSensitivities);
                    break;
                case BooleanConfigAttribute.DefaultSensitivityLevel:
                    defaultSensitivity = (byte)TlvConverter.ConvertToUshort(data);
                    UpdateUshortDisplay(DefaultSensitivityLevelDisplay, defaultSensitivity);
                    break;
                case BooleanConfigAttribute.AlarmsActive:
                    alarmsActive = TlvConverter.ConvertToUshort(data); //Are the alarms active
                    UpdateUshortDisplay(AlarmsActiveDisplay, alarmsActive);
                    break;
                case BooleanConfigAttribute.AlarmsSuppressed:
                    alarmsSuppressed = TlvConverter.ConvertToUshort(data); //Are the alarms suppressed
                    UpdateUshortDisplay(AlarmsSuppressedDisplay, alarmsSuppressed);
                    break;
                case BooleanConfigAttribute.AlarmsEnabled:
                    alarmsEnabled = TlvConverter.ConvertToUshort(data); //Are the alarms enabled
                    UpdateUshortDisplay(AlarmsEnabledDisplay, alarmsEnabled);
                    break;
                case BooleanConfigAttribute.AlarmsSupported:
                    alarmsSupported = TlvConverter.ConvertToUshort(data); //Which alarms are supported
                    UpdateUshortDisplay(AlarmsSupportedDisplay, alarmsSupported);
                    break;
            }
        }

        /// <summary>
        /// Processes events returned by the sensor.
        /// </summary>
        /// <param name="eventId">The ID of the event.</param>
        /// <param name="data">The returned data.</param>
        public void ProcessEvent(uint eventId, ATlvContainer data)
        {
            // Unlike ProcessData there is no null check, and the payload is never read, so a null
            // container still fires the delegate for a known event ID.
            switch ((BooleanConfigEvent)eventId)
            {
                case BooleanConfigEvent.AlarmsStateChanged:
                    // An event arriving before SIMPL has assigned the delegate is passed over.
                    AlarmsStateChangedEvent?.Invoke();
                    break;
                case BooleanConfigEvent.SensorFault:
                    SensorFaultEvent?.Invoke();
                    break;
            }
        }

        /// <summary>
        /// Being async void, the call returns to SIMPL at the first await with no task to observe;
        /// the outcome is reported only through ProcessCommandResult.
        /// </summary>
        public async void SuppressAlarmCommandAsync(ushort alarmsToSuppress)
        {
            TlvStructure alarmStructure = new TlvStructure(new TlvTag(TagControl.ContextSpecific, 1));
            // The value is cast to byte before encoding, so only the low byte is sent: 0x0103 goes
            // out as 0x03. It sits at context tag 0 inside the structure tagged 1.
            alarmStructure.Children.Add(new TlvUnsignedInteger((byte)alarmsToSuppress, new TlvTag(TagControl.ContextSpecific, 0)));
            // The same name string is passed to SendCommandAsync and to ProcessCommandResult, so
            // both calls identify the same command.
            var response = await SendCommandAsync((byte)BooleanConfigCommand.SuppressAlarm, alarmStructure, "SuppressAlarm");
            ProcessCommandResult("SuppressAlarm", response);
        }
        /// <summary>
        /// Built exactly like SuppressAlarmCommandAsync, including the low-byte cast and the tag
        /// layout; only the command ID and the name string differ.
        /// </summary>
        public async void EnableDisableAlarmCommandAsync(ushort alarmsToEnableDisable)
        {
            TlvStructure alarmStructure = new TlvStructure(new TlvTag(TagControl.ContextSpecific, 1));
            alarmStructure.Children.Add(new TlvUnsignedInteger((byte)alarmsToEnableDisable, new TlvTag(TagControl.ContextSpecific, 0)));
            var response = await SendCommandAsync((byte)BooleanConfigCommand.EnableDisableAlarm, alarmStructure, "EnableDisableAlarm");
            ProcessCommandResult("EnableDisableAlarm", response);
        }
    }
}
