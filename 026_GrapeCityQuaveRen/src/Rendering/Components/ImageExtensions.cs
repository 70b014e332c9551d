using System.Drawing;
using System.IO;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering;

namespace GrapeCity.QuaveRen.Rendering.Components
{
    public static class ImageExtensions
    {
        /// <summary>
        /// Gets the image data of the image through the registered image locator service.
        /// </summary>
        /// <param name="image">The image to get the data for.</param>
        /// <param name="allowEmfWmf">Whether EMF and WMF images are allowed.</param>
        /// <returns>The image data or null if there is no registered image locator service.</returns>
        public static ImageInfo GetImageData(this IImage image, bool allowEmfWmf = false)
        {
            // Returns null when the image has no service registered that implements
            // IImageLocatorService.
            return (image.GetService(typeof(IImageLocatorService)) as IImageLocatorService)?.GetImageData(image, allowEmfWmf);
        }
    
        /// <summary>
        /// Decodes image data into a picture that the caller disposes (IImage.GetDrawImageCopy); null without data. The
        /// data is copied, so the picture outlives the source stream, which is rewound.
        /// </summary>
        internal static System.Drawing.Image DecodeImageCopy(Stream stream)
        {
            if (stream == null)
                return null;
            var copy = new MemoryStream();
            stream.CopyTo(copy);
            if (stream.CanSeek)
                stream.Position = 0;
            copy.Position = 0;
            return System.Drawing.Image.FromStream(copy);
        }

        /// <summary>
        /// The resolution of the image's decoded copy, or 96 dpi when it has none.
        /// </summary>
        internal static SizeF GetResolution(this IImage image)
        {
            using (var copy = image.GetDrawImageCopy())
                return copy == null ? new SizeF(96f, 96f) : new SizeF(copy.HorizontalResolution, copy.VerticalResolution);
        }
    }
}
