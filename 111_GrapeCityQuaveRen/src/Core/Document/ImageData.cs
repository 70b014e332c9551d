/*
 * Pairs an image's in-memory bytes with its format; the constructor rewinds the stream to position
 * 0 so readers start at the first byte.
 */
using System.IO;
using GrapeCity.QuaveRen.Document.Drawing.Imaging;

namespace GrapeCity.QuaveRen.Core.Document
{
    public struct ImageData
    {
        public readonly MemoryStream MemoryStream;
        public readonly ImageFormat ImageFormat;
        public ImageData(MemoryStream memoryStream, ImageFormat imageFormat)
        {
            MemoryStream = memoryStream;
            MemoryStream.Position = 0;
            ImageFormat = imageFormat;
        }
    }
}
