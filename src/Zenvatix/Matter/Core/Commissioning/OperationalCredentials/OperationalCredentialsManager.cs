/*
 * Runs the operational-credentials stage of commissioning over an established PASE session.
 * SetOperationalCredentials performs four steps in a fixed order: CSR request, trusted-root
 * install, NOC install and fabric-label update. Each step opens its own exchange on the shared
 * connection and sends an Invoke request to the OperationalCredentials cluster. It then
 * acknowledges the reply using the reply's message counter and the I2r key, and decodes the reply
 * with the R2i key. The CSR step stores verified CSR elements that AddNoc turns into the Noc, and
 * AddNoc records FabricId from the device's answer.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Zenvatix.Matter.Core.Commissioning.Case;
using Zenvatix.Matter.Core.Commissioning.DeviceAttestation;
using Zenvatix.Matter.Core.Commissioning.Pase.Status;
using Zenvatix.Matter.Core.Connection.Exchange;
using Zenvatix.Matter.Core.Connection.Protocol;
using Zenvatix.Matter.Core.Pase.Connection.Transport;
using Zenvatix.Matter.Core.Utilities;
using Zenvatix.Matter.Core.Utilities.Clusters;
using Zenvatix.Matter.Core.Utilities.MessageFrames;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;
using Zenvatix.Matter.Shared;

namespace Zenvatix.Matter.Core.Commissioning.OperationalCredentials
{
    public class OperationalCredentialsManager
    {
        private const string MOD = "Matter/OperationalCredentialsManager";

        private readonly PaseResult _paseResult;
        private readonly ExchangeManager _exchangeManager;
        private readonly IConnection _connection;
        /// <summary>
        /// Taken from the PASE responder session ID and placed on every acknowledgement this class
        /// builds.
        /// </summary>
        private readonly ushort _sessionId;
        private readonly DeviceCertificates _certificates;

        /// <summary>
        /// Null until SendCsrRequest passes all its checks; AddNoc dereferences it without a check,
        /// so that step must never run first.
        /// </summary>
        private CsrElements? _csrElements;
        /// <summary>
        /// Assigned in AddNoc before the device answers, so it stays set even when the device then
        /// rejects the certificate.
        /// </summary>
        public NodeOperationalCertificate? Noc { get; private set; }
        /// <summary>
        /// Stays zero unless AddNoc receives a zero status.
        /// </summary>
        public ushort FabricId { get; private set; }

        public OperationalCredentialsManager(
            PaseResult paseResult,
            DeviceCertificates certificates,
            ExchangeManager exchangeManager,
            IConnection connection)
        {
            _paseResult = paseResult;
            _certificates = certificates;
            _exchangeManager = exchangeManager;
            _connection = connection;
            _sessionId = paseResult.ResponderSessionId;
        }

        public async Task SetOperationalCredentials()
        {
            // Steps depend on earlier ones: the CSR feeds the NOC, and the root certificate is
            // installed before the NOC that chains to it.
            try
            {
                await SendCsrRequest();
                await AddTrustedRootCertificate();
                await AddNoc();
                await UpdateFabricLabel();
            }
            catch (Exception e)
            {
                // Every failure, whether a rejected status or a failed check, is rethrown as a
                // plain Exception whose message embeds the inner exception's text; the inner
                // exception object itself is not attached.
                throw new Exception($"Failed to Set Operational Credentials Information: {e}");
            }
        }

        private async Task SendCsrRequest()
        {
            Logger.ClearLog("Csr Request");
            var exchange = _exchangeManager.CreateExchange(_connection);

            // 32 bytes of OS randomness seed the Drbg, and its 32-byte output becomes the nonce
            // the device must echo inside its NOCSR elements.
            var entropy = new byte[32];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(entropy);
            }

            var drbg = new Drbg(entropy);
            var attestationNonce = drbg.Generate(32);

            var structure = new TlvStructure(new TlvTag(TagControl.ContextSpecific, 1))
            {
                Children =
                {
                    new TlvOctetString(attestationNonce, new TlvTag(TagControl.ContextSpecific, 0)),
                },
            };

            var request = MessageBuilder.BuildInvokeRequest(
                _paseResult,
                exchange,
                Cluster.OperationalCredentials,
                (byte)OperationalCredentialsClusterCommand.CsrRequest,
                structure);

            // The reply's message counter is what the acknowledgement below confirms back to the
            // device.
            var response = await exchange.SendRequestAsync(request, Array.Empty<OpCodes>());

            var responseAck = MessageBuilder.BuildAck(exchange, _sessionId, BitConverter.ToUInt32(response.MessageCounter, 0), 0, 0, _paseResult.EncryptionKeys.I2rKey);

            var ack = MessageBuilder.BuildAck(exchange, _sessionId, BitConverter.ToUInt32(response.MessageCounter, 0), 0, 0, _paseResult.EncryptionKeys.I2rKey);

            await exchange.SendRequestAsync(ack, OpCodes.AckNoData);

            // Replies from the device are decrypted with the responder-to-initiator key, while
            // this side's acks use the I2r key.
            var requestResponse = new InvokeRequestResponse(response, _paseResult.EncryptionKeys.R2iKey);

            var csrResponse = requestResponse.GetStructResponse();
            // Element 0 is the raw NOCSR elements blob and element 1 the attestation signature
            // over it; both are kept as bytes so the signature is checked against exactly what the
            // device sent.
            var nocsrElements = TlvConverter.ConvertToByteArray(csrResponse.GetTlvElement(0));
            var attestaionSignature = TlvConverter.ConvertToByteArray(csrResponse.GetTlvElement(1));

            var csrElements = new CsrElements(nocsrElements);

            var pubKey = _certificates.DAC.GetECDsaPublicKey();
            // The DAC's ECDSA key must verify a SHA-256 signature over the NOCSR bytes followed by
            // this session's attestation challenge, which ties the CSR to both this device and
            // this PASE session.
            var valid = pubKey.VerifyData(
                nocsrElements.Concat(_paseResult.EncryptionKeys.DeviceAttestationChallenge).ToArray(),
                attestaionSignature,
                HashAlgorithmName.SHA256);

            // All three must hold: attestation signature, the CSR's own signature, and the echoed
            // nonce equal to the one sent; any mismatch aborts before _csrElements is set.
            if (!valid || !csrElements.Csr.Verify() || !csrElements.Nonce.SequenceEqual(attestationNonce))
            {
                throw new Exception("CSR Certificate validation error");
            }

            _csrElements = csrElements;
        }

        private async Task AddTrustedRootCertificate()
        {
            Logger.ClearLog("AddTrustedRootCert");
            var exchange = _exchangeManager.CreateExchange(_connection);

            // The same root certificate bytes are referenced again through
            // RootCertificate.RootCertMatterId when the NOC is added.
            var rootCertificateBytes = RootCertificate.RootCertBytes;

            var structure = new TlvStructure(new TlvTag(TagControl.ContextSpecific, 1))
            {
                Children =
                {
                    new TlvOctetString(rootCertificateBytes, new TlvTag(TagControl.ContextSpecific, 0)),
                },
            };

            var request = MessageBuilder.BuildInvokeRequest(
                _paseResult,
                exchange,
                Cluster.OperationalCredentials,
                (byte)OperationalCredentialsClusterCommand.AddTrustedRootCertificate,
                structure);

            var response = await exchange.SendRequestAsync(request, Array.Empty<OpCodes>());

            var ack = MessageBuilder.BuildAck(exchange, _sessionId, BitConverter.ToUInt32(response.MessageCounter, 0), 0, 0, _paseResult.EncryptionKeys.I2rKey);

            await exchange.SendRequestAsync(ack, OpCodes.AckNoData);

            var requestResponse = new InvokeRequestResponse(response, _paseResult.EncryptionKeys.R2iKey);

            // A status of 0 means success; any other value aborts the whole sequence.
            var errorStatus = TlvConverter.ConvertToUint(requestResponse.GetResponseValue());

            if (errorStatus != 0)
            {
                throw new Exception("Failed to add trusted root certificate");
            }
        }

        private async Task AddNoc()
        {
            Logger.ClearLog("AddNoc");
            var exchange = _exchangeManager.CreateExchange(_connection);

            // The NOC is issued for the public key in the CSR verified earlier.
            Noc = new NodeOperationalCertificate(_csrElements!.Csr);

            var nocCertificateBytes = Noc.NocBytes;

            // The IPK sent here is CaseManager's epoch key, so later CASE sessions with this
            // device rely on the same value.
            var ipk = CaseManager.EpochKey;

            // Tag 0 carries the NOC, tag 2 the IPK, tag 3 the root certificate's Matter ID and tag
            // 4 a fixed number; tag 1 is left out.
            var structure = new TlvStructure(new TlvTag(TagControl.ContextSpecific, 1))
            {
                Children =
                {
                    new TlvOctetString(nocCertificateBytes, new TlvTag(TagControl.ContextSpecific, 0)),
                    new TlvOctetString(ipk, new TlvTag(TagControl.ContextSpecific, 2)),
                    new TlvUnsignedInteger(RootCertificate.RootCertMatterId, new TlvTag(TagControl.ContextSpecific, 3)),
                    new TlvUnsignedInteger(6789, new TlvTag(TagControl.ContextSpecific, 4)),
                },
            };

            var request = MessageBuilder.BuildInvokeRequest(
                _paseResult,
                exchange,
                Cluster.OperationalCredentials,
                (byte)OperationalCredentialsClusterCommand.AddNoc,
                structure);

            var response = await exchange.SendRequestAsync(request, Array.Empty<OpCodes>());

            var ack = MessageBuilder.BuildAck(exchange, _sessionId, BitConverter.ToUInt32(response.MessageCounter, 0), 0, 0, _paseResult.EncryptionKeys.I2rKey);

            await exchange.SendRequestAsync(ack, OpCodes.AckNoData);

            var requestResponse = new InvokeRequestResponse(response, _paseResult.EncryptionKeys.R2iKey);

            var requestResponseStruct = requestResponse.GetStructResponse();

            // Unlike the other steps, the reply is a structure: element 0 is the status and
            // element 1 the value stored as FabricId.
            var errorStatus = TlvConverter.ConvertToUint(requestResponseStruct.GetTlvElement(0));

            if (errorStatus != 0)
            {
                throw new Exception("Failed to Add NOC");
            }

            FabricId = TlvConverter.ConvertToUshort(requestResponseStruct.GetTlvElement(1));
        }

        private async Task UpdateFabricLabel()
        {
            Logger.ClearLog("Fabric Label");
            var exchange = _exchangeManager.CreateExchange(_connection);

            // Tag 0 carries a fixed UTF-8 label string.
            var structure = new TlvStructure(new TlvTag(TagControl.ContextSpecific, 1))
            {
                Children =
                {
                    new TlvUtf8String("Zenvatix Controller", new TlvTag(TagControl.ContextSpecific, 0)),
                },
            };

            var request = MessageBuilder.BuildInvokeRequest(
                _paseResult,
                exchange,
                Cluster.OperationalCredentials,
                (byte)OperationalCredentialsClusterCommand.UpdateFabricLabel,
                structure);

            var response = await exchange.SendRequestAsync(request, Array.Empty<OpCodes>());

            var ack = MessageBuilder.BuildAck(exchange, _sessionId, BitConverter.ToUInt32(response.MessageCounter, 0), 0, 0, _paseResult.EncryptionKeys.I2rKey);

            await exchange.SendRequestAsync(ack, OpCodes.AckNoData);

            var requestResponse = new InvokeRequestResponse(response, _paseResult.EncryptionKeys.R2iKey);

            var errorStatus = TlvConverter.ConvertToUint(requestResponse.GetResponseValue());

            // A rejected label only logs a warning, so commissioning still counts as successful.
            if (errorStatus != 0)
            {
                Logger.Warning(MOD, nameof(UpdateFabricLabel), "Failed to Update Fabric Label");
            }
        }
    }
}
