/*
 * Sets up PASE and CASE secure sessions for this controller over a given connection, and routes
 * incoming frames to that connection's exchange manager. Each establish call records the exchange
 * manager for the connection, takes a local session ID, builds a session context and subscribes
 * the shared frame handler. It then runs the handshake and returns its result, or null if anything
 * throws. Data events look up the exchange manager by the sending connection and pass it the
 * frame; exceptions there are logged, not rethrown. The connection table and the session ID
 * counter are static, so all callers share them.
 */
using System;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

using Zenvatix.Matter.Core.Commissioning.Case;
using Zenvatix.Matter.Core.Commissioning.Case.Status;
using Zenvatix.Matter.Core.Commissioning.OperationalCredentials;
using Zenvatix.Matter.Core.Commissioning.Pase;
using Zenvatix.Matter.Core.Commissioning.Pase.Status;
using Zenvatix.Matter.Core.Connection.Exchange;
using Zenvatix.Matter.Core.Pase.Connection.Events;
using Zenvatix.Matter.Core.Pase.Connection.Session;
using Zenvatix.Matter.Core.Pase.Connection.Transport;
using Zenvatix.Matter.Shared;

namespace Zenvatix.Matter.Core.Connection.Session
{
    public static class SessionManager    
    {
        private const string MOD = "Matter/SessionManager";

        /// <summary>
        /// Each connection's exchange manager, the one passed in with it most recently; incoming
        /// frames go to the exchange manager of the connection they came on.
        /// </summary>
        private static readonly ConditionalWeakTable<IConnection, ExchangeManager> _exchangeManagers = new ConditionalWeakTable<IConnection, ExchangeManager>();

        /// <summary>
        /// Guards _nextSessionId so concurrent establish calls never receive the same ID.
        /// </summary>
        private static readonly object _lockObject = new object();
        /// <summary>
        /// Being a ushort, this wraps to 0 after 65535, and GetNextSessionId skips that 0.
        /// </summary>
        private static ushort _nextSessionId = 1; // Start from 1
        
        // The Node ID of this controller
        private const ulong SOURCE_NODE_ID = 14893586904035559047UL;

        /// <summary>
        /// Failures are reported as a null result rather than as an exception, so callers must
        /// check for null.
        /// </summary>
        public static async Task<PaseResult> EstablishPaseSessionAsync(ExchangeManager exchangeManager, IConnection connection, IPAddress ipAddress, ushort port, string passcode)
        {
            // Registered before the handler is attached and before the handshake, so frames
            // arriving mid-handshake already find their exchange manager. AddOrUpdate replaces any
            // earlier manager for the same connection.
            _exchangeManagers.AddOrUpdate(connection, exchangeManager);

            // Assign Local Session ID
            ushort sessionId = GetNextSessionId();
            
            // Create SessionContext
            var session = new SessionContext(
                ipAddress, 
                port, 
                connection, 
                sessionId, 
                SessionType.Pase,
                  SOURCE_NODE_ID
            );

            // The handler is attached once per connection, so a connection reused for several
            // sessions still passes each frame to HandleIncomingFrame once.
            connection.DataReceived -= OnDataReceived;
            connection.DataReceived += OnDataReceived;

            try
            {
                PaseManager paseManager = new PaseManager();
                PaseResult result = await paseManager.PaseHandshake(exchangeManager, connection, passcode);

                // Reads result.EncryptionKeys, so a null result or null keys throw here and end in
                // the catch, which returns null as for a failed handshake.
                Logger.Debug(MOD, "EstablishPaseSessionAsync", $"Finished PASE handshake: {result.EncryptionKeys.DeviceAttestationChallenge.Length}");

                return result;
            }
            catch (Exception e)
            {
                Logger.Warning(MOD, "EstablishPaseSessionAsync", $"Failed PASE handshake! {e}");
                return null;
            }
        }

        /// <summary>
        /// Follows the same order as the PASE path, with the node certificate passed to the CASE
        /// handshake.
        /// </summary>
        public static async Task<CaseResult> EstablishCaseSessionAsync(ExchangeManager exchangeManager, IConnection connection, IPAddress ipAddress, ushort port, NodeOperationalCertificate certificate)
        {
            _exchangeManagers.AddOrUpdate(connection, exchangeManager);

            ushort sessionId = GetNextSessionId();
            var session = new SessionContext(
                ipAddress, 
                port, 
                connection, 
                sessionId, 
                SessionType.Case,
                SOURCE_NODE_ID
            );

            // The same remove-then-add as the PASE path, so each frame is still handled once even
            // when both session types share a connection.
            connection.DataReceived -= OnDataReceived;
            connection.DataReceived += OnDataReceived;

            try
            {
                CaseManager caseManager = new CaseManager();
                CaseResult result = await caseManager.CaseHandshake(certificate, exchangeManager, connection);

                return result;
            }
            catch (Exception e)
            {
                Logger.Warning(MOD, "EstablishCaseSessionAsync", $"Failed CASE handshake! {e}");
                return null;
            }
        }

        /// <summary>
        /// The event must be raised with the connection as sender, since the cast happens outside
        /// any try block.
        /// </summary>
        private static void OnDataReceived(object sender, DataReceivedEventArgs args)
        {
            _exchangeManagers.TryGetValue((IConnection)sender, out var exchangeManager);
            HandleIncomingFrame(exchangeManager, args.Data);
        }

        /// <summary>
        /// A true return means the exchange manager consumed the frame; false returns with nothing
        /// else done. Exceptions are logged so they never propagate back into the connection's
        /// event raiser.
        /// </summary>
        private static void HandleIncomingFrame(ExchangeManager exchangeManager, byte[] frame)
        {
            try
            {
                if (exchangeManager.HandleIncomingFrame(frame))
                {
                    return;
                }
            }
            catch (Exception e)
            {
                Logger.Error(MOD, "EstablishPaseSessionAsync", $"SessionManager: Error handling incoming frame: {e}");
            }
        }

        /// <summary>
        /// Example: after 65535 is returned, the counter becomes 0. The next call resets it to 1
        /// and returns 1, leaving the counter at 2.
        /// </summary>
        private static ushort GetNextSessionId()
        {
            lock (_lockObject)
            {
                if (_nextSessionId == 0) _nextSessionId = 1; // Ensure we don't use 0
                ushort next = _nextSessionId;
                _nextSessionId = (ushort)(_nextSessionId + 1); 
                return next;
            }
        }
    }
}
