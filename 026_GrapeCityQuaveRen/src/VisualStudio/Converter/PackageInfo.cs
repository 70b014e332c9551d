namespace GrapeCity.QuaveRen.VisualStudio.Converter
{
    using System.Collections.Generic;

    /// <summary>
    /// Contains information about single package, such as package name, version and collection of dependencies.
    /// </summary>
    internal class PackageInfo
    {
        /// <summary>
        /// Package id, used as the lookup key when dependencies are resolved.
        /// </summary>
        public string Name;

        public string Version;

        /// <summary>
        /// Maps a dependency id to its version for the target framework.
        /// </summary>
        public Dictionary<string, string> Dependencies;
    }
}
