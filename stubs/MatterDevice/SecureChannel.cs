// Stand-in Matter device: the secure channel. PASE as the SPAKE2+ verifier, and CASE as responder,
// both computed in full for every handshake.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Zenvatix.Matter.Core.Commissioning.Case;
using Zenvatix.Matter.Core.Commissioning.OperationalCredentials;
using Zenvatix.Matter.Core.Connection.Protocol;
using Zenvatix.Matter.Core.Cryptography;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;

namespace MatterDevice
{
    /// <summary>
    /// Answers secure-channel messages by opcode: PASE (PBKDFParamRequest, Pake1, Pake3) makes a
    /// commissioning session, and CASE (Sigma1, Sigma3) makes an operational one, each adding a
    /// Session to the Node when it completes. The fields keep the state of only one handshake of
    /// each kind, so each step reads what the step before it stored, and a new request overwrites a
    /// handshake under way. CASE needs the Fabric to be commissioned through the root endpoint
    /// first. Each finished CASE stores its shared secret under a new resumption id, so a later
    /// Sigma1 can resume.
    /// </summary>
    internal sealed class SecureChannel
    {
        private const uint Iterations = 1000;

        private readonly Node _node;
        private readonly DeviceOptions _options;
        private readonly Fabric _fabric;

        // PASE state of the handshake under way
        private byte[] _pbkdfRequest;
        private byte[] _pbkdfResponse;
        private byte[] _salt;
        private ushort _paseInitiatorSessionId;
        private ushort _paseResponderSessionId;
        private byte[] _ke;
        private byte[] _expectedCA;

        // CASE state of the handshake under way
        private byte[] _sigma1;
        private byte[] _sigma2;
        private byte[] _sharedSecret;
        private byte[] _ipk;
        private byte[] _initiatorEph;
        private byte[] _responderEph;
        private byte[] _resumptionId;
        private ushort _caseInitiatorSessionId;
        private ushort _caseResponderSessionId;

        public SecureChannel(Node node, DeviceOptions options, Fabric fabric)
        {
            _node = node;
            _options = options;
            _fabric = fabric;
        }

        public Task Handle(Incoming message)
        {
            switch ((OpCodes)message.Opcode)
            {
                case OpCodes.PbkdfParamRequest: return PbkdfParamResponse(message);
                case OpCodes.PasePake1: return Pake2(message);
                case OpCodes.PasePake3: return PaseFinished(message);
                case OpCodes.CaseSigma1: return Sigma2(message);
                case OpCodes.CaseSigma3: return CaseFinished(message);
                case OpCodes.StatusResponse when message.Session == null && _expectedCA != null:
                    // The controller refused our confirmation (wrong passcode): close the exchange.
                    _expectedCA = null;
                    Console.WriteLine("device: PASE refused by the controller");
                    return Status(message, 1, 2);
                default:
                    return Task.CompletedTask;
            }
        }

        private Task Status(Incoming request, ushort generalCode, ushort protocolCode) =>
            _node.Reply(request, (byte)OpCodes.StatusResponse, BitConverter.GetBytes(generalCode)
                .Concat(new byte[4]).Concat(BitConverter.GetBytes(protocolCode)).ToArray());

        private static ATlvContainer Parse(byte[] tlv) => (ATlvContainer)TlvSerialiser.Deserialise(tlv);

        private Task PbkdfParamResponse(Incoming request)
        {
            ATlvContainer fields = Parse(request.Body);
            _pbkdfRequest = request.Body;
            _paseInitiatorSessionId = fields.GetTlvElement(2).ConvertToUshort();
            _paseResponderSessionId = _node.NewSessionId();
            _salt = RandomNumberGenerator.GetBytes(32);
            _pbkdfResponse = CaseManager.Serialise(
                new TlvOctetString(fields.GetTlvElement(1).ConvertToByteArray(), CaseManager.Tag(1)),
                new TlvOctetString(RandomNumberGenerator.GetBytes(32), CaseManager.Tag(2)),
                new TlvUnsignedInteger(_paseResponderSessionId, CaseManager.Tag(3)),
                new TlvStructure(CaseManager.Tag(4))
                {
                    Children =
                    {
                        new TlvUnsignedInteger(Iterations, CaseManager.Tag(1)),
                        new TlvOctetString(_salt, CaseManager.Tag(2)),
                    }
                });
            return _node.Reply(request, (byte)OpCodes.PbkdfParamResponse, _pbkdfResponse);
        }

