/*
 * Mirrors a window covering cluster's attributes into integer display callbacks and sends movement
 * commands to the device. Attribute reports arrive through ProcessData, which decodes each TLV
 * value to a ushort, caches it in a per-attribute field and pushes it to the matching delegate
 * through UpdateUshortDisplay. The Mode and SafetyStatus bitmaps are also split into one 0-or-1
 * output per bit. The command methods build an optional TLV payload and send it with
 * SendCommandAsync. After a Success result, the GoTo variants write the requested value into the
 * same cached fields and displays. Each cached field therefore has two writers, attribute reports
 * and successful commands, and whichever runs last sets the value shown.
 */
using Zenvatix.Matter.Core.Utilities;
using Zenvatix.Matter.Core.Utilities.Clusters;
using Zenvatix.Matter.Core.Utilities.MessageFrames;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;
using Zenvatix.Matter.Shared;
using midaLio;

namespace Zenvatix.SimplSharp.Matter.Clusters.WindowCovering 
{
    /// <summary>
    /// Handles one cluster. The base class supplies command sending, result handling and display
    /// updates, and IDataProcessor lets incoming attribute data be routed to ProcessData.
    /// </summary>
    public class SimplWindowCoveringCluster : ASimplCluster, IDataProcessor
    {
        private WindowCoveringType typeStatus;

        /// <summary>
        /// Last value seen for each attribute. ProcessData writes these from reports, and the GoTo
        /// command methods overwrite four of them after a successful command.
        /// </summary>
        private ushort currentPositionLiftStatus;
        private ushort currentPositionTiltStatus;
        private ushort currentPositionLiftPercentageStatus;
        private ushort currentPositionTiltPercentageStatus;
        private ushort operationalStatus;
        private ushort targetPositionLiftPercent100thsStatus;
        private ushort targetPositionTiltPercent100thsStatus;
        private EndProductType endProductTypeStatus;
        private ushort currentPositionLiftPercent100thsStatus;
        private ushort currentPositionTiltPercent100thsStatus;
        

        /// <summary>
        /// Raw bitmaps kept whole. OnModeChange and OnSafetyChange derive the per-bit outputs from
        /// them.
        /// </summary>
        private ushort modeStatus;
        private ushort safetyStatus;

        public SimplWindowCoveringCluster()
        {
            // Fixes the cluster identity for this instance before any command or data handling
            // uses it.
            this.Cluster = Zenvatix.Matter.Core.Utilities.Clusters.Cluster.WindowCovering;
        }

        public IntDisplayDelegate TypeDisplay { get; set; }
        public IntDisplayDelegate CurrentPositionLiftDisplay { get; set; }
        public IntDisplayDelegate CurrentPositionTiltDisplay { get; set; }
        public IntDisplayDelegate CurrentPositionLiftPercentageDisplay { get; set; }
        public IntDisplayDelegate CurrentPositionTiltPercentageDisplay { get; set; }
        public IntDisplayDelegate OperationalStatusDisplay { get; set; }
        public IntDisplayDelegate TargetPositionLiftPercent100thsDisplay { get; set; }
        public IntDisplayDelegate TargetPositionTiltPercent100thsDisplay { get; set; }
        public IntDisplayDelegate EndProductTypeDisplay { get; set; }
        public IntDisplayDelegate CurrentPositionLiftPercent100thsDisplay { get; set; }
        public IntDisplayDelegate CurrentPositionTiltPercent100thsDisplay { get; set; }
        

        /// <summary>
        /// The raw mode value goes to ModeDisplay, and the four outputs below each receive a single
        /// bit of it as 0 or 1.
        /// </summary>
        public IntDisplayDelegate ModeDisplay { get; set; }
        public IntDisplayDelegate ModeMotorDirectionReversedDisplay { get; set; }
        public IntDisplayDelegate ModeCalibrationModeDisplay { get; set; }
        public IntDisplayDelegate ModeMaintenanceModeDisplay { get; set; }
        public IntDisplayDelegate ModeLedFeedbackDisplay { get; set; }

