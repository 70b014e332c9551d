using System;
using System.IO;

namespace GrapeCity.QuaveRen
{
    /// <summary>
    /// Represents a resource.
    /// </summary>
    public struct Resource
    {
        private Stream _value;
        private Uri _parentUri;

        /// <summary>
        /// Gets resource data.
        /// </summary>
        public Stream Value
        {
            get { return _value; }
        }

        /// <summary>
        /// Gets Uri to a resource folder.
        /// </summary>
        public Uri ParentUri
        {
            get { return _parentUri; }
        }

        /// <summary>
        /// Initializes new instance of the <see cref="Resource"/> class.
        /// </summary>
        /// <param name="stream">Resource data.</param>
        /// <param name="parentUri">Uri to a folder with resource.</param>
        public Resource(Stream stream, Uri parentUri)
        {
            _value = stream;
            _parentUri = parentUri;
        }
    }
}
