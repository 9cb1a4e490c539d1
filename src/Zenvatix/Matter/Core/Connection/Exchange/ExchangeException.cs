/*
 * Exception type for exchange failures, carrying a message and optionally the exception that
 * caused it.
 */
using System;

namespace Zenvatix.Matter.Core.Connection.Exchange
{
    public class ExchangeException : Exception
    {

        public ExchangeException(string message) : base(message) { }
        public ExchangeException(string message, Exception innerException) : base(message, innerException) { }
    }


}