        /// <summary>
        /// SafetyStatusDisplay gets the whole bitmap, and the twelve outputs below get bits 0 to 11
        /// in declaration order.
        /// </summary>
        public IntDisplayDelegate SafetyStatusDisplay { get; set; }
        public IntDisplayDelegate SafetyStatusRemoteLockoutDisplay { get; set; }
        public IntDisplayDelegate SafetyStatusTamperDetectionDisplay { get; set; }
        public IntDisplayDelegate SafetyStatusFailedCommunicationDisplay { get; set; }
        public IntDisplayDelegate SafetyStatusPositionFailureDisplay { get; set; }
        public IntDisplayDelegate SafetyStatusThermalProtectionDisplay { get; set; }
        public IntDisplayDelegate SafetyStatusObstacleDetectedDisplay { get; set; }
        public IntDisplayDelegate SafetyStatusPowerDisplay { get; set; }
        public IntDisplayDelegate SafetyStatusStopInputDisplay { get; set; }
        public IntDisplayDelegate SafetyStatusMotorJammedDisplay { get; set; }
        public IntDisplayDelegate SafetyStatusHardwareFailureDisplay { get; set; }
        public IntDisplayDelegate SafetyStatusManualOperationDisplay { get; set; }
        public IntDisplayDelegate SafetyStatusProtectionDisplay { get; set; }

        

        /// <summary>
        /// Decodes one attribute report and routes it to its cache field and display. Attribute ids
        /// that match no case, and null data, leave all state and displays unchanged.
        /// </summary>
        public void ProcessData(ushort attribute, ATlvElement data)
        {
            // The cast through byte keeps only the low 8 bits of the id, so 0x0107 is handled the
            // same as 0x07. The cast runs before the null check but reads nothing from data.
            WindowCoveringAttribute windowCoveringAttribute = (WindowCoveringAttribute)(byte)attribute;
            if (data == null) { return; }

            switch (windowCoveringAttribute)
            {
                case WindowCoveringAttribute.Type:

                    // The raw ushort is stored as the enum and cast straight back for display, so
                    // an undefined enum value still reaches the display unchanged.
                    this.typeStatus = (WindowCoveringType)TlvConverter.ConvertToUshort(data);
                    this.UpdateUshortDisplay(this.TypeDisplay, (ushort)this.typeStatus);
                    break;
                case WindowCoveringAttribute.CurrentPositionLift:
                    this.currentPositionLiftStatus = TlvConverter.ConvertToUshort(data);
                    this.UpdateUshortDisplay(this.CurrentPositionLiftDisplay, this.currentPositionLiftStatus);
                    break;
                case WindowCoveringAttribute.CurrentPositionTilt:
                    this.currentPositionTiltStatus = TlvConverter.ConvertToUshort(data);
                    this.UpdateUshortDisplay(this.CurrentPositionTiltDisplay, this.currentPositionTiltStatus);
                    break;
                case WindowCoveringAttribute.CurrentPositionLiftPercentage:
                    this.currentPositionLiftPercentageStatus = TlvConverter.ConvertToUshort(data);
                    this.UpdateUshortDisplay(this.CurrentPositionLiftPercentageDisplay, this.currentPositionLiftPercentageStatus);
                    break;
                case WindowCoveringAttribute.CurrentPositionTiltPercentage:
                    this.currentPositionTiltPercentageStatus = TlvConverter.ConvertToUshort(data);
                    this.UpdateUshortDisplay(this.CurrentPositionTiltPercentageDisplay, this.currentPositionTiltPercentageStatus);
                    break;
                case WindowCoveringAttribute.OperationalStatus:
                    this.operationalStatus = TlvConverter.ConvertToUshort(data);
                    this.UpdateUshortDisplay(this.OperationalStatusDisplay, this.operationalStatus);
                    break;
                case WindowCoveringAttribute.TargetPositionLiftPercent100ths:
                    this.targetPositionLiftPercent100thsStatus = TlvConverter.ConvertToUshort(data);
                    this.UpdateUshortDisplay(this.TargetPositionLiftPercent100thsDisplay, this.targetPositionLiftPercent100thsStatus);
                    break;
                case WindowCoveringAttribute.TargetPositionTiltPercent100ths:
                    this.targetPositionTiltPercent100thsStatus = TlvConverter.ConvertToUshort(data);
                    this.UpdateUshortDisplay(this.TargetPositionTiltPercent100thsDisplay, this.targetPositionTiltPercent100thsStatus);
                    break;
                case WindowCoveringAttribute.EndProductType:
                    // Only the low byte of the decoded value survives the byte cast. For example,
                    // 0x0102 is stored and displayed as 0x02.
                    this.endProductTypeStatus = (EndProductType)(byte)TlvConverter.ConvertToUshort(data);
                    this.UpdateUshortDisplay(this.EndProductTypeDisplay, (ushort)(byte)this.endProductTypeStatus);
                    break;
                case WindowCoveringAttribute.CurrentPositionLiftPercent100ths:
                    this.currentPositionLiftPercent100thsStatus = TlvConverter.ConvertToUshort(data);
                    this.UpdateUshortDisplay(this.CurrentPositionLiftPercent100thsDisplay, this.currentPositionLiftPercent100thsStatus);
                    break;
                case WindowCoveringAttribute.CurrentPositionTiltPercent100ths:
                    this.currentPositionTiltPercent100thsStatus = TlvConverter.ConvertToUshort(data);
                    this.UpdateUshortDisplay(this.CurrentPositionTiltPercent100thsDisplay, this.currentPositionTiltPercent100thsStatus);
                    break;
                case WindowCoveringAttribute.Mode:
                    this.modeStatus = TlvConverter.ConvertToUshort(data);
                    // Mode gets the raw display plus per-bit outputs, so it goes through
                    // OnModeChange instead of a single UpdateUshortDisplay call.
                    this.OnModeChange(this.modeStatus);
                    break;
                case WindowCoveringAttribute.SafetyStatus:
                    this.safetyStatus = TlvConverter.ConvertToUshort(data);
                    this.OnSafetyChange(this.safetyStatus);
                    break;
            }
        }

