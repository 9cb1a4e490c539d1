/*
 * Implements the initiator side of SPAKE2+ for Matter's PASE. It derives the two secrets w0 and w1
 * from the passcode, builds the initiator's share, and turns both shares into the transcript TT,
 * the session key and the two confirmation values. Calls on one instance must run in order:
 * PakeValueEncodedInitiator first, since it stores w0, w1 and x, then CreateTT with the
 * responder's pB, then ComputeSecretAndVerifiers and ValidateCbValue. The static helpers keep no
 * state, so either side can use them.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Org.BouncyCastle.Asn1.X9;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Math.EC;
using ECPoint = Org.BouncyCastle.Math.EC.ECPoint;
using Zenvatix.Matter.Core.Commissioning.Pase.Messages;
using Zenvatix.Matter.Core.Pase.Messages;

namespace Zenvatix.Matter.Core.Cryptography
{
    /// <summary>
    /// SPAKE2+ on P-256 with SHA-256 as Matter's PASE uses it, the initiator (prover) side. The
    /// static parts serve both sides.
    /// </summary>
    public class Spake2Plus
    {
        public static readonly X9ECParameters Curve = ECNamedCurveTable.GetByName("P-256");
        /// <summary>
        /// M blinds the initiator's share, since pA adds w0·M. N is removed from the responder's
        /// share in CreateTT. Both points are also written into TT.
        /// </summary>
        public static readonly ECPoint M = Curve.Curve.DecodePoint(Convert.FromHexString("02886e2f97ace46e55ba9dd7242579f2993b64e16ef3dcab95afd497333d8fa12f"));
        public static readonly ECPoint N = Curve.Curve.DecodePoint(Convert.FromHexString("03d8bbd6c639c62937b04d997f38c3770719c629d7014d49a24b4f98baa1292b49"));

        /// <summary>
        /// _w0, _w1 and _x are set only by PakeValueEncodedInitiator. CreateTT reads all three, so
        /// it cannot run before that call on the same instance.
        /// </summary>
        private BigInteger _w0;
        private BigInteger _w1;
        private BigInteger _x;

        /// <summary>
        /// w0s‖w1s = PBKDF2-HMAC-SHA256(passcode as 4 bytes little-endian, salt, iterations, 80);
        /// each half is reduced modulo the group order.
        /// </summary>
        public static (BigInteger W0, BigInteger W1) ComputeW0W1(uint passcode, uint iterations, byte[] salt)
        {
            // The 80 output bytes are split 40 and 40. Iteration counts above int.MaxValue become
            // negative through the cast, and Pbkdf2 rejects counts that are not positive.
            byte[] ws = Rfc2898DeriveBytes.Pbkdf2(BitConverter.GetBytes(passcode), salt, (int)iterations, HashAlgorithmName.SHA256, 80);
            // Each 40-byte half is read as an unsigned big-endian 320-bit number and reduced
            // modulo the group order n, so both W0 and W1 lie in [0, n).
            return (new BigInteger(1, ws, 0, 40).Mod(Curve.N), new BigInteger(1, ws, 40, 40).Mod(Curve.N));
        }

        public static BigInteger RandomScalar()
        {
            // Draws again until the value is in [1, n-1]. Because n is just below 2^256, a second
            // draw is rarely needed.
            BigInteger scalar;
            do
                scalar = new BigInteger(1, RandomNumberGenerator.GetBytes(32));
            while (scalar.SignValue == 0 || scalar.CompareTo(Curve.N) >= 0);
            return scalar;
        }

        /// <summary>pA = x·G + w0·M, uncompressed.</summary>
        public byte[] PakeValueEncodedInitiator(uint passcode, uint iterations, byte[] salt)
        {
            (_w0, _w1) = ComputeW0W1(passcode, iterations, salt);
            _x = RandomScalar();
            // Normalize brings the sum to affine coordinates before encoding. The uncompressed
            // form is 65 bytes: 0x04, then X, then Y.
            return Curve.G.Multiply(_x).Add(M.Multiply(_w0)).Normalize().GetEncoded(false);
        }

        public byte[] CreateTT(PbkdfParamReq request, PbkdfParamResp response, byte[] pA, byte[] pB)
        {
            // Y − w0·N removes the responder's blinding. Multiplying the result by x gives Z, and
            // multiplying it by w1 gives V, which is what BuildTT receives.
            ECPoint yMinusW0N = Curve.Curve.DecodePoint(pB).Subtract(N.Multiply(_w0));
            // The context hashes the request's TLV bytes together with the response's payload
            // bytes, in that order.
            return BuildTT(ComputeContext(request.GetTlvBytes(), response.Payload), pA, pB,
                yMinusW0N.Multiply(_x), yMinusW0N.Multiply(_w1), _w0);
        }

        /// <summary>
        /// Gives 32 bytes: SHA-256 over the ASCII label, then the request bytes, then the response
        /// bytes.
        /// </summary>
        public static byte[] ComputeContext(byte[] request, byte[] response) =>
            SHA256.HashData(Encoding.ASCII.GetBytes("CHIP PAKE V1 Commissioning").Concat(request).Concat(response).ToArray());

        /// <summary>
        /// TT = Context, "", "", M, N, X, Y, Z, V, w0, each after its length as 8 bytes little-endian.
        /// </summary>
        public static byte[] BuildTT(byte[] context, byte[] pA, byte[] pB, ECPoint z, ECPoint v, BigInteger w0)
        {
            using var tt = new MemoryStream();
            // The two empty entries each still write an 8-byte zero length. w0 is written as
            // minimal big-endian bytes, so its length drops below 32 when w0 has leading zero
            // bytes. With a 32-byte context, six 65-byte points and a 32-byte w0, TT is 80 + 32 +
            // 390 + 32 = 534 bytes.
            foreach (byte[] part in new[]
                     {
                         context, Array.Empty<byte>(), Array.Empty<byte>(), M.GetEncoded(false), N.GetEncoded(false),
                         pA, pB, z.Normalize().GetEncoded(false), v.Normalize().GetEncoded(false), w0.ToByteArrayUnsigned()
                     })
            {
                tt.Write(BitConverter.GetBytes((ulong)part.Length));
                tt.Write(part);
            }
            return tt.ToArray();
        }

        /// <summary>
        /// Ka‖Ke = SHA-256(TT); KcA‖KcB = HKDF(Ka, "ConfirmationKeys"); cA = HMAC(KcA, pB),
        /// cB = HMAC(KcB, pA).
        /// </summary>
        public (byte[] Ke, byte[] cA, byte[] cB) ComputeSecretAndVerifiers(byte[] TT, byte[] pA, byte[] pB)
        {
            byte[] hash = SHA256.HashData(TT);
            // The first 16 bytes of the hash are Ka. HKDF runs with an empty salt and returns 32
            // bytes: KcA is bytes 0–15 and KcB is bytes 16–31.
            byte[] kc = HKDF.DeriveKey(HashAlgorithmName.SHA256, hash[..16], 32, Array.Empty<byte>(), Encoding.ASCII.GetBytes("ConfirmationKeys"));
            // Ke is the last 16 hash bytes. cA goes to the responder, and cB is the value the
            // responder's Pake2 must match.
            return (hash[16..], HMACSHA256.HashData(kc[..16], pB), HMACSHA256.HashData(kc[16..], pA));
        }

        /// <summary>
        /// A Pake2 without CB always fails the check.
        /// </summary>
        public bool ValidateCbValue(Pake2 pake2, byte[] cB) => pake2.CB != null && pake2.CB.SequenceEqual(cB);
    }
}
