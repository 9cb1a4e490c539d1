/*
 * Handles an event report, given its event id and the root TLV container.
 */
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;

namespace midaLio;

internal interface IEventProcessor
{
    void ProcessEvent(uint eventId, ATlvContainer root);
}
