/*
 * Carries one transport error to ConnectionError subscribers: the exception, the connection that
 * raised it, whether the sender marked it recoverable, and when the args were built.
 */
using Zenvatix.Matter.Core.Pase.Connection.Transport;
using System;

namespace Zenvatix.Matter.Core.Pase.Connection.Events
{
    /// <summary>
    /// Connection Error Event created when received in connection
    /// </summary>
    public class ConnectionErrorEventArgs : EventArgs
    {
        /// <summary>
        /// Error Message
        /// </summary>
        public Exception Error { get; }
        /// <summary>
        /// Connection Object for error
        /// </summary>
        public IConnection Connection { get; }
        /// <summary>
        /// Time to say error occured
        /// </summary>
        public DateTime ErrorAt { get; }
        /// <summary>
        /// Is Error recoverable
        /// </summary>
        public bool IsRecoverable { get; }

        /// <summary>
        /// Constructor for Connection Error Event
        /// </summary>
        /// <param name="error">Error meesage generated</param>
        /// <param name="connection">Connection where error occured</param>
        /// <param name="isRecoverable">Can error be recoverable default: false</param>
        public ConnectionErrorEventArgs(Exception error, IConnection connection, bool isRecoverable = false)
        {
            Error = error ?? throw new ArgumentNullException(nameof(error));
            Connection = connection ?? throw new ArgumentNullException(nameof(connection));
            // UdpConnection passes true for send and receive failures and leaves it false for
            // connect and disconnect failures.
            IsRecoverable = isRecoverable;
            // UTC time of construction, which in UdpConnection is when the event is raised, not
            // when the exception was thrown.
            ErrorAt = DateTime.UtcNow;
        }
    }
}
