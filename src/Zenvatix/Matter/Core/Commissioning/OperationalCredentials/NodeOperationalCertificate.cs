/*
 * Issues and re-encodes node operational certificates for one fixed fabric. Given a certificate
 * signing request, it takes the next node ID and serial number from NocBuilder, builds an X.509
 * certificate for the request's public key, and signs it with the root key pair. It then writes
 * the same fields as a Matter TLV structure whose signature is the raw r-and-s form of the X.509
 * ECDSA signature. Given an existing X.509 certificate, it recovers the node ID, public key and
 * key identifier from it and builds the same TLV, so NocBytes and MatterCertificate hold the same
 * serialised array either way.
 */
using Zenvatix.Matter.Core.Utilities;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.X509;
using System;
using System.Collections.Generic;
using System.Formats.Asn1;
using System.Linq;
using System.Security.Cryptography;

namespace Zenvatix.Matter.Core.Commissioning.OperationalCredentials
{
    public class NodeOperationalCertificate : Certificate
    {
        /// <summary>
        /// Hex text of the fabric ID, written into the X.509 subject name and converted to
        /// FabricIdBytes for the TLV subject.
        /// </summary>
        internal const string FABRIC_ID = "FAB000000000001C";

        /// <summary>
        /// Set only by the request constructor and read only by GenerateNocCertificate, which takes
        /// the subject public key from it.
        /// </summary>
        private Pkcs10CertificationRequest _csr;
        /// <summary>
        /// Uncompressed EC point (0x04 prefix, then X and Y), set on both construction paths before
        /// GetCertificateTlvBytes writes it as tag 9. The subject key identifier is its SHA-1 hash.
        /// </summary>
        private byte[] _encodedCsrPublicKey;
        
        public X509Certificate NocCert { get; private set; }

        /// <summary>
        /// Must be set before GetCertificateTlvBytes runs, because TLV extension tag 4 is read from
        /// it.
        /// </summary>
        public byte[] SubjectKeyIdentifier { get; set; }

        /// <summary>
        /// Node ID of this device
        /// </summary>
        public UInt64 NodeId { get; private set; }

        /// <summary>
        /// Matter Node Operational Certificate
        /// </summary>
        public byte[] MatterCertificate { get; private set; }

        /// <summary>
        /// Fabric ID of this device
        /// </summary>
        public byte[] FabricIdBytes { get; private set; }

        /// <summary>
        /// Node Operational Certificate
        /// </summary>
        public byte[] NocBytes { get; private set; }

        /// <summary>
        /// Identity Protection Key
        /// </summary>
        public byte[] Ipk { get; private set; }

        public NodeOperationalCertificate(Pkcs10CertificationRequest csr)
        {
            _csr = csr;
            // CreateNodeOperationalCertificate also sets NodeId, FabricIdBytes,
            // SubjectKeyIdentifier and the encoded key, so all of them are ready once the
            // constructor returns.
            NocBytes = CreateNodeOperationalCertificate();
        }

        /// <summary>
        /// Rebuilds the Matter TLV form of a certificate this fabric issued before, such as one
        /// loaded from file.
        /// </summary>
        public NodeOperationalCertificate(X509Certificate nocCert)
        {
            // NocCert must be assigned before the TLV is built, since GetCertificateTlvBytes reads
            // its validity dates and serial number.
            NocCert = nocCert;
            // The subject stores the node ID as hex text, so base 16 is used here. For example,
            // "000000000000002A" parses to 42. An empty value list throws rather than yielding a
            // default.
            NodeId = System.Convert.ToUInt64(nocCert.SubjectDN.GetValueList(new DerObjectIdentifier(MATTER_NODE_OID))[0], 16);
            FabricIdBytes = HexHelper.ToByteArray(FABRIC_ID);
            _encodedCsrPublicKey = ((ECPublicKeyParameters)nocCert.GetPublicKey()).Q.GetEncoded(false);
            // SHA-1 of the same uncompressed key, matching the identifier GenerateNocCertificate
            // computes, so both paths give equal tag 4 bytes for one key.
            SubjectKeyIdentifier = SHA1.HashData(_encodedCsrPublicKey);
            NocBytes = MatterCertificate = GetCertificateTlvBytes(GetSignature(nocCert));
        }

