using System;
using System.IO;

namespace GrapeCity.Drawing
{
    /// <summary>
    /// A picture held as media (content type and data): a worksheet's background picture. The data
    /// may also be given as a source that converts to a stream (Data2), read when Data is asked.
    /// </summary>
    public sealed class Image : IDisposable
    {
        internal Media _a;
        private GrapeCity.Core.IConvertible<Stream> _source;

        internal Image(Media media)
        {
            _a = media;
        }

        /// <summary>Gets the image data; a source given through Data2 is converted the first time.</summary>
        public Stream Data
        {
            get
            {
                if (_a.Data == null && _source != null)
                {
                    _a.SetData(_source.ConvertTo());
                    _source = null;
                }
                return _a.Data;
            }
        }

        /// <summary>Sets the source the data come from (converted when Data is read); the data held so far go.</summary>
        internal GrapeCity.Core.IConvertible<Stream> Data2
        {
            set
            {
                _a.Data = null;
                _source = value;
            }
        }

        /// <summary>Takes the image from the stream with its content type (an icon's largest image, as Media.SetData keeps it); the stream is closed unless the media keep it.</summary>
        internal void SetImageStream(Stream stream, string contentType)
        {
            _source = null;
            _a.ContentType = contentType;
            _a.SetData(stream);
            if (!ReferenceEquals(_a.Data, stream))
                stream.Dispose();
        }

        /// <summary>
        /// Lets the data go without closing them: media streams are shared (the import keeps one media
        /// per part for all its users, a copied sheet keeps the source's stream), as nothing else closes them.
        /// </summary>
        public void Dispose()
        {
            _a.Data = null;
            _source = null;
        }
    }
}
