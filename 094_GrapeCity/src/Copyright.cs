namespace GrapeCity
{
    /// <summary>
    /// Defines the copyright information.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public static class Copyright
    {
        /// <summary>
        /// Gets a string representing the copyright.
        /// </summary>
        public const string CompanyName = "SOLDENIX";
        /// <summary>
        /// Gets a string representing the copyright of the assembly.
        /// </summary>
        public const string AssemblyCompanyName = "SOLDENIX inc.";
        /// <summary>
        /// Gets a string representing the release year.
        /// </summary>
        public const string ReleaseYear = "2026";
        // Gets a string representing the release number within the year.
        private const string ReleaseNumberInYear = "4";
        /// <summary>
        /// Gets a string representing the major Version number.
        /// </summary>
        public const string MajorVersion = "19";
        /// <summary>
        /// Gets a string representing the minor Version number.
        /// </summary>
        public const string MinorVersion = "1";
        /// <summary>
        /// Gets a string representing the build.
        /// </summary>
        public const string Build = "20264";
        /// <summary>
        /// Gets a string representing the revision number.
        /// </summary>
        public const string Revision = "0";
        /// <summary>
        /// Gets a string representing the Major Version number.
        /// e.g. "9.0"
        /// </summary>
        public const string MajorVersionText = MajorVersion + "." + MinorVersion;
        /// <summary>
        /// Gets a string representing the Version.
        /// e.g. "9.0.20151.0"
        /// </summary>
        public const string Version = MajorVersion + "." + MinorVersion + "." + Build + "." + Revision;
        /// <summary>
        /// Gets a string representing the file version.
        /// e.g. "9.0.20151.0"
        /// </summary>
        public const string FileVersion = MajorVersion + "." + MinorVersion + "." + Build + "." + Revision;
        /// <summary>
        /// Gets a string representing the assembly suffix copyright.
        /// e.g. "-2015 SOLDENIX inc."
        /// </summary>
        public const string AssemblySuffixCopyright = "-" + ReleaseYear + " " + AssemblyCompanyName;
        /// <summary>
        /// Gets a string representing the copyright of the assembly.
        /// </summary>
        public const string AssemblyCopyright = "Copyright © 2004" + AssemblySuffixCopyright;
        /// <summary>
        /// Gets a string representing the product name of the assembly.
        /// </summary>
        public const string AssemblyProductName = "Spread for .NET";
    }
}
