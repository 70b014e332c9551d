namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
    /// <summary>
    /// PackageVersion is the first three parts of Version. Change both together.
    /// </summary>
    internal static class VersionInfo
    {
        /// <summary>
        /// Product version, e.g.: 9.1.0.0
        /// </summary>
        public const string Version = "18.1.1.0";

        /// <summary>
        /// NuGet package version, e.g.: 9.1.1
        /// </summary>
        public const string PackageVersion = "18.1.1";
    }
}
