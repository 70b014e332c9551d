/*
 * Draws one legend symbol whose size comes from an explicit Size or from the text style's font
 * size in twips. Measure and Render both take one fifth of the font size as padding and call
 * GetMarkerSize, so the drawn marker matches the measured box. Render centres the marker inside
 * the bounds shrunk by that padding. It draws Rectangle and RoundedRectangle itself and sends the
 * other shapes and images to RenderMarker, which maps the style through Convert and uses
 * MapMarkerUtility. The two Convert overloads translate between map marker styles and legend
 * marker styles.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;
using GrapeCity.QuaveRen.Rendering.Text;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
  internal sealed class MapLegendMarker : IMapLegendElement
  {
    /// <summary>
    /// Supplies the fill brush and border pen. TextStyle is only used for its font size.
    /// </summary>
    private readonly IStyle _style;

    public MapLegendMarker(MapLegendMarkerStyle marker, int? size, IStyle style, IStyle textStyle)
    {
      Marker = marker;
      Size = size;
      _style = style;
      TextStyle = textStyle;
    }

    public IStyle TextStyle { get; private set; }

    public MapLegendMarkerStyle Marker { get; private set; }

    public int? Size { get; private set; }

    /// <summary>
    /// Must be set before an Image marker is measured or rendered, because GetMarkerSize reads
    /// MarkerImage.Image directly.
    /// </summary>
    public IMapMarkerImage MarkerImage { get; set; }

    private SizeFEx GetMarkerSize(float fontSize)
    {
      float width;
      float height;

      switch (Marker)
      {
        case MapLegendMarkerStyle.RoundedRectangle:
          // Height is at least 45 and width is eight times height. With Size null and font size
          // 200, height is max(100, 45) = 100 and width is 800.
          height = Math.Max(Size ?? fontSize / 2, 45f);
          width = height * 8;
          break;
        // Ellipse and the other shapes not listed get a square of Size, or of the font size when
        // Size is null. The position of the default label does not change which case matches.
        default:
          var markerSize = Size ?? fontSize;
          width = markerSize;
          height = markerSize;
          break;
        case MapLegendMarkerStyle.Rectangle:
          // A set Size gives a square. Otherwise a font size of 200 gives 400 wide by 160 high.
          width = Size ?? 2 * fontSize;
          height = Size ?? (fontSize * 0.8f);
          break;
        case MapLegendMarkerStyle.Image:
          // Image markers use the image's own size and ignore both Size and the font.
          var imgSize =
            DrawingCanvasExtension.GetImageSize(MarkerImage.Image);
          return imgSize;
      }
      return new SizeFEx(width, height);
    }

    public SizeFEx Measure(ITextMetricsProvider tm, SizeFEx constaints)
    {
      var fontSize = TextStyle.FontSize.ToTwips();
      var padding = fontSize / 5;
      var markerSize = GetMarkerSize(fontSize);
      // The constraints are ignored. Font size 200 gives padding 40, so an Ellipse with no Size
      // measures 280 by 280.
      return new SizeFEx(markerSize.Width + (2 * padding), markerSize.Height + (2 * padding));
    }

    public void Render(IMapRenderDevice context, RectangleFEx bounds)
    {
      IDrawingCanvas canvas = context.Canvas;
      var fontSize = TextStyle.FontSize.ToTwips();
      var padding = fontSize / 5;
      var markerSize = GetMarkerSize(fontSize);
      var itemBounds = bounds;
      // A negative inflate removes the padding from every side, matching the 2 × padding that
      // Measure added.
      itemBounds.Inflate(-padding, -padding);

      // Centres the marker in the padded area. If the area is smaller than the marker, the offset
      // is negative and the marker overflows evenly.
      itemBounds.X += (itemBounds.Width - markerSize.Width)/2;
      itemBounds.Y += (itemBounds.Height - markerSize.Height)/2;

      var markerBounds = new RectangleFEx(itemBounds.X, itemBounds.Y, markerSize.Width, markerSize.Height);

      using (BrushEx brush = DrawingCanvasExtension.CreateBrush(canvas, _style, markerBounds))
      using (PenEx borderPen = DrawingCanvasExtension.CreateBorderPen(canvas, _style)) {
        switch (Marker) {
          case MapLegendMarkerStyle.Rectangle:
            canvas.FillRectangle(brush, markerBounds);
            canvas.DrawRectangle(borderPen, markerBounds);
            break;
          case MapLegendMarkerStyle.RoundedRectangle:
            using (var path = canvas.CreatePath()) {
              // Using the height as the arc box makes each end a half circle. The left arc sweeps
              // from 90 to 270 degrees and the right arc from -90 to 90, and CloseAllFigures draws
              // the bottom edge.
              var radius = markerBounds.Height;
              path.AddArc(markerBounds.X, markerBounds.Y, radius, radius, 90, 180);
              path.AddLineTo(new PointFEx(markerBounds.X + markerBounds.Width - radius / 2, markerBounds.Y));
              path.AddArc(markerBounds.X + markerBounds.Width - radius, markerBounds.Y, radius, radius, -90, 180);
              path.CloseAllFigures();
              canvas.DrawAndFillPath(borderPen, brush, path);
            }
            break;
          // These shapes are drawn centred in the marker bounds, with the marker height as their
          // size. Marker values not listed, such as Auto, draw nothing.
          case MapLegendMarkerStyle.Ellipse:
          case MapLegendMarkerStyle.Rect:
          case MapLegendMarkerStyle.Cylinder:
          case MapLegendMarkerStyle.Triangle:
          case MapLegendMarkerStyle.Arrow:
          case MapLegendMarkerStyle.Pyramid:
          case MapLegendMarkerStyle.VerticalLine:
          case MapLegendMarkerStyle.Image:
            RenderMarker(context, brush, borderPen, 
              markerBounds.X + markerBounds.Width/2,
              markerBounds.Y + markerBounds.Height/2,
              markerBounds.Height);
            break;
          // BottomRight anchors the shape at the bottom-right corner of the marker bounds instead
          // of its centre.
          case MapLegendMarkerStyle.BottomRight:
            RenderMarker(context, brush, borderPen,
              markerBounds.X + markerBounds.Width,
              markerBounds.Y + markerBounds.Height,
              markerBounds.Height);
            break;
        }
      }
    }

    private void RenderMarker(IMapRenderDevice device, BrushEx brush, PenEx pen, float x, float y, float size)
    {
      IDrawingCanvas canvas = device.Canvas;
      var style = Convert(Marker);
      if (style == MapMarkerStyle.Image)
      {
        // If no marker image can be created, nothing is drawn. Otherwise the image is centred on
        // x, y using the size reported by CreateImage.
        var image = MapMarkerUtility.CreateMarkerImage(MarkerImage, size, 0d);
        if (image == null) return;
        using (image)
        using (ImageEx img = DrawingCanvasExtension.CreateImage(canvas, image, out var sz))
        {
          canvas.DrawImage(img, x - sz.Width / 2, y - sz.Height / 2, sz.Width, sz.Height);
        }
      }
      else
      {
        using (var path = MapMarkerUtility.CreateMarker(canvas, style, new PointFEx(x, y), size))
        {
          canvas.DrawAndFillPath(pen, brush, path);
        }
      }
    }

    /// <summary>
    /// Cone maps to Triangle, so converting back yields Triangle rather than Cone. Unlisted styles
    /// become Auto.
    /// </summary>
    public static MapLegendMarkerStyle Convert(MapMarkerStyle style)
    {
      switch (style)
      {
        case MapMarkerStyle.Ellipse:
          return MapLegendMarkerStyle.Ellipse;
        case MapMarkerStyle.Rect:
          return MapLegendMarkerStyle.Rect;
        case MapMarkerStyle.Cylinder:
          return MapLegendMarkerStyle.Cylinder;
        case MapMarkerStyle.Triangle:
          return MapLegendMarkerStyle.Triangle;
        case MapMarkerStyle.Arrow:
          return MapLegendMarkerStyle.Arrow;
        case MapMarkerStyle.Pyramid:
          return MapLegendMarkerStyle.Pyramid;
        case MapMarkerStyle.Cone:
          return MapLegendMarkerStyle.Triangle;
        case MapMarkerStyle.VerticalLine:
          return MapLegendMarkerStyle.VerticalLine;
        case MapMarkerStyle.BottomRight:
          return MapLegendMarkerStyle.BottomRight;
        case MapMarkerStyle.Image:
          return MapLegendMarkerStyle.Image;
      }
      return MapLegendMarkerStyle.Auto;
    }

    /// <summary>
    /// Rectangle and RoundedRectangle have no map style and would become Auto, but Render draws
    /// those two itself and never routes them here.
    /// </summary>
    private static MapMarkerStyle Convert(MapLegendMarkerStyle style)
    {
      switch (style)
      {
        case MapLegendMarkerStyle.Ellipse:
          return MapMarkerStyle.Ellipse;
        case MapLegendMarkerStyle.Rect:
          return MapMarkerStyle.Rect;
        case MapLegendMarkerStyle.Cylinder:
          return MapMarkerStyle.Cylinder;
        case MapLegendMarkerStyle.Triangle:
          return MapMarkerStyle.Triangle;
        case MapLegendMarkerStyle.Arrow:
          return MapMarkerStyle.Arrow;
        case MapLegendMarkerStyle.Pyramid:
          return MapMarkerStyle.Pyramid;
        case MapLegendMarkerStyle.VerticalLine:
          return MapMarkerStyle.VerticalLine;
        case MapLegendMarkerStyle.BottomRight:
          return MapMarkerStyle.BottomRight;
        case MapLegendMarkerStyle.Image:
          return MapMarkerStyle.Image;
      }
      return MapMarkerStyle.Auto;
    }
  }
}
