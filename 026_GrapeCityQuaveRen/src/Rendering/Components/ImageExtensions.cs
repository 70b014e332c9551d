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
    }
}
