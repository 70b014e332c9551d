/*
 * Turns a report into page images: ImageRendering validates the settings, picks an image generator
 * for the output format and hands it to a DocumentRenderer, which writes pages to streams obtained
 * from the caller's page-indexed stream provider. The generator is disposed once rendering ends or
 * fails. BitmapRenderersFactory wraps another renderers factory. Image renderer requests for any
 * item that the wrapped factory can draw with a graphics renderer get one shared
 * PageImageRenderer, built over the same factory. ImageRenderingSettings carries the defaults that
 * the validator then checks.
 */
using System;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.ImageRenderers.PageControl;
using GrapeCity.QuaveRen.Rendering.Image;
using GrapeCity.QuaveRen.Rendering.Tools;
using System.Drawing;
using System.IO;
using GrapeCity.QuaveRen.Core.Export.Image.Page.ImageWriters;
using GrapeCity.QuaveRen.Core.Export.Image.Page.Internal;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Export;
using GrapeCity.Documents.Imaging.Windows;

namespace GrapeCity.QuaveRen.Export.Image.Page
{   /// <summary>
    /// Represents a composition of <see cref="IRenderersFactory"/> factories. Very useful for different kind of rendering. 
    /// In most use cases you should use the default constructor.
    /// </summary>
   public sealed class BitmapRenderersFactory : IRenderersFactory
   {
      /// <summary>
      /// Answers every renderer request that is not redirected to the page image renderer, and
      /// decides which items are redirected.
      /// </summary>
      private readonly IRenderersFactory _graphicsFactory;
      /// <summary>
      /// Single instance returned for all redirected IImageRenderer requests, so it is shared
      /// across report items.
      /// </summary>
      private readonly IImageRenderer _imageRenderer;

      /// <summary>
      /// Initializes a new instance of the <see cref="BitmapRenderersFactory"/> class. 
      /// </summary>
      /// <param name="fonts">The implementation of <see cref="IFontsFactory"/> to use for calculate strings sizes. Default is <see cref="FontsFactory.Instance"/>.</param>
      /// <param name="graphicsFactory">The implementation of <see cref="IRenderersFactory"/> for providing individual <see cref="IGraphicsRenderer"/> for every <see cref="IReportItem"/>. Default is <see cref="RenderersFactory.Instance"/>.</param>
      /// <param name="converterService">The image converter service.</param>
      public BitmapRenderersFactory(IFontsFactory fonts = null, IRenderersFactory graphicsFactory = null, IImageConverterService converterService = null)
      {
         _graphicsFactory = graphicsFactory ?? RenderersFactory.Instance;
         // The image renderer receives the resolved graphics factory rather than the raw argument,
         // so a null argument still leaves it with RenderersFactory.Instance; a null converter
         // service is passed through as is.
         _imageRenderer = new PageImageRenderer(fonts ?? FontsFactory.Instance, _graphicsFactory, converterService);
      }

      /// <inheritdoc />
      public TRenderer GetRenderer<TRenderer>(IReportItem reportItem) where TRenderer : class, IRenderer
      {
         // The redirect needs both conditions: the caller must ask for exactly IImageRenderer,
         // since a derived interface does not match, and the wrapped factory must return a
         // graphics renderer for the item. Any other item falls through to the wrapped factory's
         // own answer, which may be null.
         if (typeof(TRenderer) == typeof(IImageRenderer) && _graphicsFactory.GetRenderer<IGraphicsRenderer>(reportItem) != null)
            return (TRenderer)_imageRenderer;

         return _graphicsFactory.GetRenderer<TRenderer>(reportItem);
      }
   }

   public sealed class ImageRendering
   {
      private readonly IFontsFactory _fonts;
      private readonly IRenderersFactory _factory;
      private readonly IImageConverterService _converterService;

      public ImageRendering(IFontsFactory fonts = null, IRenderersFactory factory = null,
         IImageConverterService converterService = null)
      {
         // Null arguments fall back to the shared default factories; the converter service has no
         // default and stays null when not given.
         _fonts = fonts ?? FontsFactory.Instance;
         _factory = factory ?? RenderersFactory.Instance;
         _converterService = converterService;
      }

      public void Render(IReport report, Func<int, Stream> streamProvider, ImageRenderingSettings settings)
      {
         Render(report, streamProvider, settings, System.Threading.CancellationToken.None);
      }

