// Stand-in Matter device: its credentials. The attestation chain (PAA, PAI, DAC) and a
// certification declaration made at start, the operational key and CSR, and the fabric that
// AddTrustedRootCertificate and AddNOC install.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Pkcs;
using Zenvatix.Matter.Core.Commissioning.Case;
using Zenvatix.Matter.Core.Commissioning.OperationalCredentials;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;
using BcCertificate = Org.BouncyCastle.X509.X509Certificate;

namespace MatterDevice
{
    internal sealed class Fabric
    {
        private readonly AsymmetricCipherKeyPair _dacKey = Certificate.GenerateKeyPair();
        private AsymmetricCipherKeyPair _csrKey;

        public Fabric(DeviceOptions options)
        {
            // The attestation chain and the declaration's signing key are made afresh at each
            // start and chain to no production PAA, so a controller that checks attestation
            // against production trust anchors rejects them.
            var paaKey = Certificate.GenerateKeyPair();
            var paiKey = Certificate.GenerateKeyPair();
            BcCertificate paa = Issue("CN=Stand-in PAA", paaKey.Public, "CN=Stand-in PAA", paaKey.Private, true);
            Pai = Issue("CN=Stand-in PAI", paiKey.Public, "CN=Stand-in PAA", paaKey.Private, true).GetEncoded();
            Dac = Issue("CN=Stand-in DAC", _dacKey.Public, "CN=Stand-in PAI", paiKey.Private, false).GetEncoded();
            CertificationDeclaration = SignDeclaration(CaseManager.Serialise(
                new TlvUnsignedInteger(1, CaseManager.Tag(0)),
                new TlvUnsignedInteger(options.VendorId, CaseManager.Tag(1)),
                new TlvArray(CaseManager.Tag(2)) { Children = { new TlvUnsignedInteger(options.ProductId) } },
                new TlvUnsignedInteger(0x0100, CaseManager.Tag(3)),
                new TlvUtf8String("ZVXSTANDIN00000-001", CaseManager.Tag(4)),
                new TlvUnsignedInteger(0, CaseManager.Tag(5)),
                new TlvUnsignedInteger(0, CaseManager.Tag(6)),
                new TlvUnsignedInteger(1, CaseManager.Tag(7)),
                new TlvUnsignedInteger(0, CaseManager.Tag(8))));
        }

        public byte[] Dac { get; }
        public byte[] Pai { get; }
        public byte[] CertificationDeclaration { get; }

        public byte[] RootCertificate { get; private set; }
        public byte[] RootPublicKey { get; private set; }
        public byte[] Noc { get; private set; }
        public ulong NodeId { get; private set; }
        public ulong FabricId { get; private set; }
        public byte[] IpkEpochKey { get; private set; }
        public byte[] CompressedFabricId { get; private set; }
        public AsymmetricCipherKeyPair OperationalKey { get; private set; }
        public bool Commissioned => Noc != null;

        /// <summary>Resumption id (hex) → the CASE shared secret it resumes and the controller's node id.</summary>
        public Dictionary<string, (byte[] SharedSecret, ulong PeerNodeId)> Resumptions { get; } = new Dictionary<string, (byte[], ulong)>();

        /// <summary>The operational mDNS instance name, once the device has a NOC.</summary>
        public string OperationalInstance =>
            Commissioned ? $"{Convert.ToHexString(CompressedFabricId)}-{NodeId:X16}" : null;

        private static BcCertificate Issue(string subject, AsymmetricKeyParameter publicKey, string issuer,
            AsymmetricKeyParameter issuerKey, bool ca)
        {
            var generator = new Org.BouncyCastle.X509.X509V3CertificateGenerator();
            generator.SetSerialNumber(new Org.BouncyCastle.Math.BigInteger(1, RandomNumberGenerator.GetBytes(8)));
            generator.SetSubjectDN(new X509Name(subject));
            generator.SetIssuerDN(new X509Name(issuer));
            generator.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            generator.SetNotAfter(DateTime.UtcNow.AddYears(10));
            generator.SetPublicKey(publicKey);
            generator.AddExtension(X509Extensions.BasicConstraints, true, new BasicConstraints(ca));
            return generator.Generate(new Asn1SignatureFactory("SHA256WITHECDSA", issuerKey));
        }

        /// <summary>A CMS SignedData (id-data, no certificates) over the declaration's TLV.</summary>
        private static byte[] SignDeclaration(byte[] content)
        {
            using var key = ECDsa.Create(ECCurve.NamedCurves.nistP256);
            using var signer = new CertificateRequest("CN=Stand-in CD signer", key, HashAlgorithmName.SHA256)
                .CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(10));
            var cms = new SignedCms(new ContentInfo(new Oid("1.2.840.113549.1.7.1"), content));
            cms.ComputeSignature(new CmsSigner(SubjectIdentifierType.SubjectKeyIdentifier, signer) { IncludeOption = X509IncludeOption.None });
            return cms.Encode();
        }

        public byte[] SignWithDac(byte[] data) => CaseManager.Sign(_dacKey.Private, data);

        /// <summary>A new operational key and its self-signed PKCS#10 request.</summary>
        public byte[] CreateCsr()
        {
            _csrKey = Certificate.GenerateKeyPair();
            return new Pkcs10CertificationRequest("SHA256WITHECDSA", new X509Name("CN=Stand-in operational"),
                _csrKey.Public, null, _csrKey.Private).GetEncoded();
        }

        public void AddTrustedRoot(byte[] rootCertificate)
        {
            RootCertificate = rootCertificate;
            RootPublicKey = ((ATlvContainer)TlvSerialiser.Deserialise(rootCertificate)).GetTlvElement(9).ConvertToByteArray();
        }

        /// <summary>Installs the NOC issued for the CSR key; false when its key is not that key.</summary>
        public bool AddNoc(byte[] noc, byte[] ipkEpochKey)
        {
            var fields = (ATlvContainer)TlvSerialiser.Deserialise(noc);
            // Only the NOC's public key is checked here, while a real device also verifies the
            // NOC's signature chain up to the trusted root.
            if (_csrKey == null || RootPublicKey == null
                || !fields.GetTlvElement(9).ConvertToByteArray().SequenceEqual(((ECPublicKeyParameters)_csrKey.Public).Q.GetEncoded(false)))
                return false;
            // One fabric is held, so a second AddNoc replaces the first, while a real device adds
            // it to a fabric table.
            Noc = noc;
            NodeId = fields["6-17"].ConvertToUlong();
            FabricId = fields["6-21"].ConvertToUlong();
            IpkEpochKey = ipkEpochKey;
            OperationalKey = _csrKey;
            CompressedFabricId = CaseManager.Hkdf(RootPublicKey[1..], BitConverter.GetBytes(FabricId).Reverse().ToArray(), "CompressedFabric", 8);
            return true;
        }
    }
}
