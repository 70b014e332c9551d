/*
 * Holds version strings and registry key parts as compile-time constants.
 */
using System.Diagnostics.CodeAnalysis;
using Microsoft.Win32;

namespace GrapeCity.QuaveRen.Serializer.Internal
{
    /// <summary>
    /// Version constants.
    /// </summary>
    internal static class VersionInfo
    {
        public const string Version = "14.2.20743.0";
        /// <summary>
        /// Same as Version without its fourth, revision part.
        /// </summary>
        public const string PackageVersion = "14.2.20743";
    }
    /// <summary>
    /// Product and registry key constants.
    /// </summary>
    internal static class ProductInfo
    {
        public const string MajorVersion = "14";
        public const string ProductName = "QuaveRen";
        public const string CompanyName = "GrapeCity";
        /// <summary>
        /// Joined with backslashes, this gives a relative key shaped like Company\Product\v14.
        /// </summary>
        public const string QuaveRenKey = CompanyName + "\\" + ProductName + "\\v" + MajorVersion;
        public const string SoftwareKeyPrefix = @"SOFTWARE\";
        /// <summary>
        /// Wow6432Node is the 32-bit registry view on 64-bit Windows; both prefixes end in a
        /// backslash, so QuaveRenKey can be appended directly.
        /// </summary>
        public const string Software64KeyPrefix = @"SOFTWARE\Wow6432Node\";
    }
}
