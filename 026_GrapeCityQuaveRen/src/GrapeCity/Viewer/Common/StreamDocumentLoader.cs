using System;
using System.Linq;
using System.IO;

namespace GrapeCity.Viewer.Common
{
	/// <summary> Loads documents from a stream. </summary>
	public class StreamDocumentLoader : IDocumentLoader
	{
		private readonly Stream _stream;
		private readonly Uri _baseUri;

		/// <summary> Initializes member fields. </summary>
		public StreamDocumentLoader(Stream s, DocumentFormat format) : this(s, null, format) { }

		/// <summary> Initializes member fields. </summary>
		public StreamDocumentLoader(Stream s, Uri baseUri, DocumentFormat format)
		{
			// The stream is kept but never disposed here; whoever created it owns it.
			_stream = s;
			_baseUri = baseUri;
            DocumentFormat = format;
		}

        /// <summary> Gets <see cref="Common.DocumentFormat"/> of document. </summary>
        public DocumentFormat DocumentFormat
        {
            // Set once in the constructor and read-only from outside.
            get; private set;
        }

		void IDocumentLoader.Load(ILoadableFromFileAndStream obj)
		{
			// A null base URI picks the overload without one, so a relative reference is resolved
			// only when a URI was given.
			if (_baseUri == null) obj.LoadFromStream(_stream);
			else obj.LoadFromStream(_stream, _baseUri);
		}
	}
}
