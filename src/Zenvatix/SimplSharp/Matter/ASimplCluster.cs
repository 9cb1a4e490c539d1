/*
 * Sends Matter cluster commands to one connected device and reports the outcome to SIMPL+ outputs.
 * Initialise records the device ID and endpoint and registers the instance with ClusterRegistry. A
 * device context and a Cluster must then be set before commands can be sent. Command fields can be
 * built from ControlStructure and sent with SendCommandAsync or InvokeCommandAsync, and the
 * response frame is passed to ProcessCommandResult, which decodes a status and pushes it to the
 * result displays. Display updates pass through a shared guard that drops them when the device
 * context is missing.
 */
using Crestron.SimplSharp;
using System;
using System.Threading.Tasks;
using Zenvatix.Matter.Core.Connection.Exchange;
using Zenvatix.Matter.Core.Utilities.Clusters;
using Zenvatix.Matter.Core.Utilities;
using Zenvatix.Matter.Core.Utilities.MessageFrames;
using Zenvatix.Matter.Core.Utilities.MessageFrames.ProtocolMessages;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;
using Zenvatix.Matter.Shared;
using midaLio;

namespace Zenvatix.SimplSharp.Matter
{
    public abstract class ASimplCluster
    {
        /// <summary>
        /// An empty context tag 1 structure for command fields, new on every read, so fields added
        /// for one command never reach another.
        /// </summary>
        internal static TlvStructure ControlStructure => new TlvStructure(new TlvTag(TagControl.ContextSpecific, 1));

        /// <summary>
        /// Null until SetDeviceContext is called; both send methods and the display guard check it
        /// for null before use.
        /// </summary>
        private ConnectedDevice _connectedDevice;

        internal ConnectedDevice GetDeviceContext()
        {
            return _connectedDevice;
        }
        internal void SetDeviceContext(ConnectedDevice connectedDevice)
        {
            _connectedDevice = connectedDevice;
        }

        private ushort _deviceId;
        /// <summary>
        /// The internal ID of the device that exposes this cluster
        /// </summary>
        public ushort DeviceId
        {
            get { return _deviceId; }
        }
        private void SetDeviceId(ushort deviceid)
        {
            _deviceId = deviceid;
        }

        private ushort _endpoint;
        /// <summary>
        /// The endpoint on the device that exposes this cluster
        /// </summary>
        public ushort Endpoint
        {
            get { return _endpoint; }
        }
        private void SetEndpoint(ushort endpoint)
        {
            _endpoint = endpoint;
        }

        private Cluster _cluster;
        /// <summary>
        /// The Cluster object linked to this cluster
        /// This should not need to be accessed externally from SIMPL+ as all events will be handled internally
        /// If you do need to access it, raise a support ticket to explain what you needed to use it for so the
        /// library can be updated if needed
        /// </summary>
        public Cluster Cluster
        {
            get { return _cluster; }
            set { _cluster = value; }
        }

        /// <summary>
        /// Receives the text results passed to ShowResult; it may be left null.
        /// </summary>
        private StringDisplayDelegate _commandResultDisplay;
        public StringDisplayDelegate CommandResultDisplay
        {
            get { return _commandResultDisplay; }
            set { _commandResultDisplay = value; }
        }

        /// <summary>
        /// Receives the numeric StatusCode from ProcessCommandResult.
        /// </summary>
        private IntDisplayDelegate _commandEnumDisplay;
        public IntDisplayDelegate CommandEnumDisplay
        {
            get { return _commandEnumDisplay; }
            set { _commandEnumDisplay = value; }
        }

        protected ASimplCluster() { }

        /// <summary>
        /// Sets the endpoint and device ID before calling ClusterRegistry.Register, so both values
        /// are already in place when the registry receives the instance.
        /// </summary>
        public void Initialise(ushort deviceId, ushort endpoint)
        {
            SetEndpoint(endpoint);
            SetDeviceId(deviceId);

            ClusterRegistry.Register(this);
        }

