/*
 * Draws a legend swatch, which can be a rectangle, a rounded bar, a shape or an image, sized from
 * the text style's font size in twips unless Size is set. Measure and Render both call
 * GetMarkerSize with the same font size, so the measured box and the drawn marker agree. Both also
 * use a padding of a fifth of the font size on each side. Rectangle and Line are drawn here, and
 * the other styles go to MapMarkerUtility after the legend style is mapped back to a map marker
 * style. The public Convert maps map marker styles to legend styles.
 */
using System;
using System.Drawing;
using System.Numerics;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    internal sealed class MapLegendMarker : IMapLegendElement
    {
        /// <summary>
        /// Supplies the marker's fill brush and border pen; TextStyle is read only for its font
        /// size.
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
        /// Settable after construction and read only for image markers; when it is null they
        /// measure as empty.
        /// </summary>
        public IMapMarkerImage MarkerImage { get; set; }

        /// <summary>
        /// Returns the marker size in the same units as fontSize. Image markers take the loaded
        /// image's size, and the shape styles are square.
        /// </summary>
        private SizeF GetMarkerSize(float fontSize, IDrawingCanvas canvas)
        {
            float w, h;
            switch (Marker)
            {
                case MapLegendMarkerStyle.Line:
                    // Height is at least 45 whether or not Size is set, and width is eight times
                    // the height. A font size of 200 gives h = 100 and w = 800, and a Size of 20
                    // gives h = 45 and w = 360.
                    h = Math.Max(Size == null ? fontSize / 2 : Size.Value, 45);
                    w = 8 * h;
                    break;
                case MapLegendMarkerStyle.Rectangle:
                    // Without Size the rectangle is wider than it is tall, so a font size of 200
                    // gives 400 by 160. With Size, both sides equal it.
                    if (Size == null)
                    {
                        w = 2 * fontSize;
                        h = fontSize * 0.8f;
                    }
                    else
                    {
                        w = h = Size.Value;
                    }
                    break;
                case MapLegendMarkerStyle.Image:
                    // Without a canvas or a loaded image, an image marker measures as empty.
                    var markerImage = canvas != null ? MarkerImage?.Image : null;
                    if (markerImage == null)
                        return SizeF.Empty;
                    // The image is created only to read its size and is disposed right away.
                    using (var img = canvas.CreateImage(markerImage))
                        return img.Size;
                default:
                    // Shape styles, and any style not listed above, get a square whose side is the
                    // font size or Size.
                    w = h = Size == null ? fontSize : Size.Value;
                    break;
            }
            return new SizeF(w, h);
        }

        public SizeF Measure(ITextMetricsProvider tm, IDrawingCanvas canvas, SizeF constaints)
        {
            // Constraints are ignored. A font size of 200 gives a padding of 40, so a 200 by 200
            // marker measures 280 by 280.
            var fontSize = TextStyle.FontSize.ToTwips();
            var padding = fontSize / 5;
            var size = GetMarkerSize(fontSize, canvas);
            return new SizeF(size.Width + 2 * padding, size.Height + 2 * padding);
        }

        public void Render(IMapRenderDevice context, RectangleF bounds)
        {
            var canvas = context.Canvas;
            var fontSize = TextStyle.FontSize.ToTwips();
            var padding = fontSize / 5;
            var markerSize = GetMarkerSize(fontSize, canvas);

            var rc = bounds;
            // Removes the padding, then centres the marker in what is left. Bounds 300 wide with
            // padding 40 leave 220, so a 200-wide marker shifts right by 10.
            rc.Inflate(-padding, -padding);
            rc.X += (rc.Width - markerSize.Width) / 2;
            rc.Y += (rc.Height - markerSize.Height) / 2;
            var rect = new RectangleF(rc.X, rc.Y, markerSize.Width, markerSize.Height);
            // The brush is created against the marker rectangle, not the whole bounds.
            using (BrushEx brush = canvas.CreateBrush(_style, rect))
            using (var pen = canvas.CreateBorderPen(_style))
            {
                switch (this.Marker)
                {
                    case MapLegendMarkerStyle.Rectangle:
                        canvas.FillRectangle(brush, rect);
                        canvas.DrawRectangle(pen, rect);
                        break;
                    case MapLegendMarkerStyle.Line:
                        // Builds a capsule. The first arc runs from the bottom round the left side
                        // to the top, the line runs along the top edge, and the second arc runs
                        // down the right side. Closing the figure adds the bottom edge.
                        var path = new PathEx();
                        var h = rect.Height;
                        path.AddArc(rect.X, rect.Y, h, h, 90, 180);
                        path.AddLineTo(new Vector2(rect.X + rect.Width - h / 2, rect.Y));
                        path.AddArc(rect.X + rect.Width - h, rect.Y, h, h, -90, 180);
                        path.CloseAllFigures();
                        canvas.DrawAndFillPath(pen, brush, path);
                        break;
                    case MapLegendMarkerStyle.Circle:
                    case MapLegendMarkerStyle.Square:
                    case MapLegendMarkerStyle.Diamond:
                    case MapLegendMarkerStyle.Triangle:
                    case MapLegendMarkerStyle.Trapezoid:
                    case MapLegendMarkerStyle.Star:
                    case MapLegendMarkerStyle.Pentagon:
                    // Image also goes through RenderMarker, which draws the image instead of a
                    // path for that style.
                    case MapLegendMarkerStyle.Image:
                        RenderMarker(context, brush, pen, rect.X + rect.Width / 2, rect.Y + rect.Height / 2, rect.Height);
                        break;
                    case MapLegendMarkerStyle.PushPin:
                        // PushPin is anchored at the rectangle's bottom-right corner instead of
                        // its centre.
                        RenderMarker(context, brush, pen, rect.X + rect.Width, rect.Y + rect.Height, rect.Height);
                        break;
                }
            }
        }

        /// <summary>
        /// (x, y) is the anchor point and size is the marker rectangle's height.
        /// </summary>
        private void RenderMarker(IMapRenderDevice device, BrushEx brush, PenEx pen, float x, float y, float size)
        {
            var canvas = device.Canvas;
            var style = Convert(Marker);
            if (style == MapMarkerStyle.Image)
            {
                // When no image is produced, nothing is drawn.
                var image = MapMarkerUtility.CreateMarkerImage(MarkerImage, canvas, size, 0d);
                if (image == null)
                    return;
                using (var img = canvas.CreateImage(image))
                {
                    var imgSize = img.Size;
                    // Centres the image on (x, y) using the created image's own size.
                    canvas.DrawImage(img, x - imgSize.Width / 2, y - imgSize.Height / 2, imgSize.Width, imgSize.Height, 100f);
                }
            }
            else
            {
                var path = MapMarkerUtility.CreateMarker(canvas, style, new PointF(x, y), size);
                canvas.DrawAndFillPath(pen, brush, path);
            }
        }

        /// <summary>
        /// Rectangle becomes Square and Wedge becomes Triangle, so a Wedge mapped here and back
        /// through the private Convert comes out as Triangle. Unlisted styles become None.
        /// </summary>
        public static MapLegendMarkerStyle Convert(MapMarkerStyle style)
        {           
            switch (style)
            {
                case MapMarkerStyle.Rectangle: return MapLegendMarkerStyle.Square;
                case MapMarkerStyle.Circle: return MapLegendMarkerStyle.Circle;
                case MapMarkerStyle.Diamond: return MapLegendMarkerStyle.Diamond;
                case MapMarkerStyle.Triangle: return MapLegendMarkerStyle.Triangle;
                case MapMarkerStyle.Trapezoid: return MapLegendMarkerStyle.Trapezoid;
                case MapMarkerStyle.Star: return MapLegendMarkerStyle.Star;
                case MapMarkerStyle.Wedge: return MapLegendMarkerStyle.Triangle;
                case MapMarkerStyle.Pentagon: return MapLegendMarkerStyle.Pentagon;
                case MapMarkerStyle.PushPin: return MapLegendMarkerStyle.PushPin;
                case MapMarkerStyle.Image: return MapLegendMarkerStyle.Image;
                default: return MapLegendMarkerStyle.None;
            }
        }

        /// <summary>
        /// Line, Rectangle and unlisted styles map to None. Render never sends Line or Rectangle to
        /// RenderMarker, the only caller.
        /// </summary>
        private static MapMarkerStyle Convert(MapLegendMarkerStyle style)
        {
            switch (style)
            {
                case MapLegendMarkerStyle.Square: return MapMarkerStyle.Rectangle;
                case MapLegendMarkerStyle.Circle: return MapMarkerStyle.Circle;
                case MapLegendMarkerStyle.Diamond: return MapMarkerStyle.Diamond;
                case MapLegendMarkerStyle.Triangle: return MapMarkerStyle.Triangle;
                case MapLegendMarkerStyle.Trapezoid: return MapMarkerStyle.Trapezoid;
                case MapLegendMarkerStyle.Star: return MapMarkerStyle.Star;
                case MapLegendMarkerStyle.Pentagon: return MapMarkerStyle.Pentagon;
                case MapLegendMarkerStyle.PushPin: return MapMarkerStyle.PushPin;
                case MapLegendMarkerStyle.Image: return MapMarkerStyle.Image;
                default: return MapMarkerStyle.None;
            }
        }
    }
}
