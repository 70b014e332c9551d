/*
 * Maps images to string keys and back: a key is made from an image or a background MIME type with
 * its layout area and context, and later resolves to a source string or a size.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Core.Export.Html.Page;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Export.Html.Page
{
    internal interface IImageManager
    {
        string GetImageKey(IImage image, ILayoutArea layoutArea, IPageRenderingContext context);
        string GetBackgroundImageKey(string mimeType, ILayoutArea layoutArea, IPageRenderingContext context);
        string GetImageSrc(ImageInfo drawImage, SizeF imageSize, IPageRenderingContext context);
        string GetImageSrc(string key);
        SizeF GetImageSize(string key);
    }
}
