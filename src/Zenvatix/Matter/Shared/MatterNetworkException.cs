namespace Zenvatix.Matter.Shared
{
    /// <summary>
    /// Exception thrown when network-related operations fail
    /// </summary>
    public class MatterNetworkException : MatterException
    {
        public MatterNetworkException(string message)
            : base(message) { }

        public MatterNetworkException(string message, System.Exception innerException)
            : base(message, innerException) { }
    }
}
