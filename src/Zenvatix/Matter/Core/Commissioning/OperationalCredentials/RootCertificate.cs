/*
 * Builds or loads one self-signed elliptic-curve root certificate and keeps it in static
 * properties, both as a BouncyCastle X.509 object and as TLV bytes in Matter certificate layout.
 * CreateCertificate generates a new key pair, issues the X.509 certificate through
 * GenerateRootCertificate, then encodes it. LoadRootCertificate reads the certificate and private
 * key from a PEM file and then runs the same encoding step. Both paths must set RootCert,
 * _encodedPublicKey and AuthorityKeyIdentifierBytes before GetCertificateTlvBytes runs, because it
 * reads them from this shared static state. Each call overwrites that state for the whole process.
 */
namespace Zenvatix.Matter.Core.Commissioning.OperationalCredentials
{
    using Newtonsoft.Json;
    using Org.BouncyCastle.Asn1;
    using Org.BouncyCastle.Asn1.X509;
    using Org.BouncyCastle.Crypto;
    using Org.BouncyCastle.Crypto.Operators;
    using Org.BouncyCastle.Crypto.Parameters;
    using Org.BouncyCastle.Math;
    using Org.BouncyCastle.OpenSsl;
    using Org.BouncyCastle.X509;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;
    using Zenvatix.Matter.Core.Utilities;
    using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;

    public class RootCertificate : Certificate
    {
        public static X509Certificate RootCert { get; private set; }
        public static BigInteger RootCertificateSerialNumber { get; private set; }
        public static ulong RootCertMatterId { get; private set; }
        public static AsymmetricCipherKeyPair RootCertKeyPair { get; set; }
        public static byte[] RootCertBytes { get; private set; }
        public static byte[] AuthorityKeyIdentifierBytes { get; private set; }

        /// <summary>
        /// Uncompressed point of the root public key (0x04, then X, then Y: 65 bytes for P-256).
        /// Both creation paths set it, and it is written unchanged as TLV tag 9.
        /// </summary>
        private static byte[] _encodedPublicKey;

        public static void CreateCertificate()
        {
            // create the root certificate
            var rootSerial = HexHelper.ToByteArray(ROOT_CERTIFICATE_ID);
            RootCertificateSerialNumber = new BigInteger(rootSerial, false);
            // Reversing the bytes before BitConverter reads them big-endian on a little-endian
            // host: hex 0000000000000001 reverses to an array starting 01 and yields 1. Only the
            // first eight reversed bytes are read, so an ID shorter than eight bytes throws and a
            // longer one keeps only its last eight.
            RootCertMatterId = BitConverter.ToUInt64(rootSerial.Reverse().ToArray(), 0);
            var newRootCertKeyPair = GenerateKeyPair();
            // Must be stored before GenerateRootCertificate, which reads the pair from this
            // property rather than taking a parameter.
            RootCertKeyPair = newRootCertKeyPair;

            RootCert = GenerateRootCertificate();
            var signature = GetSignature(RootCert);
            RootCertBytes = GetCertificateTlvBytes(signature);
        }

