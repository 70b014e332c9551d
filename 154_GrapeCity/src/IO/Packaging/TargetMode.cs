using System.ComponentModel;

namespace GrapeCity.IO.Packaging
{
    /// <summary>
    /// Specifies whether the target of a PackageRelationship is inside the
    /// package or outside the package.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public enum TargetMode
    {
        /// <summary>Interior to the Package.</summary>
        Internal,

        /// <summary>Exterior to the Package.</summary>
        External
    }
}
