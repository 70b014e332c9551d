/*
 * Draws one map polygon element, either a single polygon or a multipolygon, onto the map canvas.
 * Each Render call draws only the part belonging to the given layer level. Render first folds the
 * element's own scale and offset into the incoming transform. It then sends control to shadow,
 * body, or marker and label drawing. Shadow and body both go through DrawShape. Marker and label
 * are anchored at the center of the polygon, or of the member with the largest bounding box.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.Drawing;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
  internal sealed class MapPolygonRenderer : IMapSpatialElementRenderer
  {
    private readonly IMapPolygonElement _polygon;

    /// <summary>
    /// A null element is rejected here so that every later pass can read _polygon without checking
    /// it.
    /// </summary>
    public MapPolygonRenderer(IMapPolygonElement polygon)
    {
      if (polygon == null)
      {
        throw new ArgumentNullException(nameof (polygon));
      }
      _polygon = polygon;
    }

    public void Render(IMapRenderDevice device, IMapTransform transform, MapLayerLevel level)
    {
      float scaleFactor = (float)_polygon.ScaleFactor;
      float offsetX = (float)_polygon.OffsetX;
      float offsetY = (float)_polygon.OffsetY;
      // Scaling is applied only for a positive factor that differs from 1, so zero or negative
      // factors leave the shape at its original size. The matrix scales about the center of the
      // shape's bounds. For example, with a factor of 2 and a center x of 10, the translation is
      // -2*10+10 = -10, so x=10 stays at 10 and x=15 maps to 20.
      if (scaleFactor > 0.0 && Math.Abs(scaleFactor - 1f) > float.Epsilon)
      {
        RectangleF bounds = _polygon.Shape.Bounds;
        float x = bounds.X + bounds.Width / 2f;
        float y = bounds.Y + bounds.Height / 2f;
        transform = new MatrixTransform(new System.Numerics.Matrix3x2(scaleFactor, 0f, 0f, scaleFactor, (-scaleFactor * x) + x, (-scaleFactor * y) + y)).Concat(transform);
      }
      // Offsets whose magnitude is below float.Epsilon are treated as no offset.
      if (Math.Abs(offsetX) > float.Epsilon || Math.Abs(offsetY) > float.Epsilon)
      {
        transform = transform.PrependOffset(offsetX, offsetY);
      }
      // Any level not listed here draws nothing for this element.
      switch (level)
      {
        case MapLayerLevel.Shadow:
          RenderShadow(device.Canvas, transform);
          break;
        case MapLayerLevel.Element:
          RenderElement(device, transform);
          break;
        case MapLayerLevel.MarkerAndLabel:
          RenderMarker(device, transform);
          RenderLabel(device, transform);
          break;
        default:
          break;
      }
    }

    private void RenderShadow(IDrawingCanvas canvas, IMapTransform transform)
    {
      // A zero or negative shadow offset disables the shadow entirely.
      float twips = _polygon.Style.ShadowOffset.ToTwips();
      if (twips <= 0.0)
      {
        return;
      }
      // ShadowIntensity is read as a percentage and mapped to the alpha of a black fill. For
      // example, 50 gives 127.5, which truncates to 127.
      Color color = Color.FromArgb((int) (byte) ((_polygon.ShadowIntensity * 255.0) / 100.0), 0, 0, 0);
      // The shadow is the same shape shifted right and down by the offset after the map transform.
      transform = transform.AppendOffset(twips, twips);
      using (BrushEx brush = canvas.CreateBrush(color, _polygon.Transparency))
      {
        // A null pen is passed, so the shadow is filled but not outlined.
        DrawShape(canvas, transform, null, brush);
      }
    }

    private void RenderElement(IMapRenderDevice device, IMapTransform transform)
    {
      IDrawingCanvas canvas = device.Canvas;
      // The interactive area stays tracked until drawing finishes. The second argument tells the
      // device whether the element has no action.
      using (IDisposable disposable = device.TrackInteractiveArea(_polygon, Map.ResolveElementAction(_polygon).IsActionEmpty()))
      {
        using (PenEx pen = canvas.CreateBorderPen(_polygon.Style, _polygon.Transparency))
        {
          // The brush is sized to the on-canvas bounds of the exterior rings, so a fill that
          // depends on bounds matches the drawn shape.
          using (BrushEx brush = GraphicalUtils.CreateBrush(canvas, _polygon.Style, GetTransformedPointsBounds(transform), _polygon.Transparency))
          {
            // Round caps and joins avoid spikes at sharp ring corners.
            pen.StartCap = pen.EndCap = LineCap.Round;
            pen.LineJoin = LineJoin.Round;
            DrawShape(canvas, transform, pen, brush);
          }
        }
      }
    }

    /// <summary>
    /// Only exterior rings are measured. Shapes that are neither polygons nor multipolygons give
    /// RectangleF.Empty.
    /// </summary>
    private RectangleF GetTransformedPointsBounds(IMapTransform transform)
    {
      RectangleF empty;
      empty = RectangleF.Empty;
      GeoShape shapeFile = _polygon.Shape;
      if (shapeFile is GeoPolygon)
      {
        empty = GetPointsBounds(Transform(transform, ((GeoPolygon)shapeFile).ExteriorRing.Points));
      }
      else if (shapeFile is GeoMultiPolygon)
      {
        empty = GetPointsBounds(Transform(transform, ((GeoMultiPolygon)shapeFile).Polygons.SelectMany(x => x.ExteriorRing.Points)));
      }
      return empty;
    }

    /// <summary>
    /// A single pass tracks the minimum and maximum X and Y. For example, the points (1,5) and
    /// (4,2) give the rectangle (1, 2, 3, 3).
    /// </summary>
    private static RectangleF GetPointsBounds(IEnumerable<PointF> points)
    {
      double num1 = double.MaxValue;
      double num2 = double.MinValue;
      double num3 = double.MaxValue;
      double num4 = double.MinValue;
      foreach (PointF point in points)
      {
        if (point.X < num1)
        {
          num1 = point.X;
        }
        if (point.X > num2)
        {
          num2 = point.X;
        }
        if (point.Y < num3)
        {
          num3 = point.Y;
        }
        if (point.Y > num4)
        {
          num4 = point.Y;
        }
      }
      return new RectangleF((float) num1, (float) num3, (float) (num2 - num1), (float) (num4 - num3));
    }

    /// <summary>
    /// Draws the marker and its label only for a visible marker. A multipolygon with no members, or
    /// another shape type, draws nothing.
    /// </summary>
    private void RenderMarker(IMapRenderDevice device, IMapTransform transform)
    {
      IMapMarker marker = _polygon.Marker;
      if (marker == null || marker.Hidden)
      {
        return;
      }
      GeoShape shapeFile = _polygon.Shape;
      GeoPolygon geoPolygon = null;
      if (shapeFile is GeoPolygon)
      {
        geoPolygon = shapeFile as GeoPolygon;
      }
      else if (shapeFile is GeoMultiPolygon && ((GeoMultiPolygon)shapeFile).Polygons.Any())
      {
        // For a multipolygon, the member with the largest bounding-box area carries the marker.
        geoPolygon = ((GeoMultiPolygon)shapeFile).Polygons.MaxObject(poly => poly.Bounds.Height * poly.Bounds.Width);
      }
      if (geoPolygon == null)
      {
        return;
      }
      PointF pointF = transform.Transform(new PointF[1]
      {
        geoPolygon.Center
      }).First();
      // A center that maps to NaN is skipped instead of drawn.
      if (float.IsNaN(pointF.X) || float.IsNaN(pointF.Y))
      {
        return;
      }
      int num = 1;
      // OffsetY is subtracted, so a positive value moves toward smaller Y. The center-point
      // offsets on the next line are added. The marker is drawn at point2, while its label uses
      // point, which lacks the center-point offset.
      PointF point = new PointF(pointF.X + (float)marker.OffsetX * (float)num, pointF.Y - (float)marker.OffsetY * (float)num);
      PointF point2 = new PointF(point.X + (float)_polygon.CenterPointOffsetX * (float)num, point.Y + (float)_polygon.CenterPointOffsetY * (float)num);
      MapMarkerRenderer.Render(marker, device, point2, _polygon.Transparency, _polygon.ShadowIntensity);
      MapMarkerRenderer.DrawLabel(marker, device, point, _polygon.Transparency);
    }

    /// <summary>
    /// Returns without drawing for an empty label or Hidden visibility. The anchor polygon is
    /// chosen the same way as in RenderMarker.
    /// </summary>
    private void RenderLabel(IMapRenderDevice device, IMapTransform transform)
    {
      string label = _polygon.Label;
      if (string.IsNullOrEmpty(label) || _polygon.LabelVisibility == MapPolygonLabelVisibility.Hidden)
      {
        return;
      }
      GeoShape shapeFile = _polygon.Shape;
      GeoPolygon geoPolygon = null;
      if (shapeFile is GeoPolygon)
      {
        geoPolygon = shapeFile as GeoPolygon;
      }
      else if (shapeFile is GeoMultiPolygon && ((GeoMultiPolygon)shapeFile).Polygons.Any())
      {
        geoPolygon = ((GeoMultiPolygon)shapeFile).Polygons.MaxObject(poly => poly.Bounds.Height * poly.Bounds.Width);
      }
      if (geoPolygon == null)
      {
        return;
      }
      PointF pointF = transform.Transform(new PointF[1]
      {
        geoPolygon.Center
      }).First();
      if (float.IsNaN(pointF.X) || float.IsNaN(pointF.Y))
      {
        return;
      }
      PointF location = pointF;
      IDrawingCanvas canvas = device.Canvas;
      Color color = _polygon.Style.Color.ToColor().ApplyTransparency(_polygon.Transparency);
      FontInfo fontInfo = _polygon.Style.CreateFontInfo();
      using (BrushEx solidBrush = canvas.CreateSolidBrush(color))
      {
        StringFormatEx stringFormat = new StringFormatEx
        {
          Alignment = ConvertToAlignment(_polygon.LabelPlacement),
          LineAlignment = ConvertToLineAlignment(_polygon.LabelPlacement)
        };
        TextMetrics textMetrics = device.TextMetricsProvider.MeasureString(fontInfo, label, _polygon.Style, stringFormat);
        float width = textMetrics.Width;
        float height = textMetrics.Height;
        // In AutoHide mode, the polygon's bounding box is transformed and measured with Min and
        // Max, since the transform may flip an axis. The label is dropped if its text is wider or
        // taller than that box.
        if (_polygon.LabelVisibility == MapPolygonLabelVisibility.AutoHide)
        {
          PointF[] array = transform.Transform(new PointF[2]
          {
            new PointF(geoPolygon.Bounds.X, geoPolygon.Bounds.Y),
            new PointF(geoPolygon.Bounds.X + geoPolygon.Bounds.Width, geoPolygon.Bounds.Y + geoPolygon.Bounds.Height)
          }).ToArray();
          float num = array.Min(p => p.X);
          float num2 = array.Max(p => p.X);
          float num3 = array.Min(p => p.Y);
          float num4 = array.Max(p => p.Y);
          if (width > num2 - num || height > num4 - num3)
          {
            return;
          }
        }
        // The layout box is twice the text size, plus half the marker size when a marker exists,
        // and is centered on the anchor. The placement alignment then positions the text inside
        // this box. For example, a 100x20 label with no marker at (500,300) gets the box (400,
        // 280, 200, 40). With TopCenter, the text's top sits at y=280, above the anchor.
        float num5 = 2f * width;
        float num6 = 2f * height;
        IMapMarker marker = _polygon.Marker;
        if (marker != null)
        {
          float num7 = marker.Size.ToTwips() / 2f;
          num5 += num7;
          num6 += num7;
        }
        // The box's coordinates and size are truncated to whole numbers.
        RectangleF layoutRectangle = new RectangleF((int) (location.X - (num5 / 2f)), (int) (location.Y - (num6 / 2f)), (int) num5, (int) num6);
        canvas.DrawString(label, fontInfo, solidBrush, layoutRectangle, stringFormat);
      }
    }

    /// <summary>
    /// Maps the vertical part of the placement: Top goes to Near, Middle to Center, and Bottom to
    /// Far. Unlisted values fall back to Center.
    /// </summary>
    private static StringLineAlignmentEx ConvertToLineAlignment(MapPolygonLabelPlacement mapPolygonLabelPlacement)
    {
      switch (mapPolygonLabelPlacement)
      {
        case MapPolygonLabelPlacement.TopCenter:
        case MapPolygonLabelPlacement.TopLeft:
        case MapPolygonLabelPlacement.TopRight:
          return StringLineAlignmentEx.Near;
        case MapPolygonLabelPlacement.MiddleCenter:
        case MapPolygonLabelPlacement.MiddleLeft:
        case MapPolygonLabelPlacement.MiddleRight:
          return StringLineAlignmentEx.Center;
        case MapPolygonLabelPlacement.BottomCenter:
        case MapPolygonLabelPlacement.BottomLeft:
        case MapPolygonLabelPlacement.BottomRight:
          return StringLineAlignmentEx.Far;
        default:
          return StringLineAlignmentEx.Center;
      }
    }

    /// <summary>
    /// Maps the horizontal part of the placement: Left goes to Near, Center to Center, and Right to
    /// Far. Unlisted values fall back to Center.
    /// </summary>
    private static StringAlignmentEx ConvertToAlignment(MapPolygonLabelPlacement mapPolygonLabelPlacement)
    {
      switch (mapPolygonLabelPlacement)
      {
        case MapPolygonLabelPlacement.MiddleLeft:
        case MapPolygonLabelPlacement.TopLeft:
        case MapPolygonLabelPlacement.BottomLeft:
          return StringAlignmentEx.Near;
        case MapPolygonLabelPlacement.MiddleCenter:
        case MapPolygonLabelPlacement.TopCenter:
        case MapPolygonLabelPlacement.BottomCenter:
          return StringAlignmentEx.Center;
        case MapPolygonLabelPlacement.MiddleRight:
        case MapPolygonLabelPlacement.TopRight:
        case MapPolygonLabelPlacement.BottomRight:
          return StringAlignmentEx.Far;
        default:
          return StringAlignmentEx.Center;
      }
    }

    /// <summary>
    /// Shapes that are neither polygons nor multipolygons are silently not drawn.
    /// </summary>
    private void DrawShape(IDrawingCanvas canvas, IMapTransform transform, PenEx pen, BrushEx brush)
    {
      GeoShape shapeFile = _polygon.Shape;
      if (shapeFile is GeoPolygon)
      {
        DrawPolygon(shapeFile as GeoPolygon, canvas, transform, pen, brush);
      }
      else
      {
        if (!(shapeFile is GeoMultiPolygon))
        {
          return;
        }
        DrawPolygon(shapeFile as GeoMultiPolygon, canvas, transform, pen, brush);
      }
    }

    /// <summary>
    /// Every ring, exterior and interior, is added as a closed figure to one path. This lets a
    /// single call stroke and fill them all. How interior rings fill depends on the path's fill
    /// rule.
    /// </summary>
    private static void DrawPolygon(GeoPolygon polygon, IDrawingCanvas canvas, IMapTransform transform, PenEx pen, BrushEx brush)
    {
      PathEx pathEx = new PathEx();
      foreach (GeoLinearRing ring in polygon.Rings)
      {
        pathEx.AddLines(Transform(transform, ring.Points).ToArray());
        pathEx.CloseAllFigures();
      }
      canvas.DrawAndFillPath(pen, brush, pathEx);
    }

    /// <summary>
    /// Each member polygon is drawn as its own path with the same pen and brush.
    /// </summary>
    private static void DrawPolygon(GeoMultiPolygon polygon, IDrawingCanvas canvas, IMapTransform transform, PenEx pen, BrushEx brush)
    {
      foreach (GeoPolygon geoPolygon in polygon.Polygons)
      {
        DrawPolygon(geoPolygon, canvas, transform, pen, brush);
      }
    }

    /// <summary>
    /// Geographic coordinates are narrowed from double to float before the map transform is
    /// applied.
    /// </summary>
    private static IEnumerable<PointF> Transform(IMapTransform transform, IEnumerable<GeoPoint> points)
    {
      return transform.Transform(points.Select(p => new PointF((float) p.X, (float) p.Y)));
    }
  }
}