        private static X509Certificate GenerateRootCertificate()
        {
            var rootCertPubKey = RootCertKeyPair.Public as ECPublicKeyParameters;
            var rootCertPrivKey = RootCertKeyPair.Private as ECPrivateKeyParameters;
            // This X.509 serial comes from ROOT_CERTIFICATE_SERIAL_NO, not from
            // RootCertificateSerialNumber. The TLV encoding later copies RootCert.SerialNumber, so
            // this value is the one that gets encoded.
            var serialNumber = new BigInteger(ROOT_CERTIFICATE_SERIAL_NO);
            _encodedPublicKey = rootCertPubKey.Q.GetEncoded(false);
            byte[] hash;

            using (var sha1 = SHA1.Create())
            {
                hash = sha1.ComputeHash(_encodedPublicKey);
            }
            // SHA-1 output is exactly 20 bytes, so Take(20) keeps the whole hash of the
            // uncompressed public point.
            var ski = hash.Take(20).ToArray();

            var subjectRnds = new List<DerObjectIdentifier>();
            var subjectValues = new List<string>();
            subjectRnds.Add(new DerObjectIdentifier(MATTER_ROOT_CERTIFICATE_OID));
            subjectValues.Add(ROOT_CERTIFICATE_ID);
            // Subject and issuer are built from the same OID and value, which makes the
            // certificate self-issued.
            var subject = new X509Name(subjectRnds, subjectValues);

            var issuerRnds = new List<DerObjectIdentifier>();
            var issuerValues = new List<string>();
            issuerRnds.Add(new DerObjectIdentifier(MATTER_ROOT_CERTIFICATE_OID));
            issuerValues.Add(ROOT_CERTIFICATE_ID);
            var issuer = new X509Name(issuerRnds, issuerValues);

            var rootCertGenerator = new X509V3CertificateGenerator();
            rootCertGenerator.SetSerialNumber(serialNumber);
            rootCertGenerator.SetPublicKey(rootCertPubKey);
            rootCertGenerator.SetSubjectDN(subject);
            rootCertGenerator.SetIssuerDN(issuer);
            // The certificate is valid from one year ago to twenty years ahead. Each bound reads
            // UtcNow separately.
            rootCertGenerator.SetNotBefore(DateTime.UtcNow.AddYears(-1));
            rootCertGenerator.SetNotAfter(DateTime.UtcNow.AddYears(20));

            // Critical CA flag set to true. Together with keyCertSign and cRLSign, this lets the
            // key sign other certificates.
            rootCertGenerator.AddExtension(X509Extensions.BasicConstraints, true, new BasicConstraints(true));
            rootCertGenerator.AddExtension(X509Extensions.KeyUsage, true, new KeyUsage(KeyUsage.KeyCertSign | KeyUsage.CrlSign));

            var skiExt = new SubjectKeyIdentifier(ski);
            // The subject key identifier is also stored as the authority key identifier, because
            // the certificate signs itself.
            AuthorityKeyIdentifierBytes = skiExt.GetKeyIdentifier();

            rootCertGenerator.AddExtension(X509Extensions.SubjectKeyIdentifier, false, skiExt);
            rootCertGenerator.AddExtension(X509Extensions.AuthorityKeyIdentifier, false, new AuthorityKeyIdentifier(ski));

            // The certificate is signed with its own private key using ECDSA over SHA-256.
            Asn1SignatureFactory signatureFactory = new Asn1SignatureFactory("SHA256WITHECDSA", rootCertPrivKey);
            var x509Cert = rootCertGenerator.Generate(signatureFactory);

            return x509Cert;
        }

        public static void LoadRootCertificate(string filePath)
        {
            var rootSerial = HexHelper.ToByteArray(ROOT_CERTIFICATE_ID);
            RootCertificateSerialNumber = new BigInteger(rootSerial, false);
            RootCertMatterId = BitConverter.ToUInt64(rootSerial.Reverse().ToArray(), 0);

            using (var fileReader = new StreamReader(filePath))
            {
                var reader = new PemReader(fileReader);
                // The PEM must hold the certificate first and the key second. If another object
                // comes first, the cast throws InvalidCastException.
                RootCert = (X509Certificate)reader.ReadObject();
                var privatekeyObject = reader.ReadObject();

                if (privatekeyObject is AsymmetricCipherKeyPair kp)
                {
                    RootCertKeyPair = kp;
                }
                else if (privatekeyObject is AsymmetricKeyParameter priv)
                {
                    // A bare private key is paired with the public key taken from the certificate
                    // just read.
                    var pub = RootCert.GetPublicKey();
                    RootCertKeyPair = new AsymmetricCipherKeyPair(pub, priv);
                }
                else
                {
                    throw new InvalidDataException("No valid private key found in PEM file");
                }
            }

            // Requires an EC public key. For any other type, the cast gives null and accessing Q
            // throws.
            var rootCertPubKey = RootCertKeyPair.Public as ECPublicKeyParameters;
            _encodedPublicKey = rootCertPubKey.Q.GetEncoded(false);

            var authKey = RootCert.GetExtensionValue(X509Extensions.AuthorityKeyIdentifier);
            // If the certificate has no authority key identifier, AuthorityKeyIdentifierBytes
            // keeps whatever an earlier call left, or null.
            if (authKey != null)
            {
                // The extension value is an octet string that wraps the DER-encoded
                // AuthorityKeyIdentifier sequence, so it is unwrapped before parsing.
                var asn1Sequence = Asn1Object.FromByteArray(authKey.GetOctets());
                var keyIdentifier = Org.BouncyCastle.Asn1.X509.AuthorityKeyIdentifier.GetInstance(asn1Sequence);
                AuthorityKeyIdentifierBytes = keyIdentifier.GetKeyIdentifier();
            }

            // The signature is taken from the finished X.509 certificate. It is not recomputed
            // over the TLV form.
            var signature = GetSignature(RootCert);
            RootCertBytes = GetCertificateTlvBytes(signature);
        }

