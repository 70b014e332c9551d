using System;
using System.IO;
using GrapeCity.Core;

namespace GrapeCity.Drawing
{
    /// <summary>
    /// A picture held by its media (content type and data): a worksheet's background picture, read from the
    /// sheet's picture part, set from a stream, or from a source that converts to a stream when the data is
    /// first asked for.
    /// </summary>
    public sealed class Image : IDisposable
    {
        internal Media _a;
        private IConvertible<Stream> _source;

        internal Image(Media media)
        {
            _a = media;
        }

        /// <summary>
        /// The picture's bytes as a stream of its own (a caller may close it; the picture keeps its data).
        /// </summary>
        public Stream Data
        {
            get
            {
                if (_source != null)
                {
                    var stream = _source.ConvertTo();
                    _source = null;
                    if (stream != null)
                        SetImageStream(stream, _a.ContentType);
                }
                return _a.Data is MemoryStream memory ? new MemoryStream(memory.ToArray(), false) : _a.Data;
            }
        }

        /// <summary>
        /// A source converted to the picture's data when the data is first read.
        /// </summary>
        internal IConvertible<Stream> Data2
        {
            set { _source = value; }
        }

        /// <summary>
        /// Takes a copy of the stream (from its position) as the picture's data and closes the stream.
        /// </summary>
        internal void SetImageStream(Stream imageStream, string contentType)
        {
            _source = null;
            var copy = new MemoryStream();
            imageStream.CopyTo(copy);
            imageStream.Close();
            copy.Position = 0;
            _a.ContentType = contentType;
            _a.SetData(copy);
        }

        public void Dispose()
        {
            _source = null;
            _a.Data?.Dispose();
            _a.Data = null;
        }
    }
}
