/*
 * A report meta-canvas that serializes drawing through a FilteredBinaryCanvasSerializer while
 * recording interactive regions, actions and tooltips into a shared PageInteractivity. PreRender
 * and PostRender keep a stack of the layout areas that changed the target device and pass every
 * change to SetTargetDevice, so the base canvas learns the device as well. Vector images handed to
 * the base are sized by MeasureVector, which detects EMF, WMF or SVG content. The nested Images
 * class gives each written image an id equal to its list index.
 */
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Drawing.Serialization;
using GrapeCity.QuaveRen.Document.Drawing.Imaging;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.Documents.Svg;
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Core.Document.Utility;
using System.IO;

namespace GrapeCity.QuaveRen.Viewer.Common.Rdlx
{
  /// <summary>
  /// Creates a <see cref="IDrawingCanvas"/> converting canvas to internal format <see cref="ReportMetaCanvas"/> .
  /// </summary>
  internal class ViewReportMetaCanvas : ReportMetaCanvas, IReportDrawingCanvas, IDrawingCanvas, IInteractiveAreaRenderer
  {
    private readonly PageInteractivity _actions;

    /// <summary>
    /// The only way to build this canvas; the serializer is created over outStream here.
    /// </summary>
    public static ReportMetaCanvas Create(Stream outStream, IDelayedContentStore delayedContent, IImageWriter images, PageInteractivity interactivity, IFontsFactory fonts)
    {
      return new ViewReportMetaCanvas(new FilteredBinaryCanvasSerializer(outStream), delayedContent, images, interactivity, fonts);
    }

    private TargetDeviceKind _currentDevice = TargetDeviceKind.Default;
    private readonly Stack<ILayoutArea> _areas = new Stack<ILayoutArea>();

    /// <summary>
    /// The lambda captures fonts so that each vector measurement the base requests can use them.
    /// </summary>
    private ViewReportMetaCanvas(IMetaCanvasItemWriter canvasSerializer,
      IDelayedContentStore delayedContent, IImageWriter images, PageInteractivity interactivity, IFontsFactory fonts) 
      : base(canvasSerializer, delayedContent, images, stream => MeasureVector(stream, fonts))
    {
      _actions = interactivity;
    }

    private static SizeF MeasureVector(Stream vectorStream, IFontsFactory fonts)
    {
      // Reading the header moves the stream, so it is rewound before a measurer reads from the
      // start. Formats other than EMF, WMF and SVG measure as SizeF.Empty.
      var imageFormat = ImageHelper.GetImageFormat(new BinaryReader(vectorStream));
      vectorStream.Position = 0;
      if (imageFormat.Guid == ImageFormat.Emf.Guid || imageFormat.Guid == ImageFormat.Wmf.Guid)
      {
        return MeasureEmf(vectorStream);
      }

      if (imageFormat.Guid == ImageFormat.Svg.Guid)
      {
        return MeasureSvg(vectorStream, fonts);
      }

      return SizeF.Empty;
    }

    private static SizeF MeasureSvg(Stream svgStream, IFontsFactory fonts)
    {
      var svgDoc = GcSvgDocument.FromStream(svgStream.MakeUndisposable());
      // Rewound again after parsing, so whoever reads the stream next starts at its beginning.
      svgStream.Position = 0;

      // Pick up the fonts for the svg.Measure
      var fontCollection = (fonts as IGlobalFontsProvider)?.GetFonts();
      // When the font factory supplies a non-empty collection, font lookup is limited to it;
      // otherwise the SVG document keeps its own font settings.
      if (fontCollection?.Count > 0)
      {
        svgDoc.FontCollection = fontCollection;
        svgDoc.FontFallbackScope = Documents.Text.FontFallbackScope.Document;
        svgDoc.RestrictedFontLookup = true;
      }

      // Measured from the origin; 1440 is the same factor MeasureEmf uses.
      return svgDoc.Measure(PointF.Empty, 1440f).Size;
    }

