/*
 * Constant assembly version and the matching three-part package version.
 */
namespace GrapeCity.QuaveRen.Serializer.Internal
{
    internal static class VersionInfo
    {
        public const string Version = "14.2.20743.0";
        public const string PackageVersion = "14.2.20743";
    }
}
