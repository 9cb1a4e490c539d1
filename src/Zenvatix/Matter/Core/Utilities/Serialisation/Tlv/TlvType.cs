namespace Zenvatix.Matter.Core.Utilities.Serialisation.Tlv
{
    /// <summary>
    /// The types of data that can be encoded in Matter's Tag-Length-Value (TLV) format.
    /// </summary>
    /// <remarks>
    /// For more information, see the Matter Core spec v1.4, section A.6: “TLV Data Format”, 
    /// and A.7: “TLV Elements and Tags”.
    /// </remarks>
    public enum TlvType
    {
        /// <summary>
        /// Signed integer of 8, 16, 32, or 64 bits.
        /// </summary>
        SignedInt,
        /// <summary>
        /// Unsigned integer of 8, 16, 32, or 64 bits.
        /// </summary>
        UnsignedInt,
        /// <summary>
        /// Boolean; the value (true or false) is a part of the control byte. 
        /// The value 0 indicates false, 1 indicates true.
        /// </summary>
        Boolean,
        /// <summary>
        /// Floating point (IEEE 754) of 32 or 64 bits.
        /// </summary>
        Float,
        /// <summary>
        /// UTF-8 encoded text, with a length of 0-255, 0-65535, 0-(2^31-1), or 0-(2^64-1) bytes.
        /// </summary>
        Utf8String,
        /// <summary>
        /// Array of bytes with a length of 0-255, 0-65535, 0-(2^31-1), or 0-(2^64-1) bytes.
        /// </summary>
        OctetString,
        /// <summary>
        /// There is no value field for a null; the control byte encodes the type and includes an octet for a tag.
        /// </summary>
        Null,
        /// <summary>
        /// A data format with nested elements.
        /// </summary>
        Structure,
        /// <summary>
        /// A data format with nested anonymous values, for example a list of numbers. 
        /// Array elements must be anonymous.
        /// </summary>
        /// <remarks>
        /// “An array is indistinguishable from a List until its decoded.”
        /// </remarks>
        Array,
        /// <summary>
        /// A data format with nested anonymous values, for example a list of numbers. 
        /// List elements may be anonymous or tagged.
        /// </summary>
        /// <remarks>
        /// “A list is indistinguishable from an Array until its decoded.”
        /// </remarks>
        List,
        /// <summary>
        /// This element does not contain a value; it marks the end of a list, array, or structure.
        /// </summary>
        EndOfContainer,
        /// <summary>
        /// Reserved values, should not appear.
        /// </summary>
        Reserved,
    }
}
