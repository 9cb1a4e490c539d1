/*
 * Commissions a Matter device over one connection in a fixed order: PASE, reading general device
 * information, reading certificates and checking them against the compliance ledger, writing
 * operational credentials, CASE, CommissioningComplete, and finally reading each endpoint's
 * descriptor. Each step is wrapped in RetryHelper.RetryAsync with a short label. Steps share state
 * through fields, so they must run in this order. The certificate and credential steps read
 * _paseResult and _sessionId, which are set after PASE, and the CommissioningComplete and endpoint
 * reads use _caseResult from CASE. Any exception in the sequence is reported through
 * ProgressUpdate and then rethrown wrapped in a new exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Zenvatix.Matter.Core.Commissioning.Case.Status;
using Zenvatix.Matter.Core.Commissioning.DeviceAttestation;
using Zenvatix.Matter.Core.Commissioning.GetDeviceInformation;
using Zenvatix.Matter.Core.Commissioning.OperationalCredentials;
using Zenvatix.Matter.Core.Commissioning.Pase.Status;
using Zenvatix.Matter.Core.Connection.Exchange;
using Zenvatix.Matter.Core.Connection.Protocol;
using Zenvatix.Matter.Core.Connection.Session;
using Zenvatix.Matter.Core.Pase.Connection.Management;
using Zenvatix.Matter.Core.Pase.Connection.Transport;
using Zenvatix.Matter.Core.Utilities;
using Zenvatix.Matter.Core.Utilities.Clusters;
using Zenvatix.Matter.Core.Utilities.MessageFrames;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;

namespace Zenvatix.Matter.Core.Commissioning;

/// <summary>
/// One exchange manager is created for the instance's lifetime, while each CommissionDeviceAsync
/// call replaces the connection, so a second call reuses the exchange manager and its message
/// counter.
/// </summary>
public class CommissionManager : ICommissionManager, IDisposable
{
    private readonly ExchangeManager _exchangeManager;
    /// <summary>
    /// Called with a status line before every step, and with an empty string after a device is
    /// fully commissioned.
    /// </summary>
    public CommissioningProgress? ProgressUpdate;
    private IConnection _connection;

    private ushort _sessionId;

    /// <summary>
    /// Gains one entry per call that gets past step 2 and is never cleared, so it accumulates
    /// across calls.
    /// </summary>
    public List<DeviceInformation.Product> Products = new List<DeviceInformation.Product>();
    /// <summary>
    /// Gets every device type id read from every endpoint across all calls, with duplicates kept.
    /// </summary>
    public List<ushort> DeviceTypes = new List<ushort>();
    private PaseResult _paseResult;
    private CaseResult _caseResult;

    public CommissionManager()
    {
        _exchangeManager = new ExchangeManager();
    }

    public async Task<CommissionedDevice?> CommissionDeviceAsync(IPAddress ipAddress, ushort port, string passcode)
    {
        try
        {
            ProgressUpdate?.Invoke("Connecting to Device");
            // The previous call's connection is released before a new one is opened.
            _connection?.Dispose();
            _connection = ConnectionManager.CreateConnection(ipAddress, port);

            if (_connection == null)
                throw new Exception($"Unable to make a connection to : {ipAddress}");

            ProgressUpdate?.Invoke("Attempting Step 1 of 5");
            _paseResult = await TryCompletePase(_exchangeManager, _connection, ipAddress, port, passcode);
            if (_paseResult == null)
                throw new Exception("Unable to Create Pase Result");

            // Kept separately because the certificate read takes the responder session id as its
            // own argument.
            _sessionId = _paseResult.ResponderSessionId;

            ProgressUpdate?.Invoke("Attempting Step 2 of 5");
            DeviceGeneralInformation generalInformation = await TryGetDeviceGeneralInformation();
            // The product is recorded before attestation, so a device that later fails still
            // leaves its entry here.
            Products.Add(new DeviceInformation.Product(generalInformation.VendorId, generalInformation.ProductId));
            Console.WriteLine(generalInformation.ToString());

            ProgressUpdate?.Invoke("Attempting Step 3 of 5");
            DeviceCertificates certificates = await TryGetDeviceCertificates();
            Console.WriteLine(certificates.CertificationElements.ToString());

            DeviceAttestationManager deviceAttestation = new DeviceAttestationManager(generalInformation, certificates);
            // A ledger failure throws here, before any operational credentials are written to the
            // device.
            if (!deviceAttestation.CheckComplianceLedger())
                throw new Exception("Device is not valid Matter Device");

            ProgressUpdate?.Invoke("Attempting Step 4 of 5");
            OperationalCredentialsManager credentialsManager = await TrySetOperationalCredentials(certificates);

            ProgressUpdate?.Invoke("Attempting Step 5 of 5");
            // CASE uses the same connection as PASE and authenticates with the NOC issued in step
            // 4.
            _caseResult = await TryCompleteCase(ipAddress, port, credentialsManager.Noc);
            if (_caseResult == null)
                throw new Exception("Case Result was null");

            ProgressUpdate?.Invoke($"Attempting to finalise commissioning");
            // A false result skips the endpoint read and reaches the final return null without
            // throwing.
            if (await TryCompleteCommissioning())
            {
                ProgressUpdate?.Invoke($"Getting Setup Information");
                List<EndpointInfo> endpointClusters = await GetEndpointInfo(generalInformation);

                ProgressUpdate?.Invoke(string.Empty);
                return new CommissionedDevice(generalInformation, _caseResult, ipAddress, endpointClusters);
            }
        }
        catch (Exception ex)
        {
            ProgressUpdate?.Invoke($"Failed to Commission Device: " + ex.Message);
            // This also wraps the exceptions thrown inside the try for null results, and embeds
            // ex.ToString(), so the message carries the inner stack trace.
            throw new Exception($"Failed to Commission Device: {ex}");
        }

        // Reached only when CommissioningComplete reports a non-zero status.
        return null;
    }

    private async Task<PaseResult> TryCompletePase(ExchangeManager exchangeManager, IConnection connection,
        IPAddress ipAddress, ushort port, string passcode)
    {
        return await RetryHelper.RetryAsync(
            () => SessionManager.EstablishPaseSessionAsync(exchangeManager, connection,
                ipAddress, port, passcode), "PASE");
    }

    /// <summary>
    /// Each retry builds a fresh reader, so a partly filled object from a failed try is never
    /// returned.
    /// </summary>
    private async Task<DeviceGeneralInformation> TryGetDeviceGeneralInformation()
    {
        return await RetryHelper.RetryAsync(async () =>
        {
            DeviceGeneralInformation info = new DeviceGeneralInformation(_paseResult, _exchangeManager, _connection);
            await info.DeviceGeneralInformationRetriever();
            return info;
        }, "DI");
    }

    private async Task<DeviceCertificates> TryGetDeviceCertificates()
    {
        return await RetryHelper.RetryAsync(async () =>
        {
            DeviceCertificates dc = new DeviceCertificates(_paseResult, _exchangeManager, _connection, _sessionId);
            await dc.GetDeviceCertificates();
            return dc;
        }, "DC");
    }

    private async Task<OperationalCredentialsManager> TrySetOperationalCredentials(DeviceCertificates certificates)
    {
        return await RetryHelper.RetryAsync(async () =>
        {
            OperationalCredentialsManager ocm =
                new OperationalCredentialsManager(_paseResult, certificates, _exchangeManager, _connection);
            await ocm.SetOperationalCredentials();
            return ocm;
        }, "OC");
    }

    private async Task<CaseResult> TryCompleteCase(IPAddress ipAddress, ushort port,
        NodeOperationalCertificate certificate)
    {
        return await RetryHelper.RetryAsync(
            () => SessionManager.EstablishCaseSessionAsync(_exchangeManager, _connection, ipAddress, port,
                certificate), "CASE");
    }

    private async Task<bool> TryCompleteCommissioning()
    {
        // This whole exchange is retried, and each try sends its own CommissioningComplete and
        // ack. The counter starts from this fixed value once, so a retry goes on from the last try.
        _exchangeManager.SetMessageCounter(213758388);
        return await RetryHelper.RetryAsync(async () => await SendCommissioningComplete(), "CC");
    }

    /// <summary>
    /// Sends CommissioningComplete on the CASE session, acknowledges the device's reply, then
    /// decodes the reply with the responder-to-initiator key. It returns true only when the status
    /// value converts to 0: a status of 0 gives true, and 2 gives false.
    /// </summary>
    private async Task<bool> SendCommissioningComplete()
    {
        Exchange exchange = _exchangeManager.CreateExchange(_connection);

        // The command has no arguments and is sent as an empty structure with context tag 1.
        TlvStructure commandFields = new TlvStructure(new TlvTag(TagControl.ContextSpecific, 1));
        byte[] commissionComplete = MessageBuilder.BuildInvokeRequest(_caseResult, exchange,
            Cluster.GeneralCommissioning,
            (byte)GeneralCommissioningClusterCommand.CommissioningComplete, commandFields,
            CoreNodeCertificate.CoreNodeId, _caseResult.DestinationNodeId,
            ExchangeFlags.R, 0, 0);

        MessageFrame? commissionCompleteResponse = await exchange.SendRequestAsync(commissionComplete);
        if (commissionCompleteResponse == null)
            throw new Exception("Failed to get Commissioning Complete Response");

        // The device's message counter comes from the first four bytes of the reply and is echoed
        // in the ack.
        uint ackedMessageCounter = BitConverter.ToUInt32(commissionCompleteResponse.MessageCounter, 0);

        byte[] ack = MessageBuilder.BuildAck(exchange, _caseResult.SessionId, ackedMessageCounter,
            CoreNodeCertificate.CoreNodeId, _caseResult.DestinationNodeId, _caseResult.EncryptionKeys.I2rKey);
        // The ack goes out before the reply is decoded, so it is already sent even if decoding
        // throws below.
        await exchange.SendRequestAsync(ack, OpCodes.AckNoData);

        InvokeRequestResponse response = new InvokeRequestResponse(commissionCompleteResponse,
            _caseResult.EncryptionKeys.R2iKey, true, true, _caseResult.DestinationNodeId);
        bool complete = TlvConverter.ConvertToUshort(response.GetResponseValue()) == 0;

        return complete;
    }

    /// <summary>
    /// Reads one endpoint at a time, in PartsList order. A failed read stops the loop and no
    /// partial list is returned; an endpoint whose cluster list is not a container is left out.
    /// </summary>
    private async Task<List<EndpointInfo>?> GetEndpointInfo(DeviceGeneralInformation generalInformation)
    {
        List<EndpointInfo> endpointClusters = new List<EndpointInfo>();
        foreach (int endpoint in generalInformation.PartsList)
        {
            ATlvContainer clusterListContainer = await GetClusterList(endpoint);
            if (clusterListContainer == null)
                continue;
            EndpointInfo endpointInfo = new EndpointInfo()
            {
                EndpointId = endpoint,
                EndpointName = $"Endpoint {endpoint}"
            };

            // Each child is read as a uint and cast to Cluster, so ids with no named member still
            // appear as numeric enum values.
            List<Cluster> clusterEnums = clusterListContainer.Children
                .Select(c => (Cluster)(int)TlvConverter.ConvertToUint(c)).ToList();
            endpointInfo.Clusters.AddRange(clusterEnums);

            // Device types are read only from endpoints that list the Descriptor cluster, and stay
            // null otherwise.
            if (clusterEnums.Contains(Cluster.Descriptor))
                endpointInfo.DeviceType = await GetDeviceType(endpoint);

            // Bridged endpoints take their name from the read string instead of the default, such
            // as "Endpoint 3".
            if (clusterEnums.Contains(Cluster.BridgedDeviceBasicInformation))
                endpointInfo.EndpointName = await GetBridgedDeviceName(endpoint);

            endpointClusters.Add(endpointInfo);
        }

        return endpointClusters;
    }

    /// <summary>
    /// Reads the Descriptor ServerList attribute and returns null when the reported data is not a
    /// container, which makes the caller skip that endpoint.
    /// </summary>
    private async Task<ATlvContainer> GetClusterList(int endpoint)
    {
        byte serverList = (byte)DescriptorAttributes.ServerList;
        ReportDataMessage reportDataMessage =
            await MessageSender.SendStandardReadRequestAsync(_caseResult, _exchangeManager, _connection, endpoint,
                Cluster.Descriptor, serverList);

        if (reportDataMessage.Data is ATlvContainer container)
            return container;

        return null;
    }

    /// <summary>
    /// Returns this endpoint's device type ids and also appends each one to the shared DeviceTypes
    /// list. Element 0 of each structure in the array is taken as the id.
    /// </summary>
    private async Task<List<ushort>> GetDeviceType(int endpoint)
    {
        List<ushort> deviceTypes = new List<ushort>();

        byte deviceTypeListAttribute = (byte)DescriptorAttributes.DeviceTypeList;
        ReportDataMessage reportDataMessage =
            await MessageSender.SendStandardReadRequestAsync(_caseResult, _exchangeManager, _connection, endpoint,
                Cluster.Descriptor, deviceTypeListAttribute);

        TlvArray deviceTypeList = reportDataMessage.Data as TlvArray;
        foreach (TlvStructure deviceTypeStructure in deviceTypeList.Children)
        {
            ushort deviceTypeId = TlvConverter.ConvertToUshort(deviceTypeStructure.GetTlvElement(0));
            deviceTypes.Add(deviceTypeId);
            DeviceTypes.Add(deviceTypeId);
        }

        return deviceTypes;
    }

    private async Task<string> GetBridgedDeviceName(int endpoint)
    {
        byte nodeLabelAttribute = 5;

        ReportDataMessage reportDataMessage =
            await MessageSender.SendStandardReadRequestAsync(_caseResult, _exchangeManager, _connection, endpoint,
                Cluster.BridgedDeviceBasicInformation, nodeLabelAttribute);

        return TlvConverter.ConvertToString(reportDataMessage.Data);
    }

    /// <summary>
    /// Either field may be null if nothing was commissioned, which is why both calls use ?. here.
    /// </summary>
    public void Dispose()
    {
        _exchangeManager?.Dispose();
        _connection?.Dispose();
    }
}
