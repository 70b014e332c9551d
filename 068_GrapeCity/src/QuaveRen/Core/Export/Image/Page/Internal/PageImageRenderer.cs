/*
 * Renders one layout area into an in-memory image and returns it as an ImageInfo. Both public
 * entry points go through the private Render. It builds an ImageGenerator over a MemoryStream,
 * settles the format from the MIME type, draws the area with an ItemRenderer and rewinds the
 * stream for the caller. Neither entry point draws borders.
 */
using System;
using System.IO;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Export.Image.Page;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Export;
using GrapeCity.QuaveRen.Rendering.Image;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.Core.Export.Image.Page.ImageWriters;

namespace GrapeCity.QuaveRen.Core.Export.Image.Page.Internal
{
    internal class PageImageRenderer : IImageRenderer
    {
        private readonly IFontsFactory _fonts;
        private readonly IRenderersFactory _factory;
        private readonly IImageConverterService _converterService;

        public PageImageRenderer(IFontsFactory fonts, IRenderersFactory renderersFactory, IImageConverterService converterService = null)
        {
            _fonts = fonts;
            _factory = renderersFactory;
            _converterService = converterService;
        }

        public ImageInfo Render(ILayoutArea area, string mimeType, System.Drawing.SizeF dpi)
        {
            return Render(area, mimeType, dpi, true, true);
        }

        public ImageInfo RenderBackground(ILayoutArea area, string mimeType, System.Drawing.SizeF dpi)
        {
            return Render(area, mimeType, dpi, false, true);
        }

        private ImageInfo Render(ILayoutArea area, string mimeType, System.Drawing.SizeF dpi, bool doContent = true, bool doBackground = true, bool doBorders = false)
        {
            var memoryStream = new MemoryStream();
            // Every stream request gets the same memoryStream through MakeUndisposable, and that
            // stream is still read after the generator is disposed below.
            ImageGenerator generator = ImageGenerator.Create(_ => memoryStream.MakeUndisposable(), _factory, _fonts, _converterService);

            // The switch changes mimeType only when GetFormat would map it to PNG, so the returned
            // ImageInfo names the format actually written; for example "image/webp" becomes
            // "image/png", while "IMAGE/JPEG" keeps its casing and is rendered as JPEG.
            switch (GetFormat(mimeType))
            {
                case ImageFormats.Jpeg:
                    break;
                case ImageFormats.Tiff:
                    break;
                case ImageFormats.Bmp:
                    break;
                case ImageFormats.Gif:
                    break;
                case ImageFormats.Png:
                default:
                    mimeType = "image/png";
                    break;
            }

            generator.Format = GetFormat(mimeType);
            generator.DpiX = dpi.Width;
            generator.DpiY = dpi.Height;

            using (generator)
            {
                var renderer = new ItemRenderer(area, generator);
                renderer.Render(TargetDeviceKind.All, doContent, doBackground, doBorders);
            }

            // Rewinds after the generator is disposed, so the ImageInfo is read from the first
            // byte.
            memoryStream.Seek(0, SeekOrigin.Begin);

            return new ImageInfo(memoryStream, mimeType);
        }

        private static ImageFormats GetFormat(string mimeType)
        {
            // Matching is case-insensitive after ToLower; anything not listed, including
            // "image/png" itself, falls through to PNG.
            switch (mimeType.ToLower())
            {
                case "image/gif":
                    return ImageFormats.Gif;
                case "image/jpeg":
                    return ImageFormats.Jpeg;
                case "image/tiff":
                    return ImageFormats.Tiff;
                case "image/bmp":
                    return ImageFormats.Bmp;
                default:
                    return ImageFormats.Png;
            }
        }
    }
}
