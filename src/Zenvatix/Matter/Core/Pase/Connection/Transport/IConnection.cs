using System;
using System.Net;
using System.Threading.Tasks;
using Zenvatix.Matter.Core.Pase.Connection.Events;

namespace Zenvatix.Matter.Core.Pase.Connection.Transport
{
    /// <summary>
    /// Defines the interface for network connection operations used in the device commissioning process.
    /// </summary>
    /// <remarks>
    /// This interface provides the foundation for connection handling during device commissioning,
    /// abstracting the underlying transport layer (TCP/UDP) implementations.
    /// </remarks>
    public interface IConnection : IDisposable
    {
        /// <summary>
        /// Gets a value indicating whether the connection is currently active.
        /// </summary>
        bool Connected { get; }
        
        /// <summary>
        /// Gets the endpoint of the remote device.
        /// </summary>
        EndPoint RemoteEndPoint { get; }

        /// <summary>
        /// Gets the endpoint of the local device.
        /// </summary>
        EndPoint LocalEndPoint { get; }

        /// <summary>
        /// Gets the maximum transmission unit (MTU) size in bytes.
        /// </summary>
        int MaxTransmissionUnit { get; }

        /// <summary>
        /// Occurs when data is received from the remote device.
        /// </summary>
        event EventHandler<DataReceivedEventArgs> DataReceived;

        /// <summary>
        /// Occurs when the connection state changes.
        /// </summary>
        event EventHandler<ConnectionStateChangedEventArgs> ConnectionStateChanged;

        /// <summary>
        /// Occurs when a connection error is detected.
        /// </summary>
        event EventHandler<ConnectionErrorEventArgs> ConnectionError;


        /// <summary>
        /// Sends data to the connected device.
        /// </summary>
        /// <param name="data">The data to send.</param>
        /// <returns>A task representing the asynchronous send operation.</returns>
        Task SendAsync(byte[] data);

        /// <summary>
        /// Establishes a connection to the specified remote device.
        /// </summary>
        void ConnectAsync();

        /// <summary>
        /// Clears all exchange packets from the connection buffer.
        /// </summary>
        void ClearExchangePackets();

        /// <summary>
        /// Terminates the connection to the remote device.
        /// </summary>
        /// <returns>A task representing the asynchronous disconnect operation.</returns>
        Task DisconnectAsync();
    }
}
