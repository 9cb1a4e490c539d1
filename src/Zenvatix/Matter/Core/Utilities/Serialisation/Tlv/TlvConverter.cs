/*
 * Extension methods that unwrap a decoded element into a plain .NET value by casting it to one
 * expected element class and reading its Value. Unsigned widths come from TlvUnsignedInteger, int
 * and long from TlvSignedInteger, and bytes, strings, booleans and doubles from their matching
 * classes.
 */
namespace Zenvatix.Matter.Core.Utilities.Serialisation.Tlv
{
    public static class TlvConverter
    {
        public static ushort ConvertToUshort(this ATlvElement tlv)
        {
            // The as cast yields null for any other element class or a null argument, so a
            // mismatch surfaces as a NullReferenceException on the next line rather than as a
            // conversion.
            var tlvUint = tlv as TlvUnsignedInteger;
            return (ushort)tlvUint.Value;
        }

        public static uint ConvertToUint(this ATlvElement tlv)
        {
            var tlvUint = tlv as TlvUnsignedInteger;
            return (uint)tlvUint.Value;
        }

        public static ulong ConvertToUlong(this ATlvElement tlv)
        {
            var tlvUint = tlv as TlvUnsignedInteger;
            return (ulong)tlvUint.Value;
        }

        public static bool ConvertToBool(this ATlvElement tlv)
        {
            var tlvBool = tlv as TlvBoolean;
            return (bool)tlvBool.Value;
        }

        public static int ConvertToInt(this ATlvElement tlv)
        {
            var tlvInt = tlv as TlvSignedInteger;
            return (int)tlvInt.Value;
        }

        public static long ConvertToLong(this ATlvElement tlv)
        {
            var tlvInt = tlv as TlvSignedInteger;
            return (long)tlvInt.Value;
        }

        public static byte[] ConvertToByteArray(this ATlvElement tlv)
        {
            var tlvBytes = tlv as TlvOctetString;
            return tlvBytes.Value;
        }

        public static string ConvertToString(this ATlvElement tlv)
        {
            var tlvString = tlv as TlvUtf8String;
            return tlvString.Value;
        }

        public static double ConvertToDouble(this ATlvElement tlv)
        {
            var tlvDouble = tlv as TlvFloat;
            return (double)tlvDouble.Value;
        }
    }
}