        /// <summary>pB = y·G + w0·N; Z = y·(pA − w0·M); V = y·L with L = w1·G.</summary>
        private Task Pake2(Incoming request)
        {
            byte[] pA = Parse(request.Body).GetTlvElement(1).ConvertToByteArray();
            (BigInteger w0, BigInteger w1) = Spake2Plus.ComputeW0W1(_options.Passcode, Iterations, _salt);
            BigInteger y = Spake2Plus.RandomScalar();
            var X = Spake2Plus.Curve.Curve.DecodePoint(pA);
            byte[] pB = Spake2Plus.Curve.G.Multiply(y).Add(Spake2Plus.N.Multiply(w0)).Normalize().GetEncoded(false);
            var z = X.Subtract(Spake2Plus.M.Multiply(w0)).Multiply(y);
            var v = Spake2Plus.Curve.G.Multiply(w1).Multiply(y);
            byte[] tt = Spake2Plus.BuildTT(Spake2Plus.ComputeContext(_pbkdfRequest, _pbkdfResponse), pA, pB, z, v, w0);
            (byte[] ke, byte[] cA, byte[] cB) = new Spake2Plus().ComputeSecretAndVerifiers(tt, pA, pB);
            _ke = ke;
            _expectedCA = cA;
            return _node.Reply(request, (byte)OpCodes.PasePake2,
                CaseManager.Serialise(new TlvOctetString(pB, CaseManager.Tag(1)), new TlvOctetString(cB, CaseManager.Tag(2))));
        }

        private Task PaseFinished(Incoming request)
        {
            byte[] cA = Parse(request.Body).GetTlvElement(1).ConvertToByteArray();
            if (_expectedCA == null || !cA.SequenceEqual(_expectedCA))
            {
                Console.WriteLine("device: PASE failed, cA does not match");
                return Status(request, 1, 2);
            }
            _expectedCA = null;
            var keys = Crypto.CreateSessionKeys(_ke, new byte[32], "SessionKeys");
            _node.AddSession(new Session
            {
                LocalId = _paseResponderSessionId, PeerId = _paseInitiatorSessionId,
                I2R = keys.I2rKey, R2I = keys.R2iKey, AttestationChallenge = keys.DeviceAttestationChallenge,
            });
            Console.WriteLine($"device: PASE session {_paseResponderSessionId} established");
            return Status(request, 0, 0);
        }

        private Task Sigma2(Incoming request)
        {
            ATlvContainer sigma1 = Parse(request.Body);
            _sigma1 = request.Body;
            byte[] initiatorRandom = sigma1.GetTlvElement(1).ConvertToByteArray();
            _caseInitiatorSessionId = sigma1.GetTlvElement(2).ConvertToUshort();
            _initiatorEph = sigma1.GetTlvElement(4).ConvertToByteArray();
            if (!_fabric.Commissioned)
                return Status(request, 1, 1);
            if (sigma1.GetTlvElement(6) != null && TryResume(request, sigma1, initiatorRandom, out Task resumed))
                return resumed;
            byte[] fabricId = BitConverter.GetBytes(_fabric.FabricId);
            _ipk = CaseManager.Hkdf(_fabric.IpkEpochKey, _fabric.CompressedFabricId, "GroupKey v1.0", 16);
            byte[] destination = initiatorRandom.Concat(_fabric.RootPublicKey).Concat(fabricId).Concat(BitConverter.GetBytes(_fabric.NodeId)).ToArray();
            if (!HMACSHA256.HashData(_ipk, destination).SequenceEqual(sigma1.GetTlvElement(3).ConvertToByteArray()))
            {
                Console.WriteLine("device: CASE destination id does not match");
                return Status(request, 1, 1);
            }

            AsymmetricCipherKeyPair ephemeral = Certificate.GenerateKeyPair();
            _responderEph = ((ECPublicKeyParameters)ephemeral.Public).Q.GetEncoded(false);
            _sharedSecret = CaseManager.SharedSecret(ephemeral, _initiatorEph);
            byte[] responderRandom = RandomNumberGenerator.GetBytes(32);
            _caseResponderSessionId = _node.NewSessionId();
            _resumptionId = RandomNumberGenerator.GetBytes(16);
            byte[] s2k = CaseManager.Hkdf(_sharedSecret, _ipk.Concat(responderRandom).Concat(_responderEph).Concat(SHA256.HashData(_sigma1)).ToArray(), "Sigma2", 16);
            byte[] tbsData2 = CaseManager.Serialise(new TlvOctetString(_fabric.Noc, CaseManager.Tag(1)),
                new TlvOctetString(_responderEph, CaseManager.Tag(3)), new TlvOctetString(_initiatorEph, CaseManager.Tag(4)));
            byte[] tbeData2 = CaseManager.Serialise(new TlvOctetString(_fabric.Noc, CaseManager.Tag(1)),
                new TlvOctetString(CaseManager.Sign(_fabric.OperationalKey.Private, tbsData2), CaseManager.Tag(3)),
                new TlvOctetString(_resumptionId, CaseManager.Tag(4)));
            _sigma2 = CaseManager.Serialise(new TlvOctetString(responderRandom, CaseManager.Tag(1)),
                new TlvUnsignedInteger(_caseResponderSessionId, CaseManager.Tag(2)),
                new TlvOctetString(_responderEph, CaseManager.Tag(3)),
                new TlvOctetString(CaseManager.Encrypt(s2k, "NCASE_Sigma2N", tbeData2), CaseManager.Tag(4)));
            return _node.Reply(request, (byte)OpCodes.CaseSigma2, _sigma2);
        }

