/*
 * Normalizes an image stream against a list of allowed formats. The format is sniffed from the
 * stream's header bytes, and an allowed format is passed through as it is. The exception is a JPEG
 * with fixRotation, which is decoded, rotated by ImageUtils and re-encoded only when rotation
 * changed it. Any other format is decoded and re-encoded into the first allowed format.
 */
using GrapeCity.QuaveRen.Core.Document.Utility;
using GrapeCity.QuaveRen.Document.Drawing.Imaging;
using System.IO;
using System.Linq;
using GdiDrawing = System.Drawing;
using GdiImaging = System.Drawing.Imaging;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gdi
{
    public sealed class GdiImageConverterService : IImageConverterService
    {
        public static readonly IImageConverterService Instance = new GdiImageConverterService();

        public ImageData Convert(MemoryStream imageStream, ImageFormat[] allowedFormats, bool fixRotation)
        {
            var rawFormat = ImageHelper.GetImageFormat(new BinaryReader(imageStream));
            // Rewinds after sniffing so the returned ImageData, or the decoder, reads from the
            // start.
            imageStream.Position = 0;
            if (allowedFormats.Any(allowedFormat => allowedFormat.Guid == rawFormat.Guid))
            {
                if (rawFormat.Guid != ImageFormat.Jpeg.Guid || !fixRotation)
                    return new ImageData(imageStream, rawFormat);

                using var image = GdiDrawing.Image.FromStream(imageStream);
                imageStream.Position = 0;
                var resultImage = Utility.ImageUtils.FixRotationInternal(image, out var rotated);
                // An untouched image returns the caller's original bytes, avoiding a lossy JPEG
                // re-encode.
                if (ReferenceEquals(image, resultImage) && !rotated)
                {
                    return new ImageData(imageStream, ImageFormat.Jpeg);
                }

                // Copies the result into a new Bitmap before saving; resultImage is disposed once
                // it has been copied.
                using var tempResultImage = new GdiDrawing.Bitmap(resultImage);
                resultImage.Dispose();

                var outStream = new MemoryStream();
                tempResultImage.Save(outStream, GdiImaging.ImageFormat.Jpeg);
                tempResultImage.Dispose();
                outStream.Position = 0;
                return new ImageData(outStream, ImageFormat.Jpeg);
            }
            else
            {
                // allowedFormats must hold at least one entry; its first entry is the conversion
                // target.
                var preferredFormat = allowedFormats[0];
                var preferredFormatGdi = new GdiImaging.ImageFormat(preferredFormat.Guid);

                var outStream = new MemoryStream();
                using (var tempImage = GdiDrawing.Image.FromStream(imageStream))
                {
                    Utility.ImageUtils.ImageToStream(tempImage, preferredFormatGdi, outStream);
                    outStream.Position = 0;
                    return new ImageData(outStream, preferredFormat);
                }
            }
        }
    }
}
