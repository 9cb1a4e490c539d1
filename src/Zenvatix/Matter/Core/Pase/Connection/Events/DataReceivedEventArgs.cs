/*
 * Carries one received datagram to DataReceived subscribers, along with its connection and receive
 * time.
 */
using Zenvatix.Matter.Core.Pase.Connection.Transport;
using System;

namespace Zenvatix.Matter.Core.Pase.Connection.Events
{
    /// <summary>
    /// Event fired when data is received
    /// </summary>
    public class DataReceivedEventArgs : EventArgs
    {
        public byte[] Data { get; }
        public IConnection Connection { get; }
        /// <summary>
        /// Optional; UdpConnection passes the same array as Data, so both refer to one buffer.
        /// </summary>
        public byte[]? RawData { get; }
        public DateTime ReceivedAt { get; }

        /// <summary>
        /// Contsructor for DataReceivedEventArgs
        /// </summary>
        /// <param name="data"></param>
        /// <param name="connection"></param>
        /// <param name="rawData"></param>
        public DataReceivedEventArgs(byte[] data, IConnection connection, byte[]? rawData = null)
        {
            Data = data ?? throw new ArgumentNullException(nameof(data));
            Connection = connection ?? throw new ArgumentNullException(nameof(connection));
            RawData = rawData;
            ReceivedAt = DateTime.UtcNow;
        }
    }
}