      public void Render(IReport report, Func<int, Stream> streamProvider, ImageRenderingSettings settings, System.Threading.CancellationToken cancel)
      {
         if (report == null)
            throw new ArgumentNullException(nameof(report));
         if (streamProvider == null)
            throw new ArgumentNullException(nameof(streamProvider));

         // A null settings object means all defaults, and it is replaced before validation so the
         // validator never sees null.
         settings = settings ?? new ImageRenderingSettings();

         // Rejects settings that break the Validator rules below, before any generator or stream
         // is created.
         new Validator().ValidateAndTrow(settings);

         IGenerator generator = CreateGenerator(streamProvider, settings);
         // Only the rendering is inside the try, so the generator is disposed whether rendering
         // succeeds, throws or is cancelled; a failure in CreateGenerator itself leaves nothing to
         // dispose.
         try
         {
            var renderer = new DocumentRenderer(report, generator, cancel);
            // Output is paginated when the report has fixed pages, even if the page settings say
            // otherwise.
            renderer.Render(settings.Target, report.IsFixedPage() || settings.PageSettings.IsPaginated, settings.PageSettings, settings.Watermark, report.EvaluationPosition);
         }
         finally
         {
            (generator as IDisposable)?.Dispose();
         }
      }

      /// <summary>
      /// TIFF output gets compression and dithering but no JPEG quality; every other format goes
      /// through ImageGenerator with the format and JPEG quality set, and the TIFF options are
      /// ignored.
      /// </summary>
      private IGenerator CreateGenerator(Func<int, Stream> streamProvider, ImageRenderingSettings settings)
      {
         switch (settings.OutputFormat)
         {
            case ImageFormats.Tiff:
               // When GcWicBitmap is not supported, TiffGenerator is used; otherwise
               // TiffPageGenerator is used. Both receive the same settings.
               if (!GcWicBitmap.IsSupported)
                  return new TiffGenerator(streamProvider, _factory, _fonts, _converterService)
                  {
                     BackgroundColor = settings.BackgroundColor,
                     DpiX = settings.DpiX,
                     DpiY = settings.DpiY,
                     Compression = settings.TiffCompression,
                     Dithering = settings.TiffDithering
                  };
               return new TiffPageGenerator(streamProvider, _factory, _fonts, _converterService)
               {
                  BackgroundColor = settings.BackgroundColor,
                  DpiX = settings.DpiX,
                  DpiY = settings.DpiY,
                  Compression = settings.TiffCompression,
                  Dithering = settings.TiffDithering
               };
            default:
               var renderer = ImageGenerator.Create(streamProvider,_factory,_fonts, _converterService);
               renderer.BackgroundColor = settings.BackgroundColor;
               renderer.Format = settings.OutputFormat;
               renderer.DpiX = settings.DpiX;
               renderer.DpiY = settings.DpiY;
               renderer.JpegQuality = settings.JpegQuality;
               return renderer;
         }
      }

      /// <summary>
      /// For example, DpiX = 0 or JpegQuality = 101 is rejected, while StartPage = 0 and
      /// JpegQuality = 0 pass.
      /// </summary>
      private class Validator: ValidatorBase<ImageRenderingSettings>
      {
         public Validator()
         {
            RuleFor(settings => settings.DpiX).GreaterThan(0d,
                  $"'{nameof(ImageRenderingSettings.DpiX)}' must be greater than 0");
            RuleFor(settings => settings.DpiY).GreaterThan(0d,
                  $"'{nameof(ImageRenderingSettings.DpiY)}' must be greater than 0");
            RuleFor(settings => settings.PageSettings.StartPage).GreaterThanOrEqualTo(0d,
                  $"'{nameof(ImageRenderingSettings.PageSettings)}.{nameof(PageControllerSettings.StartPage)}' must be greater than or equal to 0");
            RuleFor(settings => settings.JpegQuality).GreaterThanOrEqualTo(0d, $"'{nameof(ImageRenderingSettings.JpegQuality)}' must be greater than or equal to 0")
               .LessThanOrEqualTo(100d, $"'{nameof(ImageRenderingSettings.JpegQuality)}' must be less than or equal to 100");
         }
      }
   }

   /// <summary>
   /// The defaults give a 96 by 96 DPI export-target rendering on a transparent background, with
   /// LZW TIFF compression and JPEG quality 90.
   /// </summary>
   public sealed class ImageRenderingSettings
   {
      public PageControllerSettings PageSettings { get; set; } = new PageControllerSettings();
      public WatermarkSettings Watermark { get; set; } = new WatermarkSettings();
      public Color BackgroundColor { get; set; } = Color.Transparent;
      public PageReportModel.TargetDeviceKind Target { get; set; } = PageReportModel.TargetDeviceKind.Export;
      public ImageFormats OutputFormat { get; set; }
      /// <summary>
      /// Declared as short, so DPI cannot exceed 32767; Validator also requires it to be above
      /// zero.
      /// </summary>
      public short DpiX { get; set; } = 96;
      public short DpiY { get; set; } = 96;
      public TiffCompressionType TiffCompression { get; set; } = TiffCompressionType.Lzw;
      public bool TiffDithering { get; set; }
      public int JpegQuality { get; set; } = 90;
   }
}
