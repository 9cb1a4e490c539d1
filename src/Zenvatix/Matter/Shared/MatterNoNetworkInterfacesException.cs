namespace Zenvatix.Matter.Shared
{
    /// <summary>
    /// Exception thrown when no suitable network interfaces are available for Matter operations
    /// </summary>
    public class MatterNoNetworkInterfacesException : MatterException
    {
        public MatterNoNetworkInterfacesException(string message)
            : base(message) { }

        public MatterNoNetworkInterfacesException(
            string message,
            System.Exception innerException
        )
            : base(message, innerException) { }
    }
}
