/*
 * Renders a whole report to images, writing each output to a stream from the caller's stream
 * provider. Render fills in default settings, validates them, picks an image writer by output
 * format and passes it to a DocumentRenderer. The writer is disposed afterwards even when
 * rendering throws. Fonts and the renderers factory fall back to their shared instances when not
 * given, while the converter service may stay null.
 */
using System;
using System.IO;
using System.Threading;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.ImageRenderers.PageControl;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Export;
using GrapeCity.QuaveRen.Rendering.Image;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.Core.Export.Image.Page.Internal;
using GrapeCity.Documents.Imaging.Windows;

namespace GrapeCity.QuaveRen.Export.Image.Page
{
    /// <summary>
    /// Provides methods to render a report to an image.
    /// </summary>
    public sealed class ImageRendering
    {
        private readonly IFontsFactory _fonts;
        private readonly IRenderersFactory _factory;
        private readonly IImageConverterService _converterService;

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageRendering"/> class.
        /// </summary>
        /// <param name="fonts">Provides text measurement for rendering.</param>
        /// <param name="factory">Factory for sync and async rendering.</param>
        /// <param name="converterService">The image converter service.</param>
        public ImageRendering(IFontsFactory fonts = null, IRenderersFactory factory = null, IImageConverterService converterService = null)
        {
            _fonts = fonts ?? FontsFactory.Instance;
            _factory = factory ?? RenderersFactory.Instance;
            _converterService = converterService;
        }

        /// <summary>
        /// Renders a report to the images.
        /// </summary>
        /// <param name="report">The report.</param>
        /// <param name="streamProvider">A function that provides image streams.</param>
        /// <param name="settings">The settings.</param>
        /// <exception cref="ArgumentNullException">report or streamProvider</exception>
        public void Render(IReport report, Func<int, Stream> streamProvider, ImageRenderingSettings settings)
        {
            // Delegates with CancellationToken.None, so this overload cannot be cancelled.
            Render(report, streamProvider, settings, CancellationToken.None);
        }

        /// <summary>
        /// Renders a report to the images.
        /// </summary>
        /// <param name="report">The report.</param>
        /// <param name="streamProvider">A function that provides image streams.</param>
        /// <param name="settings">The settings.</param>
        /// <param name="cancel">The cancel token.</param>
        /// <exception cref="ArgumentNullException">report or streamProvider</exception>
        public void Render(IReport report, Func<int, Stream> streamProvider, ImageRenderingSettings settings, CancellationToken cancel)
        {
            if (report == null)
                throw new ArgumentNullException(nameof(report));
            if (streamProvider == null)
                throw new ArgumentNullException(nameof(streamProvider));

            // A null settings argument is replaced with a new default ImageRenderingSettings; a
            // non-null one is used as the same object, not duplicated.
            var settingsCopy = settings ?? new ImageRenderingSettings();

            var validator = new Validator();
            // Validation runs before any writer is created; the rules are in Validator below.
            validator.ValidateAndTrow(settingsCopy);

            var generator = CreateGenerator(streamProvider, settingsCopy);

            // The finally disposes the generator only if it implements IDisposable, and it does so
            // on success, exception or cancellation alike.
            try
            {
                var renderer = new DocumentRenderer(report, generator, cancel);
                // Pagination is on when the report is fixed-page or PageSettings.IsPaginated is
                // set, so a fixed-page report is paginated even when IsPaginated is false.
                renderer.Render(settingsCopy.Target, report.IsFixedPage() || settingsCopy.PageSettings.IsPaginated,
                                settingsCopy.PageSettings, settingsCopy.Watermark,
                                report.EvaluationPosition);
            }
            finally
            {
                (generator as IDisposable)?.Dispose();
            }
        }

        private IGenerator CreateGenerator(Func<int, Stream> streamProvider, ImageRenderingSettings settings)
        {
            var format = settings.OutputFormat;
            // TIFF output chooses between two writers by GcWicBitmap.IsSupported; both get
            // compression and dithering but neither gets Format or JpegQuality.
            if (format == Export.Image.Page.ImageFormats.Tiff && GcWicBitmap.IsSupported)
            {
                return new WicTiffPageWriter(streamProvider, _factory, _fonts, _converterService)
                {
                    BackgroundColor = settings.BackgroundColor,
                    DpiX = settings.DpiX,
                    DpiY = settings.DpiY,
                    Compression = settings.TiffCompression,
                    Dithering = settings.TiffDithering,
                };
            }
            else if (format == Export.Image.Page.ImageFormats.Tiff)
            {
                return new BitmapPageWriter(streamProvider, _factory, _fonts, _converterService)
                {
                    BackgroundColor = settings.BackgroundColor,
                    DpiX = settings.DpiX,
                    DpiY = settings.DpiY,
                    Compression = settings.TiffCompression,
                    Dithering = settings.TiffDithering,
                };
            }
            else
            {
                // Every non-TIFF format goes through ImagePageWriter, which gets the format and
                // JpegQuality; the quality is set even when the format is not JPEG.
                var generator = ImagePageWriter.Create(streamProvider, _factory, _fonts, _converterService);
                generator.BackgroundColor = settings.BackgroundColor;
                generator.Format = settings.OutputFormat;
                generator.DpiX = settings.DpiX;
                generator.DpiY = settings.DpiY;
                generator.JpegQuality = settings.JpegQuality;
                return generator;
            }
        }

        private class Validator : ValidatorBase<ImageRenderingSettings>
        {
            public Validator()
            {
                // DPI must be positive, StartPage must not be negative, and JpegQuality must be
                // within 0 to 100 inclusive; the JpegQuality rule applies whatever OutputFormat
                // is, so a quality of 120 is rejected even for PNG output.
                RuleFor(settings => settings.DpiX).GreaterThan(0, "'DpiX' must be greater than 0");
                RuleFor(settings => settings.DpiY).GreaterThan(0, "'DpiY' must be greater than 0");
                RuleFor(settings => settings.PageSettings.StartPage).GreaterThanOrEqualTo(0, "'PageSettings.StartPage' must be greater than or equal to 0");
                RuleFor(settings => settings.JpegQuality).GreaterThanOrEqualTo(0, "'JpegQuality' must be greater than or equal to 0")
                    .LessThanOrEqualTo(100, "'JpegQuality' must be less than or equal to 100");
            }
        }
    }
}
