/*
 * Holds what the program keeps about one commissioned device, and serializes it to JSON with
 * Newtonsoft. The second constructor copies product details from the general-information result,
 * and the node id, session keys and mDNS identifier from the CASE result. `IPAddressConverter`
 * stores the address as text, and `UshortConverter` stores a ushort as a string. `ToString` builds
 * a log line that shows only the lengths of the key material.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Zenvatix.Matter.Core.Commissioning
{
	public class CommissionedDevice
	{
		public string NodeMdnsIdentifier { get; set; } = string.Empty;
		public string CommunicationType { get; set; }
		public string FriendlyName { get; set; }

		[JsonProperty("CrestronDeviceId")]
		public ushort CrestronDeviceId { get; set; }
		public byte[] SharedSecret { get; set; }
		public byte[] ResumptionId { get; set; }
		public ulong NodeId { get; set; }

		[JsonConverter(typeof(IPAddressConverter))]
		public IPAddress IpAddress { get; set; }

		/// <summary>
		/// The lists start empty, so an instance built without them, or read from JSON that lacks
		/// these keys, has non-null lists.
		/// </summary>
		public List<EndpointInfo> EndpointClusters { get; set; } = new List<EndpointInfo>();
		public List<string> JumpsRequired { get; set; } = new List<string>();

		// ICD-related properties for check-in
		public byte[] IcdSymmetricKey { get; set; }
		public uint IcdCheckInCounter { get; set; }
		public ushort VendorId { get; set; }
		public ushort ProductId { get; set; }
		public bool InfoReported { get; set; }


		/// <summary>
		/// Newtonsoft uses this parameterless constructor when deserializing, so any property
		/// missing from the JSON keeps its initial value.
		/// </summary>
		public CommissionedDevice() { }

		public CommissionedDevice(
			Zenvatix.Matter.Core.Commissioning.GetDeviceInformation.DeviceGeneralInformation generalInformation,
			Zenvatix.Matter.Core.Commissioning.Case.Status.CaseResult result,
			IPAddress ipAddress,
			List<EndpointInfo> endpointClusters)
		{
			// A CommunicationType of 0 maps to "WiFi", and every other value maps to "Thread".
			CommunicationType = generalInformation.CommunicationType == 0 ? "WiFi" : "Thread";
			FriendlyName = generalInformation.ProductName;
			SharedSecret = result.SharedSecret;
			ResumptionId = result.ResumptionId;
			NodeId = result.DestinationNodeId;
			IpAddress = ipAddress;
			EndpointClusters = endpointClusters;
			NodeMdnsIdentifier = result.NodeMdnsIdentifier;
			VendorId = generalInformation.VendorId;
			ProductId = generalInformation.ProductId;
		}

		public override string ToString()
		{
			// The secret and the resumption id are key material, so only their lengths are printed,
			// e.g. "32 bytes", and no logged copy of this string holds them. A null or empty array
			// prints "null".
			string sharedSecretLength = (SharedSecret != null && SharedSecret.Length > 0)
				? $"{SharedSecret.Length} bytes"
				: "null";
			string resumptionIdLength = (ResumptionId != null && ResumptionId.Length > 0)
				? $"{ResumptionId.Length} bytes"
				: "null";

			return $"FriendlyName: {FriendlyName ?? "null"}, " +
				   $"CrestronDeviceId: {CrestronDeviceId}, " +
				   $"NodeId: {NodeId}, " +
				   $"NodeMdnsIdentifier: {NodeMdnsIdentifier ?? "null"}, " +
				   $"IpAddress: {IpAddress?.ToString() ?? "null"}, " +
				   $"ResumptionId: {resumptionIdLength}, " +
				   $"SharedSecret: {sharedSecretLength}";
		}
	}

	public class IPAddressConverter : JsonConverter
	{
		public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
		{
			writer.WriteValue(value != null ? value.ToString() : null);
		}

		public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
		{
			// A JSON null reads back as a null address, while text that is not an address makes
			// IPAddress.Parse throw a FormatException.
			return reader.Value != null ? System.Net.IPAddress.Parse(reader.Value.ToString()) : null;
		}

		public override bool CanConvert(Type objectType)
		{
			return objectType == typeof(IPAddress);
		}
	}

	public class UshortConverter : JsonConverter
	{
		public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
		{
			// Writes the number as a JSON string, so 42 becomes "42".
			writer.WriteValue(value != null ? value.ToString() : null);
		}

		public override object ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
		{
			// The token is read as text, so both 42 and "42" parse, while a value above 65535
			// makes ushort.Parse throw an OverflowException.
			return ushort.Parse(reader.Value!.ToString());
		}

		public override bool CanConvert(Type objectType)
		{
			return objectType == typeof(ushort);
		}
	}
}
