using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

namespace GrapeCity.IO.Packaging
{
    /// <summary>
    /// A part of a package: its stream, content type and the relationships that start from it.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class PackagePart
    {
        private readonly System.IO.Packaging.PackagePart _inner;

        internal PackagePart(Package package, System.IO.Packaging.PackagePart inner)
        {
            Package = package;
            _inner = inner;
        }

        public Package Package { get; }

        public Uri Uri => _inner.Uri;

        public string ContentType => _inner.ContentType;

        public Stream GetStream()
        {
            return _inner.GetStream();
        }

        public Stream GetStream(FileMode mode, FileAccess access)
        {
            return _inner.GetStream(mode, access);
        }

        /// <summary>The relationships are read once before the first is made (as Package.CreateRelationship, for Mono).</summary>
        public PackageRelationship CreateRelationship(string targetUri, TargetMode targetMode, string relationshipType, string id)
        {
            _inner.GetRelationships();
            return new PackageRelationship(_inner.CreateRelationship(new Uri(targetUri, UriKind.RelativeOrAbsolute),
                (System.IO.Packaging.TargetMode)targetMode, relationshipType, id));
        }

        /// <summary>
        /// Returns the relationship with the id, or null when the part has none.
        /// </summary>
        public PackageRelationship GetRelationship(string id)
        {
            return _inner.RelationshipExists(id) ? new PackageRelationship(_inner.GetRelationship(id)) : null;
        }

        public IEnumerable<PackageRelationship> GetRelationships()
        {
            foreach (var r in _inner.GetRelationships())
                yield return new PackageRelationship(r);
        }

        public IEnumerable<PackageRelationship> GetRelationshipsByType(string relationshipType)
        {
            foreach (var r in _inner.GetRelationshipsByType(relationshipType))
                yield return new PackageRelationship(r);
        }
    }
}
