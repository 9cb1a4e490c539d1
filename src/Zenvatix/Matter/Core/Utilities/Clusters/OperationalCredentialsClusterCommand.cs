/*
 * Operational credentials command bytes 0x00 to 0x0b; the first six alternate request and
 * response, e.g. CsrRequest 0x04 then CsrResponse 0x05, but later values do not.
 */
namespace Zenvatix.Matter.Core.Utilities.Clusters
{
    public enum OperationalCredentialsClusterCommand : byte
    {
        AttestationRequest = 0x00,
        AttestationResponse = 0x01,
        CertificateChainRequest = 0x02,
        CertificateChainResponse = 0x03,
        CsrRequest = 0x04,
        CsrResponse = 0x05,
        AddNoc = 0x06,
        UpdateNoc = 0x07,
        NocResponse = 0x08,
        UpdateFabricLabel = 0x09,
        RemoveFabric = 0x0a,
        AddTrustedRootCertificate = 0x0b
    }
}
