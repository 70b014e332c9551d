using System;
using System.ComponentModel;

namespace GrapeCity.IO.Packaging
{
    /// <summary>
    /// The core properties of a package (docProps/core.xml).
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class PackageProperties
    {
        private readonly System.IO.Packaging.PackageProperties _inner;

        internal PackageProperties(System.IO.Packaging.PackageProperties inner)
        {
            _inner = inner;
        }

        public string Title => _inner.Title;
        public string Subject => _inner.Subject;
        public string Creator => _inner.Creator;
        public string Keywords => _inner.Keywords;
        public string Description => _inner.Description;
        public string LastModifiedBy => _inner.LastModifiedBy;
        public string Revision => _inner.Revision;
        public DateTime? Created => _inner.Created;
        public DateTime? Modified => _inner.Modified;
        public string Category => _inner.Category;
        public string ContentStatus => _inner.ContentStatus;
        public string Language => _inner.Language;
        public string Version => _inner.Version;
    }
}
