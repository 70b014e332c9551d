using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace QuaveRen.Server.RestApi
{
    /// <summary>
    /// Sizes and formats of the thumbnails that the reports list sends.
    /// </summary>
    internal static class ImageUtils
    {
        /// <summary>
        /// The size of the image scaled down, keeping its proportions, to fit a square of maxSize;
        /// a smaller image keeps its size.
        /// </summary>
        public static Size GetThumbnailSize(Size size, int maxSize)
        {
            var longest = Math.Max(size.Width, size.Height);
            if (longest <= maxSize)
                return size;
            return new Size(Math.Max(1, size.Width * maxSize / longest), Math.Max(1, size.Height * maxSize / longest));
        }

        public static ImageFormat GetRawFormatFromMimeType(string mimeType)
        {
            switch ((mimeType ?? string.Empty).ToLowerInvariant())
            {
                case "image/jpeg":
                case "image/jpg":
                    return ImageFormat.Jpeg;
                case "image/gif":
                    return ImageFormat.Gif;
                case "image/bmp":
                    return ImageFormat.Bmp;
                case "image/tiff":
                    return ImageFormat.Tiff;
                case "image/x-icon":
                    return ImageFormat.Icon;
                default:
                    return ImageFormat.Png;
            }
        }
    }
}