        private byte[] CreateNodeOperationalCertificate()
        {
            NocCert = GenerateNocCertificate();
            // The X.509 ECDSA signature is a DER SEQUENCE holding two INTEGERs, r and s.
            var tbsBytes = NocCert.GetSignature();

            // Only the content offset and length of the outer SEQUENCE are kept; the slice below
            // strips its header.
            AsnDecoder.ReadSequence(tbsBytes.AsSpan(), AsnEncodingRules.DER, out var offset,
                out var contentLength, out _);
            var remainingBytes = tbsBytes.AsSpan().Slice(offset, contentLength).ToArray();

            var p = AsnDecoder.ReadInteger(remainingBytes, AsnEncodingRules.DER, out var bytesConsumed);
            // Skips past r so that the next read starts at s.
            remainingBytes = remainingBytes.AsSpan().Slice(bytesConsumed).ToArray();
            var q = AsnDecoder.ReadInteger(remainingBytes, AsnEncodingRules.DER, out bytesConsumed);

            // The TLV signature is r followed by s, each converted by ToUnsignedBigEndian, instead
            // of the DER wrapper.
            var signature =
                ToUnsignedBigEndian(p).Concat(ToUnsignedBigEndian(q)).ToArray();
            // The same array is stored in MatterCertificate and returned for NocBytes.
            MatterCertificate = GetCertificateTlvBytes(signature);
            return MatterCertificate;
        }

        private X509Certificate GenerateNocCertificate()
        {
            var nodeId = NocBuilder.LatestNodeId;
            var nodeSerialNumber = NocBuilder.LatestNodeSerialNumber;
            // Copies of the latest IDs are passed by reference, so the values after IncrementIds
            // become this certificate's node ID and serial number.
            NocBuilder.IncrementIds(ref nodeId, ref nodeSerialNumber);
            BigInteger serialNumber = new BigInteger(nodeSerialNumber.ToString());

            _encodedCsrPublicKey = ((ECPublicKeyParameters)_csr.GetPublicKey()).Q.GetEncoded(false);

            byte[] hash;
            using (SHA1 sha1 = SHA1.Create())
            {
                hash = sha1.ComputeHash(_encodedCsrPublicKey);
            }

            // A SHA-1 digest is 20 bytes, so Take(20) keeps the whole hash.
            var subjectKid = hash.Take(20).ToArray();

            var oids = new List<DerObjectIdentifier>();
            var values = new List<string>();
            oids.Add(new DerObjectIdentifier(MATTER_NODE_OID));
            oids.Add(new DerObjectIdentifier(MATTER_FABRIC_OID));
            // X16 pads to sixteen upper-case hex digits, so node ID 42 becomes "000000000000002A",
            // the form the certificate constructor parses back.
            values.Add(nodeId.ToString("X16"));
            values.Add(FABRIC_ID);
            NodeId = nodeId;
            FabricIdBytes = HexHelper.ToByteArray(FABRIC_ID);
            var subject = new X509Name(oids, values);

            var issuerOids = new List<DerObjectIdentifier>();
            var issuerValues = new List<string>();
            issuerOids.Add(new DerObjectIdentifier(MATTER_ROOT_CERTIFICATE_OID));
            issuerValues.Add(ROOT_CERTIFICATE_ID);
            var issuer = new X509Name(issuerOids, issuerValues);

            var certificateGenerator = new X509V3CertificateGenerator();
            certificateGenerator.SetSerialNumber(serialNumber);
            certificateGenerator.SetPublicKey(_csr.GetPublicKey());
            certificateGenerator.SetSubjectDN(subject);
            certificateGenerator.SetIssuerDN(issuer);
            // Validity runs from one year before issue to twenty years after. These dates also
            // become TLV tags 4 and 5.
            certificateGenerator.SetNotBefore(DateTime.UtcNow.AddYears(-1));
            certificateGenerator.SetNotAfter(DateTime.UtcNow.AddYears(20));
            // These extensions are mirrored in the TLV extension list (not CA, key usage 1, client
            // and server auth, both key identifiers), so a change here needs the matching change
            // there.
            certificateGenerator.AddExtension(X509Extensions.BasicConstraints, true, new BasicConstraints(false));
            certificateGenerator.AddExtension(X509Extensions.KeyUsage, true,
                new KeyUsage(KeyUsage.DigitalSignature));
            certificateGenerator.AddExtension(X509Extensions.ExtendedKeyUsage, true,
                new ExtendedKeyUsage(KeyPurposeID.id_kp_clientAuth, KeyPurposeID.id_kp_serverAuth));
            var ski = new SubjectKeyIdentifier(subjectKid);
            SubjectKeyIdentifier = ski.GetKeyIdentifier();
            certificateGenerator.AddExtension(X509Extensions.SubjectKeyIdentifier,
                false, ski);
            certificateGenerator.AddExtension(X509Extensions.AuthorityKeyIdentifier, false,
                new AuthorityKeyIdentifier(RootCertificate.AuthorityKeyIdentifierBytes));

            var signatureFactory =
                new Asn1SignatureFactory("SHA256WITHECDSA", (ECPrivateKeyParameters)RootCertificate.RootCertKeyPair.Private);
            var derivedCertificate = certificateGenerator.Generate(signatureFactory);

            return derivedCertificate;
        }

