namespace GrapeCity.QuaveRen.Serializer.Internal
{
    using System;

    internal static class VersionInfo
    {
        public const string Version = "14.2.20743.0";

        public const string PackageVersion = "14.2.20743";
    }

    internal static class ProductInfo
    {
        public const string MajorVersion = "14";
        public const string ProductName = "QuaveRen";
        public const string CompanyName = "GrapeCity";
        /// <summary>
        /// Combines with the major version, giving GrapeCity\QuaveRen\v14; prefixed by
        /// SoftwareKeyPrefix or Software64KeyPrefix to form the full registry path.
        /// </summary>
        public const string QuaveRenKey = @"GrapeCity\QuaveRen\v" + MajorVersion;
        public const string SoftwareKeyPrefix = @"SOFTWARE\";
        /// <summary>
        /// Path under which 32-bit registry entries appear when read from a 64-bit view.
        /// </summary>
        public const string Software64KeyPrefix = @"SOFTWARE\Wow6432Node\";
    }
}
