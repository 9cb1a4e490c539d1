/*
 * Holds the two directional session keys and the attestation challenge; all three must be non-null
 * at construction, and Clear zeroes them.
 */
using System;

namespace Zenvatix.Matter.Core.Pase.Connection.Session
{
    public class SessionKeys
    {
        public byte[] I2rKey { get; set; }
        public byte[] R2iKey { get; set; }
        public byte[] AttestationChallenge { get; set; }

        public SessionKeys(byte[] I2rKey, byte[] r2iKey, byte[] attestationChallenge)
        {
            this.I2rKey = I2rKey ?? throw new ArgumentNullException(nameof(I2rKey));

            R2iKey = r2iKey ?? throw new ArgumentNullException(nameof(r2iKey));

            AttestationChallenge = attestationChallenge ?? throw new ArgumentNullException(nameof(attestationChallenge));
        }
        public void Clear()
        {
            // Zeroes the arrays in place, so every holder of the same array sees zeros; the null
            // checks cover values set to null through the setters.
            if (I2rKey != null) { Array.Clear(I2rKey, 0, I2rKey.Length); }
            if (R2iKey != null) { Array.Clear(R2iKey, 0, R2iKey.Length); }
            if (AttestationChallenge != null) { Array.Clear(AttestationChallenge, 0, AttestationChallenge.Length); }
                

        }

    }
}
