using System.IO;

namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
    /// <summary>
    /// Specifies stream of image and MIME type of this image
    /// </summary>
    public struct ImageInfo
    {
        private readonly Stream _stream;
        private readonly string _mimeType;
        
        /// <summary>
        /// Holds the stream reference without copying or disposing of it. The caller keeps
        /// ownership, and default(ImageInfo) has a null stream and MIME type.
        /// </summary>
        public ImageInfo(Stream stream, string mimeType)
        {
            _stream = stream;
            _mimeType = mimeType;
        }

        /// <summary>
        /// Specifies MIME type of contained image
        /// </summary>
        public string MimeType
        {
            get
            {
                return _mimeType;
            }
        }

        /// <summary>
        /// Specifies stream where image is stored
        /// </summary>
        public Stream Stream
        {
            get
            {
                return _stream;
            }
        }
    }
}
