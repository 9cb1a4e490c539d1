using System;

namespace Zenvatix.Matter.Shared
{
    /// <summary>
    /// Base exception for all Matter-related errors
    /// </summary>
    public class MatterException : Exception
    {
        public MatterException(string message)
            : base(message) { }

        public MatterException(string message, Exception innerException)
            : base(message, innerException) { }
    }
}
