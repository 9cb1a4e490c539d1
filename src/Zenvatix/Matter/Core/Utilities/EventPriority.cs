/*
 * Event priority levels with implicit values: DEBUG 0, INFO 1, CRITICAL 2.
 */
namespace Zenvatix.Matter.Core.Utilities
{
    public enum EventPriority
    {
        DEBUG,
        INFO,
        CRITICAL
    }
}
