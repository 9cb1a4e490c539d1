namespace Zenvatix.Matter.Core.Pase.Messages
{
    /// <summary>
    /// Provides constant numeric values for Passcode-Authenticated Session Establishment (PASE) messages
    /// encoding and decoding.
    /// </summary>
    /// <remarks>
    /// These constants define the standard lengths, sizes, and minimum requirements
    /// for PASE validation messages, ensuring type safety and clarity while decoding messages.
    /// </remarks>
    public static class PaseMessageConstants
    {
        /// <summary>
        /// Required length of the initiator's random value in authentication protocols.
        /// </summary>
        /// <remarks>
        /// The protocol specification requires a 32-byte random value.
        /// </remarks>
        public const int INITIATOR_RANDOM_LENGTH = 32;

        /// <summary>
        /// Required length of the responder's random value in authentication protocols.
        /// </summary>
        /// <remarks>
        /// The protocol specification requires a 32-byte random value.
        /// </remarks>
        public const int RESPONDER_RANDOM_LENGTH = 32;

        /// <summary>
        /// Standard size of a byte field in protocol messages.
        /// </summary>
        public const int BYTE_SIZE = 1;

        /// <summary>
        /// Size of an unsigned short (16-bit) field in protocol messages.
        /// </summary>
        public const int USHORT_SIZE = 2;

        /// <summary>
        /// Size of an unsigned integer (32-bit) field in protocol messages.
        /// </summary>
        public const int UINT_SIZE = 4;

        /// <summary>
        /// Expected length of the peer key (Pa) in encryption calculations.
        /// </summary>
        public const int PA_LENGTH = 65;

        /// <summary>
        /// Expected length of the peer key (Pb) in encryption calculations.
        /// </summary>
        public const int PB_LENGTH = 65;

        /// <summary>
        /// Expected length of confirmation value A in cryptographic operations.
        /// </summary>
        public const int CA_LENGTH = 32;

        /// <summary>
        /// Expected length of confirmation value B in cryptographic operations.
        /// </summary>
        public const int CB_LENGTH = 32;

        /// <summary>
        /// Minimum acceptable length for the cryptographic salt value.
        /// </summary>
        public const int MIN_SALT_LENGTH = 16;

        /// <summary>
        /// Maximum acceptable length for the cryptographic salt value.
        /// </summary>
        public const int MAX_SALT_LENGTH = 32;

        /// <summary>
        /// Minimum byte length for a password-based key derivation function parameter request.
        /// </summary>
        public const int PBKDF_PARAM_REQ_MIN_LENGTH = 37;

        /// <summary>
        /// Minimum byte length for a password-based key derivation function parameter response.
        /// </summary>
        public const int PBKDF_PARAM_RESP_MIN_LENGTH = 67;

        /// <summary>
        /// Minimum byte length for password-based key derivation function parameter set.
        /// </summary>
        public const int PBKDF_PARAM_SET_MIN_LENGTH = 5;
    }
}
