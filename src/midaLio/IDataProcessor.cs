/*
 * Handles an attribute report, given its attribute id and the root TLV element.
 */
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;

namespace midaLio;

internal interface IDataProcessor
{
    void ProcessData(ushort attributeId, ATlvElement root);
}
