/*
 * Carries one request and its reply over an IConnection: SendRequestAsync sends the bytes and
 * awaits a TaskCompletionSource, which HandleResponse completes when the ExchangeManager routes a
 * reply here. A one-shot timer fails that wait with a TimeoutException and raises
 * OnTimeoutOccurred. Complete is the single shutdown path: it stops the timer, cancels any pending
 * wait and unregisters the exchange from its manager. Dispose runs Complete before it releases the
 * timer.
 */
using System;
using System.Threading.Tasks;
using System.Threading;
using System.Net.Sockets;
using Zenvatix.Matter.Core.Utilities.MessageFrames;
using Zenvatix.Matter.Core.Utilities.MessageFrames.ProtocolMessages;
using Zenvatix.Matter.Core.Connection.Protocol;
using Zenvatix.Matter.Core.Utilities;
using Zenvatix.Matter.Core.Pase.Connection.Transport;
using Zenvatix.Matter.Shared;
using System.Linq;
using System.Timers;

namespace Zenvatix.Matter.Core.Connection.Exchange
{
    public class Exchange : IDisposable
    {
        private const string MOD = "Matter/Exchange";
        private const int DEFAULT_TIMEOUT_MS = 25000;
        private const int DEFAULT_RETRY_COUNT = 3;

        private IConnection _connection;
        private readonly ushort _exchangeId;
        //TaskCompletionSource will return task on when connection has finished its task on other side
        private TaskCompletionSource<MessageFrame> _responseCompletion;
        /// <summary>
        /// AutoReset is false, so it fires at most once per start, on a thread-pool thread that can
        /// race with HandleResponse.
        /// </summary>
        private readonly System.Timers.Timer _timeoutTimer;
        public event Action OnTimeoutOccurred;

        public int MessageCounter { get; set; }
        public ushort ExchangeId
        {
            get => _exchangeId;
        }
        public IConnection Connection
        {
            get => _connection;
        }
        public bool IsCompleted
        {
            get => _completed;
        }
        public bool CanSendRequest
        {
            get => !_completed && !_disposed;
        }

        public TimeSpan Timeout { get; set; } = TimeSpan.FromMilliseconds(DEFAULT_TIMEOUT_MS);


        public int MaxRetries { get; set; } = DEFAULT_RETRY_COUNT;

        //Fields
        private ExchangeManager _exchangeManager;
        private bool _disposed = false;
        private bool _completed = false;
        private OpCodes[] _opCodes;
        public Exchange(IConnection connection, ushort exchangeId, ExchangeManager exchangeManager) : this(exchangeId)
        {
            // Complete calls RemoveExchange on the manager, so the manager must be set before the
            // exchange completes.
            _connection = connection ?? throw new ArgumentNullException(nameof(connection));
            _exchangeManager = exchangeManager;
        }

        /// <summary>
        /// An exchange that an initiator opens on an existing secure session; it is attached to
        /// the session's connection and exchange manager before its first message.
        /// </summary>
        public Exchange(ushort sessionId, ushort exchangeId, Role role, ProtocolInitiatorMethods initiatorMethod) : this(exchangeId)
        {
        }

        /// <summary>
        /// The countdown starts here, at construction; setting Interval in SendRequestAsync
        /// restarts it from the send.
        /// </summary>
        private Exchange(ushort exchangeId)
        {
            _exchangeId = exchangeId;
            _responseCompletion = new TaskCompletionSource<MessageFrame>();

            //Start timeout timer
            _timeoutTimer = new System.Timers.Timer(DEFAULT_TIMEOUT_MS);
            _timeoutTimer.Elapsed += OnTimeout;
            _timeoutTimer.AutoReset = false;
            _timeoutTimer.Start();
            _opCodes = Array.Empty<OpCodes>();
        }