    private static SizeF MeasureEmf(Stream emfStream)
    {
      if (emfStream == null)
        return SizeF.Empty;
      // Pixels divided by dots per inch give inches, and times 1440 give 1/1440-inch units.
      // Example: 960 pixels at 96 DPI is 10 inches, or 14400.
      using (var emf = Image.FromStream(emfStream))
        return new SizeF(emf.Width / emf.HorizontalResolution * 1440, emf.Height / emf.VerticalResolution * 1440);
    }

    public override bool PreRender(ILayoutArea layoutArea)
    {
      var currentItem = layoutArea.ContentRange?.Owner;
      if (currentItem != null)
      {
        var target = currentItem.TargetDevice;
        if (target != _currentDevice)
        {
          _areas.Push(layoutArea);
          // The base canvas learns of the change before base.PreRender starts the area's own
          // drawing.
          SetTargetDevice(target);
          _currentDevice = target;
        }
      }

      return base.PreRender(layoutArea);
    }

    public override void PostRender(ILayoutArea layoutArea)
    {
      // Base rendering of the area finishes before the device stack is unwound.
      base.PostRender(layoutArea);
      var isDeviceTarget = IsDeviceTarget();
      if (_areas.Count > 0 && _areas.Peek() == layoutArea)
      {
        _areas.Pop();
        // Falls back to the item of the new top area, or to Default when the stack is empty, and
        // tells the base canvas of the restored device.
        var value = (TargetDeviceKind)(_areas.Count>0 ? _areas.Peek().ReportItem.TargetDevice : TargetDeviceKind.Default);
        SetTargetDevice(value);
        _currentDevice = value;
      }

      if (isDeviceTarget)
      {
        var bounds = new RectangleF(layoutArea.Left, layoutArea.Top, layoutArea.Width, layoutArea.Height);
        var actions = new List<InteractiveArea>();
        if (layoutArea.InteractivityAreas != null)
        {
          actions.AddRange(layoutArea.InteractivityAreas);
        }
        var itemTooltip = layoutArea.ContentRange?.Owner;
        if (!string.IsNullOrEmpty(itemTooltip?.ToolTip) && itemTooltip.TargetDevice.HasFlag(TargetDeviceKind.Display))
        {
          actions.Add(new InteractiveArea(string.Empty, RegionEx.CreateRegion(bounds), null, new Tooltip(".", layoutArea.ReportItem.ToolTip, "")));
        }
        if (actions.Count > 0)
        {
          _actions.AddAction(new ActionInfo(actions, bounds));
        }
      }
    }

    void IReportDrawingCanvas.RenderAction(Extensibility.Rendering.Components.IAction action, RectangleF area, int pageNumber)
    {
      // Records the action with its rectangle as both region and coarse bounds; the page number is
      // not used here.
      var actions = new InteractiveArea(string.Empty, RegionEx.CreateRegion(area), action, null);
      _actions.AddAction(new ActionInfo(new List<InteractiveArea>() { actions }, area));
    }


    public void RenderInteractiveArea(InteractiveArea area)
    {
      // The bounding box of the region serves as the coarse hit rectangle.
      _actions.AddAction(new ActionInfo(new List<InteractiveArea>() { area }, area.Region.GetBounds()));
    }

    private bool IsDeviceTarget()
    {
      return (_currentDevice & TargetDeviceKind.Display) > 0;
    }

    public class Images : IImageWriter, IImageStore
    {
      private readonly List<ImageInfo> _images = new List<ImageInfo>();

      /// <summary>
      /// The returned id is the image's index in the list, so ids start at 0 and rise by one, and
      /// the same image written twice gets two ids.
      /// </summary>
      public int WriteImage(ImageInfo imageInfo)
      {
        _images.Add(imageInfo);
        return _images.Count - 1;
      }

      public ImageInfo Get(int imageId)
      {
        // An id that WriteImage never returned makes the list indexer throw
        // ArgumentOutOfRangeException.
        return _images[imageId];
      }
    }

  }

}
