/*
 * Outcomes of a licence check; zero is Valid, and each other value names a reason the check did
 * not pass.
 */
namespace midaLio;

internal enum LicenceStatus
{
    Valid = 0,
    LicenceInvalid = 1,
    BadApiKey = 2,
    InvalidProduct = 3,
    LicenceExpired = 4,
    LicenceRevoked = 5,
    NoContact = 6,
}
