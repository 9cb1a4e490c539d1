/*
 * Runs the initiator side of a CASE handshake over an unsecured exchange and returns the resulting
 * session. CaseHandshake gets the fabric's root key, compressed fabric id and IPK from FabricKeys,
 * then sends Sigma1. It decrypts Sigma2 and checks the responder's NOC and signature, then sends a
 * signed and encrypted Sigma3 and acks the device's success status. Finally it derives the session
 * keys from the ECDH secret and a hash of all three Sigma payloads. The static helpers for TLV,
 * HKDF, AES-CCM, ECDH, ECDSA and framing are shared with CaseResume through a static import.
 */
using System;
using System.Buffers.Binary;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;
using Zenvatix.Matter.Core.Commissioning.Case.Status;
using Zenvatix.Matter.Core.Commissioning.OperationalCredentials;
using Zenvatix.Matter.Core.Connection.Exchange;
using Zenvatix.Matter.Core.Connection.Protocol;
using Zenvatix.Matter.Core.Pase.Protocol;
using Zenvatix.Matter.Core.Cryptography;
using Zenvatix.Matter.Core.Pase.Connection.Transport;
using Zenvatix.Matter.Core.Utilities.MessageFrames;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;

namespace Zenvatix.Matter.Core.Commissioning.Case;

/// <summary>
/// The initiator side of Matter CASE (Sigma1, Sigma2, Sigma3, status) on the unsecured session,
/// authenticating with this controller's NOC against a device of the same fabric.
/// </summary>
public class CaseManager
{
    /// <summary>
    /// The fabric's IPK epoch key, which AddNOC installs: derived from the root's private key, so
    /// it is secret and the same for every device of the fabric.
    /// </summary>
    internal static byte[] EpochKey => Hkdf(((ECPrivateKeyParameters)RootCertificate.RootCertKeyPair.Private).D.ToByteArrayUnsigned(),
        Array.Empty<byte>(), "IPK epoch key", 16);

