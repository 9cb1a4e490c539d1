/*
 * Parses a certification declaration. The constructor unwraps a CMS SignedData blob, deserialises
 * the embedded content as a TLV container, and passes it to SetValues, which copies context tags 0
 * through 10 into the read-only properties. Every tag is optional, so a property whose tag is
 * absent keeps its default: zero for numbers, null for CertificateId and an empty array for the
 * array properties. ToString renders every property on its own line for logging.
 */
using System;
using System.Linq;
using System.Security.Cryptography.Pkcs;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;

namespace Zenvatix.Matter.Core.Commissioning.DeviceAttestation
{
    public class CertificationElements
    {
        /// <summary>
        /// FormatVersion of the Certification Declaration
        /// </summary>
        public ushort FormatVersion { get; private set; }

        /// <summary>
        /// Vendor Id assigned to the device being tested
        /// </summary>
        public ushort VendorId { get; private set; }

        /// <summary>
        /// An array of Product Id's that are valid for the Certification Declaration
        /// </summary>
        public ushort[] ProductIdArray { get; private set; } = Array.Empty<ushort>();

        /// <summary>
        /// Device Type of the device being tested
        /// </summary>
        public uint DeviceType { get; private set; }

        /// <summary>
        /// Arbitrary 19char string assigned by the Manufacturer
        /// </summary>
        public string CertificateId { get; private set; }

        /// <summary>
        /// Manufacturer Specified Device Security Level (Can be ignored)
        /// </summary>
        public byte SecurityLevel { get; private set; }
        /// <summary>
        /// Manufacturer Specified Device Security Version  (Can be ignored)
        /// </summary>
        public ushort SecurityInformation { get; private set; }

        /// <summary>
        /// Version number of the device, can be compared against the DeviceSoftwareVersionNumber
        /// in the device
        /// </summary>
        public ushort VersionNumber { get; private set; }

        /// <summary>
        /// Defined by the standard, 0 = Official certificate
        /// </summary>
        public byte CertificationType { get; private set; }

        /// <summary>
        /// Dac Origin Vendor Id (optional)
        /// </summary>
        public ushort DacOriginVendorId { get; private set; }

        /// <summary>
        /// Dac Origin Product Id (optional)
        /// </summary>
        public ushort DacOriginProductId { get; private set; }

        /// <summary>
        /// Authorised Paa List to check the devices PAI with. Can return multiple valid values. (Check with CSA Spec)
        /// </summary>
        public String[] AuthorisedPaaList { get; private set; } = Array.Empty<string>();

        public CertificationElements(byte[] data)
        {
            //Get Content
            SignedCms signedCms = new SignedCms();
            // Decode parses the DER envelope and throws a CryptographicException on malformed
            // input; only the embedded content bytes are used after this.
            signedCms.Decode(data);
            byte[] content = signedCms.ContentInfo.Content;

            //Init tlv container
            ATlvContainer container = TlvSerialiser.Deserialise(content) as ATlvContainer;
            // The as-cast yields null when the content is a single TLV element rather than a
            // container, and SetValues then throws a NullReferenceException on its first lookup.
            SetValues(container);
        }

        /// <summary>
        /// Each lookup reuses the same out variable, and a missing tag just skips its assignment.
        /// Tags are found by number, not position, and any tag above 10 is ignored.
        /// </summary>
        private void SetValues(ATlvContainer container)
        {

            if (container.TryGetTlvElement(0, out ATlvElement element))
            {
                FormatVersion = TlvConverter.ConvertToUshort(element);
            }

            if (container.TryGetTlvElement(1, out element))
            {
                VendorId = TlvConverter.ConvertToUshort(element);
            }

            if (container.TryGetTlvElement(2, out element))
            {
                // Tag 2 must be a container holding the product ids; any other element type makes
                // child null and the loop throws.
                ATlvContainer child = element as ATlvContainer;
                for (int i = 0; i < child.Children.Count; i++)
                {
                    // Appending rebuilds the array on each pass and keeps wire order, so children
                    // 0x8000 then 0x8001 give { 0x8000, 0x8001 }.
                    ProductIdArray = ProductIdArray.Append(TlvConverter.ConvertToUshort(child.Children[i])).ToArray();
                }
            }

            if (container.TryGetTlvElement(3, out element))
            {

                DeviceType = TlvConverter.ConvertToUshort(element);
            }

            if (container.TryGetTlvElement(4, out element))
            {
                CertificateId = TlvConverter.ConvertToString(element);
            }

            if (container.TryGetTlvElement(5, out element))
            {
                // The cast keeps only the low eight bits, so an encoded 0x0105 is stored as 5.
                SecurityLevel = (byte)TlvConverter.ConvertToUshort(element);
            }

            if (container.TryGetTlvElement(6, out element))
            {
                SecurityInformation = TlvConverter.ConvertToUshort(element);
            }

            if (container.TryGetTlvElement(7, out element))
            {
                VersionNumber = TlvConverter.ConvertToUshort(element);
            }

            if (container.TryGetTlvElement(8, out element))
            {
                // Truncated to eight bits in the same way as SecurityLevel.
                CertificationType = (byte)TlvConverter.ConvertToUshort(element);
            }

            if (container.TryGetTlvElement(9, out element))
            {
                DacOriginVendorId = TlvConverter.ConvertToUshort(element);
            }

            if (container.TryGetTlvElement(10, out element))
            {
                DacOriginProductId = TlvConverter.ConvertToUshort(element);
            }
        }

        /// <summary>
        /// The array properties start as empty arrays, so the null branches apply only if they are
        /// reassigned; an empty array prints as nothing after its label.
        /// </summary>
        public override string ToString()
        {
            return $"FormatVersion: {FormatVersion}\n" +
                   $"VendorId: {VendorId}\n" +
                   $"ProductIdArray: {(ProductIdArray != null ? string.Join(", ", ProductIdArray) : "null")}\n" +
                   $"DeviceType: {DeviceType}\n" +
                   $"CertificateId: {CertificateId}\n" +
                   $"SecurityLevel: {SecurityLevel}\n" +
                   $"SecurityInformation: {SecurityInformation}\n" +
                   $"VersionNumber: {VersionNumber}\n" +
                   $"CertificationType: {CertificationType}\n" +
                   $"DacOriginVendorId: {DacOriginVendorId}\n" +
                   $"DacOriginProductId: {DacOriginProductId}\n" +
                   $"AuthorisedPaaList: {(AuthorisedPaaList != null ? string.Join(", ", AuthorisedPaaList) : "null")}";
        }

    }
}