        /// <summary>
        /// CASE resumption: a known resumption id whose MIC verifies gets Sigma2_Resume with a new
        /// id, and the session keys come from the stored shared secret.
        /// </summary>
        private bool TryResume(Incoming request, ATlvContainer sigma1, byte[] initiatorRandom, out Task reply)
        {
            reply = null;
            byte[] resumptionId = sigma1.GetTlvElement(6).ConvertToByteArray();
            if (!_fabric.Resumptions.TryGetValue(Convert.ToHexString(resumptionId), out var resumption))
            {
                Console.WriteLine("device: unknown resumption id, falling back to a full CASE");
                return false;
            }
            byte[] sharedSecret = resumption.SharedSecret;
            byte[] s1rk = CaseManager.Hkdf(sharedSecret, initiatorRandom.Concat(resumptionId).ToArray(), "Sigma1_Resume", 16);
            if (!CaseManager.Encrypt(s1rk, "NCASE_SigmaS1", Array.Empty<byte>()).SequenceEqual(sigma1.GetTlvElement(7).ConvertToByteArray()))
            {
                Console.WriteLine("device: resumption MIC does not verify, falling back to a full CASE");
                return false;
            }
            byte[] newResumptionId = RandomNumberGenerator.GetBytes(16);
            byte[] s2rk = CaseManager.Hkdf(sharedSecret, initiatorRandom.Concat(newResumptionId).ToArray(), "Sigma2_Resume", 16);
            var keys = Crypto.CreateSessionKeys(sharedSecret, initiatorRandom.Concat(resumptionId).ToArray(), "SessionResumptionKeys");
            ushort sessionId = _node.NewSessionId();
            _node.AddSession(new Session
            {
                LocalId = sessionId, PeerId = sigma1.GetTlvElement(2).ConvertToUshort(), NodeId = _fabric.NodeId, PeerNodeId = resumption.PeerNodeId,
                I2R = keys.I2rKey, R2I = keys.R2iKey, AttestationChallenge = keys.DeviceAttestationChallenge,
            });
            _fabric.Resumptions.Remove(Convert.ToHexString(resumptionId));
            _fabric.Resumptions[Convert.ToHexString(newResumptionId)] = resumption;
            Console.WriteLine($"device: CASE session {sessionId} resumed");
            reply = _node.Reply(request, (byte)OpCodes.CaseSigma2Resume, CaseManager.Serialise(
                new TlvOctetString(newResumptionId, CaseManager.Tag(1)),
                new TlvOctetString(CaseManager.Encrypt(s2rk, "NCASE_SigmaS2", Array.Empty<byte>()), CaseManager.Tag(2)),
                new TlvUnsignedInteger(sessionId, CaseManager.Tag(3))));
            return true;
        }

        private Task CaseFinished(Incoming request)
        {
            byte[] sigma3 = request.Body;
            byte[] s3k = CaseManager.Hkdf(_sharedSecret, _ipk.Concat(SHA256.HashData(_sigma1.Concat(_sigma2).ToArray())).ToArray(), "Sigma3", 16);
            ATlvContainer tbeData3 = Parse(CaseManager.Decrypt(s3k, "NCASE_Sigma3N", Parse(sigma3).GetTlvElement(1).ConvertToByteArray()));
            byte[] initiatorNoc = tbeData3.GetTlvElement(1).ConvertToByteArray();
            ATlvContainer initiatorNocFields = Parse(initiatorNoc);
            byte[] tbsData3 = CaseManager.Serialise(new TlvOctetString(initiatorNoc, CaseManager.Tag(1)),
                new TlvOctetString(_initiatorEph, CaseManager.Tag(3)), new TlvOctetString(_responderEph, CaseManager.Tag(4)));
            // This stub checks only the Sigma3 signature against the key in the initiator's NOC
            // and the NOC's fabric id, where a Matter CASE responder also validates the NOC chain
            // against the fabric's trusted root.
            if (!CaseManager.Verify(initiatorNocFields.GetTlvElement(9).ConvertToByteArray(), tbsData3, tbeData3.GetTlvElement(3).ConvertToByteArray())
                || initiatorNocFields["6-21"].ConvertToUlong() != _fabric.FabricId)
            {
                Console.WriteLine("device: CASE Sigma3 does not verify");
                return Status(request, 1, 2);
            }
            var keys = Crypto.CreateSessionKeys(_sharedSecret,
                _ipk.Concat(SHA256.HashData(_sigma1.Concat(_sigma2).Concat(sigma3).ToArray())).ToArray(), "SessionKeys");
            ulong controllerNodeId = initiatorNocFields["6-17"].ConvertToUlong();
            _node.AddSession(new Session
            {
                LocalId = _caseResponderSessionId, PeerId = _caseInitiatorSessionId, NodeId = _fabric.NodeId,
                PeerNodeId = controllerNodeId,
                I2R = keys.I2rKey, R2I = keys.R2iKey, AttestationChallenge = keys.DeviceAttestationChallenge,
            });
            _fabric.Resumptions[Convert.ToHexString(_resumptionId)] = (_sharedSecret, controllerNodeId);
            Console.WriteLine($"device: CASE session {_caseResponderSessionId} established with node {controllerNodeId:X16}");
            return Status(request, 0, 0);
        }
    }
}
