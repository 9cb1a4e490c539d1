/*
 * Connection lifecycle states; Disconnected is zero, the default value.
 */
namespace Zenvatix.Matter.Core.Pase.Connection.Events
{
    public enum ConnectionState
    {
        Disconnected,
        Connecting,
        Connected,
        Disconnecting,
        Error
    }
}
