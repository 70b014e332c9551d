using System.ComponentModel;

namespace GrapeCity.IO.Packaging
{
    /// <summary>
    /// Specifies the level of compression to use when a ZipPackagePart is
    /// added to a package.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public enum CompressionOption
    {
        /// <summary>
        /// No compression (store only).
        /// </summary>
        NotCompressed = -1,

        /// <summary>Normal compression performance, good compression.</summary>
        Normal = 0,

        /// <summary>Maximum compression (superior ratio, slow).</summary>
        Maximum = 1,

        /// <summary>Fast compression (preferred over superfast).</summary>
        Fast = 2,

        /// <summary>Super fast compression (worst compression).</summary>
        SuperFast = 3
    }
}
