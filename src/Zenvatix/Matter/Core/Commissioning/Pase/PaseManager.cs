/*
 * Runs the initiator side of a PASE handshake on one exchange: PBKDF parameter request, Pake1,
 * Pake3 or a failure status, then an ack, and finally derives session keys. PaseHandshake is the
 * entry point, and the builders depend on fields filled by earlier steps. _pbkdfResp must be set
 * before CreatePake1, _spake, _pake1 and _pake2 before CreatePake3, and _ke before
 * CreateSessionKeys. Every outgoing message concatenates a packet header with session id 0 and the
 * fixed source node id, a SecureChannel payload header and a TLV body. State lives in fields, so a
 * new handshake on the same instance overwrites the last.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Zenvatix.Matter.Core.Commissioning.Pase.Status;
using Zenvatix.Matter.Core.Connection.Exchange;
using Zenvatix.Matter.Core.Connection.Protocol;
using Zenvatix.Matter.Core.Connection.Session;
using Zenvatix.Matter.Core.Cryptography;
using Zenvatix.Matter.Core.Pase.Connection.Transport;
using Zenvatix.Matter.Core.Pase.Messages;
using Zenvatix.Matter.Core.Pase.Protocol;
using Zenvatix.Matter.Core.Utilities;
using Zenvatix.Matter.Core.Utilities.Cryptography;
using Zenvatix.Matter.Core.Utilities.MessageFrames;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;
using Zenvatix.Matter.Core.Commissioning.Pase.Messages;
using Zenvatix.Matter.Shared;

namespace Zenvatix.Matter.Core.Commissioning.Pase;

public class PaseManager
{
    private const string MOD = "Matter/PaseManager";
    private uint _ackedMessageId;
    private uint _numericPasscode;
    private ushort _exchangeId;
    private Exchange _exchange;
    private readonly ulong _sourceNodeId = 0xceb0a6612e730687;
    private PbkdfParamResp _pbkdfResp;
    private Spake2Plus _spake;
    private ushort _sessionId;
    private ushort _nextSessionId;
    private byte[] _ke;
    private PbkdfParamReq _pbkdfParamReq;
    private Pake1 _pake1;
    private Pake2 _pake2;
    private bool _verifierValid;

    /// <summary>
    /// The random bytes seed a Drbg, and its 32-byte output becomes the first PbkdfParamReq
    /// argument. The request is kept in _pbkdfParamReq because CreatePake3 needs it for the
    /// transcript.
    /// </summary>
    private byte[] CreatePbkdfParamRequest(ushort initiatorSessionId, ushort passcodeId = 0,
        bool hasPBKDFParameters = false)
    {
        const int SALT_SIZE = 32;
        byte[] initiatorRandom = new byte[SALT_SIZE];
        using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
        {
            rng.GetBytes(initiatorRandom);
        }

        Drbg drbg = new Drbg(initiatorRandom);
        byte[] salt = drbg.Generate(SALT_SIZE);

        _pbkdfParamReq = new PbkdfParamReq(salt, initiatorSessionId, passcodeId, hasPBKDFParameters);
        byte[] pbkdfBytes = _pbkdfParamReq.GetTlvBytes();

        ExchangeFlags exchangeFlags = ExchangeFlags.I;
        PayloadHeader payloadHeader = new PayloadHeader(exchangeFlags, OpCodes.PbkdfParamRequest,
            _exchangeId, protocolId: (ushort)ProtocolType.SecureChannel);
        byte[] payloadHeaderBytes = payloadHeader.ToBytes();
        PacketHeader packetHeader = new PacketHeader(MessageFlags.S, sessionId: 0,
            _exchange.GetNextMessageCounter(), destNodeId: 0, sourceNodeId: _sourceNodeId);
        byte[] packetHeaderBytes = packetHeader.ToBytes();

        byte[] messageBytes = packetHeaderBytes.Concat(payloadHeaderBytes).Concat(pbkdfBytes).ToArray();

        return messageBytes;
    }

    private byte[] CreatePake1(out Spake2Plus spake)
    {
        spake = new Spake2Plus();
        // Needs the iteration count and salt from the parameter response, so it fails if called
        // before that response is parsed.
        byte[] pakeValue = spake.PakeValueEncodedInitiator(_numericPasscode, _pbkdfResp.Iterations, _pbkdfResp.Salt);
        _pake1 = new Pake1(pakeValue);
        byte[] pake1Bytes = _pake1.GetTlvBytes();
        // A is set because this message acknowledges the PBKDF response whose counter is in
        // _ackedMessageId.
        ExchangeFlags exchangeFlags = ExchangeFlags.I | ExchangeFlags.A;
        PayloadHeader payloadHeader = new PayloadHeader(exchangeFlags, OpCodes.PasePake1,
            _exchangeId, protocolId: (ushort)ProtocolType.SecureChannel, ackedMessageCounter: _ackedMessageId);

        byte[] payloadHeaderBytes = payloadHeader.ToBytes();
        PacketHeader packetHeader = new PacketHeader(MessageFlags.S, sessionId: 0,
            _exchange.GetNextMessageCounter(), destNodeId: 0, sourceNodeId: _sourceNodeId);
        byte[] packetHeaderBytes = packetHeader.ToBytes();

        byte[] messageBytes = packetHeaderBytes.Concat(payloadHeaderBytes).Concat(pake1Bytes).ToArray();
        return messageBytes;
    }

    private byte[] CreatePake3()
    {
        // The transcript covers both PBKDF messages and both PAKE values, so all four fields must
        // already be filled.
        byte[] TT = _spake.CreateTT(_pbkdfParamReq, _pbkdfResp, _pake1.PA, _pake2.PB);
        (byte[] ke, byte[] cA, byte[] cB) = _spake.ComputeSecretAndVerifiers(TT, _pake1.PA, _pake2.PB);
        _ke = ke;
        Pake3 pake3 = new Pake3(cA);
        byte[] pake3Bytes = pake3.GetTlvBytes();
        ExchangeFlags exchangeFlags = ExchangeFlags.I | ExchangeFlags.A;
        OpCodes opcode = OpCodes.PasePake3;

        // When the responder's cB does not match, a Failure status report replaces Pake3 under the
        // same headers. The stored flag then makes PaseHandshake throw after the reply arrives.
        bool isValid = _spake.ValidateCbValue(_pake2, cB);
        _verifierValid = isValid;
        if (!isValid)
        {
            opcode = OpCodes.StatusResponse;
            StatusReport status = new StatusReport(GeneralCode.Failure, 0, 1);
            pake3Bytes = status.ToBytes();
        }

        PayloadHeader payloadHeader = new PayloadHeader(exchangeFlags, opcode,
            _exchangeId, protocolId: (ushort)ProtocolType.SecureChannel, ackedMessageCounter: _ackedMessageId);
        byte[] payloadHeaderBytes = payloadHeader.ToBytes();
        PacketHeader packetHeader = new PacketHeader(MessageFlags.S, sessionId: 0,
            _exchange.GetNextMessageCounter(), destNodeId: 0, sourceNodeId: _sourceNodeId);
        byte[] packetHeaderBytes = packetHeader.ToBytes();

        byte[] messageBytes = packetHeaderBytes.Concat(payloadHeaderBytes).Concat(pake3Bytes).ToArray();
        return messageBytes;
    }

    internal async Task<PaseResult> PaseHandshake(ExchangeManager exchangeManager, IConnection connection,
        string passcode)
    {
        _exchange = exchangeManager.CreateExchange(connection);
        _exchangeId = _exchange.ExchangeId;

        // The passcode must parse as a uint: "20202021" is accepted, while "abc" or "-1" throws
        // before anything is sent.
        if (!uint.TryParse(passcode, out _numericPasscode))
            throw new ArgumentException("Invalid passcode format: " + passcode);

        MessageFrame response = await SendPbkdfParamReq();
        response.Payload.DecodePayload(response.Payload.FullPayloadBytes);
        // Each reply's counter is stored so that the next outgoing message acknowledges it.
        _ackedMessageId = BitConverter.ToUInt32(response.MessageCounter, 0);

        _pbkdfResp = new PbkdfParamResp(response);
        // The responder's session id becomes the session id stored in the returned result.
        _nextSessionId = _pbkdfResp.ResponderSessionId;

        response = await SendPake1();
        response.Payload.DecodePayload(response.Payload.FullPayloadBytes);
        _ackedMessageId = BitConverter.ToUInt32(response.MessageCounter, 0);

        _pake2 = new Pake2(response);

        response = await SendPake3();
        response.Payload.DecodePayload(response.Payload.FullPayloadBytes);
        _ackedMessageId = BitConverter.ToUInt32(response.MessageCounter, 0);

        if (!_verifierValid)
            throw new Exception("PASE Failed");
        
        // Even with a valid verifier, the device's own status report must say Success.
        if (response.Payload.StatusReport.GeneralCodeEnum != GeneralCode.Success)
            throw new Exception("PASE Failed");

        // This call is not awaited, so key derivation proceeds while the ack is sent, and send
        // failures are only logged.
        SendAckNoData();

        EncryptionKeys keys = CreateSessionKeys();
        PaseResult paseResult = new PaseResult(_nextSessionId, keys);

        return paseResult;
    }

    private async Task<MessageFrame> SendPbkdfParamReq()
    {
        // The value is random in 1..65534 and is sent as the initiator's session id.
        ushort initiatorSessionId = GetNextSessionId();
        byte[] pbkdfReq = CreatePbkdfParamRequest(initiatorSessionId);
        MessageFrame pbkdfRequestResponse = await _exchange.SendRequestAsync(pbkdfReq, OpCodes.PbkdfParamResponse);
        return pbkdfRequestResponse;
    }

    private async Task<MessageFrame> SendPake1()
    {
        // The out argument stores the Spake2Plus instance in _spake, which CreatePake3 later
        // reuses.
        byte[] pake1 = CreatePake1(out _spake);
        MessageFrame pakeFrame = new MessageFrame(pake1);
        MessageFrame pakeResponse = await _exchange.SendRequestAsync(pake1, OpCodes.PasePake2);
        return pakeResponse;
    }

    private async Task<MessageFrame> SendPake3()
    {
        byte[] pake3 = CreatePake3();
        MessageFrame pakeResponse = await _exchange.SendRequestAsync(pake3, OpCodes.StatusResponse);
        return pakeResponse;
    }

    private async void SendAckNoData()
    {
        try
        {
            ushort sessionId = 0;
            byte[] ack = MessageBuilder.BuildAck(_exchange, sessionId, _ackedMessageId, _sourceNodeId);
            await _exchange.SendRequestAsync(ack, OpCodes.AckNoData);
            // The exchange is disposed only after the ack has been sent successfully.
            _exchange.Dispose();
        }
        catch (Exception e)
        {
            Logger.Warning(MOD, nameof(SendAckNoData), $"Failed to send the PASE ack: {e.Message}");
        }
    }

    private ushort GetNextSessionId()
    {
        Random rnd = new Random();
        // A new Random instance is created on every call, and the upper bound is exclusive, so
        // 65535 is never produced.
        return (ushort)rnd.Next(1, 65535);
    }

    private EncryptionKeys CreateSessionKeys()
    {
        const int SALT_SIZE = 32;
        byte[] salt = new byte[SALT_SIZE];
        // Uses the shared secret _ke from CreatePake3 with the "SessionKeys" label, so it is valid
        // only after Pake3 has been built.
        EncryptionKeys keys = Crypto.CreateSessionKeys(_ke, salt, "SessionKeys");
        return keys;
    }
}
