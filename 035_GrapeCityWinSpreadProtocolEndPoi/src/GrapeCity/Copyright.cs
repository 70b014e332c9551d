using System.ComponentModel;

namespace GrapeCity
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class Copyright
    {
        public const string CompanyName = "SOLDENIX";
        public const string AssemblyCompanyName = "SOLDENIX inc.";
        public const string ReleaseYear = "2026";
        private const string  ReleaseNumberInYear = "4";
        public const string MajorVersion="19";
        public const string MinorVersion="1";
        public const string Build="20264";
        public const string Revision="0";
        public const string MajorVersionText="19.1";
        /// <summary>
        /// Written out by hand as the four parts above joined with dots, so a change to any part
        /// must be repeated here and in FileVersion.
        /// </summary>
        public const string Version="19.1.20264.0";
        public const string FileVersion="19.1.20264.0";
        public const string AssemblySuffixCopyright = "-2026 SOLDENIX inc.";
        public const string AssemblyCopyright = "Copyright © 2004-2026 SOLDENIX inc.";
        public const string AssemblyProductName = "Spread for .NET";
    }
}
