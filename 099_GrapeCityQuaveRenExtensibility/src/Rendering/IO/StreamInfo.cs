/*
 * Abstract description of an output stream. It holds a required Uri and an optional MIME type,
 * both fixed at construction, and subclasses decide how OpenStream produces the Stream.
 */
using System;
using System.IO;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.IO
{
    public abstract class StreamInfo
    {
         private readonly Uri _uri;
        private readonly string _mimeType;

        public abstract Stream OpenStream();

        public StreamInfo(Uri uri,string mimeType)
        {
            // Only the Uri is checked; a null mimeType is accepted and kept.
            if(uri == null)
            {
                throw new ArgumentNullException("uri");
            }

            _uri = uri;
            _mimeType = mimeType;
        }

        public Uri Uri
        {
            get
            {
                return _uri;
            }
        }

        public string MimeType
        {
            get
            {
                return _mimeType;
            }
        }
    }
}
