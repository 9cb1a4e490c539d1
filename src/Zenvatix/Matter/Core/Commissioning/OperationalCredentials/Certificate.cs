using System;
using System.Formats.Asn1;
using System.Linq;
using Org.BouncyCastle.Asn1.X9;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace Zenvatix.Matter.Core.Commissioning.OperationalCredentials
{
    /// <summary>
    /// What the fabric's certificates share: the Matter DN attribute ids, the root's fixed id and
    /// serial, P-256 keys, and the conversions to the Matter TLV certificate form.
    /// </summary>
    public abstract class Certificate
    {
        public const string MATTER_NODE_OID = "1.3.6.1.4.1.37244.1.1";
        public const string MATTER_ROOT_CERTIFICATE_OID = "1.3.6.1.4.1.37244.1.4";
        public const string MATTER_FABRIC_OID = "1.3.6.1.4.1.37244.1.5";
        public const string ROOT_CERTIFICATE_ID = "CACACACA00000001";
        public const string ROOT_CERTIFICATE_SERIAL_NO = "1";

        private static readonly DateTimeOffset MatterEpoch = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);

        /// <summary>The certificate's DER ECDSA signature as the raw r‖s pair.</summary>
        public static byte[] GetSignature(X509Certificate certificate)
        {
            AsnReader sequence = new AsnReader(certificate.GetSignature(), AsnEncodingRules.DER).ReadSequence();
            return ToUnsignedBigEndian(sequence.ReadInteger()).Concat(ToUnsignedBigEndian(sequence.ReadInteger())).ToArray();
        }

        public static AsymmetricCipherKeyPair GenerateKeyPair()
        {
            var generator = new ECKeyPairGenerator();
            generator.Init(new ECKeyGenerationParameters(ECNamedCurveTable.GetOid("P-256"), new SecureRandom()));
            return generator.GenerateKeyPair();
        }

        /// <summary>Seconds since 2000-01-01 00:00:00 UTC.</summary>
        public static uint ToEpochTime(DateTimeOffset time) => (uint)(time - MatterEpoch).TotalSeconds;

        /// <summary>The value as 32 unsigned big-endian bytes.</summary>
        public static byte[] ToUnsignedBigEndian(System.Numerics.BigInteger value)
        {
            byte[] bytes = value.ToByteArray(isUnsigned: true, isBigEndian: true);
            return new byte[Math.Max(0, 32 - bytes.Length)].Concat(bytes).ToArray();
        }
    }
}
