/*
 * JSON wrapper that pairs a message type with its message, serialised under the keys message_type
 * and message.
 */
using Newtonsoft.Json;

namespace midaLio;

internal sealed class MessageEnvelope
{
    public MessageEnvelope() { }

    [JsonProperty("message_type")]
    public string MessageType { get; set; }

    [JsonProperty("message")]
    public string Message { get; set; }
}
