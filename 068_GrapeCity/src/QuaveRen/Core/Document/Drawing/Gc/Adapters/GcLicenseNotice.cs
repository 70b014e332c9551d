/*
 * Holds a single internal string constant, which is compiled into each place that reads it.
 */
namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Adapters {
    internal static class GcLicenseNotice {
        internal const string InternalUseNotice = "YOUR_LICENSE_KEY";
    }
}
