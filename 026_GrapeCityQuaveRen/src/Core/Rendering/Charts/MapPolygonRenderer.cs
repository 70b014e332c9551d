/*
 * Draws one map polygon element, which is either a single polygon or a multi-polygon, onto a map
 * render device, one layer pass per call. Render first adjusts the incoming coordinate transform,
 * scaling about the shape's bounds center and then shifting by the element offsets. It then
 * dispatches by layer level to the shadow pass, the fill-and-border pass, or the marker-and-label
 * pass. Every pass reads the same element held by the instance and turns geometry into screen
 * points through TransformPoints. A shape of neither polygon kind draws nothing and only logs a
 * trace warning. Markers and labels anchor on a polygon's center; for a multi-polygon that is the
 * member with the largest bounds area.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Map;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    /// <summary>
    /// Renders one polygon map element across the shadow, element and marker-and-label layer
    /// passes, keeping no state between calls except the element itself.
    /// </summary>
    internal sealed class MapPolygonRenderer : MapElementBase
    {
        private readonly IMapPolygonElement element;

        /// <summary>
        /// A null polygon is rejected here, so every other member can read the element without
        /// checking it.
        /// </summary>
        public MapPolygonRenderer(IMapPolygonElement polygon)
        {
            element = polygon ?? throw new ArgumentNullException(nameof(polygon));
        }

        /// <summary>
        /// Expected to be called once per layer level; a level not handled by the switch below
        /// draws nothing. The transform parameter is reassigned locally, so the caller's transform
        /// is not replaced.
        /// </summary>
        public void Render(IMapRenderDevice device, CoordinateTransform transform, MapLayerLevel level)
        {
            var scale = (float) element.ScaleFactor;
            // Scaling is applied only for a positive factor that differs from 1; zero and negative
            // factors leave the transform unchanged.
            if (scale > 0 && Math.Abs(scale - 1) > float.Epsilon)
            {
                // The matrix maps a coordinate p to s*p + (1-s)*m, which keeps the bounds center m
                // fixed. For example, with s=2 and mx=10, x=10 stays 10 and x=12 becomes 14. The
                // center comes from Shape.Bounds, so the scaling is built in the shape's own
                // coordinates.
                var bounds = element.Shape.Bounds;
                var mx = bounds.X + bounds.Width / 2;
                var my = bounds.Y + bounds.Height / 2;
                transform = ProjectionExtensions.Concat(
                    new TranslationTransform(
                        new System.Numerics.Matrix3x2(scale, 0, 0, scale,
                            -scale * mx + mx, -scale * my + my)), transform);
            }
            var offsetX = (float) element.OffsetX;
            var offsetY = (float) element.OffsetY;
            // Both offsets are skipped when they are effectively zero, which avoids adding a no-op
            // step to the transform.
            if (Math.Abs(offsetX) > float.Epsilon || Math.Abs(offsetY) > float.Epsilon)
                transform = transform.PrependOffset(offsetX, offsetY);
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
            }
        }

        private void RenderShadow(IDrawingCanvas canvas, CoordinateTransform transform)
        {
            // A shadow offset of zero or less turns the shadow off entirely.
            var shadowOffset = element.Style.ShadowOffset.ToTwips();
            if (shadowOffset <= 0f)
                return;
            // Intensity is a percentage mapped to the alpha of black; for example, 50 gives
            // 50*255/100 = 127.5, which the byte cast truncates to 127.
            var shadowColor = Color.FromArgb((byte) (element.ShadowIntensity * 0xff / 100.0), 0, 0, 0);
            // The shadow is the shape shifted by the same amount on both axes. It is drawn with a
            // null pen, so it is filled but never outlined.
            transform = transform.AppendOffset(shadowOffset, shadowOffset);
            using (var brush = canvas.CreateBrush(shadowColor, element.Transparency))
                DrawShape(canvas, transform, null, brush);
        }

        private void RenderElement(IMapRenderDevice device, CoordinateTransform transform)
        {
            var canvas = device.Canvas;
            // The interactive area is tracked for as long as the drawing scope is open. The second
            // argument reports whether the element's resolved action is empty.
            using (var interactiveScope = device.TrackInteractiveArea(element, GrapeCity.QuaveRen.Rendering.Components.Map.Map.ResolveElementAction(element).IsActionEmpty()))
            using (var pen = canvas.CreateBorderPen(element.Style, element.Transparency))
            using (var brush = FrameRenderer.CreateBrush(canvas, element.Style, GetExteriorBounds(transform), element.Transparency))
            {
                // Round caps and joins keep the corners of borders free of spikes where polygon
                // edges meet at sharp angles.
                pen.StartCap = pen.EndCap = LineCap.Round;
                pen.LineJoin = LineJoin.Round;
                DrawShape(canvas, transform, pen, brush);
            }
        }

        /// <summary>
        /// Only exterior rings are measured, so holes never widen the result. For a multi-polygon
        /// the result covers the exterior rings of all members, and an unrecognized shape yields an
        /// empty rectangle.
        /// </summary>
        private RectangleF GetExteriorBounds(CoordinateTransform transform)
        {
            switch (element.Shape)
            {
                case GeoPolygon polygon:
                {
                    return GetBounds(TransformPoints(transform, polygon.ExteriorRing.Points));
                }
                case GeoMultiPolygon multiPolygon:
                {
                    return GetBounds(TransformPoints(transform, multiPolygon.Polygons.SelectMany(x => x.ExteriorRing.Points)));
                }
                default:
                {
                    Trace.TraceWarning("Map polygon element is not recognized for the rendering.");
                    return new RectangleF();
                }
            }
        }

        /// <summary>
        /// Computes the axis-aligned box around the points in one pass; for example, (1,5) and
        /// (4,2) give X=1, Y=2, width 3 and height 3. With no points, the extremes stay at their
        /// starting values, giving infinite coordinates and a negative infinite size.
        /// </summary>
        private static RectangleF GetBounds(IEnumerable<PointF> points)
        {
            var polygonMinX = double.MaxValue;
            var polygonMaxX = double.MinValue;
            var polygonMinY = double.MaxValue;
            var polygonMaxY = double.MinValue;
            foreach (var point in points)
            {
                if (point.X < polygonMinX)
                    polygonMinX = point.X;
                if (point.X > polygonMaxX)
                    polygonMaxX = point.X;
                if (point.Y < polygonMinY)
                    polygonMinY = point.Y;
                if (point.Y > polygonMaxY)
                    polygonMaxY = point.Y;
            }
            return new RectangleF((float) polygonMinX, (float) polygonMinY, (float) (polygonMaxX - polygonMinX),
                (float) (polygonMaxY - polygonMinY));
        }

        private void RenderMarker(IMapRenderDevice device, CoordinateTransform transform)
        {
            var marker = element.Marker;
            // A missing or hidden marker produces no output, and this also skips the marker's own
            // label drawn at the end of this method.
            if (marker == null || marker.Hidden)
                return;
            GeoPolygon polygon = null;
            switch (element.Shape)
            {
                case GeoPolygon p:
                    polygon = p;
                    break;
                // An empty multi-polygon matches no case, so polygon stays null and the warning
                // below fires.
                case GeoMultiPolygon multiPolygon when multiPolygon.Polygons.Any():
                    polygon = multiPolygon.Polygons.MaxObject(poly => poly.Bounds.Height * poly.Bounds.Width);
                    break;
            }
            if (polygon == null)
            {
                Trace.TraceWarning("A polygon to place the marker on is not found.");
                return;
            }

            var center = transform.Transform(new System.Drawing.PointF[] { polygon.Center }).First();
            // A NaN center means the transform could not place the point, so nothing is drawn
            // rather than drawing at an undefined position.
            if (float.IsNaN(center.X) || float.IsNaN(center.Y))
            {
                Trace.TraceWarning("Marker anchor for map polygon cannot be calculated.");
                return;
            }

            // Since dir is 1, the multiplications leave the offsets unchanged. OffsetY is
            // subtracted, so a positive value moves the anchor toward smaller Y.
            const int dir = 1;
            var markerAnchor = new PointF(center.X + (float) marker.OffsetX * dir, center.Y - (float) marker.OffsetY * dir);
            // The marker symbol adds the element's center-point offset, but the marker label uses
            // the anchor without it. For example, center (100,200), marker offset (10,5) and
            // center offset (2,3) give anchor (110,195) and marker center (112,198).
            var markerCenter = new PointF(markerAnchor.X + (float) element.CenterPointOffsetX * dir,
                markerAnchor.Y + (float) element.CenterPointOffsetY * dir);

            MarkerRenderer.Render(marker, device, markerCenter, element.Transparency, element.ShadowIntensity);
            MarkerRenderer.DrawLabel(marker, device, markerAnchor, element.Transparency);
        }

        private void RenderLabel(IMapRenderDevice device, CoordinateTransform transform)
        {
            var text = element.Label;
            // Empty or null text and Hidden visibility both end the pass before any measuring or
            // brush creation.
            if (string.IsNullOrEmpty(text))
                return;
            if (element.LabelVisibility == MapPolygonLabelVisibility.Hidden)
                return;
            GeoPolygon polygon = null;
            switch (element.Shape)
            {
                case GeoPolygon p:
                    polygon = p;
                    break;
                case GeoMultiPolygon multiPolygon when multiPolygon.Polygons.Any():
                    polygon = multiPolygon.Polygons.MaxObject(poly => poly.Bounds.Height * poly.Bounds.Width);
                    break;
            }
            if (polygon == null)
            {
                Trace.TraceWarning("A polygon to place the label on is not found.");
                return;
            }

            var center = transform.Transform(new System.Drawing.PointF[] { polygon.Center }).First();
            if (float.IsNaN(center.X) || float.IsNaN(center.Y))
            {
                Trace.TraceWarning("Label anchor for map polygon cannot be calculated.");
                return;
            }

            var position = center;
            var canvas = device.Canvas;
            var style = element.Style;
            var color = style.Color.ToColor().ApplyTransparency(element.Transparency);
            var font = StyleMeasureExtensions.CreateFontInfo(style);
            using (var brush = canvas.CreateSolidBrush(color))
            {
                var format = new StringFormatEx
                {
                    Alignment = GetAlignment(element.LabelPlacement),
                    LineAlignment = (StringLineAlignmentEx)GetLineAlignment(element.LabelPlacement)
                };
                var metrics = device.TextMetricsProvider.MeasureString(font, text, style, format);
                var textWidth = metrics.Width;
                var textHeight = metrics.Height;
                // In Auto mode the label is dropped when its measured size exceeds the transformed
                // bounding box of the chosen polygon. Min and max are taken over both corners
                // because the transform may flip an axis.
                if (element.LabelVisibility == MapPolygonLabelVisibility.Auto)
                {
                    var p = transform.Transform(
                        new[]
                        {
                            new PointF(polygon.Bounds.X, polygon.Bounds.Y),
                            new PointF(polygon.Bounds.X + polygon.Bounds.Width,
                                polygon.Bounds.Y + polygon.Bounds.Height)
                        }).ToArray();
                    var polygonMinX = p.Min(x => x.X);
                    var polygonMaxX = p.Max(x => x.X);
                    var polygonMinY = p.Min(x => x.Y);
                    var polygonMaxY = p.Max(x => x.Y);
                    if (textWidth > (polygonMaxX - polygonMinX) || textHeight > (polygonMaxY - polygonMinY))
                        return;
                }
                // The layout box is twice the text size, centered on the polygon center, so Near
                // or Far alignment places the text wholly on one side of that center. Half the
                // marker size is added when a marker exists. For example, text 100x40 with a
                // 60-twip marker gives a 230x110 box; centered at (500,300), it starts at
                // (385,245).
                var boundWidth = 2 * textWidth;
                var boundHeight = 2 * textHeight;
                var marker = element.Marker;
                if (marker != null)
                {
                    var halfMarkerSize = marker.Size.ToTwips() / 2;
                    boundWidth += halfMarkerSize;
                    boundHeight += halfMarkerSize;
                }
                var bounds = new RectangleF((int) (position.X - boundWidth / 2),
                    (int) (position.Y - boundHeight / 2),
                    (int) boundWidth, (int) boundHeight);
                canvas.DrawString(text, font, brush, bounds, format);
            }
        }

        /// <summary>
        /// Chooses vertical alignment from the Top, Middle or Bottom part of the placement; any
        /// unlisted value centers the text.
        /// </summary>
        private static StringAlignmentEx GetLineAlignment(MapPolygonLabelPlacement mapPolygonLabelPlacement)
        {
            switch (mapPolygonLabelPlacement)
            {
                case MapPolygonLabelPlacement.TopLeft:
                case MapPolygonLabelPlacement.TopCenter:
                case MapPolygonLabelPlacement.TopRight:
                    return StringAlignmentEx.Near;
                case MapPolygonLabelPlacement.MiddleLeft:
                case MapPolygonLabelPlacement.MiddleCenter:
                case MapPolygonLabelPlacement.MiddleRight:
                    return StringAlignmentEx.Center;
                case MapPolygonLabelPlacement.BottomLeft:
                case MapPolygonLabelPlacement.BottomCenter:
                case MapPolygonLabelPlacement.BottomRight:
                    return StringAlignmentEx.Far;
                default:
                    return StringAlignmentEx.Center;
            }
        }

        /// <summary>
        /// Chooses horizontal alignment from the Left, Center or Right part of the placement; any
        /// unlisted value centers the text.
        /// </summary>
        private static StringAlignmentEx GetAlignment(MapPolygonLabelPlacement mapPolygonLabelPlacement)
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
        /// The pen may be null, as in the shadow pass, and the brush is shared by every polygon
        /// drawn.
        /// </summary>
        private void DrawShape(IDrawingCanvas canvas, CoordinateTransform transform, PenEx pen,
            BrushEx brush)
        {
            switch (element.Shape)
            {
                case GeoPolygon polygon:
                {
                    DrawPolygon(polygon, canvas, transform, pen, brush);
                    break;
                }
                case GeoMultiPolygon multiPolygon:
                {
                    DrawMultiPolygon(multiPolygon, canvas, transform, pen, brush);
                    break;
                }
                default:
                {
                    Trace.TraceWarning("Map polygon element is not recognized for the rendering.");
                    break;
                }
            }
        }

        /// <summary>
        /// Each ring, exterior or interior, becomes its own closed figure within one path, and that
        /// path is stroked and filled in a single call.
        /// </summary>
        private static void DrawPolygon(GeoPolygon polygon, IDrawingCanvas canvas, CoordinateTransform transform, PenEx pen,
            BrushEx brush)
        {
            var path = new PathEx();
            foreach (var ring in polygon.Rings)
            {
                path.AddLines(TransformPoints(transform, ring.Points).ToArray());
                path.CloseAllFigures();
            }
            canvas.DrawAndFillPath(pen, brush, path);
        }

        /// <summary>
        /// Each member polygon gets a separate path and draw call, all using the same pen and
        /// brush.
        /// </summary>
        private static void DrawMultiPolygon(GeoMultiPolygon polygon, IDrawingCanvas canvas, CoordinateTransform transform, PenEx pen,
            BrushEx brush)
        {
            foreach (var p in polygon.Polygons)
            {
                DrawPolygon(p, canvas, transform, pen, brush);
            }
        }

        /// <summary>
        /// GeoPoint coordinates are narrowed from double to float before the transform is applied.
        /// </summary>
        private static IEnumerable<PointF> TransformPoints(CoordinateTransform transform, IEnumerable<GeoPoint> points)
        {
            return transform.Transform(points.Select(p => new PointF((float) p.X, (float) p.Y)));
        }
    }
}
