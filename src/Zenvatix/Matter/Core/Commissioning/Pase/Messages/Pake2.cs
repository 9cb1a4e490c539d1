using Zenvatix.Matter.Core.Utilities.MessageFrames;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;

namespace Zenvatix.Matter.Core.Commissioning.Pase.Messages;

/// <summary>
/// The PAKE2 message: the responder's pB share (tag 1) and its confirmation cB (tag 2).
/// </summary>
public class Pake2
{
    public byte[] PB { get; }
    public byte[] CB { get; }

    public Pake2(MessageFrame frame)
    {
        ATlvContainer container = frame.Payload.PayloadStructure;
        PB = container.GetTlvElement(1).ConvertToByteArray();
        CB = container.GetTlvElement(2).ConvertToByteArray();
    }
}
