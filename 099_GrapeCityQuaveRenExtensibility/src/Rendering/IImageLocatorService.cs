using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Layout;

namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
    /// <summary>
	/// Interface used in the image renderer to obtain the bitmap to be rendered.
	/// </summary>
    public interface IImageLocatorService
    {
        /// <summary>
        /// Gets the image that need to be rendered by image renderer.
        /// </summary>
        /// <param name="area">LayoutArea where rendering of the image occurs.</param>
        /// <param name="useCache">Indicates whether image will be cached after load from bytes
        /// or new instance of image will be retrieved from bytes. In this latter case disposing
        /// of the image is a responsibility of a client code.</param>
        /// <returns></returns>
        Image GetImageData(ILayoutArea area, bool useCache);
        /// <summary>
        /// Gets the image for the image area that need to be rendered by image renderer.
        /// </summary>
        /// <param name="image">Image definition to be rendered.</param>
        /// <param name="useCache">Indicates whether image will be cached after load from bytes
        /// or new instance of image will be retrieved from bytes. In this latter case disposing
        /// of the image is a responsibility of a client code.</param>
        /// <returns></returns>
        Image GetImageData(IImage image, bool useCache);

        /// <summary>
        /// Returns key of the image in cache or in resources.
        /// </summary>
        /// <param name="area">Target area.</param>
        /// <returns>Cache key for image with the given size or Path to image.</returns>
        string GetImageKey(ILayoutArea area);

        /// <summary>
        /// Returns key of the image in cache or in resources.
        /// </summary>
        /// <param name="image">Image data.</param>
        /// <returns>Cache key for image or Path to image.</returns>
        string GetImageKey(IImage image);

        /// <summary>
        /// Returns key of the image in cache or in resources.
        /// </summary>
        /// <param name="style">Style that contains image resource path.</param>
        /// <returns>Cache key for image or Path to image.</returns>
        string GetImageKey(IStyle style);

        /// <summary>
        /// Gets the image that need to be rendered by image renderer from the resources.
        /// </summary>
        /// <param name="style">Style that contains image resource path.</param>
        /// <param name="useCache">Indicates whether image will be cached after load from bytes
        /// or new instance of image will be retrieved from bytes. In this latter case disposing
        /// of the image is a responsibility of a client code.</param>        
        /// <returns></returns>
        Image GetImageData(IStyle style, bool useCache);

        /// <summary>
        /// Releases the image that was obtained by <see cref="GetImageData(ILayoutArea, bool)"/> method
        /// </summary>
        /// <param name="cachedImage">Image previously obtained by <see cref="GetImageData(ILayoutArea, bool)"/></param>
        void ReleaseImageData(ref Image cachedImage);

        /// <summary>
        /// Gets the image bytes from document.
        /// </summary>
        /// <param name="imgDefinition"></param>
        /// <returns></returns>
        byte[] GetImageBytes(IImage imgDefinition);
    }
}