        /// <summary>
        /// Send a request and wait for response
        /// </summary>
        public async Task<MessageFrame> SendRequestAsync(byte[] request, params OpCodes[] opCodes)
        {
            _opCodes = opCodes;
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));

            }

            ThrowIfDisposed();

            if (_completed)
            {
                Logger.Warning(MOD, "SendRequestAsync", $"Exchange {_exchangeId}: Cannot send request - exchange has already completed");
                throw new Exception("Exchange has already completed");
            }


            try
            {

                // A fresh source for each request keeps an earlier reply from satisfying this
                // wait; a reply that arrives before this assignment completes the old source and
                // is lost.
                _responseCompletion = new TaskCompletionSource<MessageFrame>();
                // Each request gets the configured timeout, counted from its send.
                _timeoutTimer.Interval = Timeout.TotalMilliseconds;
                await _connection.SendAsync(request);
                
  
                //Commissioning complete cancellation
                if (opCodes.Contains(OpCodes.MRP_STANDALONE_ACK))
                {
                    // A standalone acknowledgement expects no reply: the wait is cancelled and the
                    // exchange disposed, so the await below throws OperationCanceledException and
                    // the method returns null.
                    _responseCompletion.TrySetCanceled();
                    Dispose();
                }
                // Resumes with a routed frame, with a TimeoutException from the timer (caught
                // below, giving null) or with cancellation from Complete.
                var response = await _responseCompletion.Task;


                return response;
            }
            catch (OperationCanceledException)
            {
                //Commissioning Complete
                Complete();
                return null;
            }
            catch (Exception ex)
            {
                Logger.Warning(MOD, "SendRequestAsync", $"Error sending request: {ex}");
                Complete();

                return null;
            }
        }

        public bool HandleResponse(byte[] response)
        {
            Logger.Debug(MOD, "HandleResponse", $"Exchange {_exchangeId}: Handling response");
            MessageFrame frame = new MessageFrame(response);
            bool unsecuredSession = false;

            if (System.BitConverter.ToUInt16(frame.SessionId, 0) != 0)
            {
                unsecuredSession = true;
            }
            else
            {

                // Decoding fills ProtocolOpcode, which the filter below reads.
                frame.Payload.DecodePayload(frame.Payload.FullPayloadBytes);
            }

            OpCodes opCode = (OpCodes)frame.Payload.ProtocolOpcode;
            /*
             * This method checks if opcode of response matches expected opcode
             * frames with a non-zero session id are not checked and will be accepted always
             */
            if (_completed)
            {
                return false;
            }

            Logger.Debug(MOD, "HandleResponse", $"Exchange {_exchangeId}: Handling response");

            // Example: after SendRequestAsync(req, A, B), a session-zero frame with opcode B is
            // accepted and one with opcode C returns false.
            if (_opCodes.Contains(opCode) | unsecuredSession)
            {

                // If the source is already done, by a timeout or an earlier reply, the frame is
                // dropped but true is still returned.
                _responseCompletion.TrySetResult(frame);
                return true;


            }
            else
            {

                return false;
            }
        }
        /// <summary>
        /// There is no opcode or session check here: any frame the manager routes in completes the
        /// wait.
        /// </summary>
        public bool HandleResponse(MessageFrame frame)
        {

            if (_completed)
            {
                return false;
            }

            Logger.Debug(MOD, "HandleResponse", $"Exchange {_exchangeId}: Handle response Frame");
            _responseCompletion.TrySetResult(frame);
            return true;

        }
        /// <summary>
        /// Complete the exchange and cleanup resources
        /// </summary>
        public void Complete()
        {
            // Idempotent, so timeout, failure and Dispose can each call it.
            if (_completed)
            {
                return;
            }

            _completed = true;
            _timeoutTimer.Stop();

            _responseCompletion?.TrySetCanceled();
            _exchangeManager.RemoveExchange(ExchangeId);
            Logger.Debug(MOD, "Complete", $"Exchange {_exchangeId}: Completed");



        }

        /// <summary>
        /// Dispose resources
        /// </summary>
        public void Dispose()
        {


            if (_disposed)
            {
                return;
            }

            _disposed = true;
            Complete();




            _responseCompletion?.TrySetException(new ObjectDisposedException(nameof(Exchange)));
            _timeoutTimer.Elapsed -= OnTimeout;
            _timeoutTimer.Dispose();
            Logger.Debug(MOD, "Dispose", $"Exchange {_exchangeId}: Disposed");
        }
        private void OnTimeout(object state, ElapsedEventArgs e)
        {
            if (_completed)
            {
                return;
            }
            Logger.Warning(MOD, "OnTimeout", $"Exchange {_exchangeId}: Timeout after {Timeout.TotalMilliseconds}ms");

            // Setting the exception before Complete makes the waiter see a TimeoutException rather
            // than a cancellation; Complete's TrySetCanceled then has no effect.
            _responseCompletion.TrySetException(new TimeoutException($"Exchange {_exchangeId} timed out"));
            OnTimeoutOccurred?.Invoke();

            Complete();
        }

        /// <summary>
        /// Routes this exchange's replies through the manager and sends on the connection.
        /// </summary>
        internal void Attach(IConnection connection, ExchangeManager exchangeManager)
        {
            // Replaces any earlier connection and manager; AddExchange then overwrites
            // MessageCounter with the manager's current value.
            _connection = connection;
            _exchangeManager = exchangeManager;
            exchangeManager.AddExchange(this);
        }

        /// <summary>
        /// The manager's counter advances too, but the value returned is this exchange's own
        /// counter before the increment: with MessageCounter 10 it returns 10 and leaves 11.
        /// </summary>
        public uint GetNextMessageCounter()
        {
            _exchangeManager.GetNextMessageCounter();
            // Past int.MaxValue the int wraps to int.MinValue, which the uint cast reads as
            // 2147483648, so the returned values stay consecutive.
            return (uint)MessageCounter++;
        }

        public void ChangeMessageCounter(uint counter)
        {

            // A counter above int.MaxValue is stored as a negative int, e.g. 3000000000 as
            // -1294967296, and the uint cast in GetNextMessageCounter restores it.
            _exchangeManager.SetMessageCounter((int)counter);
            MessageCounter = (int)counter;
        }
        private void ThrowIfDisposed()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(nameof(Exchange));
            }


        }

    }
}
