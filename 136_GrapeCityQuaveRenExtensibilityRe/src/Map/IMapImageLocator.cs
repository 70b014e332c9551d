/*
 * Declares a contract that turns an image source, MIME type and value into a System.Drawing image
 * for map rendering.
 */
using System.Drawing;
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map
{
  public interface IMapImageLocator
  {
    Image GetImage(ImageSource imageSource, string mimeType, object value);
  }
}
