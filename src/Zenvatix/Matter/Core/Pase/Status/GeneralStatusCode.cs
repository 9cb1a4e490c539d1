/*
 * Byte-sized general status codes numbered consecutively from Success at 0x00 to MessageTooLarge
 * at 0x11; every value is explicit, so reordering members does not change their numbers.
 */
namespace Zenvatix.Matter.Core.Pase.Status
{
    public enum GeneralStatusCode : byte
    {
        Success = 0x00,
        Failure = 0x01,
        BadPrecondition = 0x02,
        OutOfRange = 0x03,
        BadRequest = 0x04,
        Unsupported = 0x05,
        Unexpected = 0x06,
        ResourceExhausted = 0x07,
        Busy = 0x08,
        Timeout = 0x09,
        Continue = 0x0a,
        Aborted = 0x0b,
        InvalidArgument = 0x0c,
        NotFound = 0x0d,
        AlreadyExists = 0x0e,
        PermissionDenied = 0x0f,
        DataLoss = 0x10,
        MessageTooLarge = 0x11,
    }
}