        private static byte[] GetCertificateTlvBytes(byte[] signature)
        {
            var validFrom = ToEpochTime(RootCert.NotBefore);
            var validUntil = ToEpochTime(RootCert.NotAfter);
            // ToByteArray gives signed big-endian bytes, so a serial whose top bit is set gets an
            // extra leading zero byte.
            var serialNumber = RootCert.SerialNumber.ToByteArray();

            // Children are listed in tag order 1 to 11. The issuer (tag 3) and subject (tag 6)
            // both carry the same Matter ID, matching the self-issued X.509 names. Key usage 96 is
            // 0x60, the keyCertSign (0x20) and cRLSign (0x40) bits, matching the X.509 KeyUsage
            // extension. One identifier fills both skid and akid, which is only correct for a
            // self-signed certificate.
            var root = new TlvStructure
            {
                Children =
                {
                    new TlvOctetString(serialNumber, new TlvTag(TagControl.ContextSpecific, 1)),
                    new TlvUnsignedInteger(1, new TlvTag(TagControl.ContextSpecific, 2)), // 1 is for ECDSASHA256
                    new TlvList(new TlvTag(TagControl.ContextSpecific, 3))
                    {
                        Children =
                        {
                            new TlvUnsignedInteger(RootCertMatterId, new TlvTag(TagControl.ContextSpecific, 20)) // id-matter-rcac-id
                        }
                    },
                    new TlvUnsignedInteger(validFrom, new TlvTag(TagControl.ContextSpecific, 4)), // from,
                    new TlvUnsignedInteger(validUntil, new TlvTag(TagControl.ContextSpecific, 5)), // until,
                    new TlvList(new TlvTag(TagControl.ContextSpecific, 6)) // subject
                    {
                        Children =
                        {
                            new TlvUnsignedInteger(RootCertMatterId, new TlvTag(TagControl.ContextSpecific, 20)) // id-matter-rcac-id
                        }
                    },
                    new TlvUnsignedInteger(1, new TlvTag(TagControl.ContextSpecific, 7)), // 1 is for ECPrime256v1,
                    new TlvUnsignedInteger(1, new TlvTag(TagControl.ContextSpecific, 8)), // 1 is for ECDSASHA256,
                    new TlvOctetString(_encodedPublicKey, new TlvTag(TagControl.ContextSpecific, 9)),
                    new TlvList(new TlvTag(TagControl.ContextSpecific, 10)) // Extensions
                    {
                        Children =
                        {
                            new TlvStructure(new TlvTag(TagControl.ContextSpecific, 1)) // basic constraints
                            {
                                // Only the CA flag is encoded here, matching
                                // BasicConstraints(true), which sets no path length.
                                Children =
                                {
                                    new TlvBoolean(true, new TlvTag(TagControl.ContextSpecific, 1)) // is CA
                                }
                            },
                            new TlvUnsignedInteger(96, new TlvTag(TagControl.ContextSpecific, 2)), // key usage
                            new TlvOctetString(AuthorityKeyIdentifierBytes, new TlvTag(TagControl.ContextSpecific, 4)), // skid
                            new TlvOctetString(AuthorityKeyIdentifierBytes, new TlvTag(TagControl.ContextSpecific, 5)) // akid
                        }
                    },
                    new TlvOctetString(signature, new TlvTag(TagControl.ContextSpecific, 11)), // signature
                }
            };

            // The result is the byte form kept in RootCertBytes for each creation path.
            return TlvSerialiser.Serialise(root);
        }
    }
}