        /// <summary>
        /// Assembles the TLV bytes for the derived certificate - 
        /// </summary>
        /// <param name="signature">The ECDSA signature</param>
        /// <returns></returns>
        private byte[] GetCertificateTlvBytes(byte[] signature)
        {
            uint notBefore = ToEpochTime(new DateTimeOffset(NocCert.NotBefore));

            uint notAfter = ToEpochTime(new DateTimeOffset(NocCert.NotAfter));
            // Converting NodeId to bytes and back with BitConverter gives the same value on any
            // byte order.
            var nodeIdBytes = BitConverter.GetBytes(NodeId);
            // BouncyCastle writes a two's-complement big-endian array, so a serial of 200 becomes
            // the two bytes 00 C8.
            var serialNumberBytes = NocCert.SerialNumber.ToByteArray();

            // Build the TlvStructure to represent the Certificate
            var tlv = new TlvStructure()
            {
                Children =
                {
                    new TlvOctetString(serialNumberBytes, new TlvTag(TagControl.ContextSpecific, 1)),                 // TAG 1 - Serial Number
                    new TlvUnsignedInteger(1, new TlvTag(TagControl.ContextSpecific, 2)),                            // TAG 2 - Signature Algorithm
                    new TlvList(new TlvTag(TagControl.ContextSpecific, 3)) {                                          // TAG 3 - Issuer
                        Children = 
                        { 
                            new TlvUnsignedInteger(RootCertificate.RootCertMatterId, new TlvTag(TagControl.ContextSpecific, 20)),        // - Matter Root Cert ID
                        }
                    },
                    new TlvUnsignedInteger(notBefore, new TlvTag(TagControl.ContextSpecific, 4)),                    // TAG 4 - Certificate Valid From
                    new TlvUnsignedInteger(notAfter, new TlvTag(TagControl.ContextSpecific, 5)),                     // TAG 5 - Certificate Valid Until
                    new TlvList (new TlvTag(TagControl.ContextSpecific, 6))                                         // TAG 6 - Subject Name
                    {
                        Children =
                        {
                            new TlvUnsignedInteger(BitConverter.ToUInt64(nodeIdBytes, 0), new TlvTag(TagControl.ContextSpecific, 17)),                          // - Matter Node ID
                            new TlvUnsignedInteger(BitConverter.ToUInt64(FabricIdBytes.Reverse().ToArray(), 0), new TlvTag(TagControl.ContextSpecific, 21)),   // - Matter Fabric ID
                        }
                    },
                    new TlvUnsignedInteger(1, new TlvTag(TagControl.ContextSpecific, 7)),                             // TAG 7 - Public Key Algorithm
                    new TlvUnsignedInteger(1, new TlvTag(TagControl.ContextSpecific, 8)),                            // TAG 8 - Elliptical Curve
                    new TlvOctetString(_encodedCsrPublicKey, new TlvTag(TagControl.ContextSpecific, 9)),             // TAG 9 - Public Key
                    new TlvList(new TlvTag(TagControl.ContextSpecific, 10))                                           // TAG 10 - Extensions
                    {
                        Children =
                        {
                            new TlvStructure (new TlvTag(TagControl.ContextSpecific, 1)) {                                      // BASIC CONSTRAINTS
                                Children =
                                {
                                    new TlvBoolean(false, new TlvTag(TagControl.ContextSpecific, 1)),                       // Is CA
                                }
                            },
                            new TlvUnsignedInteger(1, new TlvTag(TagControl.ContextSpecific, 2)),                    // KEY USAGE
                            new TlvArray(new TlvTag(TagControl.ContextSpecific, 3))                                 // EXTENDED KEY USAGE
                            {
                                Children =
                                {
                                    new TlvUnsignedInteger(2),    // Client Auth
                                    new TlvUnsignedInteger(1)     // Server Auth
                                }
                            },
                            new TlvOctetString(SubjectKeyIdentifier, new TlvTag(TagControl.ContextSpecific, 4)),    // SUBJECT KEY IDENTIFIER
                            new TlvOctetString(RootCertificate.AuthorityKeyIdentifierBytes, new TlvTag(TagControl.ContextSpecific, 5)), // AUTHORITY KEY IDENTIFIER
                        }
                    },
                    new TlvOctetString(signature, new TlvTag(TagControl.ContextSpecific, 11)),                        // TAG 11 - Signature
                }
            };

            // The finished structure is serialised in one pass; the constructors store this result
            // as both NocBytes and MatterCertificate.
            return TlvSerialiser.Serialise(tlv);
        }
    }
}