        /// <summary>
        /// Publishes the whole bitmap first, then each bit from 0 to 11 shifted down and masked to
        /// 0 or 1. For example, safety 0x0021 (33) gives 1 on RemoteLockout (bit 0) and
        /// ObstacleDetected (bit 5) and 0 on the other ten. Bits 12 to 15 appear only in the raw
        /// SafetyStatusDisplay value.
        /// </summary>
        private void OnSafetyChange(ushort safety)
        {
            UpdateUshortDisplay(this.SafetyStatusDisplay, safety);
            UpdateUshortDisplay(this.SafetyStatusRemoteLockoutDisplay, (ushort)(safety &1));
            UpdateUshortDisplay(this.SafetyStatusTamperDetectionDisplay, (ushort)(safety >> 1 & 1));
            UpdateUshortDisplay(this.SafetyStatusFailedCommunicationDisplay, (ushort)(safety >> 2 & 1));
            UpdateUshortDisplay(this.SafetyStatusPositionFailureDisplay, (ushort)(safety >> 3 & 1));
            UpdateUshortDisplay(this.SafetyStatusThermalProtectionDisplay, (ushort)(safety >> 4 & 1));
            UpdateUshortDisplay(this.SafetyStatusObstacleDetectedDisplay, (ushort)(safety >> 5 & 1));
            UpdateUshortDisplay(this.SafetyStatusPowerDisplay, (ushort)(safety >> 6 & 1));
            UpdateUshortDisplay(this.SafetyStatusStopInputDisplay, (ushort)(safety >> 7 & 1));
            UpdateUshortDisplay(this.SafetyStatusMotorJammedDisplay, (ushort)(safety >> 8 & 1));
            UpdateUshortDisplay(this.SafetyStatusHardwareFailureDisplay, (ushort)(safety >> 9 & 1));
            UpdateUshortDisplay(this.SafetyStatusManualOperationDisplay, (ushort)(safety >> 10 & 1));
            UpdateUshortDisplay(this.SafetyStatusProtectionDisplay, (ushort)(safety >> 11 & 1));
        }

        /// <summary>
        /// Same pattern as OnSafetyChange over bits 0 to 3. For example, mode 5 (binary 0101) gives
        /// MotorDirectionReversed 1, CalibrationMode 0, MaintenanceMode 1 and LedFeedback 0.
        /// </summary>
        private void OnModeChange(ushort mode)
        {
            UpdateUshortDisplay(this.ModeDisplay, mode);
            UpdateUshortDisplay(this.ModeMotorDirectionReversedDisplay, (ushort)(mode & 1));
            UpdateUshortDisplay(this.ModeCalibrationModeDisplay, (ushort)(mode >> 1 & 1));
            UpdateUshortDisplay(this.ModeMaintenanceModeDisplay, (ushort)(mode >> 2 & 1));
            UpdateUshortDisplay(this.ModeLedFeedbackDisplay, (ushort)(mode >> 3 & 1));
        }

        /// <summary>
        /// Being async void, this returns to the caller at the first await, and the caller gets no
        /// task to wait on or to catch exceptions from. The open, close and stop commands send
        /// ControlStructure as the payload and change no cached state, so only an attribute report
        /// updates position afterwards.
        /// </summary>
        public async void OpenCommandAsync()
        {
            var request = await SendCommandAsync((byte)WindowCoveringCommand.UpOrOpen, ControlStructure, "UpOrOpen");
            // The status returned by ProcessCommandResult is not checked here, unlike in the GoTo
            // methods.
            ProcessCommandResult("UpOrOpen", request);
        }

