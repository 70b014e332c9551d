/*
 * Re-encodes raw image bytes into a requested format and writes the result to a caller's stream.
 * The chart-side format is matched to a document-side format by comparing Guids. The bytes are
 * then wrapped in a MemoryStream and passed to a GcImageConverterService, and the converted buffer
 * is copied to the output stream at its current position.
 */
using System.IO;

namespace GrapeCity.QuaveRen
{
    internal static class ImageConverter
    {
        public static void ConvertImage(byte[] data, Stream stream, Chart.Drawing.Imaging.ImageFormat imageFormat)
        {
            Document.Drawing.Imaging.ImageFormat documentImageFormat = Document.Drawing.Imaging.ImageFormat.Png;
            // Png is the starting value, so both a Png request and any format not matched below
            // produce Png output.
            if (imageFormat.Guid != Chart.Drawing.Imaging.ImageFormat.Png.Guid)
            {
                if (imageFormat.Guid == Chart.Drawing.Imaging.ImageFormat.Jpeg.Guid)
                {
                    documentImageFormat = Document.Drawing.Imaging.ImageFormat.Jpeg;
                }
                else if (imageFormat.Guid == Chart.Drawing.Imaging.ImageFormat.Gif.Guid)
                {
                    documentImageFormat = Document.Drawing.Imaging.ImageFormat.Gif;
                }
                else if (imageFormat.Guid == Chart.Drawing.Imaging.ImageFormat.Bmp.Guid || imageFormat.Guid == Chart.Drawing.Imaging.ImageFormat.MemoryBmp.Guid)
                {
                    documentImageFormat = Document.Drawing.Imaging.ImageFormat.Bmp;
                }
                else if (imageFormat.Guid == Chart.Drawing.Imaging.ImageFormat.Tiff.Guid)
                {
                    documentImageFormat = Document.Drawing.Imaging.ImageFormat.Tiff;
                }
                else if (imageFormat.Guid == Chart.Drawing.Imaging.ImageFormat.Wmf.Guid)
                {
                    documentImageFormat = Document.Drawing.Imaging.ImageFormat.Wmf;
                }
                else if (imageFormat.Guid == Chart.Drawing.Imaging.ImageFormat.Emf.Guid)
                {
                    documentImageFormat = Document.Drawing.Imaging.ImageFormat.Emf;
                }
            }

            MemoryStream memoryStream = new Core.Document.Drawing.Gc.GcImageConverterService(null)
                .Convert(new MemoryStream(data), new[] { documentImageFormat }, true).MemoryStream;
            // GetBuffer exposes the stream's whole internal array, which can be longer than its
            // content, so only Length bytes are written.
            stream.Write(memoryStream.GetBuffer(), 0, (int)memoryStream.Length);
        }
    }
}
