namespace Zenvatix.Matter.Shared
{
    /// <summary>
    /// Exception thrown when MDNS service fails to initialise
    /// </summary>
    public class MatterMdnsInitialisationException : MatterException
    {
        public MatterMdnsInitialisationException(string message)
            : base(message) { }

        public MatterMdnsInitialisationException(string message, System.Exception innerException)
            : base(message, innerException) { }
    }
}
