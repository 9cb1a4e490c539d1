namespace Zenvatix.Matter.Core.Pase.Connection.Session
{
    /// <summary>
    /// Numeric values are fixed because they are compared against session type values carried on
    /// the wire, so members must not be renumbered or reordered.
    /// </summary>
    public enum SessionType
    {
        /// <summary>
        /// This is used for the session where the commissioner needs to setup a secure channel.
        /// </summary>
        Pase = 0x00,
        /// <summary>
        /// This is used for all unicast sessions following commissioning, where the commissioned device has generated an Operation Credential certificate.
        /// </summary>
        Case = 0x01,
        /// <summary>
        /// This type is used for group sessions. Note that group sessions will not utilize the Message Authentication Code (MAC) mechanism since a group can have multiple participants.
        /// </summary>
        Group = 0x02
    }
}
