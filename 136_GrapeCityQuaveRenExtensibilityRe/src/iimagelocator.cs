/*
 * Resolves an image from its source kind, MIME type and raw value.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    using System.Drawing;

    public interface IImageLocator
    {
        Image GetImage(ImageSource imageSource, string mimeType, object value );
    }
}
