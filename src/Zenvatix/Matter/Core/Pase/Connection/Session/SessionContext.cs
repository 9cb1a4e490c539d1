/*
 * Holds what is known about one session on a connection: local and remote session ids, type,
 * security flag, node ids, peer address and timestamps. Only the connection is required, and every
 * value except CreatedAt can change after construction.
 */
using System;
using System.Net;
using Zenvatix.Matter.Core.Pase.Connection.Transport;
using Zenvatix.Matter.Shared;

namespace Zenvatix.Matter.Core.Pase.Connection.Session
{
    /// <summary>
    /// Session Context to track Secure Channel sessions
    /// </summary>
    public class SessionContext
    {
        private const ushort UNSECURED_SESSION_ID = 0;

        public IConnection Connection { get; }
        public ushort LocalSessionId { get; set; }
        public ushort RemoteSessionId { get; set; }
        public bool IsSecure { get; set; }
        public SessionType Type { get; set; }
        public DateTime CreatedAt { get; }
        public DateTime LastUsedAt { get; set; }
        /// <summary>
        /// Holds the default DateTime value until PaseSuccess records the current UTC time.
        /// </summary>
        public DateTime PaseSuccessAt { get; set; }
        /// <summary>
        /// Reads the connection's Connected flag on each call instead of caching it.
        /// </summary>
        public bool IsActive => Connection?.Connected ?? false;
        public ulong SourceNodeId { get; set; }
        public ulong ResponderNodeId { get; set; }
        public bool Initiator {  get; set; }

        public IPAddress IPAddress { get; set; }

        public int Port { get; set; }

        public SessionContext(IPAddress iPAddress,int port, IConnection connection, ushort localSessionId, SessionType type, ulong sourceNodeId)
        {
            IPAddress = iPAddress;
            Port = port;
            Connection = connection ?? throw new ArgumentNullException(nameof(connection));
            LocalSessionId = localSessionId;
            Type = type;
            SourceNodeId = sourceNodeId;
            CreatedAt = DateTime.UtcNow;
            LastUsedAt = DateTime.UtcNow;

            // PASE sessions start unsecured, with the remote session id set to 0.
            if (type == SessionType.Pase)
            {
                IsSecure = false;
                RemoteSessionId = UNSECURED_SESSION_ID;
            }
        }

        /// <summary>
        /// Updates last used timestamp
        /// </summary>
        public void Touch()
        {
            // Refreshes LastUsedAt to the current UTC time; CreatedAt is never changed.
            LastUsedAt = DateTime.UtcNow;
        }
        public void PaseSuccess()
        {
            PaseSuccessAt = DateTime.UtcNow;
        }
        /// <summary>
        /// Gets the remote endpoint from the underlying connection
        /// </summary>
        public System.Net.EndPoint? GetRemoteEndPoint()
        {
            return Connection?.RemoteEndPoint;
        }

        /// <summary>
        /// Gets the local endpoint from the underlying connection
        /// </summary>
        public System.Net.EndPoint? GetLocalEndPoint()
        {
            return Connection?.LocalEndPoint;
        }

        public override string ToString()
        {
            var secure = IsSecure ? "Secure" : "Unsecured";
            // Example: local 5, remote 0, PASE, not secure and disconnected gives Session[Local:
            // 5, Remote: 0, Type: Pase, Unsecured, Active: False].
            return $"Session[Local: {LocalSessionId}, Remote: {RemoteSessionId}, Type: {Type}, {secure}, Active: {IsActive}]";
        }

    }
}
