using System.IO;
using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// An image given as its bytes and type (the outline column's indicator images).
    /// </summary>
    public class ImageSource
    {
        private readonly byte[] data;
        private readonly ImageType type;

        /// <summary>
        /// Reads the image from the stream's current position to its end.
        /// </summary>
        public ImageSource(Stream stream, ImageType type)
        {
            using (var buffer = new MemoryStream())
            {
                stream.CopyTo(buffer);
                data = buffer.ToArray();
            }
            this.type = type;
        }

        public ImageType Type => type;

        internal byte[] Data => data;
    }
}
