/*
 * Fetches a device's attestation material over an established PASE session. It gets the DAC and
 * PAI certificates through two CertificateChainRequest invokes, then sends an attestation request
 * with a fresh 32-byte nonce, and that response yields the certification declaration.
 * GetDeviceCertificates runs the three steps in that fixed order; DAC, PAI and
 * CertificationElements stay null until their own step succeeds. Every step follows one pattern:
 * open a new exchange, send the invoke, acknowledge the reply with the I2R key, then decrypt and
 * decode the reply with the R2I key.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Zenvatix.Matter.Core.Connection.Exchange;
using Zenvatix.Matter.Core.Connection.Protocol;
using Zenvatix.Matter.Core.Pase.Connection.Transport;
using Zenvatix.Matter.Core.Utilities;
using Zenvatix.Matter.Core.Utilities.Clusters;
using Zenvatix.Matter.Core.Utilities.MessageFrames;
using Zenvatix.Matter.Core.Commissioning.Pase.Status;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;

namespace Zenvatix.Matter.Core.Commissioning.DeviceAttestation
{
    public class DeviceCertificates
    {

        private readonly PaseResult _paseResult;
        private readonly ExchangeManager _exchangeManager;
        private readonly IConnection _connection;

        /// <summary>
        /// This session id is written into every ack. It is supplied by the caller rather than read
        /// from the PASE result.
        /// </summary>
        private readonly ushort _sessionId;

        public X509Certificate2 DAC { get; private set; }
        public X509Certificate2 PAI { get; private set; }

        public CertificationElements CertificationElements { get; private set; }

        public DeviceCertificates(PaseResult paseResult, ExchangeManager exchangeManager, IConnection connection, ushort sessionId)
        {
            _paseResult = paseResult;
            _exchangeManager = exchangeManager;
            _connection = connection;

            _sessionId = sessionId;

            
        }

        /// <summary>
        /// Function that send intereaction requests to:
        /// Get device's DAC
        /// Get device's PAI
        /// Get device's Attestation Information
        /// </summary>
        public async Task GetDeviceCertificates()
        {
            // The steps run one after another, so a failure in GetPAI leaves DAC set but PAI and
            // CertificationElements null.
            try
            {
                await GetDAC();
                await GetPAI();
                await SendAttestationRequest();

            }
            catch (Exception e)
            {
                // The rethrown exception carries only the inner exception's text, not the inner
                // object, so callers can catch it only as the base Exception type.
                throw new Exception($"Failed to get General Device Information: {e}");
            }

        }

        /// <summary>
        /// Sends a request to the device's Operational Certificate cluster to get it's DAC.
        /// </summary>
        private async Task GetDAC()
        {
            // A fresh exchange for each request keeps that request, its response and its ack
            // together.
            Exchange exchange = _exchangeManager.CreateExchange(_connection);

            // Context tag 0 holds the certificate type: 1 here and 2 in GetPAI. That value is the
            // only difference between the two methods.
            TlvStructure structure = new TlvStructure(new TlvTag(TagControl.ContextSpecific, 1))
            {
                Children =
                {
                    new TlvUnsignedInteger(1, new TlvTag(TagControl.ContextSpecific, 0))
                }
            };

            byte[] request = MessageBuilder.BuildInvokeRequest(_paseResult, exchange, Cluster.OperationalCredentials, 2,
                structure); // 2 is CertificateChainRequest Command id.

            MessageFrame response = await exchange.SendRequestAsync(request);

            // BitConverter reads the first four bytes of the response's counter in host byte
            // order, and the ack acknowledges that counter. The ack is sent before the response is
            // decoded, so it goes out even if decoding below throws.
            byte[] ack = MessageBuilder.BuildAck(exchange, _sessionId,
                BitConverter.ToUInt32(response.MessageCounter, 0), 0, 0, _paseResult.EncryptionKeys.I2rKey);
            await exchange.SendRequestAsync(ack, OpCodes.AckNoData);

            InvokeRequestResponse requestResponse = new InvokeRequestResponse(response,
                _paseResult.EncryptionKeys.R2iKey, true);

            // The response value is an octet string that is passed to X509Certificate2; the
            // constructor throws a CryptographicException if the bytes are not a certificate.
            byte[] dacBytes = TlvConverter.ConvertToByteArray(requestResponse.GetResponseValue());

            DAC = new X509Certificate2(dacBytes);
        }

        /// <summary>
        /// Sends a request to the device's Operational Certificate cluster to get it's PAI.
        /// </summary>
        private async Task GetPAI()
        {
            Exchange exchange = _exchangeManager.CreateExchange(_connection);

            TlvStructure structure = new TlvStructure(new TlvTag(TagControl.ContextSpecific, 1))
            {
                Children =
                {
                    new TlvUnsignedInteger(2, new TlvTag(TagControl.ContextSpecific, 0))
                }
            };

            byte[] request = MessageBuilder.BuildInvokeRequest(_paseResult, exchange, Cluster.OperationalCredentials, 2,
                structure); // 2 is CertificateChainRequest Command id.

            MessageFrame response = await exchange.SendRequestAsync(request);

            byte[] ack = MessageBuilder.BuildAck(exchange, _sessionId,
                BitConverter.ToUInt32(response.MessageCounter, 0), 0, 0, _paseResult.EncryptionKeys.I2rKey);
            await exchange.SendRequestAsync(ack, OpCodes.AckNoData);

            InvokeRequestResponse requestResponse = new InvokeRequestResponse(response,
                _paseResult.EncryptionKeys.R2iKey, true);

            byte[] pacBytes = TlvConverter.ConvertToByteArray(requestResponse.GetResponseValue());

            PAI = new X509Certificate2(pacBytes);
        }

        /// <summary>
        /// Function that sends an attestation request
        /// </summary>
        private async Task SendAttestationRequest()
        {
            Exchange exchange = _exchangeManager.CreateExchange(_connection);

            // 32 bytes of entropy from the platform RNG seed Drbg, which then produces the 32-byte
            // nonce sent as context tag 0.
            byte[] entropy = new byte[32];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(entropy);
            }

            Drbg drbg = new Drbg(entropy);
            byte[] attestationNonce = drbg.Generate(32);

            // The nonce is the only argument of command id 0 on the Operational Credentials
            // cluster.
            TlvStructure structure = new TlvStructure(new TlvTag(TagControl.ContextSpecific, 1))
            {
                Children =
                {
                    new TlvOctetString(attestationNonce, new TlvTag(TagControl.ContextSpecific, 0))
                }
            };

            //Build attestation request
            byte[] request = MessageBuilder.BuildInvokeRequest(_paseResult, exchange, Cluster.OperationalCredentials, 0,
                structure);

            //Send request
            MessageFrame response = await exchange.SendRequestAsync(request);

            //Build Ack for response
            byte[] ack = MessageBuilder.BuildAck(exchange, _sessionId,
                BitConverter.ToUInt32(response.MessageCounter, 0), 0, 0, _paseResult.EncryptionKeys.I2rKey);
            await exchange.SendRequestAsync(ack, OpCodes.AckNoData);

            //Convert to request
            InvokeRequestResponse requestResponse = new InvokeRequestResponse(response,
                _paseResult.EncryptionKeys.R2iKey, true);

            //Get the structure of the response
            ATlvContainer csrContainer = requestResponse.GetStructResponse();

            byte[] csrElements =
                TlvConverter.ConvertToByteArray(csrContainer.GetTlvElement(0)); // Attestation Element Byte array

            ATlvContainer csrDecoded =
                TlvSerialiser.Deserialise(csrElements) as ATlvContainer; // Unpack attestation elements byte array 

            // Tag 1 of the unpacked attestation elements is a CMS-wrapped blob that
            // CertificationElements decodes. If the deserialisation above does not return a
            // container, csrDecoded is null and this line throws.
            byte[] csrElement = TlvConverter.ConvertToByteArray(csrDecoded.GetTlvElement(1));
            CertificationElements = new CertificationElements(csrElement); //Store CertificationElements
        }
    }
}