    public async Task<CaseResult> CaseHandshake(NodeOperationalCertificate deviceNoc, ExchangeManager exchangeManager,
        IConnection connection)
    {
        Exchange exchange = exchangeManager.CreateExchange(connection);
        // FabricIdBytes is read as a big-endian 64-bit value, so it must hold at least 8 bytes or
        // this throws.
        ulong fabricId = BinaryPrimitives.ReadUInt64BigEndian(deviceNoc.FabricIdBytes);
        (byte[] rootPublicKey, byte[] compressedFabricId, byte[] ipk) = FabricKeys(fabricId);

        byte[] initiatorRandom = RandomNumberGenerator.GetBytes(32);
        AsymmetricCipherKeyPair ephemeral = Certificate.GenerateKeyPair();
        byte[] initiatorEph = ((ECPublicKeyParameters)ephemeral.Public).Q.GetEncoded(false);
        // The Sigma1 initiator session id at tag 2 comes from GetInt32(1, 65535), whose upper
        // bound is exclusive, so it always lies in 1..65534 and is never 0.
        byte[] sigma1 = Serialise(
            new TlvOctetString(initiatorRandom, Tag(1)),
            new TlvUnsignedInteger((ulong)RandomNumberGenerator.GetInt32(1, ushort.MaxValue), Tag(2)),
            new TlvOctetString(DestinationId(ipk, initiatorRandom, rootPublicKey, fabricId, deviceNoc.NodeId), Tag(3)),
            new TlvOctetString(initiatorEph, Tag(4)));
        // An acked counter of 0 makes Message leave the ack flag off, because Sigma1 opens the
        // exchange and has nothing to acknowledge.
        MessageFrame reply = await Send(exchange, OpCodes.CaseSigma1, sigma1, 0, OpCodes.CaseSigma2);

        // The raw Sigma2 payload bytes are kept because the Sigma3 and session key salts hash them
        // exactly as received.
        byte[] sigma2 = reply.Payload.PayloadBytes;
        ATlvContainer sigma2Fields = reply.Payload.PayloadStructure;
        byte[] responderRandom = sigma2Fields.GetTlvElement(1).ConvertToByteArray();
        ushort responderSessionId = sigma2Fields.GetTlvElement(2).ConvertToUshort();
        byte[] responderEph = sigma2Fields.GetTlvElement(3).ConvertToByteArray();
        // Both sides reach this same ECDH secret, and every later key in the handshake is derived
        // from it.
        byte[] sharedSecret = SharedSecret(ephemeral, responderEph);

        // The S2K salt is IPK‖responder random‖responder ephemeral key‖SHA-256(Sigma1), which
        // binds the key to this exact Sigma1.
        byte[] s2k = Hkdf(sharedSecret, ipk.Concat(responderRandom).Concat(responderEph).Concat(SHA256.HashData(sigma1)).ToArray(), "Sigma2", 16);
        // Decrypt throws if the CCM tag does not match, so a Sigma2 encrypted under any other key
        // never reaches the checks below.
        var tbeData2 = (ATlvContainer)TlvSerialiser.Deserialise(Decrypt(s2k, "NCASE_Sigma2N", sigma2Fields.GetTlvElement(4).ConvertToByteArray()));
        byte[] responderNoc = tbeData2.GetTlvElement(1).ConvertToByteArray();
        var responderNocFields = (ATlvContainer)TlvSerialiser.Deserialise(responderNoc);
        // Element "6-17" of the responder's NOC must equal the node id being dialled; otherwise a
        // different node of the same fabric could answer.
        if (responderNocFields["6-17"].ConvertToUlong() != deviceNoc.NodeId)
            throw new Exception("CASE: the responder's NOC is not the addressed node");
        // TBSData2 is the responder NOC at tag 1, the responder's ephemeral key at tag 3 and ours
        // at tag 4, so the signature covers both ephemeral keys.
        byte[] tbsData2 = Serialise(new TlvOctetString(responderNoc, Tag(1)), new TlvOctetString(responderEph, Tag(3)), new TlvOctetString(initiatorEph, Tag(4)));
        // The verifying key is element 9 of the responder's NOC, the uncompressed P-256 public key
        // that Verify decodes.
        if (!Verify(responderNocFields.GetTlvElement(9).ConvertToByteArray(), tbsData2, tbeData2.GetTlvElement(3).ConvertToByteArray()))
            throw new Exception("CASE: Sigma2 signature check failed");
        // This resumption id is returned in the CaseResult so that CaseResume can later resume
        // this session without a full handshake.
        byte[] resumptionId = tbeData2.GetTlvElement(4).ConvertToByteArray();

        // The S3K salt is IPK‖SHA-256(Sigma1‖Sigma2).
        byte[] s3k = Hkdf(sharedSecret, ipk.Concat(SHA256.HashData(sigma1.Concat(sigma2).ToArray())).ToArray(), "Sigma3", 16);
        // TBSData3 mirrors TBSData2 with the ephemeral keys swapped: ours at tag 3 and the
        // responder's at tag 4.
        byte[] tbsData3 = Serialise(new TlvOctetString(CoreNodeCertificate.CoreNodeMatterCertificate, Tag(1)),
            new TlvOctetString(initiatorEph, Tag(3)), new TlvOctetString(responderEph, Tag(4)));
        byte[] tbeData3 = Serialise(new TlvOctetString(CoreNodeCertificate.CoreNodeMatterCertificate, Tag(1)),
            new TlvOctetString(Sign(CoreNodeCertificate.CoreNodeKeys.Private, tbsData3), Tag(3)));
        byte[] sigma3 = Serialise(new TlvOctetString(Encrypt(s3k, "NCASE_Sigma3N", tbeData3), Tag(1)));
        // The Sigma2 message counter is piggybacked as the ack, and a plain status report is
        // accepted in place of the expected opcode.
        reply = await Send(exchange, OpCodes.CaseSigma3, sigma3, BitConverter.ToUInt32(reply.MessageCounter, 0), OpCodes.StatusResponse);
        if (reply.Payload.StatusReport.GeneralCodeEnum != GeneralCode.Success)
            throw new Exception("CASE: the device refused Sigma3");
        // A standalone ack is sent for the status report so that it is not left unacknowledged on
        // the exchange.
        await SendAck(exchange, reply);

        // The salt is IPK‖SHA-256(Sigma1‖Sigma2‖Sigma3), and CreateSessionKeys splits the 48
        // derived bytes into the session keys.
        var keys = Crypto.CreateSessionKeys(sharedSecret,
            ipk.Concat(SHA256.HashData(sigma1.Concat(sigma2).Concat(sigma3).ToArray())).ToArray(), "SessionKeys");
        // The label is the compressed fabric id and the node id, each as 16 hex digits; node id 1
        // gives a suffix of "-0000000000000001".
        return new CaseResult(responderSessionId, keys, deviceNoc.NodeId, sharedSecret, resumptionId,
            $"{BinaryPrimitives.ReadUInt64BigEndian(compressedFabricId):X16}-{deviceNoc.NodeId:X16}");
    }

