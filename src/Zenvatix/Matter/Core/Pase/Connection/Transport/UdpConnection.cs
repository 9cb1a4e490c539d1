/*
 * Sends and receives Matter datagrams over UDP behind IConnection. It either creates its own
 * UdpClient, bound to an OS-chosen port and connected to the remote endpoint, or wraps a client
 * passed in and is then Connected at once. A background loop, started by ConnectAsync or the first
 * SendAsync, reads datagrams and raises DataReceived for each until StopReceiving cancels it.
 * State transitions and failures are raised as ConnectionStateChanged and ConnectionError events.
 * Outgoing datagrams are capped at MaxTransmissionUnit bytes.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using Zenvatix.Matter.Core.Pase.Connection.Events;
using Zenvatix.Matter.Core.Utilities;
using Zenvatix.Matter.Shared;

namespace Zenvatix.Matter.Core.Pase.Connection.Transport
{
    /// <summary>
    /// UDP implementation of Matter connection
    /// </summary>
    public class UdpConnection : IConnection
    {

        private const string MOD = "Matter/UdpConnection";
        /// <summary>
        /// SendAsync rejects anything longer: a 1281-byte datagram throws ArgumentException.
        /// </summary>
        private const int DEFAULT_UDP_MTU = 1280; // IPv6 minimum MTU
        private const int RECEIVE_BUFFER_SIZE = 4096;
        /// <summary>
        /// Used as the upper bound on how long Dispose waits for DisconnectAsync.
        /// </summary>
        private const int CONNECT_TIMEOUT_MS = 5000;


        private UdpClient? _udpClient;
        private readonly EndPoint _remoteEndPoint;
        private EndPoint? _localEndPoint;
        /// <summary>
        /// Non-null once a receive loop has been started; StartReceiving treats it as the
        /// already-receiving flag and StopReceiving clears it.
        /// </summary>
        private CancellationTokenSource? _receiveCancellationTokenSource;
        private Task? _receiveTask;


        private readonly object _lockObject = new();
        private ConnectionState _state = ConnectionState.Disconnected;
        private bool _disposed = false;
        /// <summary>
        /// Holds the array raised last; OnFrameReceived compares against it by reference.
        /// </summary>
        private byte[] _lastPacket;

        private List<byte[]> _receivedPackets = new();
        /// <summary>
        /// Is Connection state Connected
        /// </summary>
        public bool Connected => _state == ConnectionState.Connected;
        /// <summary>
        /// Remote Endpoint of UDP Connection
        /// </summary>
        public EndPoint RemoteEndPoint => _remoteEndPoint;
        /// <summary>
        /// Local Endpoint of UDP Connection
        /// </summary>
        public EndPoint? LocalEndPoint => _localEndPoint;
        /// <summary>
        /// Max Transmission Unit IPv6
        /// </summary>
        public int MaxTransmissionUnit => DEFAULT_UDP_MTU;



        /// <summary>
        /// Connection fire event when data is received
        /// </summary>
        public event EventHandler<DataReceivedEventArgs>? DataReceived;
        /// <summary>
        /// Connection fire event connection state is changed
        /// </summary>
        public event EventHandler<ConnectionStateChangedEventArgs>? ConnectionStateChanged;
        /// <summary>
        /// Connection fire event when error occurs 
        /// </summary>
        public event EventHandler<ConnectionErrorEventArgs>? ConnectionError;

        /// <summary>
        /// Create UDP with clinet EndPoint
        /// </summary>
        public UdpConnection(EndPoint remoteEndPoint)
        {
            // Starts Disconnected with no client; ConnectAsync must succeed before SendAsync is
            // allowed.
            _remoteEndPoint = remoteEndPoint ?? throw new ArgumentNullException(nameof(remoteEndPoint));
        }
        public UdpConnection(UdpClient? udpClient, EndPoint remoteEndPoint) { 
            // A supplied client is treated as already connected: the state becomes Connected at
            // once without starting the receive loop, which the first SendAsync starts. The state
            // event fires here, before any handler can subscribe.
            _udpClient = udpClient ?? throw new ArgumentNullException(nameof(udpClient));
            _remoteEndPoint = remoteEndPoint ?? throw new ArgumentNullException(nameof(remoteEndPoint));
            _localEndPoint = _udpClient.Client.LocalEndPoint;
            ChangeState(ConnectionState.Connected);
            _lastPacket = Array.Empty<byte>();
        }


        /// <summary>
        /// UDP Cehck
        /// </summary>
        public void ConnectAsync()
        {
            // Synchronous despite its name; it returns once the socket is set up.
            ThrowIfDisposed();


            lock (_lockObject)
            {
                if (_state != ConnectionState.Disconnected)
                {
                    throw new InvalidOperationException($"Cannot connect when state is {_state}");
                }

                // Moving to Connecting inside the lock makes a second concurrent call throw
                // instead of creating another client.
                ChangeState(ConnectionState.Connecting);
            }

            try
            {
                if (_udpClient == null)
                {
                    _udpClient = new UdpClient();

                    if (_remoteEndPoint is IPEndPoint ipEndPoint)
                    {
                        // Binds to the wildcard address of the remote's family on port 0, so the
                        // OS picks the port; Connect then fixes the default destination that
                        // SendAsync relies on.
                        _udpClient = new UdpClient(new IPEndPoint(
                            ipEndPoint.AddressFamily == AddressFamily.InterNetworkV6
                                ? IPAddress.IPv6Any
                                : IPAddress.Any,
                            0));

                        _udpClient.Connect(ipEndPoint);
                        _localEndPoint = (IPEndPoint)_udpClient.Client.LocalEndPoint!;
                    }
                    else
                    {
                        // Other endpoint types, such as a DnsEndPoint, go to the catch below: the
                        // state becomes Error, ConnectionError is raised and the exception is
                        // rethrown.
                        throw new NotSupportedException($"Endpoint type {_remoteEndPoint.GetType()} not supported");
                    }
                }

                StartReceiving();
                ChangeState(ConnectionState.Connected);
            }
            catch (Exception ex)
            {
                ChangeState(ConnectionState.Error);
                OnConnectionError(ex);
                throw;
            }

        }
        /// <summary>
        /// UDP
        /// </summary>
        public async Task DisconnectAsync()
        {
            // Returns quietly when already down, so calling Dispose after DisconnectAsync does
            // nothing more.
            if (_state == ConnectionState.Disconnected || _state == ConnectionState.Disconnecting)
            {
                return;
            }

            ChangeState(ConnectionState.Disconnecting);

            try
            {
                // The one-second wait in StopReceiving can run out while the loop is still blocked
                // in ReceiveAsync, which takes no token; closing and clearing the client below is
                // what ends that receive and fails the loop's null check.
                StopReceiving();

                if (_udpClient != null)
                {
                    _udpClient.Close();
                    _udpClient.Dispose();
                    _udpClient = null;
                }

                ChangeState(ConnectionState.Disconnected);
            }
            catch (Exception ex)
            {
                ChangeState(ConnectionState.Error);
                OnConnectionError(ex);
            }

            await Task.CompletedTask;
        }
        /// <summary>
        /// UDP
        /// </summary>
        public async Task SendAsync(byte[] data)
        {
            ThrowIfDisposed();

            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            if (_state != ConnectionState.Connected)
            {
                throw new InvalidOperationException($"Cannot send when state is {_state}");
            }


            try
            {
                // The size check sits inside the try, so an oversized datagram is also raised as a
                // recoverable ConnectionError before it is rethrown.
                if (data.Length > MaxTransmissionUnit)
                {
                    throw new ArgumentException($"Data length {data.Length} exceeds MTU {MaxTransmissionUnit}");
                }

                // This overload takes no destination, so the client must already be connected to
                // the remote endpoint.
                await _udpClient!.SendAsync(data, data.Length);
                Logger.Debug(MOD, "SendAsync", $"UdpConnection: Sent {data.Length} bytes to {RemoteEndPoint}");
                // Starts the receive loop on the first send for a supplied client; later calls
                // return at once.
                StartReceiving();
                Logger.Debug(MOD, "SendAsync", $"Listener task status: {_receiveTask.Status}");

            }
            catch (Exception ex)
            {
                OnConnectionError(ex, isRecoverable: true);
                throw;
            }

        }
        /// <summary>
        /// UDP
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }

            try
            {
                // Waits at most five seconds and swallows any failure, so _disposed is always set.
                DisconnectAsync().Wait(CONNECT_TIMEOUT_MS);
            }
            catch
            {
            }

            // From here on, ConnectAsync and SendAsync throw ObjectDisposedException.
            _disposed = true;
        }

        /// <summary>
        /// UDP Listener to receive frames from node
        /// </summary>
        private void StartReceiving()
        {

            try
            {
                Logger.Debug(MOD, "StartReceiving", $"ReceiveCancellationTokenSource null = {_receiveCancellationTokenSource == null}");
                //Already receiving
                if (_receiveCancellationTokenSource != null)
                {
                    return;
                }
                _receiveCancellationTokenSource = new CancellationTokenSource();
                Logger.Debug(MOD, "StartReceiving", $"Starting Receive Loop");
                // The loop runs on the thread pool; its task is kept so that StopReceiving can
                // wait for it.
                _receiveTask = Task.Run(async () =>
                {
                    await ReceiveLoop(_receiveCancellationTokenSource.Token);
                });
            }
            catch (Exception ex)
            {
                Logger.Error(MOD, "StartReceiving", $"exception happened on task run! {ex}");
            }
        }

        /// <summary>
        /// UDP
        /// </summary>
        private void StopReceiving()
        {
            if (_receiveCancellationTokenSource != null)
            {
                // Cancelling first lets the loop exit at its next check instead of starting
                // another receive.
                _receiveCancellationTokenSource.Cancel();
                _receiveCancellationTokenSource.Dispose();
                _receiveCancellationTokenSource = null;
            }

            if (_receiveTask != null)
            {
                try
                {
                    // Waits at most one second; a faulted or cancelled task surfaces as an
                    // exception, which is ignored here.
                    _receiveTask.Wait(1000);
                }
                catch
                {
                    // Task was cancelled
                }
                _receiveTask = null;
            }
        }
        /// <summary>
        /// UDP
        /// </summary>
        private async Task ReceiveLoop(CancellationToken cancellationToken)
        {
            var buffer = new byte[RECEIVE_BUFFER_SIZE];

            // Cancellation and a cleared client are only checked between receives, not during one.
            while (!cancellationToken.IsCancellationRequested && _udpClient != null)
            {
                try
                {
                    UdpReceiveResult result = await _udpClient.ReceiveAsync();
                    Logger.Debug(MOD, "ReceiveLoop", $"Completed receive: {result.Buffer != null}, {result.Buffer.Length != 0}");
                    // Empty datagrams are dropped.
                    if (result.Buffer != null && result.Buffer.Length > 0)
                    {
                        await ProcessReceivedData(result.Buffer, result.RemoteEndPoint);
                    }
                }
                catch (ObjectDisposedException ode)
                {
                    Logger.Error(MOD, "ReceiveLoop", $"Exception during ReceiveLoop: {ode}");
                    // A closed client ends the loop.
                    break;
                }
                catch (OperationCanceledException oce)
                {
                    Logger.Warning(MOD, "ReceiveLoop", $"ReceiveLoop cancelled: {oce}");
                    break;
                }
                catch (Exception ex)
                {
                    // Other failures are raised as recoverable, and the loop retries after 100 ms
                    // so that a lasting error does not spin. If cancellation arrives during that
                    // delay, Task.Delay throws outside any catch and the loop's task ends with
                    // that exception.
                    OnConnectionError(ex, isRecoverable: true);

                    // Add small delay before retrying
                    await Task.Delay(100, cancellationToken);
                }
            }
        }
        /// <summary>
        /// UDP
        /// </summary>
        private async Task ProcessReceivedData(byte[] data, EndPoint fromEndPoint)
        {
            try
            {
                Logger.Debug(MOD, "ProcessReceivedData", $"Received {data.Length} bytes");
                // The same array is passed as Data and RawData; the sender's endpoint is not used.
                OnFrameReceived(data, rawData: data);

            }
            catch (Exception ex)
            {
                // Exceptions thrown by DataReceived handlers also land here, so a failing handler
                // is reported as a recoverable error and the loop keeps receiving.
                Logger.Error(MOD, "ProcessReceivedData", "Error processing received data: " + ex.Message);
                OnConnectionError(ex, isRecoverable: true);

            }

            await Task.CompletedTask;
        }

        /// <summary>
        /// Change Connection State
        /// </summary>
        private void ChangeState(ConnectionState newState)
        {
            ConnectionState oldState;

            // The swap happens under the lock, but the event is raised after it, so handlers run
            // without holding the lock; an unchanged state raises nothing.
            lock (_lockObject)
            {
                oldState = _state;
                _state = newState;
            }

            if (oldState != newState)
            {
                Logger.Debug(MOD, "ProcessReceivedData", $"State changed from {oldState} to {newState}");
                OnConnectionStateChanged(oldState, newState);
            }
        }
        /// <summary>
        /// Raise event that data is received
        /// </summary>
        private void OnFrameReceived(byte[] data, byte[]? rawData = null)
        {
            // Reference comparison: UdpClient.ReceiveAsync returns a new array for each datagram,
            // so a repeated datagram with identical bytes is still raised; only the very same
            // array instance is suppressed.
            if(_lastPacket == data) { return; }
            _lastPacket = data;
            // Handlers run synchronously on the receive loop, so the next datagram is not read
            // until they return.
            DataReceived?.Invoke(this, new DataReceivedEventArgs(data, this, rawData));
        }
        /// <summary>
        /// Raise connection state is changed
        /// </summary>
        private void OnConnectionStateChanged(ConnectionState previousState, ConnectionState currentState)
        {
            ConnectionStateChanged?.Invoke(this, new ConnectionStateChangedEventArgs(previousState, currentState, this));
        }
        /// <summary>
        /// RaiseConnection Error Event
        /// </summary>
        private void OnConnectionError(Exception error, bool isRecoverable = false)
        {
            Logger.Error(MOD, "OnConnectionError", $"Error - {error}");
            ConnectionError?.Invoke(this, new ConnectionErrorEventArgs(error, this, isRecoverable));
        }
        public void ClearExchangePackets()
        {
            _receivedPackets = new List<byte[]>();
        }
        private void ThrowIfDisposed()
        {
            if (_disposed)
                throw new ObjectDisposedException(nameof(UdpConnection));
        }

    }




}
