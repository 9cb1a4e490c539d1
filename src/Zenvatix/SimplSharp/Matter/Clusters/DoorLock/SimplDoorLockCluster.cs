/*
 * Mirrors a door lock's attributes as cached fields and integer display outputs, and sends lock
 * and PIN commands to it. Incoming attribute reports enter through ProcessData, which converts the
 * TLV value, stores it in the matching field and pushes it to the matching display delegate. The
 * command methods build a TLV payload, await InvokeCommandAsync with a command ID and name, and
 * pass the response to ProcessCommandResult. Lock, Unlock, Toggle and Unlock With Timeout also
 * update lockState and its display on success, so lockState is shared between attribute reports
 * and command results.
 */
using Zenvatix.Matter.Core.Utilities;
using Zenvatix.Matter.Core.Utilities.MessageFrames;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;
using midaLio;

namespace Zenvatix.SimplSharp.Matter.Clusters.DoorLock
{
    public class SimplDoorLockCluster : ASimplCluster, IDataProcessor
    {
        /// <summary>
        /// Last known lock state, set by reports and by successful lock commands; ToggleDoorAsync
        /// reads it to choose the new state.
        /// </summary>
        private LockState lockState;
        private LockType lockType;
        private bool actuatorEnabled;
        private DoorState doorState;
        private ushort openPeriod;
        private uint autoRelockTime;
        private OperatingMode operatingMode;

        public SimplDoorLockCluster()
        {
            Cluster = global::Zenvatix.Matter.Core.Utilities.Clusters.Cluster.DoorLock;
        }

        /// <summary>
        /// Each display delegate shows one attribute; boolean attributes go through
        /// UpdateBoolDisplay, numeric and enum ones through UpdateIntDisplay.
        /// </summary>
        public IntDisplayDelegate LockStateDisplay { get; set; }

        public IntDisplayDelegate LockTypeDisplay { get; set; }

        public IntDisplayDelegate ActuatorEnabledDisplay { get; set; }

        public IntDisplayDelegate DoorStateDisplay { get; set; }

        public IntDisplayDelegate OpenPeriodDisplay { get; set; }

        public IntDisplayDelegate AutoRelockTimeDisplay { get; set; }

        public IntDisplayDelegate OperatingModeDisplay { get; set; }

        public IntDisplayDelegate SupportsNormalOperatingModeDisplay { get; set; }

        public IntDisplayDelegate SupportsVacationOperatingModeDisplay { get; set; }

        public IntDisplayDelegate SupportsPrivacyOperatingModeDisplay { get; set; }

        public IntDisplayDelegate SupportsNoRemoteLockUnlockDisplay { get; set; }

        public IntDisplayDelegate SupportsPassageDisplay { get; set; }

        public void ProcessData(ushort attribute, ATlvElement data)
        {
            // A null value is ignored, so the cached field and its display keep their previous
            // values.
            if (data == null)
            {
                return;
            }

            // Only the low byte of the attribute ID selects a case, and IDs with no matching case
            // are ignored.
            switch ((DoorLockAttribute)(byte)attribute)
            {
                case DoorLockAttribute.LockState:
                    lockState = (LockState)TlvConverter.ConvertToUshort(data);
                    UpdateIntDisplay(LockStateDisplay, (int)lockState);
                    break;
                case DoorLockAttribute.LockType:
                    lockType = (LockType)TlvConverter.ConvertToUshort(data);
                    UpdateIntDisplay(LockTypeDisplay, (int)lockType);
                    break;
                case DoorLockAttribute.ActuatorEnabled:
                    actuatorEnabled = TlvConverter.ConvertToBool(data);
                    UpdateBoolDisplay(ActuatorEnabledDisplay, actuatorEnabled);
                    break;
                case DoorLockAttribute.DoorState:
                    doorState = (DoorState)TlvConverter.ConvertToUshort(data);
                    UpdateIntDisplay(DoorStateDisplay, (int)doorState);
                    break;
                case DoorLockAttribute.OpenPeriod:
                    openPeriod = TlvConverter.ConvertToUshort(data);
                    UpdateIntDisplay(OpenPeriodDisplay, (int)openPeriod);
                    break;
                case DoorLockAttribute.AutoRelockTime:
                    autoRelockTime = TlvConverter.ConvertToUint(data);
                    // The uint is cast to int for the display, so this display's value range
                    // differs from the field's.
                    UpdateIntDisplay(AutoRelockTimeDisplay, (int)autoRelockTime);
                    break;
                case DoorLockAttribute.OperatingMode:
                    operatingMode = (OperatingMode)TlvConverter.ConvertToUshort(data);
                    UpdateIntDisplay(OperatingModeDisplay, (int)operatingMode);
                    break;
                case DoorLockAttribute.SupportedOperatingModes:
                    // The supported-modes value is not cached; it only drives the five capability
                    // displays.
                    UpdateSupportedOperatingModes(TlvConverter.ConvertToUshort(data));
                    break;
            }
        }

        /// <summary>
        /// Reads bits 0 to 4 of the bitmap, one per mode. For example, modes 0x0A (binary 01010)
        /// reports Normal, Privacy and Passage as supported and Vacation and NoRemoteLockUnlock as
        /// not. Bits above 4 are ignored.
        /// </summary>
        private void UpdateSupportedOperatingModes(ushort modes)
        {
            // A cleared bit marks the mode as supported
            UpdateBoolDisplay(SupportsNormalOperatingModeDisplay, (modes & 1) == 0);
            UpdateBoolDisplay(SupportsVacationOperatingModeDisplay, (modes >> 1 & 1) == 0);
            UpdateBoolDisplay(SupportsPrivacyOperatingModeDisplay, (modes >> 2 & 1) == 0);
            UpdateBoolDisplay(SupportsNoRemoteLockUnlockDisplay, (modes >> 3 & 1) == 0);
            UpdateBoolDisplay(SupportsPassageDisplay, (modes >> 4 & 1) == 0);
        }