    /// <summary>
    /// The fabric's root public key, its compressed fabric id and the operational IPK derived
    /// from the epoch key that AddNOC installs.
    /// </summary>
    internal static (byte[] RootPublicKey, byte[] CompressedFabricId, byte[] Ipk) FabricKeys(ulong fabricId)
    {
        // GetEncoded(false) yields the 65-byte uncompressed point, 0x04‖X‖Y.
        byte[] rootPublicKey = ((ECPublicKeyParameters)RootCertificate.RootCertKeyPair.Public).Q.GetEncoded(false);
        // rootPublicKey[1..] drops the leading 0x04. The fabric id bytes are reversed, which on a
        // little-endian host gives the big-endian encoding, and the result is 8 bytes.
        byte[] compressedFabricId = Hkdf(rootPublicKey[1..], BitConverter.GetBytes(fabricId).Reverse().ToArray(), "CompressedFabric", 8);
        // The IPK is HKDF(epoch key, compressed fabric id, "GroupKey v1.0", 16), the same value
        // for every node of the fabric.
        return (rootPublicKey, compressedFabricId, Hkdf(EpochKey, compressedFabricId, "GroupKey v1.0", 16));
    }

    /// <summary>
    /// HMAC-SHA256 keyed with the IPK over initiator random‖root public key‖fabric id‖node id, with
    /// the ids in host byte order from BitConverter.
    /// </summary>
    internal static byte[] DestinationId(byte[] ipk, byte[] initiatorRandom, byte[] rootPublicKey, ulong fabricId, ulong nodeId) =>
        HMACSHA256.HashData(ipk, initiatorRandom.Concat(rootPublicKey)
            .Concat(BitConverter.GetBytes(fabricId)).Concat(BitConverter.GetBytes(nodeId)).ToArray());

    internal static TlvTag Tag(ulong id) => new TlvTag(TagControl.ContextSpecific, id);

    internal static byte[] Serialise(params ATlvElement[] fields)
    {
        var structure = new TlvStructure();
        structure.Children.AddRange(fields);
        return TlvSerialiser.Serialise(structure);
    }

    /// <summary>
    /// When length is 16 or 8, the output is the first bytes of the HKDF-SHA256 expansion.
    /// </summary>
    internal static byte[] Hkdf(byte[] ikm, byte[] salt, string info, int length) =>
        HKDF.DeriveKey(HashAlgorithmName.SHA256, ikm, length, salt, Encoding.ASCII.GetBytes(info));

    /// <summary>ECDH on P-256: the X coordinate of our private key times the peer's point.</summary>
    internal static byte[] SharedSecret(AsymmetricCipherKeyPair own, byte[] peerPublicKey)
    {
        var privateKey = (ECPrivateKeyParameters)own.Private;
        // DecodePoint throws on a malformed peer key, and Normalize is needed before the affine X
        // coordinate can be read.
        return privateKey.Parameters.Curve.DecodePoint(peerPublicKey).Multiply(privateKey.D).Normalize().AffineXCoord.GetEncoded();
    }

