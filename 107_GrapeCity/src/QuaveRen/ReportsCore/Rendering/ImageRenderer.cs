/*
 * Renders a layout area to a PNG image at a requested resolution. Both public entry points go
 * through RenderImpl, which converts the area's twip size to pixels and draws into a transparent
 * bitmap through a graphics canvas and the shared GraphicalRenderer. It returns the encoded PNG in
 * a memory stream. Render draws content and background, RenderBackground draws background only,
 * and neither draws borders.
 */
using System.Drawing;
using System.IO;
using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.ToC;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.ReportsCore.Tools;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering
{
    internal class ImageRenderer : IImageRenderer
    {
        private const int TwipsPerInch = 1440;
        private const int PixelsPerInch = 96;

        private readonly IRenderersFactory _renderersFactory;
        private readonly IFontsFactory _fonts;

        public ImageRenderer(IRenderersFactory renderersFactory, GrapeCity.QuaveRen.Drawing.Core.IFontsFactory fonts)
        {
            _renderersFactory = renderersFactory;
            // A null fonts argument falls back to the global font collection, which both the
            // canvas and the text metrics then use.
            _fonts = fonts??GlobalFonts.Fonts;
        }

        public ImageInfo Render(ILayoutArea layoutArea, string mimeType, SizeF dpi)
        {
            return RenderImpl(layoutArea, mimeType, dpi);
        }

        public ImageInfo RenderBackground(ILayoutArea layoutArea, string mimeType, SizeF dpi)
        {
            return RenderImpl(layoutArea, mimeType, dpi, false);
        }

        private ImageInfo RenderImpl(ILayoutArea layoutArea, string mimeType, SizeF dpi,
            bool doContent = true, bool doBackground = true, bool doBorders = false)
        {
            var hdpi = dpi.Width;
            var vdpi = dpi.Height;
            // Non-positive resolutions fall back to 96 dpi on each axis separately, so a dpi of
            // (0, 300) becomes (96, 300).
            if (hdpi <= 0)
            {
                hdpi = PixelsPerInch;
            }
            if (vdpi <= 0)
            {
                vdpi = PixelsPerInch;
            }
            dpi = new SizeF(hdpi, vdpi);
            // Twips become pixels by size * dpi / 1440, truncated: 14400 twips wide at 96 dpi
            // gives 960 pixels, while 10 twips gives 0.
            var size = new Size((int)(layoutArea.Width * dpi.Width / TwipsPerInch),
                (int)(layoutArea.Height * dpi.Height / TwipsPerInch));
            // An area under one pixel on either axis yields an empty ImageInfo with no stream
            // instead of a zero-sized bitmap.
            if (size.Width < 1 || size.Height < 1)
            {
                return new ImageInfo();
            }

            Stream saveTo;
            using (var image = new GcBitmap(size.Width, size.Height, false, dpi.Width, dpi.Height))
            {
                image.ApplyLicenseKey(QuaveRenLicense.Text);
                using (var graphics = image.CreateGraphics(Color.Transparent))
                {
                    var lb = layoutArea.GetLineBreaking();
                    using (var imageManager = new ImageManager(ImageConverterService.Instance))
                    using (var canvas = new GraphicsCanvas(graphics, _fonts,
                        new GraphicsCanvas.CanvasSettings(){LineBreaking = lb, ImageManager = imageManager}))
                    {
                        var metricsProvider = new TextMetricsProvider(_fonts,
                            new TextMetricsProvider.TextSettings() {LineBreaking = lb});
                        IDrawingCanvas drawingCanvas = canvas;
                        using (var backBrush = drawingCanvas.CreateSolidBrush(Color.Transparent))
                        {
                            // The rectangle is filled before the translation below is applied, so
                            // it starts at the canvas origin.
                            drawingCanvas.FillRectangle(backBrush, new RectangleF(0, 0, layoutArea.Width,
                                layoutArea.Height));
                            // Left and Top may be non-zero in previewer. Shift image front to zero corner.
                            // That's why we use matrix called transform.
                            drawingCanvas.Transform = drawingCanvas.Transform.Translate(
                                -layoutArea.Left, -layoutArea.Top);
                            // The render context gets a device that only reports mime-data
                            // support, and no bookmarks or evaluation message sink.
                            GraphicalRenderer.Instance.Render(CreateRenderContext(drawingCanvas, metricsProvider, _renderersFactory,
                                doContent, doBackground, doBorders), layoutArea);
                        }
                    }
                }
                // The stream outlives the disposed bitmap and is rewound so the receiver reads the
                // PNG from its first byte.
                saveTo =  new MemoryStream();
                image.SaveAsPng(saveTo);
                saveTo.Position = 0;
            }

            return new ImageInfo(saveTo, "image/png");
        }

        private static GraphicsRenderContext CreateRenderContext(IDrawingCanvas canvas,
            ITextMetricsProvider metricsProvider, IRenderersFactory renderersFactory,
            bool doContent = true,
            bool doBackground = true,
            bool doBorders = false)
        {
            return new GraphicsRenderContext(new TargetDevice(), canvas, metricsProvider,
                renderersFactory, bookmarks: null, evalMessage: null, doContent, doBackground, doBorders);
        }

        /// <summary>
        /// Answers feature queries for image rendering: GetMimeData is reported as supported with
        /// the Image device kind, and every other feature as unsupported with no kind.
        /// </summary>
        private class TargetDevice : ITargetDevice
        {
            public DeviceCapabilities this[Features feature]
            {
                get
                {
                    if (feature == Features.GetMimeData)
                    {
                        return new DeviceCapabilities(true, PageReportModel.TargetDeviceKind.Image);
                    }
                    return new DeviceCapabilities(false, null);
                }
            }
        }
    }
}
