using System;
using System.ComponentModel;

namespace GrapeCity
{
    /// <summary>
    /// EditorBrowsable Never hides the class from IntelliSense in other projects, but it stays
    /// public and usable.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class Copyright
    {
        public const string CompanyName = "SOLDENIX";
        public const string AssemblyCompanyName = "SOLDENIX inc.";
        public const string ReleaseYear = "2026";
        private const string ReleaseNumberInYear = "4";

        public const string MajorVersion = "19"; // major version
        public const string MinorVersion = "1"; // minor version
        public const string Build = "20264";
        public const string Revision = "0";

        /// <summary>
        /// With the parts above, MajorVersionText is "19.1", and Version and FileVersion are both
        /// "19.1.20264.0".
        /// </summary>
        public const string MajorVersionText = MajorVersion + "." + MinorVersion;
        public const string Version = MajorVersion + "." + MinorVersion + "." + Build + "." + Revision;
        public const string FileVersion = MajorVersion + "." + MinorVersion + "." + Build + "." + Revision;

        public const string AssemblySuffixCopyright = "-" + ReleaseYear + " SOLDENIX inc.";
        public const string AssemblyCopyright = "Copyright © 2004" + AssemblySuffixCopyright;
        public const string AssemblyProductName = "Spread for .NET";
    }
}