        /// <summary>
        /// Builds the shared payload for Lock, Unlock and Toggle. A null, empty or whitespace-only
        /// PIN is left out, so the command is sent with no PIN field. Otherwise the PIN goes in as
        /// a UTF-8 string with context tag 0.
        /// </summary>
        private TlvStructure BuildPinCodePayload(string pinCode)
        {
            TlvStructure payload = ASimplCluster.ControlStructure;
            if (!string.IsNullOrWhiteSpace(pinCode))
            {
                payload.Add(new TlvUtf8String(pinCode, new TlvTag(TagControl.ContextSpecific, 0ul)));
            }
            return payload;
        }

        public async void LockDoorAsync(string pinCode)
        {
            TlvStructure payload = BuildPinCodePayload(pinCode);
            MessageFrame response = await InvokeCommandAsync((byte)0, payload, "Lock");
            // The cached state changes only when the device reports success. On any other status,
            // lockState and its display stay as they were.
            if (ProcessCommandResult("Lock", response) == StatusCode.Success)
            {
                lockState = LockState.Locked;
                UpdateIntDisplay(LockStateDisplay, (int)lockState);
            }
        }

        public async void UnlockDoorAsync(string pinCode)
        {
            TlvStructure payload = BuildPinCodePayload(pinCode);
            MessageFrame response = await InvokeCommandAsync((byte)1, payload, "Unlock");
            if (ProcessCommandResult("Unlock", response) == StatusCode.Success)
            {
                lockState = LockState.Unlocked;
                UpdateIntDisplay(LockStateDisplay, (int)lockState);
            }
        }

        public async void ToggleDoorAsync(string pinCode)
        {
            TlvStructure payload = BuildPinCodePayload(pinCode);
            MessageFrame response = await InvokeCommandAsync((byte)2, payload, "Toggle");
            if (ProcessCommandResult("Toggle", response) == StatusCode.Success)
            {
                // The new state comes from the cached value and not from the device. Unlocked
                // becomes Locked, and any other state, including one never reported, becomes
                // Unlocked.
                lockState = lockState == LockState.Unlocked ? LockState.Locked : LockState.Unlocked;
                UpdateIntDisplay(LockStateDisplay, (int)lockState);
            }
        }

        public async void UnlockWithTimeOutAsync(ushort timeout, string pinCode)
        {
            // This payload is built here rather than by BuildPinCodePayload because the timeout
            // takes context tag 0, which moves the optional PIN to tag 1.
            TlvStructure payload = new TlvStructure(new TlvTag(TagControl.ContextSpecific, 1ul));
            payload.Children.Add(new TlvUnsignedInteger((ulong)timeout, new TlvTag(TagControl.ContextSpecific, 0ul)));
            // As with the other unlock commands, a blank or whitespace-only PIN is omitted.
            if (!string.IsNullOrWhiteSpace(pinCode))
            {
                payload.Add(new TlvUtf8String(pinCode, new TlvTag(TagControl.ContextSpecific, 1ul)));
            }

            MessageFrame response = await InvokeCommandAsync((byte)3, payload, "Unlock With Timeout");
            if (ProcessCommandResult("Unlock With Timeout", response) == StatusCode.Success)
            {
                lockState = LockState.Unlocked;
                UpdateIntDisplay(LockStateDisplay, (int)lockState);
            }
        }

        public async void SetPinCodeAsync(ushort userId, ushort userStatus, ushort userType, string pinCode)
        {
            TlvStructure payload = new TlvStructure(new TlvTag(TagControl.ContextSpecific, 1ul));
            payload.Children.Add(new TlvUnsignedInteger((ulong)userId, new TlvTag(TagControl.ContextSpecific, 0ul)));
            // The status and type are cast to byte, so only their low 8 bits are sent. For
            // example, 257 is sent as 1. The user ID keeps its full 16 bits.
            payload.Children.Add(new TlvUnsignedInteger((ulong)(byte)userStatus, new TlvTag(TagControl.ContextSpecific, 1ul)));
            payload.Children.Add(new TlvUnsignedInteger((ulong)(byte)userType, new TlvTag(TagControl.ContextSpecific, 2ul)));
            // Unlike the lock commands, the PIN is always added here, with no blank check.
            payload.Children.Add(new TlvUtf8String(pinCode, new TlvTag(TagControl.ContextSpecific, 3ul)));

            MessageFrame response = await InvokeCommandAsync((byte)5, payload, "Set Pin Code");
            // The status is processed but no local field changes, since PIN slots are not mirrored
            // in this class.
            ProcessCommandResult("Set Pin Code", response);
        }

        public async void ClearPinCodeAsync(ushort pinSlot)
        {
            TlvStructure payload = new TlvStructure(new TlvTag(TagControl.ContextSpecific, 1ul));
            // The slot number is sent as the only field, at context tag 0.
            payload.Children.Add(new TlvUnsignedInteger((ulong)pinSlot, new TlvTag(TagControl.ContextSpecific, 0ul)));

            MessageFrame response = await InvokeCommandAsync((byte)7, payload, "Clear Pin Code");
            ProcessCommandResult("Clear Pin Code", response);
        }

        public async void ClearAllPinCodesAsync()
        {
            // Sends an empty control structure, since this command takes no arguments.
            MessageFrame response = await InvokeCommandAsync((byte)8, ASimplCluster.ControlStructure, "Clear All Pin Codes");
            ProcessCommandResult("Clear All Pin Codes", response);
        }
    }
}
