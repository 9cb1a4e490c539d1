/*
 * Serialises the exchange-layer header that precedes each application payload before encryption.
 * The constructor fixes every field. ToBytes writes flags, opcode, exchange id and protocol id,
 * then the acked counter and secured extensions only when the A or SX flag asks for them.
 * MessagePayload.DecodePayload reads this layout back in the same order.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Zenvatix.Matter.Core.Connection.Protocol;

namespace Zenvatix.Matter.Core.Utilities.MessageFrames;

public class PayloadHeader
{
    private readonly ExchangeFlags _exchangeFlag;
    private readonly byte          _protocolOpcode;
    private readonly ushort        _exchangeId;
    private readonly ushort        _protocolId;
    
    private readonly uint          _ackedMessageCounter; // Only used if "A" flag
    private readonly byte[]        _securedExtensions;   // Only used if "SX" flag

    /// <summary>
    /// Constructor with optional acknowledgment and secured extension support
    /// </summary>
    public PayloadHeader(ExchangeFlags    exchangeFlag, OpCodes protocolOpcode, ushort exchangeId, ushort protocolId = 0x0000, 
                         uint ackedMessageCounter = 0, byte[]? securedExtensions = null)
    {
        _exchangeFlag   = exchangeFlag;
        // The opcode enum is narrowed to a single byte.
        _protocolOpcode = (byte)protocolOpcode;
        _exchangeId     = exchangeId;
        _protocolId     = protocolId;
        _ackedMessageCounter = ackedMessageCounter;
        _securedExtensions = securedExtensions ?? Array.Empty<byte>();
    }

    /// <summary>
    /// Converts the Payload Header to its byte array representation
    /// </summary>
    public byte[] ToBytes()
    {
        // Example: with no optional flags the header is 6 bytes, and with A alone it is 1+1+2+2+4
        // = 10 bytes.
        List<byte> bytes = new()
        {
            (byte)_exchangeFlag,
            _protocolOpcode
        };

        // Exchange ID (2 bytes)
        bytes.AddRange(BitConverter.GetBytes(_exchangeId));

        // Protocol ID (2 bytes)
        bytes.AddRange(BitConverter.GetBytes(_protocolId));

        // If Acknowledgment flag is set, include acknowledged message counter
        if (_exchangeFlag.HasFlag(ExchangeFlags.A))
        {
            // The counter is written in host byte order, matching how BuildStatusReport reads a
            // received counter.
            bytes.AddRange(BitConverter.GetBytes(_ackedMessageCounter));
        }

        // If Secured Extensions (SX) flag is set, append the extension length (2 bytes), then its data
        if (_exchangeFlag.HasFlag(ExchangeFlags.SX))
        {
            // A two-byte length in host order precedes the extension bytes, so the reader can skip
            // exactly that many.
            bytes.AddRange(BitConverter.GetBytes((ushort)_securedExtensions.Length));
            bytes.AddRange(_securedExtensions);
        }

        return bytes.ToArray();
    }
}
