/*
 * Runs the initiator side of CASE session resumption, reusing the shared secret and resumption id
 * from an earlier CaseHandshake result. It builds a Sigma1 that carries the resumption id and a
 * MIC keyed from the old secret, then checks the device's Sigma2_Resume MIC. It sends a success
 * status that piggybacks the ack, and derives fresh session keys. The returned result carries a
 * new resumption id together with the same shared secret, so resumptions can be chained.
 */
using System;
using System.Buffers.Binary;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Zenvatix.Matter.Core.Commissioning.Case.Status;
using Zenvatix.Matter.Core.Commissioning.OperationalCredentials;
using Zenvatix.Matter.Core.Connection.Exchange;
using Zenvatix.Matter.Core.Connection.Protocol;
using Zenvatix.Matter.Core.Cryptography;
using Zenvatix.Matter.Core.Pase.Connection.Transport;
using Zenvatix.Matter.Core.Utilities.MessageFrames;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;
using static Zenvatix.Matter.Core.Commissioning.Case.CaseManager;

namespace Zenvatix.Matter.Core.Commissioning.Case;

/// <summary>
/// The initiator side of CASE session resumption: Sigma1 with the resumption id and its MIC,
/// Sigma2_Resume, then a success status. The session keys come from the shared secret of the
/// CASE session being resumed.
/// </summary>
public class CaseResume
{
    public async Task<CaseResult> CaseResumption(ExchangeManager exchangeManager, IConnection connection,
        byte[] resumptionId, byte[] sharedSecret, ulong nodeId)
    {
        Exchange exchange = exchangeManager.CreateExchange(connection);
        // The fabric id comes from the hex constant FABRIC_ID rather than from the device, so it
        // must match the fabric of the session being resumed.
        ulong fabricId = Convert.ToUInt64(NodeOperationalCertificate.FABRIC_ID, 16);
        (byte[] rootPublicKey, byte[] compressedFabricId, byte[] ipk) = FabricKeys(fabricId);
        byte[] initiatorRandom = RandomNumberGenerator.GetBytes(32);
        AsymmetricCipherKeyPair ephemeral = Certificate.GenerateKeyPair();
        // S1RK is HKDF(shared secret, initiator random‖resumption id, "Sigma1_Resume", 16).
        byte[] s1rk = Hkdf(sharedSecret, initiatorRandom.Concat(resumptionId).ToArray(), "Sigma1_Resume", 16);
        // Tag 7 is the AES-CCM tag over an empty plaintext, a 16-byte MIC that only a holder of
        // the shared secret can produce.
        byte[] sigma1 = Serialise(
            new TlvOctetString(initiatorRandom, Tag(1)),
            new TlvUnsignedInteger((ulong)RandomNumberGenerator.GetInt32(1, ushort.MaxValue), Tag(2)),
            new TlvOctetString(DestinationId(ipk, initiatorRandom, rootPublicKey, fabricId, nodeId), Tag(3)),
            new TlvOctetString(((ECPublicKeyParameters)ephemeral.Public).Q.GetEncoded(false), Tag(4)),
            new TlvOctetString(resumptionId, Tag(6)),
            new TlvOctetString(Encrypt(s1rk, "NCASE_SigmaS1", Array.Empty<byte>()), Tag(7)));
        MessageFrame reply = await Send(exchange, OpCodes.CaseSigma1, sigma1, 0, OpCodes.CaseSigma2Resume);

        ATlvContainer sigma2Resume = reply.Payload.PayloadStructure;
        // The device issues a new resumption id, and the S2RK salt below uses it.
        byte[] newResumptionId = sigma2Resume.GetTlvElement(1).ConvertToByteArray();
        byte[] s2rk = Hkdf(sharedSecret, initiatorRandom.Concat(newResumptionId).ToArray(), "Sigma2_Resume", 16);
        // The device's MIC is recomputed the same way and compared byte for byte; any mismatch
        // ends the resumption.
        if (!Encrypt(s2rk, "NCASE_SigmaS2", Array.Empty<byte>()).SequenceEqual(sigma2Resume.GetTlvElement(2).ConvertToByteArray()))
            throw new Exception("CASE resumption: the device's resume MIC does not verify");
        byte[] success = new StatusReport(GeneralCode.Success, 0, 0).ToBytes();
        // The success status acks the Sigma2_Resume counter and waits for the device's standalone
        // ack.
        await exchange.SendRequestAsync(Message(exchange, OpCodes.StatusResponse, success, BitConverter.ToUInt32(reply.MessageCounter, 0)),
            OpCodes.MRP_STANDALONE_ACK);

        // The salt uses the resumption id sent in Sigma1, not the new one.
        var keys = Crypto.CreateSessionKeys(sharedSecret, initiatorRandom.Concat(resumptionId).ToArray(), "SessionResumptionKeys");
        // Tag 3 of Sigma2_Resume is the responder's session id.
        return new CaseResult(sigma2Resume.GetTlvElement(3).ConvertToUshort(), keys, nodeId, sharedSecret, newResumptionId,
            $"{BinaryPrimitives.ReadUInt64BigEndian(compressedFabricId):X16}-{nodeId:X16}");
    }
}
