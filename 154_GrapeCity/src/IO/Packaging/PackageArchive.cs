using System.ComponentModel;

namespace GrapeCity.IO.Packaging
{
    /// <summary>
    /// The zip form of a package, the only one Package.Open makes.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class PackageArchive : Package
    {
        private readonly System.IO.Packaging.Package _inner;

        internal PackageArchive(System.IO.Packaging.Package inner)
        {
            _inner = inner;
        }

        internal override System.IO.Packaging.Package Inner => _inner;
    }
}
