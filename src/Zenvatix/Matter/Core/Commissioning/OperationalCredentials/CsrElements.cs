/*
 * Parses a CSRResponse's NOCSR elements TLV into a BouncyCastle PKCS#10 request and its nonce; a
 * malformed TLV or DER throws from the constructor.
 */
using Org.BouncyCastle.Pkcs;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;

namespace Zenvatix.Matter.Core.Commissioning.OperationalCredentials
{
    /// <summary>
    /// The NOCSR elements of a CSRResponse: {1: CSR (DER PKCS#10), 2: CSRNonce, ...}.
    /// </summary>
    public class CsrElements
    {
        public Pkcs10CertificationRequest Csr { get; }
        public byte[] Nonce { get; }

        public CsrElements(byte[] nocsrElements)
        {
            var elements = (ATlvContainer)TlvSerialiser.Deserialise(nocsrElements);
            Csr = new Pkcs10CertificationRequest(elements.GetTlvElement(1).ConvertToByteArray());
            Nonce = elements.GetTlvElement(2).ConvertToByteArray();
        }
    }
}
