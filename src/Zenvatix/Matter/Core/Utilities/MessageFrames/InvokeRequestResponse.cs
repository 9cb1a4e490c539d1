/*
 * Decrypts a received frame with the responder-to-initiator key and, when isCertificate is true,
 * decodes the result into a TLV tree stored on the frame's own Payload. The two getters then walk
 * fixed tag positions in that tree to extract a single response value or a response structure.
 * Both getters need PayloadStructure filled, so they depend on the constructor having decoded the
 * payload.
 */
using System;
using Zenvatix.Matter.Core.Connection.Protocol;
using Zenvatix.Matter.Core.Utilities.Cryptography;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;
using Zenvatix.Matter.Shared;

namespace Zenvatix.Matter.Core.Utilities.MessageFrames;

public class InvokeRequestResponse
{
    private const string MOD = $"Matter/{nameof(InvokeRequestResponse)}";
    
    private readonly MessageFrame _messageFrame;

    public InvokeRequestResponse(MessageFrame response, byte[] r2i, bool isCertificate = true, bool commissioned = false, ulong nodeId = 0)
    {
        _messageFrame = response;
        
        // The node id is converted to bytes in host byte order and passed to DecryptPayload
        // together with the commissioned flag.
        byte[] nonce = BitConverter.GetBytes(nodeId);
        
        byte[] decryptedPayload = Decryption.DecryptPayload(response, r2i, commissioned, nonce);

        if (isCertificate)
        {
            // Decoding writes into response.Payload, so the caller's MessageFrame object is
            // changed as a side effect.
            Decode(decryptedPayload, response);
        }
    }

    private void Decode(byte[] decryptedPayload, MessageFrame response)
    {
        try
        {
            response.Payload.DecodePayload(decryptedPayload);
        }
        catch (Exception e)
        {
            Logger.Warning(MOD, nameof(Decode), $"Failed to Decode Payload: {e.Message}");
            // Logs and rethrows, so a payload that fails to decode still makes the constructor
            // throw.
            throw;
        }
    }

    /// <summary>
    /// Walks root tag 1, then its element 0, then tag 1 of that. If that container exists, it
    /// returns element 0 of its tag-1 child. Otherwise it falls back to element 0 under tag 1 of
    /// the command data's tag-0 container. Each step assumes the container exists, because every
    /// cast result is dereferenced directly.
    /// </summary>
    public ATlvElement? GetResponseValue()
    {
        var rootStruct = _messageFrame.Payload.PayloadStructure;
        var invokeResponses = rootStruct.GetTlvElement(1) as ATlvContainer;

        var commandData = invokeResponses.GetTlvElement(0) as ATlvContainer;
        var dataContainer = commandData.GetTlvElement(1) as ATlvContainer;

        if (dataContainer != null)
        {
            var wrapper = dataContainer.GetTlvElement(1) as ATlvContainer;
            return wrapper.GetTlvElement(0);
        }

        // otherwise fall back to status‐only
        var statusContainer = commandData.GetTlvElement(0) as ATlvContainer;
        var rootWrapper      = statusContainer.GetTlvElement(1) as ATlvContainer;
        return rootWrapper.GetTlvElement(0);
    }
    
    /// <summary>
    /// Follows root tag 1 and its element 0, then returns the tag-1 child of that element's tag-0
    /// container. The as cast yields null when that child is not a container.
    /// </summary>
    public ATlvContainer? GetStructResponse()
    {
        // 1) Walk down to the command‐data structure (for both styles):
        ATlvContainer rootStruct  = _messageFrame.Payload.PayloadStructure;
        ATlvContainer invokeResps = rootStruct.GetTlvElement(1) as ATlvContainer;
        ATlvContainer commandData = invokeResps.GetTlvElement(0) as ATlvContainer;

        // 2) If this is a *data* response (cluster‐struct case),
        //    then “commandData” holds TAG 0/1/[0/1], so we do:
        ATlvContainer dataContainer = commandData.GetTlvElement(0) as ATlvContainer;
        ATlvContainer singleWrapper = dataContainer.GetTlvElement(1) as ATlvContainer;

        return singleWrapper;
    }
}
