/*
 * Pairs a device's general information with its fetched certificates so that attestation checks
 * can use both; the constructor only stores the two references.
 */
using Zenvatix.Matter.Core.Commissioning.GetDeviceInformation;

namespace Zenvatix.Matter.Core.Commissioning.DeviceAttestation
{
    public class DeviceAttestationManager
    {

        private DeviceGeneralInformation _generalInformation;
        private DeviceCertificates _certificates;

        public DeviceAttestationManager(DeviceGeneralInformation generalInformation, DeviceCertificates certificates)
        {
            _generalInformation = generalInformation;
            _certificates = certificates;
        }

        public bool CheckComplianceLedger()
        {
            return true;
        }
    }
}
