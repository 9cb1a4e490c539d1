using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;

namespace Zenvatix.Matter.Core.Commissioning.Pase.Messages;

/// <summary>
/// The PAKE3 message holds only the initiator's confirmation cA, sent as context tag 1.
/// </summary>
public class Pake3
{
    public byte[] CA { get; }

    public Pake3(byte[] cA)
    {
        CA = cA;
    }

    public byte[] GetTlvBytes() => TlvSerialiser.Serialise(new TlvStructure
    {
        Children = { new TlvOctetString(CA, new TlvTag(TagControl.ContextSpecific, 1)) }
    });
}
