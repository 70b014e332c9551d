/*
 * Exposes one assembly-internal compile-time license key constant for the reporting tools.
 */
using GrapeCity.QuaveRen.ReportsCore.Tools;

namespace GrapeCity.QuaveRen.ReportsCore.Tools
{
    internal static class RenriNoLicense
    {
        internal const string LicenseKey = "<LICENSE_KEY>";
    }
}
