/*
 * Exposes two compile-time version strings as constants, one four-part and one three-part.
 */
namespace GrapeCity.QuaveRen.Viewer.Wpf.Internal
{
    internal static class VersionInfo2
    {
        public const string Version = "17.2.0.0";
        public const string PackageVersion = "17.2.0";
    }
}
