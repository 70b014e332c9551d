/*
 * Reads the element's src attribute once at construction and resolves it to image data through the
 * image locator service. If the lookup gives no image or no stream, it falls back to an embedded
 * bitmap resource.
 */
using System.Diagnostics;
using System.IO;
using GrapeCity.QuaveRen.Extensibility.Rendering;
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal class ImageContentRange : ContentRange2
    {
        private readonly string sourcePath;
        public ImageContentRange(StyledElement element) : base(element)
        {
            // Without a src attribute the path stays null, and GetImage then passes null to the
            // lookup.
            if (element.HasAttribute("src"))
                this.sourcePath = element.GetAttribute("src");
        }
        public ImageInfo GetImage(IImageLocatorService imageService)
        {
            var image = BorderRenderer2.GetImage(imageService, SourcePath);
            // A result whose Stream is null counts as missing, just like a null result.
            if (image != null && image.Stream != null)
                return image;
            Stream stream = GetType().Module.Assembly.GetManifestResourceStream("GrapeCity.QuaveRen.Rendering.Res.NoImage.bmp");
            Trace.Assert(stream != null, "Unable to locate resource.");
            return new ImageInfo(stream, "image/bmp");
        }
        internal string SourcePath => sourcePath;
        public override string ToString()
        {
            return "ImageContentRange {" + SourcePath + "}";
        }
    }
}
