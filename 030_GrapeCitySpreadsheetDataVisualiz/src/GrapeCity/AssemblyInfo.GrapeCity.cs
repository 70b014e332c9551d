using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Reflection;

namespace GrapeCity
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class Copyright
    {
        public const string CompanyName = "SOLDENIX";
        public const string AssemblyCompanyName = "SOLDENIX inc.";
        public const string ReleaseYear = "2026";
        public const string MajorVersion = "19";
        public const string MinorVersion = "1";
        public const string Build = "20264";
        public const string Revision = "0";

        public const string MajorVersionText = MajorVersion + "." + MinorVersion;
        /// <summary>
        /// Joined as major.minor.build.revision, which gives 19.1.20264.0.
        /// </summary>
        public const string Version = MajorVersionText + "." + Build + "." + Revision;
        public const string FileVersion = Version;
        public const string AssemblySuffixCopyright = "-" + ReleaseYear + " " + AssemblyCompanyName;
        /// <summary>
        /// A fixed start year is placed before the suffix, which supplies the release year and
        /// company name.
        /// </summary>
        public const string AssemblyCopyright = "Copyright © " + "2004" + AssemblySuffixCopyright;
        public const string AssemblyProductName = "Spread for .NET";
    }
}
