/*
 * Byte-sized result codes for an area request, where zero means success.
 */
namespace midaLio;

internal enum AreaStatus : byte
{
    Success = 0,
    UnsupportedArea = 1,
    InvalidInMode = 2,
    InvalidSet = 3,
}
