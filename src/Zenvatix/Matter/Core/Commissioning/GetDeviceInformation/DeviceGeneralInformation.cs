/*
 * Gathers commissioning facts about a device over a PASE session by reading attributes on root
 * endpoint 0, then invokes a General Commissioning command that starts a timer on the device.
 * DeviceGeneralInformationRetriever awaits each read in a fixed order, and each read stores its
 * decoded result in a property. The final invoke depends on PerStepTime from the earlier
 * BasicCommissioningInfo read, and CommunicationType is derived once ServersList is filled. Reads
 * go through MessageSender, while the invoke builds, sends and acknowledges its own message with
 * the PASE encryption keys. ToString formats the collected values for logging.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Zenvatix.Matter.Core.Commissioning.DeviceInformation;
using Zenvatix.Matter.Core.Commissioning.Pase.Status;
using Zenvatix.Matter.Core.Connection.Exchange;
using Zenvatix.Matter.Core.Connection.Protocol;
using Zenvatix.Matter.Core.Pase.Connection.Transport;
using Zenvatix.Matter.Core.Utilities;
using Zenvatix.Matter.Core.Utilities.Clusters;
using Zenvatix.Matter.Core.Utilities.MessageFrames;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;

namespace Zenvatix.Matter.Core.Commissioning.GetDeviceInformation
{
    public class DeviceGeneralInformation
    {
        private const int ROOT_ENDPOINT_ID = 0;

        private readonly PaseResult _paseResult;
        private readonly ExchangeManager _exchangeManager;
        private readonly IConnection _connection;

        /// <summary>
        /// This is taken from the PASE responder session id and is used only in the ack built by
        /// StartAttestationTimer.
        /// </summary>
        private readonly ushort _sessionId;

        public uint SupportedFabrics { get; private set; }

        public uint CommissionedFabrics { get; private set; }


        /// <summary>
        /// Both lists start empty and are only appended to, so running the retriever twice on the
        /// same instance repeats every entry.
        /// </summary>
        public List<int> PartsList { get; private set; } = new List<int>();

        public List<int> ServersList { get; private set; } = new List<int>();

        /// <summary>
        /// Stays WiFi until CheckCommunicationType runs after the server list read.
        /// </summary>
        public CommunicationType CommunicationType { get; private set; } = CommunicationType.WiFi;

        public ushort VendorId { get; private set; }

        public ushort ProductId { get; private set; }

        public string ProductName { get; private set; }

        public string UniqueId { get; private set; }

        public bool SupportsConcurrent { get; private set; }

        public ushort PerStepTime { get; private set; }

        public ushort CommissionWindowTime { get; private set; }

        public DeviceGeneralInformation(PaseResult paseResult, ExchangeManager exchangeManager, IConnection connection)
        {
            _paseResult = paseResult;
            _exchangeManager = exchangeManager;
            _connection = connection;

            _sessionId = paseResult.ResponderSessionId;
        }

        /// <summary>
        /// Function that gets the General Device information for the purpose of Device Attestation
        /// </summary>
        public async Task DeviceGeneralInformationRetriever()
        {
            // Order matters here. StartAttestationTimer sends PerStepTime, so GetTimeConstraints
            // must run first. If an earlier read throws, every later property keeps its default.
            try
            {
                await GetSupportedFabrics();
                await GetCommissionedFabrics();
                await GetPartsList();
                await GetServersList();
                await GetVendorId();
                await GetProductId();
                await GetProductName();
                await GetUniqueId();
                await GetSupportsConcurrent();
                await GetTimeConstraints();
                await StartAttestationTimer();
            }
            catch (Exception e)
            {
                // The interpolated exception expands to its type, message and stack trace, so all
                // of that ends up inside the text of a plain Exception.
                throw new Exception($"Failed to get General Device Information: {e}");
            }
        }

        /// <summary>
        /// Function that sends an Attribute Read for the Supported Fabrics attribute.
        /// </summary>
        private async Task GetSupportedFabrics()
        {
            Cluster cluster = Cluster.OperationalCredentials;
            byte attribute = (byte)OperationalCredentialsClusterAttribute.SupportedFabrics;


            // The returned report's Data is used as the attribute's value element; each read
            // converts it according to the attribute's type.
            ReportDataMessage reportDataMessage =
                await MessageSender.SendStandardReadRequestAsync(_paseResult, _exchangeManager, _connection, ROOT_ENDPOINT_ID,
                    cluster, attribute);

            SupportedFabrics = TlvConverter.ConvertToUint(reportDataMessage.Data);

        }

        /// <summary>
        /// Function that sends an Attribute Read for the Commissioned Fabrics attribute.
        /// </summary>
        private async Task GetCommissionedFabrics()
        {
            Cluster cluster = Cluster.OperationalCredentials;
            byte attribute = (byte)OperationalCredentialsClusterAttribute.CommissionedFabrics;

            ReportDataMessage reportDataMessage =
                await MessageSender.SendStandardReadRequestAsync(_paseResult, _exchangeManager, _connection, ROOT_ENDPOINT_ID,
                    cluster, attribute);

            CommissionedFabrics = TlvConverter.ConvertToUint(reportDataMessage.Data);
        }

        /// <summary>
        /// Function that sends an Attribute Read for the Parts List attribute.
        /// </summary>
        private async Task GetPartsList()
        {
            // PartsList and ServersList are both read from the Descriptor cluster at the root
            // endpoint.
            Cluster cluster = Cluster.Descriptor;
            byte attribute = (byte)DescriptorAttributes.PartsList;

            ReportDataMessage reportDataMessage =
                await MessageSender.SendStandardReadRequestAsync(_paseResult, _exchangeManager, _connection, ROOT_ENDPOINT_ID,
                    cluster, attribute);

            // The parts list arrives as a TLV container. A non-container Data makes
            // partsListElement null, and any child that is not a TlvUnsignedInteger makes the
            // foreach cast throw InvalidCastException.
            ATlvContainer partsListElement = reportDataMessage.Data as ATlvContainer;
            foreach(TlvUnsignedInteger part in partsListElement.Children)
            {
                PartsList.Add((int)part.Value);
            } 
        }

        /// <summary>
        /// Function that sends an Attribute Read for the Severs List attribute of the Descriptor cluster
        /// </summary>
        private async Task GetServersList()
        {
            Cluster cluster = Cluster.Descriptor;
            byte attribute = (byte)DescriptorAttributes.ServerList;

            ReportDataMessage reportDataMessage =
                await MessageSender.SendStandardReadRequestAsync(_paseResult, _exchangeManager, _connection, ROOT_ENDPOINT_ID,
                    cluster, attribute);

            // This has the same shape as the parts list: every child must be an unsigned integer.
            ATlvContainer serversListElement = reportDataMessage.Data as ATlvContainer;
            foreach(TlvUnsignedInteger server in serversListElement.Children)
            {
                ServersList.Add((int)server.Value);
            }

            // It runs here because the communication type is derived from the server list that was
            // just filled.
            CheckCommunicationType();
        }

        /// <summary>
        /// Function that sends an Attribute Read for the Vendor Id attribute of the Basic Information cluster
        /// </summary>
        private async Task GetVendorId()
        {
            Cluster cluster = Cluster.BasicInformation;
            byte attribute = (byte)BasicInformationClusterAttribute.VendorId;

            ReportDataMessage reportDataMessage =
                await MessageSender.SendStandardReadRequestAsync(_paseResult, _exchangeManager, _connection, ROOT_ENDPOINT_ID,
                    cluster, attribute);

            VendorId = TlvConverter.ConvertToUshort(reportDataMessage.Data);
        }

        /// <summary>
        /// Function that sends an Attribute Read for the Product Id attribute of the Basic Information cluster
        /// </summary>
        private async Task GetProductId()
        {
            Cluster cluster = Cluster.BasicInformation;
            byte attribute = (byte)BasicInformationClusterAttribute.ProductId;

            ReportDataMessage reportDataMessage =
                await MessageSender.SendStandardReadRequestAsync(_paseResult, _exchangeManager, _connection, ROOT_ENDPOINT_ID,
                    cluster, attribute);

            ProductId = TlvConverter.ConvertToUshort(reportDataMessage.Data);
        }

        /// <summary>
        /// Function that sends an Attribute Read for the Product Name attribute of the Basic Information cluster
        /// </summary>
        private async Task GetProductName()
        {
            Cluster cluster = Cluster.BasicInformation;
            byte attribute = (byte)BasicInformationClusterAttribute.ProductName;

            ReportDataMessage reportDataMessage =
                await MessageSender.SendStandardReadRequestAsync(_paseResult, _exchangeManager, _connection, ROOT_ENDPOINT_ID,
                    cluster, attribute);

            ProductName = TlvConverter.ConvertToString(reportDataMessage.Data);
        }

        /// <summary>
        /// Function that sends an Attribute Read for the Unique ID attribute of the Basic Information cluster
        /// </summary>
        private async Task GetUniqueId()
        {
            Cluster cluster = Cluster.BasicInformation;
            byte attribute = (byte)BasicInformationClusterAttribute.UniqueId;

            ReportDataMessage reportDataMessage =
                await MessageSender.SendStandardReadRequestAsync(_paseResult, _exchangeManager, _connection, ROOT_ENDPOINT_ID,
                    cluster, attribute);

            // If Data is an unsigned integer instead of a string, UniqueId becomes this fallback
            // text; any other element goes through ConvertToString.
            string backup = "NOTSUPPORTED";

            TlvUnsignedInteger reportDataStatus = reportDataMessage.Data as TlvUnsignedInteger;

            UniqueId = reportDataStatus != null ? backup : TlvConverter.ConvertToString(reportDataMessage.Data);
        }

        /// <summary>
        /// Function that sends an Attribute Read for the Supports Concurrent attribute of the General Commissioning cluster
        /// </summary>
        private async Task GetSupportsConcurrent()
        {
            Cluster cluster = Cluster.GeneralCommissioning;
            byte attribute = (byte)GeneralCommissioningClusterAttribute.SupportsConcurrentConnection;

            ReportDataMessage reportDataMessage =
                await MessageSender.SendStandardReadRequestAsync(_paseResult, _exchangeManager, _connection, ROOT_ENDPOINT_ID,
                    cluster, attribute);

            SupportsConcurrent = TlvConverter.ConvertToBool(reportDataMessage.Data);
        }

        /// <summary>
        /// Function that sends an Attribute Read for the Timer constraints attribute of the General Commissioning cluster
        /// </summary>
        private async Task GetTimeConstraints()
        {
            Cluster cluster = Cluster.GeneralCommissioning;
            byte attribute = (byte)GeneralCommissioningClusterAttribute.BasicCommissioningInfo;

            ReportDataMessage reportDataMessage =
                await MessageSender.SendStandardReadRequestAsync(_paseResult, _exchangeManager, _connection, ROOT_ENDPOINT_ID,
                    cluster, attribute);

            // BasicCommissioningInfo is a structure: context tag 0 gives PerStepTime and tag 1
            // gives CommissionWindowTime, both read as ushort.
            ATlvContainer timeConstraintsElement = reportDataMessage.Data as ATlvContainer;

            PerStepTime = TlvConverter.ConvertToUshort(timeConstraintsElement.GetTlvElement(0));
            CommissionWindowTime = TlvConverter.ConvertToUshort(timeConstraintsElement.GetTlvElement(1));
        }

        /// <summary>
        /// Function that sends an attestation timer request to start a timer on the device.
        /// </summary>
        private async Task StartAttestationTimer()
        {
            Exchange exchange = _exchangeManager.CreateExchange(_connection);

            // Tag 0 carries PerStepTime from the BasicCommissioningInfo read and tag 1 carries the
            // constant 1. If GetTimeConstraints had not run, PerStepTime would still be 0 and
            // would be sent as 0.
            TlvStructure structure = new TlvStructure(new TlvTag(TagControl.ContextSpecific, 1))
            {
                Children =
                {
                    new TlvUnsignedInteger(PerStepTime, new TlvTag(TagControl.ContextSpecific, 0)),
                    new TlvUnsignedInteger(1, new TlvTag(TagControl.ContextSpecific, 1))
                }
            };

            // Command id 0 on the General Commissioning cluster.
            byte[] request = MessageBuilder.BuildInvokeRequest(_paseResult, exchange, Cluster.GeneralCommissioning, 0,
                structure);

            MessageFrame response = await exchange.SendRequestAsync(request);

            // As in the other invokes, the response counter is acknowledged before decoding, so
            // the ack is sent even when the status check below fails.
            byte[] ack = MessageBuilder.BuildAck(exchange, _sessionId,
                BitConverter.ToUInt32(response.MessageCounter, 0), 0, 0, _paseResult.EncryptionKeys.I2rKey);
            await exchange.SendRequestAsync(ack, OpCodes.AckNoData);

            InvokeRequestResponse requestResponse = new InvokeRequestResponse(response,
                _paseResult.EncryptionKeys.R2iKey, true);

            // A response value of 0 counts as success; any other value, for example 2, throws, and
            // the retriever wraps that exception.
            if (TlvConverter.ConvertToUint(requestResponse.GetResponseValue()) != 0)
            {
                throw new Exception("Failed to Start Attestation Timer");
            }

        }

        /// <summary>
        /// A server list containing cluster id 0x35 selects Thread, and any other list, including
        /// an empty one, sets WiFi. The null guard leaves the current value unchanged.
        /// </summary>
        private void CheckCommunicationType()
        {
            if (ServersList is null) return;
            if (ServersList.Contains(0x35))
            {
                CommunicationType = CommunicationType.Thread;
                return;
            } else CommunicationType = CommunicationType.WiFi;
        }

        /// <summary>
        /// The list properties are joined as comma-separated values; CommunicationType is not
        /// included in the output.
        /// </summary>
        public override string ToString()
        {
            return $"SupportedFabrics: {SupportedFabrics}\n" +
                   $"CommissionedFabrics: {CommissionedFabrics}\n" +
                   $"PartsList: {(PartsList != null ? string.Join(", ", PartsList) : "null")}\n" +
                   $"ServersList: {(ServersList != null ? string.Join(", ", ServersList) : "null")}\n" +
                   $"VendorId: {VendorId}\n" +
                   $"ProductId: {ProductId}\n" +
                   $"ProductName: {ProductName}\n" +
                   $"UniqueId: {UniqueId}\n" +
                   $"SupportsConcurrent: {SupportsConcurrent}\n" +
                   $"PerStepTime: {PerStepTime}\n" +
                   $"CommissionWindowTime: {CommissionWindowTime}";
        }
    }

}
