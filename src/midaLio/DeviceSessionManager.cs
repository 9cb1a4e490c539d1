/*
 * Reopens an encrypted session with an already commissioned node: it opens a connection to the
 * node's IP address on the Matter port, then runs a CASE resumption with the stored resumption ID,
 * shared secret and node ID. Both entry points store the new connection in the shared _connection
 * field and then call EstablishCaseResumeSessionAsync. During the handshake, that method feeds
 * received frames to the single ExchangeManager. ReconnectDeviceAsync wraps the outcome in a
 * ConnectedDevice that takes over incoming data, while RecoverDeviceAsync returns the bare
 * CaseResult. Failures are logged and reported as null rather than thrown.
 */
using System;
using System.Threading.Tasks;
using Zenvatix.Matter.Core.Commissioning;
using Zenvatix.Matter.Core.Commissioning.Case;
using Zenvatix.Matter.Core.Commissioning.Case.Status;
using Zenvatix.Matter.Core.Connection.Exchange;
using Zenvatix.Matter.Core.Pase.Connection.Events;
using Zenvatix.Matter.Core.Pase.Connection.Management;
using Zenvatix.Matter.Core.Pase.Connection.Transport;
using Zenvatix.Matter.Shared;

namespace midaLio
{
    /// <summary>
    /// Handles resumed CASE sessions for a single commissioned node.
    /// Owns the <see cref="ExchangeManager"/> and the session
    /// <see cref="IConnection"/> between reconnections.
    /// </summary>
    internal sealed class DeviceSessionManager
        {
            /// <summary>
            /// Created once in the constructor and reused across every reconnection; both the
            /// handshake and the resulting ConnectedDevice receive this same instance.
            /// </summary>
            private readonly ExchangeManager _exchangeManager;
            /// <summary>
            /// Replaced on each reconnect call; EstablishCaseResumeSessionAsync subscribes to
            /// whatever this holds, so it must be set first.
            /// </summary>
            private IConnection _connection;
            /// <summary>
            /// Set only by ReconnectDeviceAsync, and null when the handshake fails.
            /// </summary>
            private CaseResult _result;

            internal DeviceSessionManager()
            {
                _exchangeManager = new ExchangeManager();
            }

            /// <summary>
            /// Reconnects to a previously commissioned device and wraps the
            /// resumed session in a <see cref="ConnectedDevice"/>. Returns null
            /// if the connection or the session resumption fails.
            /// </summary>
            internal async Task<ConnectedDevice> ReconnectDeviceAsync(CommissionedDevice commissionedDevice)
            {
                try
                {
                    _connection = ConnectionManager.CreateConnection(commissionedDevice.IpAddress, Constants.MATTER_PORT);
                    // A null connection is reported as a null device without any log entry.
                    if (_connection == null)
                    {
                        return null;
                    }
                    _result = await EstablishCaseResumeSessionAsync(
                        commissionedDevice.ResumptionId, commissionedDevice.SharedSecret, commissionedDevice.NodeId);
                    // If the handshake returned null, reading _result here throws, and the catch
                    // below turns that into a logged null return.
                    var controller = new ConnectedDevice(_result.EncryptionKeys, commissionedDevice, _result.SessionId, _exchangeManager, _connection, _result.ResumptionId);
                    // Subscribed only after the handshake handler has been removed, so from here
                    // on incoming frames reach the device instead of this manager.
                    _connection.DataReceived += controller.DataReceivedHandler();
                    return controller;
                }
                catch (Exception ex)
                {
                    Logger.Error("Matter/ControlManager",
                        nameof(ReconnectDeviceAsync),
                        $"Error Reconnecting to device: {commissionedDevice.FriendlyName}, {ex.Message}");
                    return null;
                }
            }

            /// <summary>
            /// Reconnects to a previously commissioned device using the
            /// persisted resumption ID and shared secret, returning the
            /// CASE result.
            /// </summary>
            internal async Task<CaseResult> RecoverDeviceAsync(CommissionedDevice commissionedDevice)
            {
                try
                {
                    _connection = ConnectionManager.CreateConnection(commissionedDevice.IpAddress, Constants.MATTER_PORT);
                    if (_connection == null)
                    {
                        return null;
                    }
                    // A failed handshake comes back as a null CaseResult, logged as a warning by
                    // the handshake method rather than as an error here.
                    return await EstablishCaseResumeSessionAsync(commissionedDevice.ResumptionId, commissionedDevice.SharedSecret, commissionedDevice.NodeId);
                }
                catch (Exception ex)
                {
                    Logger.Error("Matter/ControlManager",
                        nameof(RecoverDeviceAsync),
                        $"Error recovering device: {commissionedDevice.FriendlyName}, {ex.Message}");
                    return null;
                }
            }

            /// <summary>
            /// Precondition: _connection must already be non-null, because the subscription below
            /// runs outside the try block.
            /// </summary>
            internal async Task<CaseResult> EstablishCaseResumeSessionAsync(byte[] resumptionId, byte[] sharedSecret, ulong nodeId)
            {
                // Route incoming frames to the exchange manager while the handshake runs.
                EventHandler<DataReceivedEventArgs> handleIncomingFrameHandler = OnDataReceived;
                _connection.DataReceived += handleIncomingFrameHandler;
                try
                {
                    var caseResult = await new CaseResume().CaseResumption(_exchangeManager, _connection, resumptionId, sharedSecret, nodeId);
                    // Detaching before returning leaves the connection to the ConnectedDevice
                    // handler, so later frames are not also dispatched to this manager's exchange
                    // manager.
                    _connection.DataReceived -= handleIncomingFrameHandler;
                    return caseResult;
                }
                catch (Exception ex)
                {
                    // Detached on failure as well, so a failed attempt leaves no handshake handler
                    // attached to the connection.
                    _connection.DataReceived -= handleIncomingFrameHandler;
                    Logger.Warning("Matter/ControlManager",
                        nameof(EstablishCaseResumeSessionAsync),
                        $"Failed CASE handshake! {ex.Message}");
                    return null;
                }
            }

            private void HandleIncomingFrame(byte[] data)
            {
                try
                {
                    // Exceptions from frame processing are logged and swallowed here, so a bad
                    // frame does not propagate out of the DataReceived event.
                    _exchangeManager.HandleIncomingFrame(data);
                }
                catch (Exception ex)
                {
                    Logger.Error("Matter/ControlManager",
                        nameof(HandleIncomingFrame),
                        $"ControlManager: Error handling incoming frame: {ex}");
                }
            }

            /// <summary>
            /// Disposes the shared exchange manager and the currently held connection, the latter
            /// only if it implements IDisposable.
            /// </summary>
            public void ReleaseResources()
            {
                _exchangeManager?.Dispose();
                (_connection as IDisposable)?.Dispose();
            }

            /// <summary>
            /// Adapts the connection's event signature to HandleIncomingFrame and is attached only
            /// while a handshake runs.
            /// </summary>
            private void OnDataReceived(object sender, DataReceivedEventArgs e)
            {
                HandleIncomingFrame(e.Data);
            }
        }
}
