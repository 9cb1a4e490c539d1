/*
 * Each member's value is the opcode byte as sent on the wire, and apart from the acknowledgement
 * alias no two names share a value, so a received opcode byte maps to exactly one member.
 */
namespace Zenvatix.Matter.Core.Connection.Protocol
{
    /// <summary>
    /// Message opcodes of the Secure Channel protocol (0) and the Interaction Model protocol (1),
    /// in one list.
    /// </summary>
    public enum OpCodes : byte
    {
        StatusResponseMessage = 0x01,
        ReadRequestMessage = 0x02,
        SubscribeRequestMessage = 0x03,
        SubscribeResponseMessage = 0x04,
        ReportDataMessage = 0x05,
        WriteRequestMessage = 0x06,
        InvokeRequestMessage = 0x08,
        InvokeResponseMessage = 0x09,
        TimedRequest = 0x0A,
        AckNoData = 0x10,
        /// <summary>
        /// An alias rather than a new opcode, so 0x10 has two names here and ToString may return
        /// either.
        /// </summary>
        MRP_STANDALONE_ACK = AckNoData,
        PbkdfParamRequest = 0x20,
        PbkdfParamResponse = 0x21,
        PasePake1 = 0x22,
        PasePake2 = 0x23,
        PasePake3 = 0x24,
        CaseSigma1 = 0x30,
        CaseSigma2 = 0x31,
        CaseSigma3 = 0x32,
        CaseSigma2Resume = 0x33,
        /// <summary>
        /// A different opcode from StatusResponseMessage (0x01), despite the near-identical name.
        /// </summary>
        StatusResponse = 0x40,
        IcdCheckIn = 0x50,
    }
}
