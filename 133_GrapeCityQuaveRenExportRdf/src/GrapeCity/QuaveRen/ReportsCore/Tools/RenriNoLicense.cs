/*
 * Declares one internal constant string, LicenseKey, in the reports core tools namespace.
 */
namespace GrapeCity.QuaveRen.ReportsCore.Tools
{
    internal static class RenriNoLicense
    {
        internal const string LicenseKey = @"YOUR_LICENSE_KEY";
    }
}
