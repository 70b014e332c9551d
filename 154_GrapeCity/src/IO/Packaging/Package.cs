using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

namespace GrapeCity.IO.Packaging
{
    /// <summary>
    /// An Open Packaging Conventions package (the zip container of xlsx files): parts, their
    /// content types and relationships. The container work is done by the System.IO.Packaging
    /// package; this class gives the spreadsheet engine the calls it makes on it.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class Package : IDisposable
    {
        private readonly Dictionary<Uri, PackagePart> _parts = new Dictionary<Uri, PackagePart>();

        internal abstract System.IO.Packaging.Package Inner { get; }

        /// <summary>
        /// Opens (FileMode.Open) or creates (FileMode.Create) the package over the stream.
        /// </summary>
        public static Package Open(Stream stream, FileMode packageMode, FileAccess packageAccess)
        {
            return new PackageArchive(System.IO.Packaging.Package.Open(stream, packageMode, packageAccess));
        }

        public PackageProperties PackageProperties => new PackageProperties(Inner.PackageProperties);

        public PackagePart CreatePart(Uri partUri, string contentType, CompressionOption compressionOption)
        {
            var inner = Inner.CreatePart(System.IO.Packaging.PackUriHelper.CreatePartUri(partUri), contentType,
                (System.IO.Packaging.CompressionOption)compressionOption);
            return Wrap(inner);
        }

        /// <summary>
        /// Returns the part at the URI, or null when the package holds none.
        /// </summary>
        public PackagePart GetPart(Uri partUri)
        {
            return GetPartOrNull(partUri);
        }

        public PackagePart GetPartOrNull(Uri partUri)
        {
            var uri = System.IO.Packaging.PackUriHelper.CreatePartUri(partUri);
            return Inner.PartExists(uri) ? Wrap(Inner.GetPart(uri)) : null;
        }

        /// <summary>
        /// Returns the part at the URI; throws InvalidOperationException when the package holds none.
        /// </summary>
        public PackagePart GetExistingPart(Uri partUri)
        {
            return GetPartOrNull(partUri) ?? throw new InvalidOperationException("The package holds no part " + partUri + ".");
        }

        public bool PartExists(Uri partUri)
        {
            return Inner.PartExists(System.IO.Packaging.PackUriHelper.CreatePartUri(partUri));
        }

        /// <summary>
        /// The relationships are read once before the first is made: Mono's package reads them on first use, after it
        /// has made their (still empty) part, and fails on it.
        /// </summary>
        public PackageRelationship CreateRelationship(string targetUri, TargetMode targetMode, string relationshipType, string id)
        {
            Inner.GetRelationships();
            return new PackageRelationship(Inner.CreateRelationship(new Uri(targetUri, UriKind.RelativeOrAbsolute),
                (System.IO.Packaging.TargetMode)targetMode, relationshipType, id));
        }

        public IEnumerable<PackageRelationship> GetRelationshipsByType(string relationshipType)
        {
            foreach (var r in Inner.GetRelationshipsByType(relationshipType))
                yield return new PackageRelationship(r);
        }

        /// <summary>
        /// Writes what was created to the stream and closes the package.
        /// </summary>
        public void Close()
        {
            Inner.Close();
        }

        void IDisposable.Dispose()
        {
            Close();
        }

        internal PackagePart Wrap(System.IO.Packaging.PackagePart inner)
        {
            if (!_parts.TryGetValue(inner.Uri, out var part))
                _parts[inner.Uri] = part = new PackagePart(this, inner);
            return part;
        }
    }
}