        #region Update Displays
        /// <summary>
        /// Lets a display update proceed only when a device context exists and its
        /// NeedsSessionRefresh() returns true. Otherwise it logs the matching error under the given
        /// name and returns false.
        /// </summary>
        private bool RequirementsMet(string classAndMethod)
        {
            if (GetDeviceContext() == null)
            {
                Logger.Error("Matter/SimplCluster", classAndMethod, "Cannot process command - was unable to resume device");
                return false;
            }
            if (!GetDeviceContext().NeedsSessionRefresh())
            {
                Logger.Error("Matter/SimplCluster", classAndMethod, "Licence has expired - cannot update data");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Casts the int to ushort for the SIMPL+ output, and that cast wraps out-of-range values:
        /// -1 is sent as 65535 and 70000 as 4464.
        /// </summary>
        internal void UpdateIntDisplay(IntDisplayDelegate display, int value)
        {
            if (!RequirementsMet("DisplayUpdate")) { return; }

            // Copies the delegate into a local before the null check, so the check and the call
            // use the same reference.
            var deleg = display;
            if (deleg != null) deleg((ushort)value);
        }
        internal void UpdateUshortDisplay(IntDisplayDelegate display, ushort value)
        {
            if (!RequirementsMet("DisplayUpdate")) { return; }

            var deleg = display;
            if (deleg != null) deleg(value);
        }
        /// <summary>
        /// Sends 1 for true and 0 for false.
        /// </summary>
        internal void UpdateBoolDisplay(IntDisplayDelegate display, bool value)
        {
            if (!RequirementsMet("DisplayUpdate")) { return; }

            var deleg = display;
            if (deleg != null)
            {
                int output = value ? 1 : 0;
                deleg((ushort)output);
            }
        }

        internal void UpdateStringDisplay(StringDisplayDelegate display, string value)
        {
            if (!RequirementsMet("DisplayUpdate")) { return; }

            var deleg = display;
            if (deleg != null) deleg(value);
        }
        #endregion

        #region Command Result Functions
        /// <summary>
        /// Starts from StatusCode.Failure, so a null response or any decoding error still reports
        /// Failure. Otherwise the frame is decoded as an InvokeRequestResponse using the device's
        /// R2iKey and node ID, and the response value is converted to a ushort status. In either
        /// case the status goes to CommandResultDisplay as "name - status" and to
        /// CommandEnumDisplay as its number. The numeric update is subject to the RequirementsMet
        /// guard.
        /// </summary>
        internal StatusCode ProcessCommandResult(string name, MessageFrame response)
        {
            StatusCode status = StatusCode.Failure;
            if (response == null)
            {
                ShowResult($"{name} - {status}");
                UpdateUshortDisplay(CommandEnumDisplay, (ushort)status);
                return status;
            }
            try
            {
                status = (StatusCode)TlvConverter.ConvertToUshort(new InvokeRequestResponse(response, GetDeviceContext().EncryptionKeys.R2iKey, true, true, GetDeviceContext().GetDevice().NodeId).GetResponseValue());
            }
            catch (Exception e)
            {
                Logger.Error("Matter/SimplCluster", "GetCommandResult", $"Error checking {name} result - {e.Message}");
            }

            ShowResult($"{name} - {status}");
            UpdateUshortDisplay(CommandEnumDisplay, (ushort)status);

            return status;
        }
        /// <summary>
        /// Logs the message and passes it to CommandResultDisplay when one is set; unlike the
        /// Update methods, it does not go through RequirementsMet.
        /// </summary>
        internal void ShowResult(string message)
        {
            Logger.Debug("Matter/SimplCluster", "ShowResult", $"Result : {message}");
            CommandResultDisplay?.Invoke(message);
        }
        #endregion

        #region Send Command
        /// <summary>
        /// Returns null without sending when there is no device context. Otherwise it records the
        /// connection request with TimerRegisterer, takes a new exchange ID and sets the session
        /// type before building the Exchange on the device's session. It awaits StartCommunication
        /// before SendMessage, so the exchange is started first. The frame comes from
        /// Cluster.GetUserDataMessageFrame for this node and Endpoint, so Cluster must already be
        /// set.
        /// </summary>
        internal async Task<MessageFrame> SendCommandAsync(byte command, TlvStructure data, string name)
        {
            if (GetDeviceContext() == null)
            {
                Logger.Error("Matter/SimplCluster", "SendCommand()", "Unable to send command, device was null");
                return null;
            }

            Singleton<TimerRegisterer>.Instance.UpdateLastConnectionRequest(GetDeviceContext().AssociatedSession());
            var id = GetDeviceContext().GetExchangeManager().NewExchangeId();

            ProtocolId protocol = Cluster.GetProtocolId();

            // The same session type 1 is written into the server session info and passed to
            // SendMessage, so both agree.
            byte securitySessionType = 1;
            GetDeviceContext().AssociatedSession().ServerSessionInfo().SessionType = securitySessionType;
            var exchange = new Exchange(GetDeviceContext().AssociatedSession().SessionId(), id, Role.Initiator, ProtocolInitiatorMethods.SelectPbkdfParamRequest);

            await GetDeviceContext().StartCommunication(exchange);

            MessageFrame response = await GetDeviceContext().SendMessage(securitySessionType, Cluster.GetUserDataMessageFrame(GetDeviceContext().GetDevice().NodeId, Endpoint, command, data), exchange, protocol);

            return response;
        }

        /// <summary>
        /// Follows the same steps as SendCommandAsync, except that the frame is built with
        /// Cluster.GetInvokeRequestMessageFrame.
        /// </summary>
        internal async Task<MessageFrame> InvokeCommandAsync(byte command, TlvStructure data, string name)
        {
            if (GetDeviceContext() == null)
            {
                Logger.Error("Matter/SimplCluster", "SendTask()", "Unable to send command, device was null");
                return null;
            }

            Singleton<TimerRegisterer>.Instance.UpdateLastConnectionRequest(GetDeviceContext().AssociatedSession());
            var id = GetDeviceContext().GetExchangeManager().NewExchangeId();

            ProtocolId protocol = Cluster.GetProtocolId();

            byte securitySessionType = 1;
            GetDeviceContext().AssociatedSession().ServerSessionInfo().SessionType = securitySessionType;
            var exchange = new Exchange(GetDeviceContext().AssociatedSession().SessionId(), id, Role.Initiator, ProtocolInitiatorMethods.SelectPbkdfParamRequest);

            await GetDeviceContext().StartCommunication(exchange);

            MessageFrame response = await GetDeviceContext().SendMessage(securitySessionType, Cluster.GetInvokeRequestMessageFrame(GetDeviceContext().GetDevice().NodeId, Endpoint, command, data), exchange, protocol);

            return response;
        }
        #endregion
    }
}
