namespace Zenvatix.Matter.Core.Pase.Protocol
{
    /// <summary>
    /// Represents the protocol types used in the Matter protocol.
    /// </summary>
    public enum ProtocolType : ushort
    {
        /// <summary>
        /// This is the general-purpose secure channel protocol for Matter.Support for this protocol is mandatory in Matter.
        /// Responsible for session setup and session management.
        /// </summary>
        SecureChannel = 0x0000,
        /// <summary>
        /// The ushort backing is required because protocol identifiers are 16-bit values in the
        /// message header.
        /// </summary>
        InteractionModel = 0x0001,
        BDX = 0x0002,
        UserDirectedCommissioning = 0x0003,
    }
}
