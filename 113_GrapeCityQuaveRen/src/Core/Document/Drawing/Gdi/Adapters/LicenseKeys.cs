/*
 * Holds one license key string as an internal compile-time constant.
 */
namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Adapters
{
    static class LicenseKeys
    {
        internal const string LicenseKey = "LICENSE_KEY_PLACEHOLDER";
    }
}
