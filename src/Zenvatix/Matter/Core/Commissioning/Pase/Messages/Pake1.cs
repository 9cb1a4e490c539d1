/*
 * Holds the initiator's PAKE value and serialises it as a TLV structure whose only child is an
 * octet string tagged context 1.
 */
using System;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;

namespace Zenvatix.Matter.Core.Commissioning.Pase.Messages;

public class Pake1
{
    public byte[] PA { get; set; }

    public Pake1()
    {
        PA = Array.Empty<byte>();
    }

    public Pake1(byte[] pa)
    {
        // Null is rejected, and the parameterless constructor uses an empty array instead.
        PA = pa ?? throw new ArgumentNullException(nameof(pa));
    }
    public byte[] GetTlvBytes()
    {
        TlvStructure tlvStructure = new TlvStructure
        {
            Children =
            {
                new TlvOctetString(PA, new TlvTag(TagControl.ContextSpecific, 1))
            }
        };
        return TlvSerialiser.Serialise(tlvStructure);
    }
}
