/*
 * Creates, registers and routes the exchanges of a connection. Exchanges live in a concurrent
 * dictionary keyed by exchange id. Incoming frames are looked up there and handed to that
 * exchange's HandleResponse, and each exchange calls RemoveExchange when it completes. Exchange
 * ids and the shared message counter both start at random values; ids advance under a lock, and
 * the counter is copied into each exchange as it is registered. Dispose disposes every exchange
 * still registered.
 */
using System;
using System.Collections.Concurrent;
using Zenvatix.Matter.Core.Pase.Connection.Transport;
using Zenvatix.Matter.Core.Utilities.MessageFrames;
using Zenvatix.Matter.Shared;
namespace Zenvatix.Matter.Core.Connection.Exchange
{
    /// <summary>
    /// Manages Matter protocol exchanges with proper ID generation and lifecycle management
    /// </summary>
    /// 
    public class ExchangeManager : IDisposable
    {

        /// <summary>
        /// Last id handed out by NewExchangeId; RestartExchange and the byte-array
        /// HandleIncomingFrame reuse it.
        /// </summary>
        ushort _exchangeId;
        int _messageCounter;
        private const string MOD = "Matter/Exchange";
        private const int MAX_COUNTER = int.MaxValue;
        /// <summary>
        /// Seeds stay below 64535, leaving at least 1001 increments before the ushort wraps: a seed
        /// of 64534 reaches 65535 after 1001 calls and 0 on the next.
        /// </summary>
        private const int MAX_EXCHANGE_ID = ushort.MaxValue - 1000;

        private readonly ConcurrentDictionary<ushort, Exchange> _activeExchanges = new();
        private readonly object _lockObject = new();
        private IConnection _connection;

        private bool _disposed = false;
        public event Action OnExchangeTimeout;

        public ExchangeManager()
        {
            Random rnd = new Random();
            _exchangeId = (ushort)rnd.Next( MAX_EXCHANGE_ID);
            _messageCounter = rnd.Next(MAX_COUNTER);
        }

        /// <summary>
        /// Create a new exchange with unique exchange ID
        /// </summary>
        public Exchange CreateExchange(IConnection connection)
        {

            // If the new id is still registered, as can happen after a wrap, TryAdd fails silently
            // and the exchange is returned unregistered, so no replies reach it.
            var exchangeId = NewExchangeId();
            var exchange = new Exchange(connection, exchangeId, this);
            // Forwards the exchange's timeout, raised on a timer thread, to this manager's
            // subscribers.
            exchange.OnTimeoutOccurred += () => { OnExchangeTimeout?.Invoke(); };
            exchange.MessageCounter = _messageCounter; // Initialize message counter
            _activeExchanges.TryAdd(exchangeId, exchange);
            return exchange;
        }
        /// <summary>
        /// Use When Exchange Fails and Retried
        /// </summary>
        public Exchange RestartExchange(IConnection connection)
        {
            // Reuses the last id without advancing it, so the previous exchange with that id must
            // already be removed or TryAdd fails. This exchange's timeouts are not forwarded to
            // OnExchangeTimeout.
            var lastId = _exchangeId;
            var exchange = new Exchange(connection, lastId, this);
            exchange.MessageCounter = _messageCounter; // Initialize message counter
            _activeExchanges.TryAdd(lastId, exchange);
            return exchange;
        }

        public Exchange JoinExchange(IConnection connection, ushort exchangeId)
        {
            // Uses the caller's id as given, with the same silent failure if that id is already
            // registered.
            var exchange = new Exchange(connection, exchangeId, this);
            exchange.MessageCounter = _messageCounter; // Initialize message counter
            _activeExchanges.TryAdd(exchangeId, exchange);
            return exchange;
        }
        /// <summary>
        /// Adds an exchange made elsewhere, so that its replies are routed to it
        /// </summary>
        internal void AddExchange(Exchange exchange)
        {
            exchange.MessageCounter = _messageCounter;
            _activeExchanges.TryAdd(exchange.ExchangeId, exchange);
        }

        /// <summary>
        /// Remove a completed or failed exchange
        /// </summary>
        public void RemoveExchange(ushort exchangeId)
        {

            _activeExchanges.TryRemove(exchangeId, out _);
        }

        /// <summary>
        /// Pass a raw frame to the most recently created exchange
        /// </summary>
        public bool HandleIncomingFrame(byte[] frame)
        {
        
            // The frame's own exchange id is not read; the id last handed out is used, even if
            // that exchange has been removed.
            ushort exchangeId = _exchangeId;


            if (_activeExchanges.TryGetValue(exchangeId, out var exchange))
            {
                return exchange.HandleResponse(frame);
            }

            Logger.Debug(MOD, "HandleIncomingFrame", $"ExchangeManager: No exchange found for ExchangeID {exchangeId}");

            return false;

        }
        public bool HandleIncomingFrame(MessageFrame frame)
        {
            // Reads the exchange id from the payload header with BitConverter, which uses the
            // machine's byte order.
            ushort exchangeId = BitConverter.ToUInt16(frame.Payload.ExchangeId, 0);
        

            if (_activeExchanges.TryGetValue(exchangeId, out var exchange))
            {
                return exchange.HandleResponse(frame);
            }
            Logger.Debug(MOD, "HandleIncomingFrame", $"ExchangeManager: No exchange found for ExchangeID {exchangeId}");
            return false;
        }

        /// <summary>
        /// Check if exchange exists
        /// </summary>
        public bool HasExchange(ushort exchangeId)
        {
            return _activeExchanges.ContainsKey(exchangeId);
        }

        //Add for updating TCP conenctions
        public void SetConnection(IConnection connection)
        {
            _connection = connection;
        }
        public int GetActiveExchangeCount()
        {
            return _activeExchanges.Count;
        }

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }

            // Dispose all active exchanges
            foreach (var exchange in _activeExchanges.Values)
            {
                // Each Dispose calls Complete, which removes the exchange from this dictionary
                // during the loop; ConcurrentDictionary enumeration tolerates that.
                exchange.Dispose();
            }
            _activeExchanges.Clear();

            _disposed = true;
            
        }
        public ushort NewExchangeId()
        {
            lock (_lockObject)
            {
                _exchangeId++;

                return _exchangeId;
            }
        }

        public uint GetNextMessageCounter()
        {

            // Returns the value before incrementing; at int.MaxValue the int wraps to
            // int.MinValue, which the uint cast reads as 2147483648.
            return (uint)_messageCounter++;


        }
        public void SetMessageCounter(int counter)
        {
            _messageCounter  = counter;
        }

    }

}
