namespace Zenvatix.Matter.Shared
{
    /// <summary>
    /// Exception thrown when device discovery operations fail
    /// </summary>
    public class MatterDiscoveryException : MatterException
    {
        public MatterDiscoveryException(string message)
            : base(message) { }

        public MatterDiscoveryException(string message, System.Exception innerException)
            : base(message, innerException) { }
    }
}
