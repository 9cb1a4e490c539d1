/*
 * Int-based result codes for selecting areas, where zero means success.
 */
namespace midaLio;

internal enum SelectAreasStatus : int
{
    Success = 0,
    InvalidAreaList = 1,
    InvalidInMode = 2,
    InvalidSkippedArea = 3,
}