        public async void CloseCommandAsync()
        {
            var request = await SendCommandAsync((byte)WindowCoveringCommand.DownOrClose, ControlStructure, "DownOrClose");
            ProcessCommandResult("DownOrClose", request);
        }

        public async void StopCommandAsync()
        {
            var request = await SendCommandAsync((byte)WindowCoveringCommand.StopMotion, ControlStructure, "StopMotion");
            ProcessCommandResult("StopMotion", request);
        }

        /// <summary>
        /// The payload is a structure tagged context-specific 1 whose only child is the requested
        /// value as an unsigned integer tagged context-specific 0. The three other GoTo methods
        /// build the same shape with their own value and command id.
        /// </summary>
        public async void GoToLiftCommandAsync(ushort liftValue)
        {
            var payload = new TlvStructure(new TlvTag(TagControl.ContextSpecific,1));
            payload.Children.Add(new TlvUnsignedInteger(liftValue,new TlvTag(TagControl.ContextSpecific,0)));
            var request = await SendCommandAsync((byte)WindowCoveringCommand.GoToLiftValue, payload,"GoToLiftValue");
            // The cache and display are updated only on Success, before any attribute report
            // confirms the new position. A later CurrentPositionLift report overwrites this value.
            if (ProcessCommandResult("GoToLiftValue", request) == StatusCode.Success)
            {
                this.currentPositionLiftStatus = liftValue;
                this.UpdateUshortDisplay(CurrentPositionLiftDisplay, this.currentPositionLiftStatus);
            }
        }

        /// <summary>
        /// Sends the caller's value unchanged as the command argument.
        /// </summary>
        public async void GoToLiftPercentageCommandAsync(ushort liftPercentValue)
        {
            var payload = new TlvStructure(new TlvTag(TagControl.ContextSpecific, 1));
            payload.Children.Add(new TlvUnsignedInteger(liftPercentValue, new TlvTag(TagControl.ContextSpecific, 0)));
            var request = await SendCommandAsync((byte)WindowCoveringCommand.GoToLiftPercentage, payload, "GoToLiftPercentage");
            if (ProcessCommandResult("GoToLiftPercentage", request) == StatusCode.Success)
            {
                // The requested value is written to the target lift field, not a current-position
                // field, and is stored without any scaling. For example, passing 5000 makes
                // TargetPositionLiftPercent100thsDisplay show 5000.
                this.targetPositionLiftPercent100thsStatus = liftPercentValue;
                this.UpdateUshortDisplay(TargetPositionLiftPercent100thsDisplay, this.targetPositionLiftPercent100thsStatus);
            }
        }

        /// <summary>
        /// Mirrors GoToLiftCommandAsync for tilt. On Success it overwrites the cached current tilt
        /// position with the requested value.
        /// </summary>
        public async void GoToTiltCommandAsync(ushort tiltValue)
        {
            var payload = new TlvStructure(new TlvTag(TagControl.ContextSpecific, 1));
            payload.Children.Add(new TlvUnsignedInteger(tiltValue, new TlvTag(TagControl.ContextSpecific, 0)));
            var request = await SendCommandAsync((byte)WindowCoveringCommand.GoToTiltValue, payload, "GoToTiltValue");
            if (ProcessCommandResult("GoToTiltValue", request) == StatusCode.Success)
            {
                this.currentPositionTiltStatus = tiltValue;
                this.UpdateUshortDisplay(CurrentPositionTiltDisplay, this.currentPositionTiltStatus);
            }
        }

        /// <summary>
        /// Mirrors GoToLiftPercentageCommandAsync for tilt, sending the caller's value as given.
        /// </summary>
        public async void GoToTiltPercentageCommandAsync(ushort tiltPercentValue)
        {
            var payload = new TlvStructure(new TlvTag(TagControl.ContextSpecific, 1));
            payload.Children.Add(new TlvUnsignedInteger(tiltPercentValue, new TlvTag(TagControl.ContextSpecific, 0)));
            var request = await SendCommandAsync((byte)WindowCoveringCommand.GoToTiltPercentage, payload, "GoToTiltPercentage");
            if (ProcessCommandResult("GoToTiltPercentage", request) == StatusCode.Success)
            {
                // As with lift percentage, the value goes unscaled into the target tilt field and
                // its display, until a TargetPositionTiltPercent100ths report replaces it.
                this.targetPositionTiltPercent100thsStatus = tiltPercentValue;
                this.UpdateUshortDisplay(TargetPositionTiltPercent100thsDisplay, this.targetPositionTiltPercent100thsStatus);
            }
        }
    }
}
