using System.ComponentModel;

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
        public const string MajorVersionText = "19.1";
        /// <summary>
        /// Version and FileVersion repeat MajorVersion, MinorVersion, Build and Revision joined
        /// with dots, so all of them change together.
        /// </summary>
        public const string Version = "19.1.20264.0";
        public const string FileVersion = "19.1.20264.0";
        /// <summary>
        /// This suffix is the tail of AssemblyCopyright after the start year, so both strings
        /// change together.
        /// </summary>
        public const string AssemblySuffixCopyright = "-2026 SOLDENIX inc.";
        public const string AssemblyCopyright = "Copyright © 2004-2026 SOLDENIX inc.";
        public const string AssemblyProductName = "Spread for .NET";
    }
}
