/*
 * Draws an image report item onto an RDF page. It first gets a System.Drawing image from one of
 * three sources: a data visualizer, the item's image locator service, or the raw bytes of a
 * MemoryImage. Decoded images are cached by a hash of their stream in the context's shared
 * ImagesCache, so identical images reuse one Image. RenderContents then places and sizes that
 * image inside the padded bounds according to the sizing mode and alignment. Clip mode saves and
 * narrows the page clip before drawing and restores it afterwards. On every path the border is
 * drawn last.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Export.Rdf.Tools;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.ReportsCore.Tools;
using Page = GrapeCity.QuaveRen.Document.Section.Page;

namespace GrapeCity.QuaveRen.Export.Rdf.Renderer
{
  using Image = System.Drawing.Image;
  using ImageSizing = GrapeCity.QuaveRen.Extensibility.Definition.Components.ImageSizing;

  internal class ImageRenderer : ReportItemRenderer
  {
    /// <summary>
    /// Fallback DPI for an image that reports zero resolution, and the DPI at which data visualizer
    /// images are rendered.
    /// </summary>
    private const float DefaultResolution = 96f;

    public override ControlType GetControlType()
    {
      return ControlType.Picture;
    }

    public override void RenderContents(RdfRenderContext context, ILayoutArea area, Page page, RectangleF bounds)
    {
      // Items that are not IImage get only their border.
      if (!(area.ReportItem is IImage image))
      {
        RenderBorder(context, area, page, bounds);
        return;
      }

      // The returned Image may come from the shared cache and be used by other items, so it is not
      // disposed here.
      Image img = GetDrawImageCopy(area, image, context.RenderersFactory.GetRenderer<IImageRenderer>(area.ReportItem), context.ImagesCache);

      // No image data could be resolved, so only the border is drawn.
      if (img == null)
      {
        RenderBorder(context, area, page, bounds);
        return;
      }

      IStyle style = area.GetStyle();
      IAction action = image.Action;

      var paddingBounds = bounds;
      // Padding shrinks the area the image is placed in, while the border at the end still uses
      // the unpadded bounds.
      Utils.ApplyPadding(style, ref paddingBounds);

      float left = paddingBounds.Left;
      float top = paddingBounds.Top;

      // A zero resolution would make the inch conversion below divide by zero, so 96 DPI is used
      // instead.
      var imageResolution = new SizeF(
          img.HorizontalResolution == 0 ? DefaultResolution : img.HorizontalResolution,
          img.VerticalResolution == 0 ? DefaultResolution : img.VerticalResolution);

      // Example: a 192 x 96 pixel image at 96 DPI measures 2 x 1 inches, and these inch sizes are
      // combined directly with the bounds coordinates below.
      var imageSize = new SizeF(
          (img.Width / imageResolution.Width) /* image width in inches */,
          (img.Height / imageResolution.Height) /* image height in inches */
      );

      bool clipped = false;
      // Clip keeps the natural size and clips to the padded area. FitProportional scales uniformly
      // to fit, and Fit stretches to fill. Any other mode draws at natural size from the padded
      // top-left.
      switch (image.Sizing)
      {
        case ImageSizing.Clip:
          // Clip offsets are absolute, so a larger image is cropped evenly when centered. Example:
          // padded Left 1, Right 3 and a 4-inch-wide image give left = (1 + 3 - 4) / 2 = 0,
          // overhanging 1 inch on each side.
          switch (image.HorizontalAlignment)
          {
            case "Center":
              left = (paddingBounds.Left + paddingBounds.Right - imageSize.Width) / 2;
              break;
            case "Right":
              left = paddingBounds.Right - imageSize.Width;
              break;
          }

          switch (image.VerticalAlignment)
          {
            case "Middle":
              top = (paddingBounds.Top + paddingBounds.Bottom - imageSize.Height) / 2;
              break;
            case "Bottom":
              top = paddingBounds.Bottom - imageSize.Height;
              break;
          }

          // The clip is saved so it can be restored after drawing; clipped records that
          // RestoreClip must run.
          page.SaveClip();
          page.IntersectClip(paddingBounds.Left, paddingBounds.Top, paddingBounds.Width, paddingBounds.Height);
          clipped = true;
          break;
        case ImageSizing.FitProportional:
          // The smaller ratio keeps the whole image inside the area. Example: a 4 x 2 area and a 2
          // x 2 image give ratios 2 and 1, so the multiplier is 1 and Center adds (4 - 2) / 2 = 1
          // to left.
          var multiplier = Math.Min(paddingBounds.Width / imageSize.Width, paddingBounds.Height / imageSize.Height);
          imageSize.Width *= multiplier;
          imageSize.Height *= multiplier;
          switch (image.HorizontalAlignment)
          {
            case "Center":
              left += (paddingBounds.Width - imageSize.Width) / 2;
              break;
            case "Right":
              left += paddingBounds.Width - imageSize.Width;
              break;
          }

          switch (image.VerticalAlignment)
          {
            case "Middle":
              top += (paddingBounds.Height - imageSize.Height) / 2;
              break;
            case "Bottom":
              top += paddingBounds.Height - imageSize.Height;
              break;
          }

          break;
        // Fit ignores alignment and aspect ratio and stretches the image from the padded top-left.
        case ImageSizing.Fit:
          imageSize.Width = paddingBounds.Width;
          imageSize.Height = paddingBounds.Height;
          break;
        default:
          // do nothing - default size
          break;
      }

      // Only hyperlink actions are attached to the drawn image; any other action type draws it
      // without a link.
      if (action != null && action.ActionType == ActionType.HyperLink)
      {
        page.DrawImage(img, left, top, imageSize.Width, imageSize.Height, action.HyperLink);
      }
      else
      {
        page.DrawImage(img, left, top, imageSize.Width, imageSize.Height);
      }

      // The clip is restored before the border is drawn, so the border is not cut to the padded
      // area.
      if (clipped)
      {
        page.RestoreClip();
      }

      RenderBorder(context, area, page, bounds);
    }

    /// <summary>
    /// Sources are tried in priority order. A data visualizer value is rendered first; otherwise
    /// the item's IImageLocatorService is asked. If neither gives a stream, a MemoryImage's byte
    /// array is used. Returns null when nothing resolves.
    /// </summary>
    private static System.Drawing.Image GetDrawImageCopy(ILayoutArea area, IImage image, IImageRenderer renderer, ConditionalWeakTable<string, System.Drawing.Image> imagesCache)
    {
      // The locator service is optional; the as cast leaves it null when the item provides none.
      var imageLocatorService = ((IServiceProvider)area.ReportItem).GetService(typeof(IImageLocatorService)) as IImageLocatorService;
      float width = area.Width;
      float height = area.Height;

      Stream imgStream = null;
      var mimeType = string.Empty;

      if (image.Value is DataVisualizerInfo)
      {
        imgStream = GetDataVisualizerImage(image, width, height);
      }
      else
      {
        if (imageLocatorService != null)
        {
          var imageData = imageLocatorService.GetImageData(image, true);
          if (imageData != null && imageData.Stream != null)
          {
            imgStream = imageData.Stream;
            mimeType = imageData.MimeType;
          }
        }
      }

      // This fallback runs only when neither earlier source produced a stream, and a MemoryImage
      // whose value is not a byte array yields no image at all.
      if (imgStream == null)
      {
        if (image is MemoryImage memoryImage)
        {
          var imageBytes = memoryImage.Value as byte[];
          if (imageBytes == null)
          {
            return null;
          }
          imgStream = new MemoryStream(imageBytes);
        }
      }

      if (imgStream != null)
      {
        // The position is reset both before and after hashing, because hashing reads the stream
        // and Image.FromStream must start at the beginning.
        imgStream.Position = 0;
        var hash = HashCalculator.ComputeSimpleStringHash(imgStream);
        imgStream.Position = 0;
        // The cache is shared, so lookup and insert happen under one lock; this keeps two callers
        // from both adding the same hash, which ConditionalWeakTable.Add rejects by throwing.
        lock (imagesCache)
        {
          if (imagesCache.TryGetValue(hash, out var value))
          {
            return value;
          }

          value = Image.FromStream(imgStream);
          imagesCache.Add(hash, value);
          return value;
        }
      }
      return null;
    }

    /// <summary>
    /// Renders the data visualizer at 96 DPI. The item's own width and height in twips are used
    /// unless zero, in which case the passed area size is used. Pixels = twips * dpi / 1440,
    /// truncated; for example 2880 twips gives 192 pixels.
    /// </summary>
    private static Stream GetDataVisualizerImage(IImage image, float width, float height)
    {
      var resolutionX = DefaultResolution;
      var resolutionY = DefaultResolution;
      var dataVisualizedInfo = image.Value as DataVisualizerInfo;
      var w = image.Width.ToTwips();
      w = w == 0 ? width : w;
      var h = image.Height.ToTwips();
      h = h == 0 ? height : h;
      var dataVisualizerImage = dataVisualizedInfo.GetImage((int) (w * resolutionX / 1440f), (int) (h * resolutionY / 1440f), resolutionX, resolutionY);
      return dataVisualizerImage.Stream;
    }
  }
}
