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

		/// <summary>
		/// The JSON name is fixed, so renaming the property still reads previously stored files.
		/// </summary>
		[JsonProperty("CrestronDeviceId")]
		public ushort CrestronDeviceId { get; set; }
		public byte[] SharedSecret { get; set; }
		public byte[] ResumptionId { get; set; }
		public ulong NodeId { get; set; }

		[JsonConverter(typeof(IPAddressConverter))]
		public IPAddress IpAddress { get; set; }

		public List<EndpointInfo> EndpointClusters { get; set; } = new List<EndpointInfo>();
		public List<string> JumpsRequired { get; set; } = new List<string>();

		// ICD-related properties for check-in
		public byte[] IcdSymmetricKey { get; set; }
		public uint IcdCheckInCounter { get; set; }
		public ushort VendorId { get; set; }
		public ushort ProductId { get; set; }
		public bool InfoReported { get; set; }


		/// <summary>
		/// This constructor is used when deserialising from JSON.
		/// </summary>
		public CommissionedDevice() { }

		public CommissionedDevice(
			Zenvatix.Matter.Core.Commissioning.GetDeviceInformation.DeviceGeneralInformation generalInformation,
			Zenvatix.Matter.Core.Commissioning.Case.Status.CaseResult result,
			IPAddress ipAddress,
			List<EndpointInfo> endpointClusters)
		{
			// Only 0 maps to WiFi; every other value maps to Thread.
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
			// The secret and the resumption id are printed as hex, so bytes 0xAB, 0x01 give
			// "AB01". Any logged copy of this string therefore contains the key material. A null
			// or empty array prints "null".
			string sharedSecretHex = (SharedSecret != null && SharedSecret.Length > 0)
				? BitConverter.ToString(SharedSecret).Replace("-", "")
				: "null";
			string resumptionIdHex = (ResumptionId != null && ResumptionId.Length > 0)
				? BitConverter.ToString(ResumptionId).Replace("-", "")
				: "null";

			return $"FriendlyName: {FriendlyName ?? "null"}, " +
				   $"CrestronDeviceId: {CrestronDeviceId}, " +
				   $"NodeId: {NodeId}, " +
				   $"NodeMdnsIdentifier: {NodeMdnsIdentifier ?? "null"}, " +
				   $"IpAddress: {IpAddress?.ToString() ?? "null"}, " +
				   $"ResumptionId: {resumptionIdHex}, " +
				   $"SharedSecret: {sharedSecretHex}";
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
			// A JSON null gives a null address instead of throwing.
			return reader.Value != null ? System.Net.IPAddress.Parse(reader.Value.ToString()) : null;
		}

		public override bool CanConvert(Type objectType)
		{
			return objectType == typeof(IPAddress);
		}
	}

	/// <summary>
	/// The value is written as a decimal string, so 42 becomes "42". Reading parses it back. A null
	/// token throws, and values above 65535 throw OverflowException.
	/// </summary>
	public class UshortConverter : JsonConverter
	{
		public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
		{
			writer.WriteValue(value != null ? value.ToString() : null);
		}

		public override object ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
		{
			return ushort.Parse(reader.Value!.ToString());
		}

		public override bool CanConvert(Type objectType)
		{
			return objectType == typeof(ushort);
		}
	}
}
