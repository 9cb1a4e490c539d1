/*
 * Holds a status report as four byte blocks (general code, protocol id, protocol code and optional
 * protocol data). A report is built either from values or by slicing a received message, and
 * ToBytes writes the blocks back out in that order. Both constructors log the fields at debug
 * level.
 */
namespace Zenvatix.Matter.Core.Utilities.MessageFrames;

using System;
using System.Linq;
using Zenvatix.Matter.Shared;

public class StatusReport
{
    private const string MOD = "Matter/StatusReport";
    private readonly byte[] _generalCode;
    private readonly byte[] _protocolId;
    private readonly byte[] _protocolCode;
    private readonly byte[] _protocolData;
    public GeneralCode GeneralCodeEnum { get; private set; }

    public StatusReport(GeneralCode code, byte protocolId = 0, byte protocolCode = 1)
    {
        // Built this way, the report is 8 bytes in machine byte order: 2 for the general code,
        // 4 for the protocol id and 2 for the protocol code, as the parser below reads them.
        _generalCode = BitConverter.GetBytes((Int16)code);
        GeneralCodeEnum = code;
        _protocolId = BitConverter.GetBytes((Int32)protocolId);
        _protocolCode = BitConverter.GetBytes((Int16)protocolCode);
        _protocolData = Array.Empty<byte>();

        PrintStatusReport();
    }
    /// <summary>
    /// The message must be at least 8 bytes long or Slice throws. Anything after the first 8 bytes
    /// is kept as protocol data.
    /// </summary>
    public StatusReport(byte[] message)
    {
        var span = message.AsSpan();
        _generalCode = span.Slice(0, 2).ToArray();
        // The general code is read in machine byte order, matching how the value-based constructor
        // writes it.
        GeneralCodeEnum = (GeneralCode)BitConverter.ToInt16(_generalCode, 0);
        _protocolId = span.Slice(2, 4).ToArray();
        _protocolCode = span.Slice(6, 2).ToArray();

        _protocolData = message.Length > 8 ? span.Slice(8, span.Length - 8).ToArray() : Array.Empty<byte>();

        PrintStatusReport();
    }

    public byte[] ToBytes()
    {
        var bytes = _generalCode
            .Concat(_protocolId)
            .Concat(_protocolCode)
            .ToArray();

        // An empty data block adds nothing, so a report built from values serialises to exactly 8
        // bytes. On a little-endian machine with the defaults protocolId 0 and protocolCode 1,
        // those 8 bytes end with 00 00 00 00 01 00.
        if (_protocolData.Length != 0)
        {
            bytes = bytes.Concat(_protocolData).ToArray();
        }

        return bytes;
    }

    private void PrintStatusReport()
    {
        Logger.Debug(MOD, nameof(PrintStatusReport), $"GeneralCodeEnum - {GeneralCodeEnum}");
        Logger.Debug(MOD, nameof(PrintStatusReport), $"ProtocolId " + BitConverter.ToString(_protocolId));
        Logger.Debug(MOD, nameof(PrintStatusReport), $"ProtocolCode " + BitConverter.ToString(_protocolCode));
        Logger.Debug(MOD, nameof(PrintStatusReport), $"ProtocolData " + BitConverter.ToString(_protocolData));
    }
}
