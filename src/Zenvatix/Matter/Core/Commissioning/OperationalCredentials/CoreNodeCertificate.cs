using System.IO;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.X509;

namespace Zenvatix.Matter.Core.Commissioning.OperationalCredentials
{
    /// <summary>
    /// This controller's own node operational certificate, issued by the fabric's root like any
    /// device's; it authenticates the controller in CASE.
    /// </summary>
    public class CoreNodeCertificate : Certificate
    {
        public static ulong CoreNodeId { get; private set; }
        public static X509Certificate CoreNodeCert { get; private set; }
        public static AsymmetricCipherKeyPair CoreNodeKeys { get; private set; }

        /// <summary>The certificate in its Matter TLV form, as sent in CASE Sigma3.</summary>
        public static byte[] CoreNodeMatterCertificate { get; private set; }

        public static void CreateCertificate()
        {
            CoreNodeKeys = GenerateKeyPair();
            var csr = new Pkcs10CertificationRequest("SHA256WITHECDSA", new X509Name("CN=Zenvatix Controller"),
                CoreNodeKeys.Public, null, CoreNodeKeys.Private);
            Use(new NodeOperationalCertificate(csr));
        }

        /// <summary>
        /// Reads the certificate and private key that FabricManager saved; the node id comes from
        /// the certificate's subject.
        /// </summary>
        public static void LoadCoreCertificate(string filePath)
        {
            using (var fileReader = new StreamReader(filePath))
            {
                var reader = new PemReader(fileReader);
                var certificate = (X509Certificate)reader.ReadObject();
                var key = reader.ReadObject();
                CoreNodeKeys = key as AsymmetricCipherKeyPair
                    ?? new AsymmetricCipherKeyPair(certificate.GetPublicKey(), (AsymmetricKeyParameter)key);
                Use(new NodeOperationalCertificate(certificate));
            }
            NocBuilder.UpdateNodeId(CoreNodeId);
        }

        private static void Use(NodeOperationalCertificate certificate)
        {
            CoreNodeId = certificate.NodeId;
            CoreNodeCert = certificate.NocCert;
            CoreNodeMatterCertificate = certificate.MatterCertificate;
        }
    }
}
