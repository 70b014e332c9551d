using System;
using System.ComponentModel;

namespace GrapeCity.IO.Packaging
{
    /// <summary>
    /// A relationship of a package or part. The target is the text written in the relationship
    /// part, so readers resolve it against SourceUri themselves.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class PackageRelationship
    {
        private readonly System.IO.Packaging.PackageRelationship _inner;

        internal PackageRelationship(System.IO.Packaging.PackageRelationship inner)
        {
            _inner = inner;
        }

        public string Id => _inner.Id;

        public Uri SourceUri => _inner.SourceUri;

        public string TargetUri => _inner.TargetUri.OriginalString;

        public TargetMode TargetMode => (TargetMode)_inner.TargetMode;

        public string RelationshipType => _inner.RelationshipType;
    }
}
