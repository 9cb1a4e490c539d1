/*
 * Settings serialised with Newtonsoft under lower-camel JSON keys, holding credentials, a
 * processor MAC string and the commissioned devices.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Zenvatix.Matter.Core.Commissioning;

#pragma warning disable CS8618
public class ConfigFile
{
    [JsonProperty("username")] public string Username { get; set; } = string.Empty;

    [JsonProperty("password")] public string Password { get; set; } = string.Empty;

    [JsonProperty("processorMac")] public string ProcessorMac { get; set; }

    [JsonProperty("devices")]
    public List<CommissionedDevice> Devices { get; set; }
}
