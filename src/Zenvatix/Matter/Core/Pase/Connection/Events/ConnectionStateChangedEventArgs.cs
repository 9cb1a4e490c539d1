/*
 * Describes one state transition of a connection for ConnectionStateChanged subscribers, with the
 * previous and current states, the connection and the UTC time the args were created.
 */
using Zenvatix.Matter.Core.Pase.Connection.Transport;
using System;

namespace Zenvatix.Matter.Core.Pase.Connection.Events
{
    /// <summary>
    /// Connection State Change Event Generated when received in connection
    /// </summary>
    public class ConnectionStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Old Connection State
        /// </summary>
        public ConnectionState PreviousState { get; }
        /// <summary>
        /// New COnnection State
        /// </summary>
        public ConnectionState CurrentState { get; }
        /// <summary>
        /// Connection State
        /// </summary>
        public IConnection Connection { get; }
        /// <summary>
        /// Time StampThat State was Changed
        /// </summary>
        public DateTime ChangedAt { get; }

        /// <summary>
        /// Constructor to create new connection state changed event args
        /// </summary>
        /// <param name="previousState"></param>
        /// <param name="currentState"></param>
        /// <param name="connection"></param>
        public ConnectionStateChangedEventArgs(ConnectionState previousState, ConnectionState currentState, IConnection connection)
        {
            // The two states are not compared here; UdpConnection raises the event only when they
            // differ.
            PreviousState = previousState;
            CurrentState = currentState;
            Connection = connection ?? throw new ArgumentNullException(nameof(connection));
            // Taken at construction, just after UdpConnection has swapped its state.
            ChangedAt = DateTime.UtcNow;
        }
    }
}
