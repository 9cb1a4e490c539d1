/*
 * Holds a message payload in two stages. The constructor keeps the raw, still-encrypted bytes.
 * Later, DecodePayload takes the decrypted bytes and parses the exchange header followed by the
 * application body. Header fields are read in order, each optional one gated by a flag in the
 * first byte, and the rest becomes PayloadBytes. That body is then interpreted by opcode: as a
 * StatusReport, as nothing, or as a TLV container in PayloadStructure, which InvokeRequestResponse
 * navigates afterwards.
 */
using System;
using System.Linq;
using System.Text;
using Zenvatix.Matter.Core.Connection.Protocol;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;
using Zenvatix.Matter.Shared;

namespace Zenvatix.Matter.Core.Utilities.MessageFrames;

public class MessagePayload
{
    private const           string        MOD = $"Matter/{nameof(MessagePayload)}";
    
    private                 ExchangeFlags _exchangeFlags;
    public                  byte[]        ExchangeId;
    private                 byte[]        _protocolVendorId;
    private                 byte[]        _protocolId;
    private                 byte[]        _acknowledgedMessageCounter;
    private                 byte[]        _securedExtensions;
    
    public byte    ProtocolOpcode { get; private set; }
    
    public byte[]? PayloadBytes   { get; private set; }
    
    public byte[]  FullPayloadBytes { get; private set; }
    
    public StatusReport? StatusReport { get; private set; }
    
    public ATlvContainer? PayloadStructure { get; private set; }
    
    /// <summary>
    /// The arrays start empty, so PrintPayloadInfo and ExchangeId readers see zero-length values
    /// before decoding; the acked counter and secured extensions stay null.
    /// </summary>
    public MessagePayload(byte[] payload)
    {
        FullPayloadBytes = payload;
        
        ExchangeId = Array.Empty<byte>();
        _protocolVendorId = Array.Empty<byte>();
        PayloadBytes  = Array.Empty<byte>();
        _protocolId = Array.Empty<byte>();
    }

    public void DecodePayload(byte[] payload)
    {
        int position = 0;

        // PayloadBytes first holds the whole decrypted input and is replaced with just the body
        // once the header has been consumed.
        PayloadBytes = payload;
        
        Span<byte> span = payload.AsSpan();
        
        _exchangeFlags = (ExchangeFlags)span[0];
        position++;
        
        ProtocolOpcode = span[1];
        position++;
        
        ExchangeId = span.Slice(2, 2).ToArray();
        position += 2;

        // When V is set, the vendor id is read from offsets 4 and 5 and stored byte-reversed, and
        // the protocol id then moves to offsets 6 and 7.
        if (_exchangeFlags.HasFlag(ExchangeFlags.V))
        {
            _protocolVendorId = span.Slice(4, 2).ToArray().Reverse().ToArray();
            position += 2;
        }

        _protocolId = span.Slice(position, 2).ToArray();
        position += 2;

        // Example: with A set and neither V nor SX, the header is 1+1+2+2+4 = 10 bytes, so the
        // body starts at offset 10.
        if (_exchangeFlags.HasFlag(ExchangeFlags.A))
        {
            _acknowledgedMessageCounter = span.Slice(position, 4).ToArray();
            position += 4;
        }
        
        if (_exchangeFlags.HasFlag(ExchangeFlags.SX))
        {
            // The secured-extension length is two bytes read as a ushort in host order, followed
            // by that many bytes, which are stored reversed.
            byte[] ext_size_bytes = span.Slice(position, 2).ToArray();
            position += 2;
            
            int size = BitConverter.ToUInt16(ext_size_bytes, 0);
            _securedExtensions = span.Slice(position, size).ToArray().Reverse().ToArray();
            position += size;
        }
        
        // The body is whatever follows the header fields; for an acknowledgement-only message
        // built like BuildAck's, it is empty.
        PayloadBytes = span.Slice(position).ToArray();

        // Handle known shortcut OpCodes
        if (ProtocolOpcode == (byte)OpCodes.StatusResponse)
        {
            // Status responses are parsed by StatusReport, and PayloadStructure stays null for
            // them.
            StatusReport = new StatusReport(PayloadBytes);
        }
        else if (ProtocolOpcode == (byte)OpCodes.IcdCheckIn)
        {
            // No payload needed, just pass through
            return;
        }
        else
        {
            // An empty body skips deserialisation. A top-level element that is not a container
            // also leaves PayloadStructure null through the as cast.
            if (PayloadBytes.Length > 0)
            {
                PayloadStructure = TlvSerialiser.Deserialise(PayloadBytes) as ATlvContainer;
            }
        }
    }

    /// <summary>
    /// Lists only the optional fields that were decoded with content, logs the text at debug level
    /// and returns it.
    /// </summary>
    public string PrintPayloadInfo()
    {
        StringBuilder sb  = new StringBuilder();
        int           idx = 0;
        
        sb.AppendLine($"[{idx++}] ====== MessagePayload Info ======");
        sb.AppendLine($"[{idx++}] ExchangeFlag: {_exchangeFlags}");
        sb.AppendLine($"[{idx++}] ProtocolOpcode: 0x{ProtocolOpcode:X2}");
        sb.AppendLine($"[{idx++}] ExchangeId: {BitConverter.ToString(ExchangeId)}");
        
        if (_protocolVendorId != null && _protocolVendorId.Length > 0)
            sb.AppendLine($"[{idx++}] ProtocolVendorId: {BitConverter.ToString(_protocolVendorId)}");
        
        sb.AppendLine($"[{idx++}] ProtocolId: {BitConverter.ToString(_protocolId)}");
        
        if (_acknowledgedMessageCounter != null && _acknowledgedMessageCounter.Length > 0)
            sb.AppendLine($"[{idx++}] AcknowledgedMessageCounter: {BitConverter.ToString(_acknowledgedMessageCounter)}");
        
        if (_securedExtensions != null && _securedExtensions.Length > 0)
            sb.AppendLine($"[{idx++}] SecuredExtensions: {BitConverter.ToString(_securedExtensions)}");

        sb.AppendLine($"[{idx++}] =================================");

        string finalString = sb.ToString();
        
        Logger.Debug(MOD, nameof(PrintPayloadInfo), finalString);
        
        return finalString;
    }
}
