using System.Drawing;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// The interface for locating external images.
    /// </summary>
    public interface IImageLocator
    {
        /// <summary>
        /// Gets image by path.
        /// </summary>
        Image GetImage(ImageSource imageSource, string mimeType, object value);
    }
}
