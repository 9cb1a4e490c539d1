/*
 * Decrypts a received report frame with the responder-to-initiator key and pulls one attribute
 * value out of its TLV payload. The constructor does all the work: it turns the node id into bytes
 * for the nonce, decrypts, and then TryToDecode decodes the plaintext into the frame's own payload
 * object and walks nested containers down to the value. On any exception the failure is only
 * logged, so callers must check Data and DeserialisedMessageFrame for null.
 */
using System;
using Zenvatix.Matter.Core.Utilities.Cryptography;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;
using Zenvatix.Matter.Shared;

namespace Zenvatix.Matter.Core.Utilities.MessageFrames
{
    public class ReportDataMessage
    {
        private const string MOD = "Matter/ReportDataMessage";
        public ATlvElement? Data { get; set; }
        public bool ChunkedMessage { get; set; } = false;
        public MessageFrame? DeserialisedMessageFrame { get; private set; }

        /// <summary>
        /// The node id becomes eight bytes in machine byte order before decryption, and
        /// commissioned is passed to Decryption unchanged.
        /// </summary>
        public ReportDataMessage(MessageFrame response, byte[] r2iKey, bool commissioned = false, ulong nodeId = 0)
        {
            // Generate the nonce used for decrypting the payload
            byte[] INonce = BitConverter.GetBytes(nodeId);

            // Decrypt the payload
            byte[] decryptedPayload = Decryption.DecryptPayload(response, r2iKey, commissioned, INonce);

            // Attempt to decode the received payload
            TryToDecode(decryptedPayload, response);
        }

        private void TryToDecode(byte[] decryptedPayload, MessageFrame response)
        {
            try
            {
                // Decoding writes into response.Payload, so the frame passed in is changed and
                // then kept as DeserialisedMessageFrame.
                response.Payload.DecodePayload(decryptedPayload);
                DeserialisedMessageFrame = response;
                var payload = response.Payload.PayloadStructure;

                // Whatever boolean sits under top-level tag 3 becomes ChunkedMessage. If that tag
                // is absent, the property keeps its default of false.
                if (payload.TryGetTlvElement(3, out ATlvElement suppressResponseElement))
                {
                    ChunkedMessage = TlvConverter.ConvertToBool(suppressResponseElement);
                }

                // Try to extract the report data
                if (payload.TryGetTlvElement(1, out ATlvElement anonymousTlvElement) && anonymousTlvElement as ATlvContainer != null)
                {
                    ATlvContainer anonymousTlvContainer = (ATlvContainer)anonymousTlvElement;
                    if (anonymousTlvContainer.TryGetTlvElement(0, out ATlvElement dataReportsElement))
                    {
                        ATlvContainer reportsContainer = (ATlvContainer)dataReportsElement;
                        if (reportsContainer.TryGetTlvElement(1, out ATlvElement pathElement))
                        {
                            Data = ((ATlvContainer)pathElement).GetTlvElement(2);
                        }
                        else
                        {
                            ATlvContainer pathContainer = (ATlvContainer)reportsContainer.GetTlvElement(1);
                            ATlvContainer attributeReport = (ATlvContainer)reportsContainer.GetTlvElement(0);
                            ATlvContainer attributeData = (ATlvContainer)attributeReport.GetTlvElement(1);

                            Data = attributeData.GetTlvElement(0);
                        }
                    }
                }
            }
            catch (Exception? ex)
            {
                Logger.Warning(MOD, nameof(TryToDecode), $"Failed to Decode Payload: {ex}");
            }
        }
    }
}
