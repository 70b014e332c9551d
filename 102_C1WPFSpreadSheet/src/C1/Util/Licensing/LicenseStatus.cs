/*
 * Enumerates three license states with explicit values, Valid being zero.
 */
namespace C1.Util.Licensing
{
    internal enum LicenseStatus
    {
        Valid = 0,
        Expired = 1,
        Unlicensed = 2
    }
}
