/*
 * Draws chart primitives (polylines, polygons, paths, rectangles, pictures and text) onto an
 * IDrawingCanvas, turning stroke and fill styles into canvas pens and brushes that are disposed
 * after each call. Clip collection runs from Flush until GetClipRegion. Flush creates an empty
 * region and path. While they exist, every draw or fill call unions its geometry into the region
 * and appends it to the path. GetClipRegion hands back the region with the path's bounds and nulls
 * both, which ends collection. Fit-bounds changes push a clipped canvas state that
 * PopAllClipBounds pops. Text is measured through the ITextMetricsProvider and placed by anchor
 * and rotation.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts {
    using GrapeCity.QuaveRen;
    using GrapeCity.QuaveRen.Drawing;
    using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
    using System;
    using System.Drawing;
    using System.Linq;
    using System.Numerics;

    /// <summary>
    /// Maps each abstract primitive operation onto canvas calls, and skips the canvas when the pen
    /// is fully transparent or no brush results.
    /// </summary>
    internal sealed class CanvasPrimitiveRenderer : PrimitiveRenderer
    {
        private readonly IDrawingCanvas canvas;
        private readonly ITextMetricsProvider textMetricsProvider;

        /// <summary>
        /// Non-null only between Flush and GetClipRegion; every primitive tests this field alone to
        /// decide whether to record its geometry.
        /// </summary>
        private RegionEx clipRegion;
        /// <summary>
        /// Set and cleared together with clipRegion; it keeps the recorded shapes so GetClipRegion
        /// can report their overall bounds.
        /// </summary>
        private PathEx clipPath;
        public CanvasPrimitiveRenderer(IDrawingCanvas canvas, ITextMetricsProvider textMetricsProvider)
        {
            this.canvas = canvas;
            this.textMetricsProvider = textMetricsProvider;
        }

        /// <summary>
        /// Invisible lines and polylines with fewer than two points produce nothing, not even clip
        /// geometry. When isClosed is true the polyline is stroked as a polygon. When isCentered is
        /// false the stroke is kept inside the shape instead of straddling its edge.
        /// </summary>
        internal override void DrawPolyLine(StrokeStyle line, PointF[] polyLine, bool isClosed, bool isCentered)
        {
            if (GeometryUtils.LineIsNullOrInvisible(line)) return;
            if (polyLine == null || polyLine.Length < 2) return;
            using (var pen = CreatePen(line))
            {
                if (clipRegion != null)
                {
                    // A closed shape records its enclosed area. An open line is widened by the pen
                    // width, so the region covers the band the stroke paints rather than a
                    // zero-area line.
                    var lines = new PathEx();
                    lines.AddLines(polyLine);
                    if (isClosed)
                        lines.CloseAllFigures();
                    else
                        lines.Widen(pen.Width);

                    clipPath.AddPath(lines);
                    clipRegion.Union(lines);
                }
                // This comes after clip recording on purpose: a transparent pen still adds its
                // shape to the region but paints nothing.
                if (pen.Color.A == 0)
                    return;

                if (isClosed)
                {
                    RectangleF bounds;
                    // An axis-aligned four-point polygon is drawn as a rectangle. For example, a
                    // 4-wide pen on bounds (0,0,100,50) drawn not centered is inset by 2 to
                    // (2,2,96,46), so the stroke's outer edge lands on the original edge.
                    if (TryGetRectangle(polyLine, out bounds))
                    {
                        if (!isCentered)
                        {
                            var w2 = pen.Width / 2f;
                            bounds.Inflate(new SizeF(-w2, -w2));
                        }
                        this.canvas.DrawRectangle(pen, bounds);
                    }
                    else
                    {
                        // region's width should be the same as for pattern style filling to make them start at the same place
                        if (!isCentered)
                        {
                            // A doubled pen is clipped to the polygon interior: the outer half of
                            // the stroke is cut away and an inner band of the original width
                            // remains. For example, width 3 becomes 6 and the inner 3 is visible.
                            pen.Width *= 2f;
                            // The state is pushed before narrowing the clip, so PopState below
                            // restores the caller's clip once the polygon is drawn.
                            this.canvas.PushState();
                            var path = new PathEx();
                            path.AddLines(polyLine);
                            path.CloseAllFigures();
                            this.canvas.IntersectClip(path);
                        }

                        this.canvas.DrawPolygon(pen, polyLine);

                        if (!isCentered)
                            this.canvas.PopState();
                    }

                }
                else
                    this.canvas.DrawLines(pen, polyLine);
            }
        }

        /// <summary>
        /// Fewer than three points cannot enclose an area and are ignored. The closed polygon is
        /// recorded for clipping even when the style yields no brush.
        /// </summary>
        public override void FillPolygon(FillStyle2 fillStyle, PointF[] polygon)
        {
            if (polygon == null || polygon.Length < 3) return;
            if (clipRegion != null)
            {
                var path = new PathEx();
                path.AddLines(polygon);
                path.CloseAllFigures();
                clipPath.AddPath(path);
                clipRegion.Union(path);
            }
            using (var brush = this.CreateBrush(fillStyle))
            {
                if (brush != null)
                {
                    RectangleF bounds;
                    // Axis-aligned four-point polygons take the rectangle fill instead of the
                    // general polygon fill.
                    if (TryGetRectangle(polygon, out bounds))
                        this.canvas.FillRectangle(brush, bounds);
                    else
                        this.canvas.FillPolygon(brush, polygon);
                }
            }
        }

        /// <summary>
        /// Returns when the path is empty, or when there is neither a fill nor a visible line, so
        /// nothing would be drawn or recorded.
        /// </summary>
        public override void FillAndDrawPath(FillStyle2 fillStyle, StrokeStyle line, PathEx path)
        {
            if (path == null || path.IsEmpty) return;
            var isTransparent = GeometryUtils.LineIsNullOrInvisible(line);
            if (isTransparent)
            {
                if (fillStyle == null) return;
            }
            if (this.clipRegion != null)
            {
                // A filled path records its own area. A stroke-only path records the outline
                // widened by the line weight, so the region matches the painted band.
                if (fillStyle != null)
                {
                    this.clipPath.AddPath(path);
                    this.clipRegion.Union(path);
                }
                else
                {
                    // The clone is widened so the caller's path stays untouched. The unwidened
                    // path still goes into clipPath, so the reported bounds follow the original
                    // geometry.
                    var widenPath = path.Clone();
                    widenPath.FillMode = FillModeEx.Alternate;
                    widenPath.Widen(line.Weight);
                    this.clipPath.AddPath(path);
                    this.clipRegion.Union(widenPath);
                }
            }
            using (var brush = this.CreateBrush(fillStyle))
            using (var pen = this.CreatePen(line))
            {
                // CreatePen returns a transparent pen for an invisible line, so pen is never null
                // here. The canvas call is skipped only when there is no brush and the pen is
                // invisible.
                if (brush != null || pen.Color.A > 0)
                    this.canvas.DrawAndFillPath(pen, brush, path);
            }
        }

        /// <summary>
        /// The full bounds are recorded for clipping before any inset, so the region covers the
        /// whole rectangle, not just the stroked band.
        /// </summary>
        public override void DrawRectangle(StrokeStyle line, RectangleF bounds, bool isCentered)
        {
            if (GeometryUtils.LineIsNullOrInvisible(line)) return;

            if (clipRegion != null) { clipPath.AddRectangle(bounds); clipRegion.Union(bounds); }
            using (var pen = this.CreatePen(line))
            {
                // Same inset rule as DrawPolyLine: a non-centered stroke is shrunk by half the pen
                // width so it stays inside the bounds.
                if (!isCentered)
                {
                    var w2 = pen.Width / 2f;
                    bounds.Inflate(new SizeF(-w2, -w2));
                }
                if (pen.Color.A > 0)
                    this.canvas.DrawRectangle(pen, bounds);
            }
        }

        /// <summary>
        /// A null fill draws and records nothing. A picture backdrop is drawn as an image stretched
        /// over the bounds; other fills go through CreateBrush.
        /// </summary>
        public override void FillRectangle(FillStyle2 fillStyle, RectangleF bounds)
        {
            if (fillStyle == null) return;

            if (clipRegion != null) { clipPath.AddRectangle(bounds); clipRegion.Union(bounds); }
            if (fillStyle.Backdrop != null)
            {
                if (fillStyle.Backdrop.EffectiveStyle == BackdropStyle.Picture)
                {
                    using (var img = canvas.CreateImage(fillStyle.Backdrop.Picture))
                    {
                        // Backdrop alpha on a 0 to 255 scale becomes a 0 to 100 opacity value, for
                        // example 128 gives about 50.2. Returning inside the using still disposes
                        // the image.
                        canvas.DrawImage(img, bounds.X, bounds.Y, bounds.Width, bounds.Height, fillStyle.Backdrop.Alpha * 100f / 255f);
                        return;
                    }
                }
            }

            using (var brush = this.CreateBrush(fillStyle))
            {
                if (brush != null)
                    this.canvas.FillRectangle(brush, bounds);
            }
        }

        protected override void OnFitBoundsChanged(RectangleF clipRectangle)
        {
            // Each fit-bounds change pushes one canvas state, which PopAllClipBounds pops.
            // Calls must pair up.
            this.canvas.PushState();
            this.canvas.IntersectClip(clipRectangle);
        }

        /// <summary>
        /// Pops exactly one state, matching the single push made by OnFitBoundsChanged.
        /// </summary>
        protected override void PopAllClipBounds()
        {
            this.canvas.PopState();
        }

        /// <summary>
        /// Anti-aliasing modes are not forwarded to the canvas, so push and pop do nothing and need
        /// no pairing in this renderer.
        /// </summary>
        public override void PushAAMode(AntiAliasMode mode)
        {

        }

        public override void PopAAMode()
        {
        }

        /// <summary>
        /// Returns both the unrotated layout rectangle and its four corners rotated about the
        /// anchor point, so callers can use either for placement or hit testing.
        /// </summary>
        public override TextLayout2 MeasureTextEx(string text, PointF anchorPoint, TextStyle2 textStyle)
        {
            if (textStyle.IsVertical)
            {
                // Vertical text is measured as one character per line, for example "AB" becomes
                // "A\nB".
                var st = string.Join("\n", text.ToCharArray().Select(x => x.ToString()).ToArray());
                text = st;
            }
            // Degrees to radians, for example 90 gives π/2.
            double angleRadians = ((textStyle.Angle * 2 * Math.PI) / 360);
            double sin = angleRadians;
            double cos = angleRadians;
            int measureWidth = textStyle.MaxWidth * Convert.ToInt32(Math.Cos(cos)) - textStyle.MaxHeight * Convert.ToInt32(Math.Sin(sin));
            int measureHeight = textStyle.MaxWidth * Convert.ToInt32(Math.Sin(sin)) + textStyle.MaxHeight * Convert.ToInt32(Math.Cos(cos));

            var sf = StringFormatEx.GetGenericTypographic;
            ApplyTextFormat(sf, textStyle);
            // Absolute values are passed because the computed limits can come out negative.
            var metrics = this.textMetricsProvider.MeasureString(textStyle.Font, text, sf,  Math.Abs(measureWidth), Math.Abs(measureHeight));

            var size = new SizeF(metrics.Width, metrics.Height);
            // Vertical text can grow tall, so its height is capped at MaxHeight when a limit is
            // set.
            if (textStyle.IsVertical && textStyle.MaxHeight != 0)
                size.Height = Math.Min(size.Height, textStyle.MaxHeight);

            float dx = 0f, dy = 0f;

            // dx and dy move from the anchor back to the top-left corner. For example, Center with
            // size 40×10 at anchor (100,50) gives a start point of (80,45). An anchor not listed
            // keeps the top-left offset of 0,0.
            switch (textStyle.Anchor)
            {
                case TextAnchor.TopLeft: dx = 0f; dy = 0f; break;
                case TextAnchor.TopMiddle: dx = size.Width / 2; dy = 0f; break;
                case TextAnchor.TopRight: dx = size.Width; dy = 0; break;
                case TextAnchor.MiddleLeft: dx = 0f; dy = size.Height / 2; break;
                case TextAnchor.Center: dx = size.Width / 2; dy = size.Height / 2; break;
                case TextAnchor.MiddleRight: dx = size.Width; dy = size.Height / 2; break;
                case TextAnchor.BottomLeft: dx = 0; dy = size.Height; break;
                case TextAnchor.BottomMiddle: dx = size.Width / 2; dy = size.Height; break;
                case TextAnchor.BottomRight: dx = size.Width; dy = size.Height; break;
            }

            PointF start = new PointF(anchorPoint.X - dx, anchorPoint.Y - dy);
            var rect = new RectangleF(start, size);
            var poly = new PointF[]{ new PointF(rect.Left, rect.Top), new PointF(rect.Right, rect.Top),
                                    new PointF(rect.Right, rect.Bottom), new PointF(rect.Left, rect.Bottom) };
            // Only the corner polygon is rotated, about the anchor point; rect stays axis-aligned.
            if (textStyle.Angle != 0)
            {
                System.Numerics.Matrix3x2.Identity.RotateAt(textStyle.Angle * 2 * (float)Math.PI / 360, anchorPoint.ToVector(), MatrixOrderEx.Prepend).TransformPoints(poly);
            }
            return new TextLayout2(poly, rect);
        }

        /// <summary>
        /// Starts clip collection with an empty region and path, replacing anything recorded
        /// before.
        /// </summary>
        internal override void Flush()
        {
            this.clipRegion = RegionEx.CreateRegion();
            this.clipPath = new PathEx();
        }

        /// <summary>
        /// Must follow Flush, since it reads clipPath. Ownership of the region passes to the
        /// caller, and nulling both fields stops further recording until the next Flush.
        /// </summary>
        internal override void GetClipRegion(out RegionEx region, out RectangleF bounds)
        {
            var bnds = this.clipPath.GetBounds();
            bounds = new RectangleF(bnds.Left, bnds.Top, bnds.Width, bnds.Height);
            region = this.clipRegion;
            this.clipPath = null;
            this.clipRegion = null;
        }


        /// <summary>
        /// Matrix steps are prepended, so a text point is first shifted by the anchor offset, then
        /// rotated, then moved to the anchor, and only then goes through the canvas's existing
        /// transform. The text is laid out in local coordinates whose origin is the top-left of its
        /// box.
        /// </summary>
        public override void DrawText(string contentText, TextStyle2 textStyle, PointF anchorPoint)
        {
            var externalBounds = textStyle.ExternalBounds;
            var rotationAngle = textStyle.Angle;
            var position = textStyle.Anchor;

            var internalBounds = this.MeasureRotatedTextBounds(contentText, textStyle, textStyle.Font, this.textMetricsProvider, rotationAngle, externalBounds);
            // A negative measured height is turned into a rectangle with positive height whose top
            // sits at that value, for example height −20 gives (0,−20,w,20).
            var labelDescriptorBounds = internalBounds.Height > 0 ? new RectangleF(new PointF(0, 0), internalBounds) : new RectangleF(0, internalBounds.Height, internalBounds.Width, -internalBounds.Height);

            var matrix = canvas.Transform;
            matrix = matrix.Translate(anchorPoint.X, anchorPoint.Y, MatrixOrderEx.Prepend);
            if (rotationAngle != 0)
                matrix = matrix.RotateDeg(rotationAngle, MatrixOrderEx.Prepend);

            var internalOffset = GetAnchorOffset(internalBounds, position);
            matrix = matrix.Translate(-internalOffset.X, -internalOffset.Y, MatrixOrderEx.Prepend);
            // The canvas transform is replaced only inside a pushed state, and the finally block
            // restores it even if drawing throws.
            this.canvas.PushState();
            try
            {
                this.canvas.Transform = matrix;

                using (var brush = this.canvas.CreateSolidBrush(textStyle.Color))
                {
                    var sf = StringFormatEx.GetGenericDefault;
                    ApplyTextFormat(sf, textStyle);
                    // A zero-width box would lay out nothing, so the text's own width is measured
                    // and the box is centered on the local origin by moving X left by half that
                    // width.
                    if (labelDescriptorBounds.Width == 0) // never measure text of width = 0 (GSCD-414)
                    {
                        var fieReportMeasurer = (GrapeCity.QuaveRen.Drawing.ITextMetricsProvider)textMetricsProvider;
                        var w = fieReportMeasurer.MeasureString(textStyle.Font, contentText, sf).Width;
                        labelDescriptorBounds.X -= w/2;
                        labelDescriptorBounds.Width = w;
                    }
                    this.canvas.DrawString(contentText, textStyle.Font, brush, labelDescriptorBounds, sf);
                }
            }
            finally
            {
                this.canvas.PopState();
            }
        }

        internal SizeF MeasureRotatedTextBounds(string contentText, TextStyle2 textStyle, FontInfo font, ITextMetricsProvider textMetricsProvider, float rotationAngle, SizeF externalBounds)
        {
            // IEEERemainder gives the distance to the nearest multiple of 90, for example 100
            // gives 10 and 80 gives −10, so both count as rotated.
            float calcAngle = Math.Abs((float)Math.IEEERemainder(rotationAngle, 90));
            SizeF texSizes;
            if (calcAngle > float.Epsilon)
            {
                var sf = StringFormatEx.GetGenericDefault;
                ApplyTextFormat(sf, textStyle);
                // For a non-right angle only the text height is measured. The width is then
                // derived so the rotated text box spans the external bounds.
                var textHeight = textMetricsProvider.MeasureString(font, contentText, sf).Height;
                var multiRate = rotationAngle / 180;
                //get the number of multiple 180 
                var multiRateLength = (int)multiRate;
                // multiSpan is the angle within its 180-degree span, for example 200 gives
                // multiRateLength 1 and multiSpan 20.
                var multiSpan = rotationAngle - 180 * multiRateLength;
                double indutionAngle;
                float width;
                //is less than 90°
                if (multiSpan <= 90)
                {
                    multiSpan = 90 - multiSpan;
                    indutionAngle = Math.PI * (multiSpan) / 180;
                    width = (float)((externalBounds.Width - (textHeight * Math.Abs(Math.Cos(indutionAngle)))) / Math.Abs(Math.Sin(indutionAngle)));
                }
                else
                {

                    // Above 90 degrees the width is fitted to the external height instead. For
                    // example, span 120 with height 50 and text height 10 gives (50 −
                    // 10·0.5)/0.866 ≈ 52.0.
                    indutionAngle = Math.PI * (multiSpan) / 180;
                    width = (float)((externalBounds.Height - (textHeight * Math.Abs(Math.Cos(indutionAngle)))) / Math.Abs(Math.Sin(indutionAngle)));
                }

                texSizes = new SizeF(width, textHeight);
            }
            else
            {
                // For right angles the box keeps its size, with width and height swapped for odd
                // multiples of 90. For example, 90 and 270 swap, while 0 and 180 keep them.
                var k = (int)Math.Round(rotationAngle / 90);
                //get the square's odd or not odd situaton.
                var result = Math.Abs(k) % 2;

                var oddest = 1;
                //if odd, swap the width and height
                if (result == oddest)
                    texSizes = new SizeF(externalBounds.Height, externalBounds.Width);
                else
                    texSizes = externalBounds;
            }
            return texSizes;
        }

        /// <summary>
        /// Gets coordinate of the point which is the center of rotation related to the internal bounds of the text.
        /// </summary>
        /// <param name="internalBounds">SizeF bounds of the text.</param>
        /// <param name="position">The TextAnchor position.</param>
        /// <returns>PointF type of coordinate.</returns>
        internal static PointF GetAnchorOffset(SizeF internalBounds, TextAnchor position)
        {
            float x, y;
            // TopLeft and any unlisted anchor fall to the default origin (0,0). The offsets match
            // the dx and dy table in MeasureTextEx.
            switch (position)
            {
                case TextAnchor.Center: x = internalBounds.Width / 2; y = internalBounds.Height / 2; break;
                case TextAnchor.TopMiddle: x = internalBounds.Width / 2; y = 0; break;
                case TextAnchor.MiddleRight: x = internalBounds.Width; y = internalBounds.Height / 2; break;
                case TextAnchor.TopRight: x = internalBounds.Width; y = 0; break;
                case TextAnchor.BottomMiddle: x = internalBounds.Width / 2; y = internalBounds.Height; break;
                case TextAnchor.BottomRight: x = internalBounds.Width; y = internalBounds.Height; break;
                case TextAnchor.MiddleLeft: x = 0; y = internalBounds.Height / 2; break;
                case TextAnchor.BottomLeft: x = 0; y = internalBounds.Height; break;
                default: x = 0; y = 0; break;
            }

            return new PointF(x, y);
        }

        internal static void ApplyTextFormat(StringFormatEx sf, TextStyle2 textStyle)
        {
            // Flags are reset first, so only the style's alignment, line alignment and character
            // trimming take effect.
            sf.FormatFlags = default(StringFormatFlagsEx);
            sf.Alignment = textStyle.Alignment;
            sf.LineAlignment = (StringLineAlignmentEx)textStyle.LineAlignment;
            sf.Trimming = StringTrimmingEx.Character;
        }

        /// <summary>
        /// An invisible or null line gives a transparent zero-width pen rather than null. Callers
        /// can therefore always dispose the pen and test its alpha.
        /// </summary>
        private PenEx CreatePen(StrokeStyle line)
        {
            PenEx pen;
            if (GeometryUtils.LineIsNullOrInvisible(line))
                pen = this.canvas.CreatePen(Color.Transparent, 0);
            else
            {
                pen = this.canvas.CreatePen(line.Color, line.Weight);
                pen.DashStyle = (PenStyleEx)line.Style;
            }
            return pen;
        }

        /// <summary>
        /// Returns null for a null fill, and callers treat a null brush as nothing to fill. Linear
        /// and path-gradient types build gradient brushes; every other type is resolved from the
        /// backdrop.
        /// </summary>
        private BrushEx CreateBrush(FillStyle2 fillStyle)
        {
            if (fillStyle == null) return null;
            switch (fillStyle.FillType)
            {
                case FillStyleType.LinearBrush:
                    {
                        var p1 = (FloatPoint)fillStyle.Point1;
                        var p2 = (FloatPoint)fillStyle.Point2;
                        var pp1cp2 = p2 - p1;
                        // A third point is built from p1, offset along !(p2 − p1) by half the
                        // p1–p2 distance. All three points are transformed together, so the end
                        // point can then be recomputed from the transformed first and third
                        // points.
                        var pp3 = p1 + (pp1cp2.Length / 2) * !pp1cp2;
                        var points = new[] { p1, p2, pp3 }.Select(ToVector2).ToArray();
                        System.Numerics.Matrix3x2 invert;
                        if (fillStyle.Transform.HasValue && System.Numerics.Matrix3x2.Invert(fillStyle.Transform.Value, out invert))
                            points = points.Select(p => System.Numerics.Vector2.Transform(p, fillStyle.Transform.Value)).ToArray();
                        var beginEnd = points.Select(v => new PointF(v.X, v.Y)).ToArray();
                        var r = !((FloatPoint)beginEnd[2] - (FloatPoint)beginEnd[0]);
                        // The gradient's end point is replaced by the first point plus (end −
                        // first) combined twice with r, where r is derived from the transformed
                        // third point.
                        beginEnd[1] = (PointF)(((FloatPoint)beginEnd[1] - (FloatPoint)beginEnd[0]) * r * r + (FloatPoint)beginEnd[0]);
                        if (fillStyle.Blend != null)
                            return this.canvas.CreateLinearGradientBrush(beginEnd[0], beginEnd[1], fillStyle.Color1, fillStyle.Color2, fillStyle.Blend);
                        else
                            return this.canvas.CreateLinearGradientBrush(beginEnd[0], beginEnd[1], fillStyle.Color1, fillStyle.Color2, null);

                    }
                case FillStyleType.PathGradientBrush:
                    {
                        // The radial brush is centered on CenterPoint, with radii of half the
                        // width and half the height of the fill path's bounds.
                        var bounds = fillStyle.Path.GetBounds();
                        return this.canvas.CreateRadialGradientBrush(fillStyle.CenterPoint,
                            bounds.Width / 2f, bounds.Height / 2f,
                            fillStyle.CenterColor, fillStyle.SurroundingColor);
                    }
                default:
                    return CreateBackdropBrush(fillStyle.Backdrop, fillStyle.Transform ?? System.Numerics.Matrix3x2.Identity);
            }
        }

        private BrushEx CreateBackdropBrush(Backdrop2 fillStyle, System.Numerics.Matrix3x2 brushTransform)
        {
            // Pattern yields a hatch brush. Gradient yields a linear or radial gradient brush
            // where its type is handled. Every other case falls through to a solid brush of the
            // backdrop color.
            switch (fillStyle.EffectiveStyle)
            {
                case BackdropStyle.Pattern:
                    return this.canvas.CreateHatchBrush((HatchStyleEx)fillStyle.Pattern, fillStyle.Color, fillStyle.Color2);

                case BackdropStyle.Gradient:
                    // Corners run top-left, top-right, bottom-right, bottom-left; the gradient
                    // cases below pick their endpoints by these indexes.
                    var bounds = fillStyle.NormalizedBounds;
                    var polygon = new[]{
                        new PointF(bounds.X,                  bounds.Y),
                        new PointF(bounds.X+bounds.Width,     bounds.Y),
                        new PointF(bounds.X+bounds.Width,     bounds.Y+bounds.Height),
                        new PointF(bounds.X,                  bounds.Y+bounds.Height)
                    };
                    if (fillStyle.IsLocked) // Reverse polygon to flip color1 and color2.
                    {
                        PointF temp = polygon[0];
                        polygon[0] = polygon[3];
                        polygon[3] = temp;
                        temp = polygon[1];
                        polygon[1] = polygon[2];
                        polygon[2] = temp;
                    }
                    // The corners are moved by the brush transform before endpoints are chosen, so
                    // the gradient follows that transform.
                    MatrixEx.TransformPoints(brushTransform, polygon); //apply matrix

                    #region Diagonal gradient special case -> special polygon
                    bool useAlt = false;
                    PointF pNew1 = PointF.Empty;
                    PointF pNew2 = PointF.Empty;
                    PointF pNewOpt = PointF.Empty;
                    var gradient = fillStyle.Gradient;
                    if (((gradient == GradientType.DiagonalLeft || gradient == GradientType.DiagonalRight) || (gradient == GradientType.LeftRight || gradient == GradientType.TopBottom)) ||
                        ((gradient == GradientType.HorizontalCenter || gradient == GradientType.VerticalCenter)))
                    {
                        // Diagonal gradients run corner to opposite corner. The projection of
                        // corner 1 onto the diagonal decides whether the case degenerates: at or
                        // below zero it becomes TopBottom (DiagonalLeft) or a recomputed end point
                        // (DiagonalRight); at or beyond the diagonal's length it becomes LeftRight
                        // (DiagonalLeft) or TopBottom (DiagonalRight).
                        if ((gradient == GradientType.DiagonalLeft) || (gradient == GradientType.DiagonalRight))
                        {
                            if (gradient == GradientType.DiagonalLeft)
                            {
                                pNew1 = polygon[0];
                                pNew2 = polygon[2];
                                var g = (FloatPoint)pNew2 - (FloatPoint)pNew1;
                                float dTop = g * ((FloatPoint)polygon[1] - (FloatPoint)polygon[0]) / g.Length;
                                if (dTop <= 0)
                                    gradient = GradientType.TopBottom;
                                else if (dTop >= g.Length)
                                    gradient = GradientType.LeftRight;

                            }
                            else
                            {
                                pNew1 = polygon[1];
                                pNew2 = polygon[3];
                                var g = (FloatPoint)pNew2 - (FloatPoint)pNew1;
                                float dBottom = g * ((FloatPoint)polygon[2] - (FloatPoint)polygon[1]) / g.Length;
                                if (dBottom <= 0)
                                {
                                    pNew1 = polygon[2];
                                    pNew2 = polygon[3];
                                    pNewOpt = polygon[1];
                                    useAlt = true;
                                }
                                else if (dBottom >= g.Length)
                                {
                                    gradient = GradientType.TopBottom;
                                }
                            }
                        }
                        // LeftRight and VerticalCenter run from corner 0 to corner 1 with corner 3
                        // as reference. TopBottom and HorizontalCenter run from corner 1 to corner
                        // 2 with corner 0 as reference. A diagonal still unresolved keeps its
                        // corner endpoints.
                        switch (gradient)
                        {
                            case GradientType.LeftRight:
                            case GradientType.VerticalCenter:
                                pNew1 = polygon[0];
                                pNew2 = polygon[1];
                                pNewOpt = polygon[3];
                                useAlt = true;
                                break;

                            case GradientType.TopBottom:
                            case GradientType.HorizontalCenter:
                                pNew1 = polygon[1];
                                pNew2 = polygon[2];
                                pNewOpt = polygon[0];
                                useAlt = true;
                                break;
                        }
                        // The end point is rebuilt from pNew1 using the pNew1-to-pNewOpt edge, so
                        // the gradient axis follows the transformed rectangle's edges.
                        if (useAlt)
                        {
                            var l = !((FloatPoint)pNew1 - (FloatPoint)pNewOpt);
                            var o = (FloatPoint)pNew2 - (FloatPoint)pNew1;
                            o = (o * l) * l;
                            pNew2 = (PointF)((FloatPoint)pNew1 + o);
                        }
                        BlendEx blend = null;
                        // This tests the style's own gradient type, not the local copy changed
                        // above. The center blend's factor rises from 0 at both ends to 1 at the
                        // midpoint, so the colors run out and back.
                        if (fillStyle.Gradient == GradientType.HorizontalCenter || fillStyle.Gradient == GradientType.VerticalCenter)
                        {

                            blend = new BlendEx(3)
                            {
                                Positions =
                                {
                                    [0] = 0,
                                    [1] = 0.5f,
                                    [2] = 1f
                                },
                                Factors =
                                {
                                    [0] = 0f,
                                    [1] = 1f,
                                    [2] = 0f
                                }
                            };

                        }

                        return
                            blend != null
                                ? this.canvas.CreateLinearGradientBrush(pNew1, pNew2, fillStyle.Color, fillStyle.Color2, blend)
                                : this.canvas.CreateLinearGradientBrush(pNew1, pNew2, fillStyle.Color, fillStyle.Color2, null);
                    }
                    #endregion
                    if (fillStyle.Gradient == GradientType.Center || fillStyle.Gradient == GradientType.Center)
                    {
                        // The radial center is the midpoint of corners 0 and 2, the middle of the
                        // transformed rectangle.
                        var centerPoint = new PointF((polygon[0].X + polygon[2].X) / 2, (polygon[0].Y + polygon[2].Y) / 2);
                        var gb = GeometryUtils.GetPolygonBounds(polygon);
                        // Each side grows by (√2 − 1) / 2 times the size, so the width becomes about
                        // 1.41 times larger. For a 100 square the radius is about 70.7, which
                        // reaches the corner distance of about 70.7.
                        gb.Inflate(gb.Width * ((float)Math.Sqrt(2) - 1) / 2, gb.Height * ((float)Math.Sqrt(2) - 1) / 2);

                        return this.canvas.CreateRadialGradientBrush(centerPoint,
                            gb.Width / 2f, gb.Height / 2f,
                            fillStyle.Color, fillStyle.Color2);
                    }
                    // Gradient types not handled above leave the switch and get a solid brush.
                    break;
            }
            // Fallback solid brush; a fully transparent color yields null, so no fill call is
            // made.
            var c = fillStyle.Color;
            if (c.A == 0)
                return null;
            return this.canvas.CreateSolidBrush(fillStyle.Color);
        }

        private static Vector2 ToVector2(FloatPoint point)
        {
            return new Vector2(point.X, point.Y);
        }

        /// <summary>
        /// Recognizes an axis-aligned rectangle given as four points in either winding, starting
        /// with a vertical or a horizontal edge. For example, (0,0),(0,10),(20,10),(20,0) matches
        /// the first test and gives (0,0,20,10). Any other point count, including a closed fifth
        /// point, returns false.
        /// </summary>
        private static bool TryGetRectangle(PointF[] polyLine, out RectangleF rect)
        {
            rect = RectangleF.Empty;
            if (polyLine == null)
                return false;
            switch (polyLine.Length)
            {
                case 4:
                    if (polyLine[0].X == polyLine[1].X && polyLine[2].X == polyLine[3].X && polyLine[0].Y == polyLine[3].Y && polyLine[1].Y == polyLine[2].Y)
                    {
                        rect = new RectangleF(Math.Min(polyLine[0].X, polyLine[2].X), Math.Min(polyLine[0].Y, polyLine[1].Y), Math.Abs(polyLine[0].X - polyLine[2].X), Math.Abs(polyLine[0].Y - polyLine[1].Y));
                        return true;
                    }
                    else if (polyLine[0].X == polyLine[3].X && polyLine[1].X == polyLine[2].X && polyLine[0].Y == polyLine[1].Y && polyLine[2].Y == polyLine[3].Y)
                    {
                        rect = new RectangleF(Math.Min(polyLine[0].X, polyLine[1].X), Math.Min(polyLine[0].Y, polyLine[2].Y), Math.Abs(polyLine[0].X - polyLine[1].X), Math.Abs(polyLine[0].Y - polyLine[2].Y));
                        return true;
                    }
                    return false;
                default:
                    return false;
            }
        }
    }
}