    /// <summary>AES-128-CCM with a 13-byte text nonce and a 16-byte tag appended.</summary>
    internal static byte[] Encrypt(byte[] key, string nonce, byte[] plaintext)
    {
        // An empty plaintext yields just the 16-byte tag, which CaseResume uses as a MIC.
        byte[] output = new byte[plaintext.Length + 16];
        using var ccm = new AesCcm(key);
        ccm.Encrypt(Encoding.ASCII.GetBytes(nonce), plaintext, output.AsSpan(0, plaintext.Length), output.AsSpan(plaintext.Length));
        return output;
    }

    internal static byte[] Decrypt(byte[] key, string nonce, byte[] ciphertext)
    {
        // A ciphertext shorter than 16 bytes gives a negative length here and throws.
        byte[] plaintext = new byte[ciphertext.Length - 16];
        using var ccm = new AesCcm(key);
        ccm.Decrypt(Encoding.ASCII.GetBytes(nonce), ciphertext.AsSpan(0, plaintext.Length), ciphertext.AsSpan(plaintext.Length), plaintext);
        return plaintext;
    }

    /// <summary>ECDSA P-256 with SHA-256, as the raw r‖s pair.</summary>
    internal static byte[] Sign(AsymmetricKeyParameter privateKey, byte[] data)
    {
        // PLAIN-ECDSA gives a 64-byte r‖s signature rather than DER.
        ISigner signer = SignerUtilities.GetSigner("SHA256withPLAIN-ECDSA");
        signer.Init(true, privateKey);
        signer.BlockUpdate(data, 0, data.Length);
        return signer.GenerateSignature();
    }

    internal static bool Verify(byte[] publicKey, byte[] data, byte[] signature)
    {
        var curve = Org.BouncyCastle.Asn1.X9.ECNamedCurveTable.GetOid("P-256");
        var key = new ECPublicKeyParameters("EC", Spake2Plus.Curve.Curve.DecodePoint(publicKey), curve);
        ISigner signer = SignerUtilities.GetSigner("SHA256withPLAIN-ECDSA");
        signer.Init(false, key);
        signer.BlockUpdate(data, 0, data.Length);
        return signer.VerifySignature(signature);
    }

    /// <summary>One unsecured Secure Channel message on the exchange, acking ackedCounter unless it is 0.</summary>
    internal static byte[] Message(Exchange exchange, OpCodes opCode, byte[] payload, uint ackedCounter)
    {
        ExchangeFlags flags = ackedCounter == 0 ? ExchangeFlags.I : ExchangeFlags.I | ExchangeFlags.A;
        var payloadHeader = new PayloadHeader(flags, opCode, exchange.ExchangeId, (ushort)ProtocolType.SecureChannel, ackedCounter);
        // Each call advances the exchange counter, so messages must be built in the order they are
        // sent.
        var packetHeader = new PacketHeader(MessageFlags.S, 0, exchange.GetNextMessageCounter(), 0, CoreNodeCertificate.CoreNodeId);
        return packetHeader.ToBytes().Concat(payloadHeader.ToBytes()).Concat(payload).ToArray();
    }

    /// <summary>Sends one unsecured Secure Channel message on the exchange and waits for the reply.</summary>
    internal static async Task<MessageFrame> Send(Exchange exchange, OpCodes opCode, byte[] payload, uint ackedCounter,
        OpCodes expected)
    {
        // The status response opcode is passed as an alternative, so a refusal returns here and is
        // reported by the opcode check.
        MessageFrame reply = await exchange.SendRequestAsync(Message(exchange, opCode, payload, ackedCounter), expected, OpCodes.StatusResponse);
        if (reply == null)
            throw new Exception($"CASE: no reply to {opCode}");
        if (reply.Payload.ProtocolOpcode != (byte)expected)
            throw new Exception($"CASE: the device answered {opCode} with {(OpCodes)reply.Payload.ProtocolOpcode} {reply.Payload.StatusReport?.GeneralCodeEnum}");
        return reply;
    }

    internal static async Task SendAck(Exchange exchange, MessageFrame reply)
    {
        byte[] ack = MessageBuilder.BuildAck(exchange, 0, BitConverter.ToUInt32(reply.MessageCounter, 0), CoreNodeCertificate.CoreNodeId);
        await exchange.SendRequestAsync(ack, OpCodes.AckNoData);
    }
}
