/*
 * Maps a JSON object's "messages" array to a list of envelopes, which is empty rather than null by
 * default.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace midaLio
{
    internal sealed class MessageBatch
    {
        [JsonProperty("messages")]
        public List<MessageEnvelope> Messages { get; set; } = new List<MessageEnvelope>();
    }
}
