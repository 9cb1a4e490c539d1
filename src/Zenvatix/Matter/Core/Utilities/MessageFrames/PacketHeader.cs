/*
 * Holds an outgoing cleartext message header and serialises it. ToBytes writes the message flags,
 * session id, a fixed unicast security byte and the counter. It then appends node ids only for the
 * flags that are set. The same flags therefore decide both what goes on the wire and what
 * MessageFrame reads back when parsing such a header.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using static Zenvatix.Matter.Core.Utilities.MessageFrames.MessageFrame;

namespace Zenvatix.Matter.Core.Utilities.MessageFrames;

public class PacketHeader
{
    public MessageFlags MessageFlag         { get; private set; }
    
    public ushort       SessionId          { get; private set; }
    
    public uint         MessageCounter      { get; private set; }
    
    public ulong        SourceNodeId       { get; private set; }
    
    public ulong        DestNodeId         { get; private set; }
    
    public byte[]       MessageExtensions   { get; private set; }
    
    public byte[]?      MessageIntegrityCheck { get; private set; }

    /// <summary>
    /// Node ids default to 0 and are written only when the matching flag is set; null extension or
    /// check arrays become empty arrays.
    /// </summary>
    public PacketHeader(MessageFlags messageFlags, ushort sessionId, uint messageCounter, ulong destNodeId = 0ul, ulong sourceNodeId = 0ul, byte[]? messageExtensions = null, byte[]? messageIntegrityCheck = null)
    {
        MessageFlag    = messageFlags;
        SessionId      = sessionId;
        MessageCounter = messageCounter;
        SourceNodeId   = sourceNodeId;
        DestNodeId     = destNodeId;
        MessageExtensions  = messageExtensions ?? Array.Empty<byte>();
        MessageIntegrityCheck = messageIntegrityCheck ?? Array.Empty<byte>();
    }
    
    /// <summary>
    /// Multi-byte fields go through BitConverter, so they follow host byte order. Example: S|DSIZ8
    /// gives 1+2+1+4+8+8 = 24 bytes.
    /// </summary>
    public byte[] ToBytes()
    {
        var bytes = new List<byte> { (byte)MessageFlag };

        var sessionBytes = BitConverter.GetBytes(SessionId);
        bytes.AddRange(sessionBytes);

        // The security byte is always Unicast and never comes from the caller.
        bytes.Add((byte)SecurityFlags.Unicast);

        byte[] counterBytes = BitConverter.GetBytes(MessageCounter).ToArray();
        bytes.AddRange(counterBytes);

        if (MessageFlag.HasFlag(MessageFlags.S))
        {
            byte[] sourceBytes = BitConverter.GetBytes(SourceNodeId);
            
            bytes.AddRange(sourceBytes);
        }

        if (MessageFlag.HasFlag(MessageFlags.DSIZ8))
        {
            byte[] destBytes = BitConverter.GetBytes(DestNodeId);
            
            bytes.AddRange(destBytes);
        }

        if (MessageFlag.HasFlag(MessageFlags.DSIZ2))
        {
            // DSIZ2 writes only the low 16 bits of DestNodeId.
            bytes.AddRange(BitConverter.GetBytes((ushort)DestNodeId));
        }
        
        // Finalize and return
        return bytes.ToArray();
    }
}
