/*
 * Parses the cleartext message header of a raw incoming datagram into fields and wraps everything
 * after it as a still-undecoded MessagePayload. The fixed fields sit at fixed offsets. Then one
 * running position advances past the optional source id, destination id and message extensions,
 * each present only when its flag is set. Decryption and body decoding happen later, when
 * InvokeRequestResponse calls Payload.DecodePayload. PrintMessageFrame only renders the parsed
 * fields for debug logs.
 */
using System;
using System.Linq;
using System.Text;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;
using Zenvatix.Matter.Shared;

namespace Zenvatix.Matter.Core.Utilities.MessageFrames;

public class MessageFrame
{
    private const string MOD = $"Matter/{nameof(MessageFrame)}";
    
    public MessageFlags MessageFlag   { get; private set; }
    
    public byte[]       SessionId     { get; private set; }
    
    public SecurityFlags SecurityFlag { get; private set; }
    
    /// <summary>
    /// These are the four raw counter bytes in wire order; BuildStatusReport converts them with
    /// BitConverter when acknowledging this frame.
    /// </summary>
    public byte[]       MessageCounter { get; private set; }
    
    public byte[]?      SourceNodeId { get; private set; }
    
    public byte[]?      DestinationNodeId { get; private set; }
    
    public byte[]?      MessageExtensions { get; private set; }
    
    public MessagePayload Payload { get; private set; }

    public byte[]? MessageIntegrityCheck { get; private set; }


    /// <summary>
    /// Needs at least the 8 fixed bytes, because shorter input throws from the indexing or slicing.
    /// After the fixed part, position is 8.
    /// </summary>
    public MessageFrame(byte[] data)
    {
        int position = 0;

        Span<byte> span = data.AsSpan();
        
        MessageFlag = (MessageFlags)data[0];
        position++;
        
        SessionId = span.Slice(1, 2).ToArray();
        position += 2;
        
        SecurityFlag = (SecurityFlags)data[3];
        position++;
        
        MessageCounter = span.Slice(4, 4).ToArray();
        position += 4;

        // Example: with S and DSIZ8 set and no extensions, the source id occupies offsets 8 to 15,
        // the destination id 16 to 23, and the payload starts at 24.
        if (MessageFlag.HasFlag(MessageFlags.S))
        {
            SourceNodeId = span.Slice(position, 8).ToArray();
            position += 8;
        }

        if (MessageFlag.HasFlag(MessageFlags.DSIZ8))
        {
            DestinationNodeId = span.Slice(position, 8).ToArray();
            position += 8;
        }
        
        if (MessageFlag.HasFlag(MessageFlags.DSIZ2))
        {
            DestinationNodeId = span.Slice(position, 2).ToArray();
            position += 2;
        }

        // Extensions are length-prefixed by two bytes read as a ushort in host order. That many
        // bytes are then copied and skipped, so the payload begins after them.
        if (SecurityFlag.HasFlag(SecurityFlags.MX))
        {
            byte[] sizeBytes = span.Slice(position, 2).ToArray();
            position += 2;

            int size = BitConverter.ToUInt16(sizeBytes, 0);
            MessageExtensions = span.Slice(position, size).ToArray();
            position += size;
        }

        // All remaining bytes, still encrypted, go to MessagePayload, which fills only
        // FullPayloadBytes until DecodePayload runs.
        Payload = new MessagePayload(span.Slice(position).ToArray());
    }

    
    public string PrintMessageFrame()
    {
        StringBuilder sb  = new StringBuilder();
        int           idx = 0;
        
        sb.AppendLine($"[{idx++}] ====== RAW MessageFrame Parsed ======");
        sb.AppendLine($"[{idx++}] MessageFlag: {MessageFlag} (0x{(byte)MessageFlag:X2})");
        sb.AppendLine($"[{idx++}] SessionId: {BitConverter.ToString(SessionId)}");
        sb.AppendLine($"[{idx++}] SecurityFlag: {SecurityFlag} (0x{(byte)SecurityFlag:X2})");
        sb.AppendLine($"[{idx++}] MessageCounter: {BitConverter.ToString(MessageCounter)}");
        sb.AppendLine($"[{idx++}] SourceNodeId: {(SourceNodeId == null ? "<none>" : BitConverter.ToString(SourceNodeId))}");
        sb.AppendLine($"[{idx++}] DestinationNodeId: {(DestinationNodeId == null ? "<none>" : BitConverter.ToString(DestinationNodeId))}");
        sb.AppendLine($"[{idx++}] Extensions: {(MessageExtensions == null ? "<none>" : BitConverter.ToString(MessageExtensions))}");
        sb.AppendLine($"[{idx++}] ======================================");
        
        string finalString = sb.ToString();
        
        Logger.Debug(MOD, nameof(PrintMessageFrame), finalString);

        return finalString;
    }
}
