using System.Drawing;

using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
    /// <summary>
    /// Service that locates image data.
    /// </summary>
    public interface IImageLocatorService
    {
        /// <summary>
        /// Gets the image of a layout area.
        /// </summary>
        Image GetImageData(ILayoutArea area, bool useCache);
        /// <summary>
        /// Gets the image of an image item.
        /// </summary>
        Image GetImageData(IImage image, bool useCache);
        /// <summary>
        /// Gets the image key of a layout area.
        /// </summary>
        string GetImageKey(ILayoutArea area);
        /// <summary>
        /// Gets the image key of an image item.
        /// </summary>
        string GetImageKey(IImage image);
        /// <summary>
        /// Releases the cached image.
        /// </summary>
        void ReleaseImageData(ref Image cachedImage);
        /// <summary>
        /// Gets the background image of a style.
        /// </summary>
        Image GetImageData(IStyle style, bool useCache);
        /// <summary>
        /// Gets the background image key of a style.
        /// </summary>
        string GetImageKey(IStyle style);
        /// <summary>
        /// Gets the image bytes of an image item.
        /// </summary>
        byte[] GetImageBytes(IImage imgDefinition);
    }
}
