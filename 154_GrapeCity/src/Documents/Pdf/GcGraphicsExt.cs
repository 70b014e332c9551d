/*
 * Renders PDF annotation and form-field appearances onto a GcGraphics surface: cloudy and plain
 * borders, text markup, ink, free text, signature boxes, check boxes, combo, comb, list and text
 * boxes, push buttons, images, and lines with endings. Widget drawers call EnsureUprightText
 * first, which may rotate the transform and swap the bounds, and must finish with
 * RestoreUprightText using the matrix it returned. Text goes through ConfigureTextLayout or
 * ConfigureTextLayoutWithFont, which fit the font to the box when the size is zero or less. Line
 * endings are shared LineEnding instances looked up by style. Filled endings collect their shapes
 * in a clip path that DrawPdfLine cuts out of the line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.AcroForms;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Text;
using Color = System.Drawing.Color;
using PointF = System.Drawing.PointF;
using RectangleF = System.Drawing.RectangleF;
using SizeF = System.Drawing.SizeF;

namespace GrapeCity.Documents.Pdf
{
    /// <summary>
    /// Provides convenience methods for GcGraphics
    /// </summary>
    internal static class GcGraphicsExt
    {
        #region Utility

        /// <summary>
        /// Fallback font for layouts whose format or caller supplies none.
        /// </summary>
        internal static readonly Font DefaultFont = StandardFonts.Helvetica;

        /// <summary>
        /// Font size used when the requested size is zero or less and the text is not being fitted
        /// to its box.
        /// </summary>
        internal const float DefaultFontSize = 8;
        /// <summary>
        /// Side lengths of the icon that DrawIconBox places; the first sets its width and the
        /// second its height.
        /// </summary>
        private const float signedAnnotationSize = 16;
        private const float unsignedAnnotationSize = 16;
        /// <summary>
        /// Distances in DrawIconBox between the icon and the left and bottom edges of the area
        /// inside the border.
        /// </summary>
        private const float buttonMarginLeft = 8f;
        private const float buttonMarginBottom = 8f;
        /// <summary>
        /// Packed ARGB values for Color.FromArgb, used by DrawDropDownButton for its face,
        /// highlight, shadows and arrow. The unchecked cast is needed because these hex literals
        /// exceed int.MaxValue and so are typed as uint.
        /// </summary>
        internal const int LightGrayColor = unchecked((int)0xFFF0F0F0);
        internal const int WhiteColor = unchecked((int)0xFFFFFFFF);
        internal const int MidGrayColor = unchecked((int)0xFFA0A0A0);
        internal const int DimGrayColor = unchecked((int)0xFF696969);
        internal const int BlackColor = unchecked((int)0xFF000000);

        /// <summary>
        /// A constant for default border width.
        /// </summary>
        internal const int DefaultBorderWidth = 1;

        /// <summary>
        /// A constant for default icon size.
        /// </summary>
        internal const int DefaultIconSize = 16;

        /// <summary>
        /// Chooses the ArcSize flag for a clockwise arc around centre p1 from point v1 to point v2,
        /// by measuring the clockwise angle between them. Example: p1 (0,0), v1 (1,0), v2 (0,-1)
        /// gives angle1 0 and angle2 π/2. The difference -π/2 becomes 3π/2, which exceeds π, so
        /// Large is returned.
        /// </summary>
        static ArcSize GetArcSize(PointF p1, PointF v1, PointF v2)
        {
            // The Y difference is negated so that, on a surface whose Y grows downward, angles
            // grow counter-clockwise as seen. Atan2 returns -π..π, and negative results are moved
            // into 0..2π.
            double angle1 = Math.Atan2(p1.Y - v1.Y, v1.X - p1.X);
            if (angle1 < 0)
                angle1 = 2 * Math.PI + angle1;
            double angle2 = Math.Atan2(p1.Y - v2.Y, v2.X - p1.X);
            if (angle2 < 0)
                angle2 = 2 * Math.PI + angle2;
            // The difference is the clockwise sweep from v1 to v2, matching the clockwise sweep
            // direction the callers set on their arcs. A sweep of up to π is a small arc; anything
            // beyond it is a large one.
            double angle = angle1 - angle2;
            if (angle < 0)
                angle = 2 * Math.PI + angle;
            return FloatCompare.LE((float)angle, (float)Math.PI) ? ArcSize.Small : ArcSize.Large;
        }

        /// <summary>
        /// Rotates the drawing for a widget turned by 90, 180 or 270 degrees so its content reads
        /// upright, and returns the previous transform for RestoreUprightText. For any other
        /// orientation, including 0, it changes nothing and returns null. The rotation is by
        /// -orient degrees about the centre of bounds and is multiplied in front of the current
        /// transform, so it acts in the widget's own coordinates. For 90 and 270 the bounds are
        /// swapped about the same centre: (0,0,100,20) at 90 becomes (40,-40,20,100).
        /// </summary>
        static Matrix3x2? EnsureUprightText(GcGraphics gcGraphics, ref RectangleF bounds, float orient)
        {
            if (FloatCompare.EQ(orient, 90) ||
                FloatCompare.EQ(orient, 180) ||
                FloatCompare.EQ(orient, 270))
            {
                Vector2 center = new Vector2(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2);
                Matrix3x2 mat = Matrix3x2.CreateRotation(-orient * (float)(Math.PI / 180), center);
                if (!FloatCompare.EQ(orient, 180))
                    bounds = new RectangleF(center.X - bounds.Height / 2, center.Y - bounds.Width / 2, bounds.Height, bounds.Width);
                var m = gcGraphics.Transform;
                gcGraphics.Transform = mat * m;
                return m;
            }
            return null;
        }

        /// <summary>
        /// Undoes EnsureUprightText by putting back the transform it returned; a null value means
        /// nothing was rotated.
        /// </summary>
        static void RestoreUprightText(GcGraphics gcGraphics, Matrix3x2? m)
        {
            if (m != null)
                gcGraphics.Transform = m.Value;
        }

        /// <summary>
        /// Pushes a clip to bounds only when the laid-out content size differs from the box in
        /// either direction, and returns null otherwise. Callers wrap the result in a using block,
        /// which accepts null.
        /// </summary>
        static GcGraphics.Clip EnsureClip(GcGraphics gcGraphics, RectangleF bounds, float fieldWidth, float fieldHeight)
        {
            if (FloatCompare.NE(fieldWidth, bounds.Width) || FloatCompare.NE(fieldHeight, bounds.Height))
                return gcGraphics.PushClip(bounds);
            return null;
        }

        /// <summary>
        /// Passes the circle of radius rx around p1, and the ellipse given by center, b and h, to
        /// BitFlags.IntersectCircleEllipse. It keeps the first two result points and discards the
        /// other two outputs.
        /// </summary>
        static void FindIntersection(PointF p1, float rx, PointF center, float b, float h, out PointF p01, out PointF p02)
        {
            BitFlags.IntersectCircleEllipse(p1.X, p1.Y, rx, center.X, center.Y, b, h,
                out p01, out p02, out _, out _);
        }

        /// <summary>
        /// Draws a cloudy border for a rectangle or square annotation.
        /// </summary>
        /// <param name="g"></param>
        /// <param name="bounds"></param>
        /// <param name="intensity">a value between 0 and 2.</param>
        /// <param name="pen"></param>
        /// <param name="fillColor"></param>
        static public bool DrawCloudy(this GcGraphics g, RectangleF bounds, float intensity, Pen pen, Color fillColor)
        {
            // Returns false without drawing for an empty or inverted box, so the caller can fall
            // back to a plain shape, as DrawBorderEllipse does. A result of true means the cloud
            // was filled and stroked.
            if (FloatCompare.LE(bounds.Width, 0) || FloatCompare.LE(bounds.Height, 0))
                return false;

            // Intensity is capped at 2 but not floored. The bump diameter comes from
            // BorderEffect.CalculateCloudySize, and r1 is each bump's radius.
            intensity = Math.Min(intensity, 2);
            float arcSize = BorderEffect.CalculateCloudySize(intensity);
            float r1 = arcSize / 2;
            // A cloud needs room for its bumps: if one and a half radii exceed the longer side, no
            // cloud is drawn. Example: r1 = 10 on a 12 by 8 box gives 15 > 12, so the method
            // returns false.
            if (r1 * 1.5f > Math.Max(bounds.Width, bounds.Height))
                return false;

            // ch and cv are the semi-axes of the ellipse inscribed in bounds; the walk around the
            // cloud starts at the ellipse's leftmost point.
            float ch = bounds.Width / 2;
            float cv = bounds.Height / 2;
            PointF center = new PointF(bounds.X + ch, bounds.Y + cv);
            PointF firstPoint = new PointF(bounds.X, center.Y);

            List<ArcSegmentInfo> nodes = new List<ArcSegmentInfo>();
            // The first bump is centred on the start point, and its circle meets the ellipse
            // twice. After the swap, p2 (the smaller Y) is where the first arc ends and where the
            // walk continues from. p1 is only a provisional start, replaced when the ring closes.
            FindIntersection(firstPoint, r1, center, ch, cv, out var p1, out var p2);
            if (p1.Y < p2.Y)
                BitFlags.Swap(ref p1, ref p2);
            nodes.Add(new ArcSegmentInfo(firstPoint, p1, p2));

            // Walks around the ellipse placing points r1 apart that alternate between bump centres
            // and arc ends. Each ArcSegmentInfo holds a centre (Start), the point where its arc
            // begins (Mid, equal to the previous arc's end) and the point where it ends (End), so
            // consecutive arcs join without gaps. The only way out is the closing branch below.
            while (true)
            {
                var last = nodes[nodes.Count - 1];
                // A circle around the last arc end meets the ellipse at the previous centre and at
                // a new point. The check keeps the one that is not the previous centre, so the
                // walk keeps moving forward.
                FindIntersection(last.End, r1, center, ch, cv, out p1, out p2);
                if (FloatCompare.EQ(p2, last.Start))
                    p2 = p1;
                // When the new centre comes closer to the first centre than a bump diameter less
                // one unit, the ring is closed. The final arc ends where the new circle meets the
                // first circle, on the side farther from the ellipse centre so the join bulges
                // outward. The first node's start is moved to that same point so the figure closes
                // on it.
                float d = BitFlags.Distance(p2, firstPoint);
                if (d - arcSize < -1)
                {
                    int n = BitFlags.IntersectCircles(p2, r1, firstPoint, r1, out var p01, out var p02);
                    if (n == 2 && BitFlags.Distance(center, p02) > BitFlags.Distance(center, p01))
                        p01 = p02;
                    var node = new ArcSegmentInfo(p2, last.End, p01);
                    nodes[0].Mid = p01;
                    nodes.Add(node);
                    break;
                }

                // Otherwise the next arc end is where the circle around the new centre meets the
                // ellipse, again skipping the point the walk came from.
                FindIntersection(p2, r1, center, ch, cv, out var p11, out var p12);
                if (FloatCompare.EQ(p12, last.End))
                    p12 = p11;
                var b = new ArcSegmentInfo(p2, last.End, p12);
                nodes.Add(b);
            }

            // Builds one closed figure of clockwise arcs of radius r1, starting at the first arc's
            // start. GetArcSize decides for each arc whether it sweeps the short or the long way
            // around its centre.
            var path = g.CreatePath();
            path.BeginFigure(nodes[0].Mid);
            ArcSegment segment = new ArcSegment();
            segment.Size = new SizeF(r1, r1);
            segment.SweepDirection = SweepDirection.Clockwise;
            foreach (var n in nodes)
            {
                segment.Point = n.End;
                segment.ArcSize = GetArcSize(n.Start, n.Mid, n.End);
                path.AddArc(segment);
            }

            path.EndFigure(FigureEnd.Closed);

            // The fill is painted first so the stroke stays on top of it.
            if (fillColor.IsVisible())
                g.FillPath(path, fillColor);
            g.DrawPath(path, pen);

            path.Dispose();
            return true;
        }

        /// <summary>
        /// Draws a cloudy border along a polygon or polyline.
        /// </summary>
        internal static void DrawCloudyPolyline(this GcGraphics g, IList<PointF> points, bool isClosed, float intensity, Pen pen, Color fillColor)
        {
            // Draws bumps of diameter arcSize along each edge of a polygon or polyline in four
            // stages: merge collinear vertices into segments, place the bump centres at each
            // segment's ends, find where neighbouring corner bumps meet, then emit one path of
            // arcs. Intensity is capped at 2, as in DrawCloudy.
            intensity = Math.Min(intensity, 2);
            float arcSize = BorderEffect.CalculateCloudySize(intensity);
            float r1 = arcSize / 2;

            // At least two points are read here. p1 and p2 are the start and current end of the
            // segment being grown, and nn indexes the candidate next vertex.
            int pNum = points.Count;
            int n1 = pNum - 1;
            PointF p1 = points[0];
            PointF p2 = points[1];
            int nn = 1;
            List<LineSegmentInfo> nodes = new List<LineSegmentInfo>();
            // Walks the vertices once. For a closed shape the index wraps to 0 once, so the edge
            // back to the first point is also considered, and the loop ends on the following pass.
            // For an open shape it stops at the last vertex.
            while (true)
            {
                if (nn == 0)
                    break;
                if (nn < n1)
                {
                    nn++;
                }
                else
                {
                    if (!isClosed)
                        break;
                    nn = 0;
                }

                var p3 = points[nn];
                // A vertex on the line through the current segment just extends it, so straight
                // runs become one segment. Example: (0,0), (5,0), (10,0), (10,10) yields a first
                // segment from (0,0) to (10,0).
                if (BitFlags.IsCollinear(p1, p3, p2))
                {
                    p2 = p3;
                    continue;
                }

                // A turn ends the current segment and starts a new one at the corner.
                nodes.Add(new LineSegmentInfo(p1, p2, arcSize));
                p1 = p2;
                p2 = p3;
            }

            // The segment still open when the walk ends is added here.
            var nLast = new LineSegmentInfo(p1, p2, arcSize);
            nodes.Add(nLast);

            // For a closed shape, an extra segment back to the first origin is added when the last
            // end does not already coincide with it.
            if (isClosed)
            {
                var firstNode = nodes[0];
                if (!FloatCompare.EQ(p2.X, firstNode.Origin.X) || !FloatCompare.EQ(p2.Y, firstNode.Origin.Y))
                {
                    var t = new LineSegmentInfo(p2, firstNode.Origin, arcSize);
                    nodes.Add(t);
                }
            }

            // First pass: for every segment, decide the centres of its first and last bump
            // (StartJoin and EndJoin). Neighbours wrap around for closed shapes and are null at
            // the ends of an open one.
            int numNodes = nodes.Count;
            int n11 = numNodes - 1;
            nn = 0;
            for (; nn < numNodes; nn++)
            {
                LineSegmentInfo currentNode = nodes[nn];
                LineSegmentInfo prevNode = nn > 0 ? nodes[nn - 1] : isClosed ? nodes[n11] : null;
                LineSegmentInfo nextNode = nn < n11 ? nodes[nn + 1] : isClosed ? nodes[0] : null;

                float r0;
                // At the free start of an open line, the first bump is centred half a step along
                // the segment, its arc begins right at the vertex, and a whole step (r0 = arcSize)
                // is reserved. At a corner, the bump is centred on the vertex, its entry point is
                // found in the second pass, and only a radius is reserved.
                if (prevNode == null)
                {
                    currentNode.StartJoin = new LineJoin2()
                    {
                        Point = new PointF(currentNode.Origin.X + currentNode.OffsetX / 2, currentNode.Origin.Y + currentNode.OffsetY / 2),
                        StartPoint = currentNode.Origin,
                    };
                    r0 = arcSize;
                }
                else
                {
                    currentNode.StartJoin = new LineJoin2() { Point = currentNode.Origin };
                    r0 = r1;
                }

                // A radius is reserved at the far end when another segment follows; the free end
                // of an open line reserves nothing.
                float r2;
                if (nextNode == null)
                    r2 = 0;
                else
                    r2 = r1;

                // nCount is how many more whole steps fit between the reserved ends. Example:
                // length 100, arcSize 20, corners at both ends gives (100 - 10 - 10) / 20 = 4.
                // EndJoin then lies 1 + 4 steps, or 100 units, from StartJoin, exactly on the far
                // corner.
                float nCount = (currentNode.Length - r0 - r2) / arcSize;
                // Half a step or less leaves no room for another bump, so the segment uses one
                // join object for both ends. Later code compares the two references to recognise
                // this case.
                if (FloatCompare.LE(nCount, 0.5f))
                {
                    currentNode.EndJoin = currentNode.StartJoin;
                }
                else
                {
                    currentNode.EndJoin = new LineJoin2();
                    int nCount1 = (int)nCount;
                    currentNode.EndJoin.Point = new PointF(
                        currentNode.StartJoin.Point.X + currentNode.OffsetX + currentNode.OffsetX * nCount1,
                        currentNode.StartJoin.Point.Y + currentNode.OffsetY + currentNode.OffsetY * nCount1);

                    currentNode.EndJoin.StartPoint = new PointF(currentNode.EndJoin.Point.X - currentNode.OffsetX, currentNode.EndJoin.Point.Y - currentNode.OffsetY);
                }

                // With separate end bumps, the first bump's arc ends half a step forward and the
                // last bump's arc begins half a step back; the intermediate bumps attach at these
                // points.
                if (currentNode.StartJoin != currentNode.EndJoin)
                {
                    currentNode.StartJoin.EndPoint = new PointF(currentNode.StartJoin.Point.X + currentNode.OffsetX / 2, currentNode.StartJoin.Point.Y + currentNode.OffsetY / 2);
                    currentNode.EndJoin.StartPoint = new PointF(currentNode.EndJoin.Point.X - currentNode.OffsetX / 2, currentNode.EndJoin.Point.Y - currentNode.OffsetY / 2);
                }
            }

            // Second pass: every join whose entry point is still unknown sits at a corner, so a
            // previous segment exists. The open start already got its StartPoint in the first
            // pass, so prevNode is not null here. The entry point chosen is also stored as the
            // previous segment's exit point.
            nn = 0;
            for (; nn < numNodes; nn++)
            {
                LineSegmentInfo currentNode = nodes[nn];
                LineSegmentInfo prevNode = nn > 0 ? nodes[nn - 1] : isClosed ? nodes[n11] : null;
                if (!currentNode.StartJoin.StartPoint.HasValue)
                {
                    // A single intersection of the corner bump with the previous segment's last
                    // bump is used directly. With two, the one nearer a point set a bump diameter
                    // off the previous segment's end, via PerpendicularPoint, is taken. With none,
                    // the corner circle is cut with the previous segment's line and the hit nearer
                    // that segment's origin is used.
                    var n = BitFlags.IntersectCircles(currentNode.StartJoin.Point, r1, prevNode.EndJoin.Point, r1, out p1, out p2);
                    PointF pRes;
                    if (n == 1)
                        pRes = p1;
                    else if (n == 2)
                    {
                        PointF pF = prevNode.PerpendicularPoint(prevNode.Target, arcSize);
                        if (BitFlags.Distance(pF, p1) < BitFlags.Distance(pF, p2))
                            pRes = p1;
                        else
                            pRes = p2;
                    }
                    else
                    {
                        n = BitFlags.IntersectCircleLine(currentNode.StartJoin.Point, r1, prevNode.Origin, prevNode.Target, out p1, out p2);
                        if (BitFlags.Distance(prevNode.Origin, p1) < BitFlags.Distance(prevNode.Origin, p2))
                            pRes = p1;
                        else
                            pRes = p2;
                    }

                    currentNode.StartJoin.StartPoint = pRes;
                    prevNode.EndJoin.EndPoint = pRes;
                }
            }

            // For an open line the last bump needs an exit point, found by cutting its circle with
            // the line from the last vertex toward the perpendicular point fP. With no hit, the
            // exit is half a step past the bump centre; with one, that point; with two, the one
            // nearer fP.
            if (!isClosed)
            {
                var lastNode = nodes[numNodes - 1];
                var fP = lastNode.PerpendicularPoint(lastNode.Target, arcSize);
                int n = BitFlags.IntersectCircleLine(lastNode.EndJoin.Point, r1, lastNode.Target, fP, out var p0, out var res);
                PointF hP;
                if (n == 0)
                    hP = new PointF(lastNode.EndJoin.Point.X + lastNode.OffsetX / 2, lastNode.EndJoin.Point.Y + lastNode.OffsetY / 2);
                else if (n == 1)
                    hP = p0;
                else if (BitFlags.Distance(fP, p0) < BitFlags.Distance(fP, res))
                    hP = p0;
                else
                    hP = res;
                lastNode.EndJoin.EndPoint = hP;
            }

            // The path starts at the first join's entry point. The .Value reads rely on the two
            // passes above having filled in the entry and exit points.
            var path = g.CreatePath();
            path.BeginFigure(nodes[0].StartJoin.StartPoint.Value);

            ArcSegment segment = new ArcSegment();
            segment.Size = new SizeF(r1, r1);
            segment.SweepDirection = SweepDirection.Clockwise;
            // For each segment the path adds an arc around the first bump centre from its entry to
            // its exit point. If the ends are separate bumps, it then adds a small arc for each
            // intermediate centre and finally the arc around the last bump. r and r0 are the X and
            // Y halves of one step, not radii.
            foreach (var n in nodes)
            {
                float r = n.OffsetX / 2;
                float r0 = n.OffsetY / 2;

                segment.Point = n.StartJoin.EndPoint.Value;
                segment.ArcSize = GetArcSize(n.StartJoin.Point, n.StartJoin.StartPoint.Value, n.StartJoin.EndPoint.Value);
                path.AddArc(segment);
                if (n.StartJoin != n.EndJoin)
                {
                    var p = n.StartJoin.Point;
                    p2 = n.EndJoin.Point;
                    // Steps p along the segment one offset at a time. Because the first pass built
                    // EndJoin.Point as StartJoin.Point plus a whole number of offsets, p reaches
                    // it and the loop stops. Each intermediate bump runs from half a step behind
                    // its centre to half a step ahead, so Small is fixed. In the length-100
                    // example the intermediate centres sit at 20, 40, 60 and 80.
                    while (true)
                    {
                        p = new PointF(p.X + n.OffsetX, p.Y + n.OffsetY);
                        if (FloatCompare.EQ(p.X, p2.X) && FloatCompare.EQ(p.Y, p2.Y))
                            break;
                        var pr = new PointF(p.X + r, p.Y + r0);
                        segment.Point = pr;
                        segment.ArcSize = ArcSize.Small;
                        path.AddArc(segment);
                    }

                    // The last bump's arc ends at the exit point shared with the next segment, or
                    // at the free end's exit for an open line.
                    segment.Point = n.EndJoin.EndPoint.Value;
                    segment.ArcSize = GetArcSize(n.EndJoin.Point, n.EndJoin.StartPoint.Value, n.EndJoin.EndPoint.Value);
                    path.AddArc(segment);
                }
            }

            // Closed shapes close the figure and open ones leave it open. A visible fill goes
            // under the stroke.
            path.EndFigure(isClosed ? FigureEnd.Closed : FigureEnd.Open);

            if (fillColor.IsVisible())
                g.FillPath(path, fillColor);
            g.DrawPath(path, pen);
            path.Dispose();
        }

        /// <summary>
        /// Wrapper through which this class creates its paths; callers dispose the result.
        /// </summary>
        internal static IPath CreatePath(GcGraphics g)
        {
            return g.CreatePath();
        }

        #endregion Utility

        #region Text
        /// <summary>
        /// Prepares textLayout from a TextFormat and lays out text in a field of the given size.
        /// When the format's size is zero or less, sautosize is set and both dimensions are known,
        /// the text is fitted to the box by GeometryUtils.FitToBounds, starting from size 1.
        /// Otherwise a non-positive size falls back to DefaultFontSize and a normal layout runs.
        /// Tabs become eight spaces only in the fitted case.
        /// </summary>
        internal static void ConfigureTextLayout(
            TextLayout textLayout, float? fieldWidth, float? fieldHieght, TextFormat textFormat, string text, bool sautosize,
            TextAlignment horAlign, ParagraphAlignment vertAlign, bool wrap = false)
        {
            textLayout.WrapMode = wrap ? WrapMode.WordWrap : WrapMode.NoWrap;
            // CopyTo replaces the default format, so the font fallback and later size changes must
            // come after it.
            textFormat.CopyTo(textLayout.DefaultFormat);
            if (textLayout.DefaultFormat.Font == null)
                textLayout.DefaultFormat.Font = DefaultFont;
            textLayout.TextAlignment = horAlign;
            textLayout.ParagraphAlignment = vertAlign;
            textLayout.MaxWidth = fieldWidth;
            textLayout.MaxHeight = fieldHieght;
            if (textLayout.DefaultFormat.FontSize <= 0 & sautosize && fieldWidth.HasValue && fieldHieght.HasValue)
            {
                text = text.Replace("\t", "        ");
                textLayout.Append(text);
                // Starting size for the fit; the condition above tested the copied size, which is
                // zero or less here.
                textLayout.DefaultFormat.FontSize = 1;
                GeometryUtils.FitToBounds(textLayout);
            }
            else
            {
                textLayout.Append(text);
                // The size is set after Append; PerformLayout then measures the text at its final
                // size.
                if (textLayout.DefaultFormat.FontSize <= 0)
                    textLayout.DefaultFormat.FontSize = DefaultFontSize;
                textLayout.PerformLayout(true);
            }
        }

        /// <summary>
        /// Works like ConfigureTextLayout, but the font, size and colour are passed directly, and a
        /// null font means DefaultFont. Here the text is appended before the branch and tabs are
        /// left as they are. A non-positive fontSize, with autosize on and both dimensions known,
        /// fits the text to the box; otherwise it becomes DefaultFontSize.
        /// </summary>
        internal static void ConfigureTextLayoutWithFont(
            TextLayout textLayout, float? fieldWidth, float? fieldHieght, Font font, float fontSize, Color foreColor, string text, bool sautosize,
            TextAlignment horAlign, ParagraphAlignment vertAlign, bool wrap = false)
        {
            textLayout.WrapMode = wrap ? WrapMode.WordWrap : WrapMode.NoWrap;
            textLayout.MaxWidth = fieldWidth;
            textLayout.MaxHeight = fieldHieght;
            textLayout.TextAlignment = horAlign;
            textLayout.ParagraphAlignment = vertAlign;
            textLayout.DefaultFormat.Font = font == null ? DefaultFont : font;
            textLayout.DefaultFormat.ForeColor = foreColor;
            textLayout.Append(text);

            if (fontSize <= 0 & sautosize && fieldWidth.HasValue && fieldHieght.HasValue)
            {
                textLayout.DefaultFormat.FontSize = 1;
                GeometryUtils.FitToBounds(textLayout);
            }
            else
            {
                if (fontSize <= 0)
                    fontSize = DefaultFontSize;
                textLayout.DefaultFormat.FontSize = fontSize;
                textLayout.PerformLayout(true);
            }
        }

        /// <summary>
        /// Maps the PDF quadding value to a layout alignment: Centered to Center, RightJustified to
        /// Trailing, and every other value, including LeftJustified, to Leading.
        /// </summary>
        internal static TextAlignment ToTextAlignment(VariableTextJustification value)
        {
            switch (value)
            {
                case VariableTextJustification.Centered:
                    return TextAlignment.Center;
                case VariableTextJustification.RightJustified:
                    return TextAlignment.Trailing;
                default:
                    return TextAlignment.Leading;
            }
        }

        /// <summary>
        /// Draws wrapped, top-aligned text at the top-left of bounds. Because autosize is on, a
        /// fontSize of zero or less is fitted to the box, while a positive size is used as given.
        /// </summary>
        internal static void DrawJustifiedText(this GcGraphics g, string text, RectangleF bounds, VariableTextJustification justification, Font font, float fontSize, Color foreColor)
        {
            var textLayout = g.CreateTextLayout();
            ConfigureTextLayoutWithFont(textLayout, bounds.Width, bounds.Height, font, fontSize, foreColor, text, true, ToTextAlignment(justification), ParagraphAlignment.Near, true);
            g.DrawTextLayout(textLayout, bounds.Location);
        }
        #endregion

        #region app

        /// <summary>
        /// Draws text markup annotation (highlight, underline, strikeout or squiggly).
        /// </summary>
        /// <param name="g">
        /// The <see cref="GcGraphics"/> object to draw on.
        /// </param>
        /// <param name="highlightRects">
        /// Rectangles of annotation.
        /// </param>
        /// <param name="left">
        /// Left edge coordinate relative to the baseline.
        /// </param>
        /// <param name="bottom">
        /// Bottom edge coordinate relative to the baseline.
        /// </param>
        /// <param name="matrix">
        /// Coordinate matrix from quadpoints to AP space.
        /// </param>
        /// <param name="type">
        /// Type of annotation.
        /// </param>
        /// <param name="color">
        /// Color of annotation.
        /// </param>
        /// <param name="bm">
        /// Blend mode to use, if supported.
        /// </param>
        internal static void DrawTextMarkup(this GcGraphics g, IEnumerable<Quadrilateral> highlightRects, float left, float bottom, Matrix3x2 matrix, TextMarkupType type, Color color, BlendMode? bm)
        {
            // The transform and blend mode are saved so they can be restored after the loop. The
            // blend mode is switched only when the surface supports the requested one; otherwise
            // oldBlendMode stays null and nothing is restored.
            var savedTransform = g.Transform;
            BlendMode? oldBlendMode = null;
            if (bm != null && g.IsBlendModeSupported(bm.Value))
            {
                oldBlendMode = g.BlendMode;
                g.BlendMode = bm.Value;
            }

            // Each quadrilateral is shifted by left and bottom, then decomposed into a centre,
            // size, angle and matrix. The drawing matrix chains that matrix, the
            // quad-to-appearance matrix and the saved transform. Every mark below is drawn in a
            // local frame spanning ±width/2 by ±height/2, which that chain maps onto the quad.
            foreach (var q in highlightRects)
            {
                q.Offset(left, bottom);
                PointF center;
                SizeF size;
                float angle;
                Matrix3x2 matrix3;
                DocumentUtilities.DecomposeQuad(q, out center, out size, out angle, out matrix3);

                var mat = Matrix3x2.Multiply(Matrix3x2.Multiply(matrix3, matrix), savedTransform);
                g.SetTransformInternal(mat);
                switch (type)
                {
                    case TextMarkupType.StrikeOut:
                        {
                            var y_off = (size.Height * 0.6f) - (size.Height / 2);
                            var d = size.Height * 0.088f;
                            g.DrawLine(-(size.Width / 2), y_off, (size.Width / 2), y_off, color, d, DashStyle.Solid);
                        }
                        break;
                    // Underline: the same thickness, 0.35 of the height off the centre toward +Y.
                    // For height 10 it lies 3.5 from the centre, 1.5 inside the edge.
                    case TextMarkupType.Underline:
                        {
                            var y_off = (size.Height * 0.85f) - (size.Height / 2);
                            var d = size.Height * 0.088f;
                            g.DrawLine(-(size.Width / 2), y_off, (size.Width / 2), y_off, color, d, DashStyle.Solid);
                        }
                        break;
                    // Squiggly: a zigzag clipped to the quad. The stroke width d is 5% of the
                    // height, and each tooth is 2.5·d wide and equally tall, starting half a
                    // stroke inside the +Y edge. For height 10, d = 0.5, the teeth are 1.25 by
                    // 1.25 and the first point is at y = 4.75.
                    case TextMarkupType.Squiggly:
                        IClipRegion clip = g.CreateClipRegion(new RectangleF(-(size.Width / 2), -(size.Height / 2), size.Width, size.Height));
                        try
                        {
                            g.PushClip(clip);
                            var d = size.Height * 0.05f;
                            var stepX = d * 2.5f;
                            IPath path = CreatePath(g);

                            try
                            {
                                float x = -(size.Width / 2);
                                float y = size.Height / 2 - d / 2;
                                int y_dir = -1;
                                path.BeginFigure(new PointF(x, y));
                                do
                                {
                                    x += stepX;
                                    y += y_dir * stepX;
                                    y_dir = -y_dir;
                                    path.AddLine(new PointF(x, y));
                                }
                                while (stepX > 0 && x < size.Width / 2);
                                path.EndFigure(FigureEnd.Open);
                                g.DrawPath(path, color, d, DashStyle.Solid);
                            }
                            finally
                            {
                                if (path != null)
                                    path.Dispose();
                            }
                            g.PopClip(clip);
                        }
                        finally
                        {
                            if (clip != null)
                                clip.Dispose();
                        }
                        break;
                    // Highlight and any other type: a filled band whose left and right ends bulge
                    // outward by half the height through quadratic curves.
                    default:
                        {
                            using (IPath path = CreatePath(g))
                            {
                                float w = size.Width / 2;
                                float h = size.Height / 2;
                                path.BeginFigure(new PointF(-w, h));
                                path.AddQuadraticBezier(new PointF(-w - h / 2, 0), new PointF(-w, -h));
                                path.AddLine(new PointF(w, -h));
                                path.AddQuadraticBezier(new PointF(w + h / 2, 0), new PointF(w, h));
                                path.EndFigure(FigureEnd.Closed);
                                path.Close();
                                g.FillPath(path, color);
                            }
                        }
                        break;
                }
            }
            // Restores the transform and blend mode saved before the loop.
            g.Transform = savedTransform;
            if (oldBlendMode != null)
                g.BlendMode = oldBlendMode.Value;
        }

        /// <summary>
        /// Draws an ellipse with a border, optionally with a cloudy border effect.
        /// </summary>
        internal static void DrawBorderEllipse(this GcGraphics g, RectangleF bounds, Offsets? borderOffsets, Color borderColor, Color fillColor, float borderWidth, float[] dashPattern, BorderEffect be)
        {
            // With a border effect, bounds are only narrowed by borderOffsets, with no half-border
            // inset, before the cloud is tried. A cloudy effect with nonzero intensity that
            // DrawCloudy accepts ends the call. Every other case, including a box too small for
            // bumps, falls through to the plain ellipse.
            if (be != null && be.Type != BorderEffectType.None)
            {
                var size = bounds;
                if (borderOffsets != null)
                {
                    var borderOff = borderOffsets.Value;
                    size.X += borderOff.Left;
                    size.Y += borderOff.Top;

                    size.Width -= borderOff.Left + borderOff.Right;
                    size.Height -= borderOff.Top + borderOff.Bottom;
                }

                if (be.Type == BorderEffectType.Cloudy && FloatCompare.NE(be.Intensity, 0))
                {
                    var intensity = Math.Min(be.Intensity, 2);
                    var pen = new Pen(borderColor, borderWidth);
                    pen.DashPattern = DocumentUtilities.DivideValues(dashPattern, borderWidth);
                    pen.LineCap = PenLineCap.Flat;
                    if (DrawCloudy(g, size, intensity, pen, fillColor))
                        return;
                }
            }

            // Plain ellipse: explicit offsets take priority. Without them, the box shrinks by half
            // the border width on each side so the stroke, centred on the outline, stays inside
            // bounds. Example: 100 by 50 with width 4 becomes 96 by 46, moved in by 2.
            if (borderOffsets != null)
            {
                var borderOff = borderOffsets.Value;
                bounds.X += borderOff.Left;
                bounds.Y += borderOff.Top;

                bounds.Width -= borderOff.Left + borderOff.Right;
                bounds.Height -= borderOff.Top + borderOff.Bottom;
            }
            else
            {
                float halfBorderWidth = borderWidth / 2;
                bounds.Inflate(-halfBorderWidth, -halfBorderWidth);
            }

            if (fillColor.IsVisible())
                g.FillEllipse(bounds, fillColor);
            // A zero width still draws the outline; only a negative width or an invisible colour
            // skips it.
            if ((borderWidth >= 0) && borderColor.IsVisible())
            {
                var pen = new Pen(borderColor, borderWidth);
                pen.DashPattern = DocumentUtilities.DivideValues(dashPattern, borderWidth);
                pen.LineCap = PenLineCap.Flat;
                g.DrawEllipse(bounds, pen);
            }
        }

        /// <summary>
        /// Draws a rectangle with a border, optionally with a border effect.
        /// </summary>
        internal static void DrawBorderRectangle(this GcGraphics g, RectangleF bounds, Offsets? borderOffsets, Color borderColor, Color fillColor, float borderWidth, float[] dashPattern, BorderEffect be)
        {
            // Without an effect, the same inset rules as in DrawBorderEllipse apply, then a
            // rectangle is filled and stroked.
            if (be == null || be.Type == BorderEffectType.None)
            {
                if (borderOffsets != null)
                {
                    var borderOff = borderOffsets.Value;
                    bounds.X += borderOff.Left;
                    bounds.Y += borderOff.Top;

                    bounds.Width -= borderOff.Left + borderOff.Right;
                    bounds.Height -= borderOff.Top + borderOff.Bottom;
                }
                else
                {
                    float halfBorderWidth = borderWidth / 2;
                    bounds.Inflate(-halfBorderWidth, -halfBorderWidth);
                }

                if (fillColor.IsVisible())
                    g.FillRectangle(bounds, fillColor);
                if (borderWidth >= 0 && borderColor.IsVisible())
                {
                    var pen = new Pen(borderColor, borderWidth);
                    pen.DashPattern = DocumentUtilities.DivideValues(dashPattern, borderWidth);
                    pen.LineCap = PenLineCap.Flat;
                    g.DrawRectangle(bounds, pen);
                }
            }
            else // border effect (style)
            {
                // With any effect type, the rectangle is narrowed by the offsets but not inset by
                // half the border. It becomes four corners, starting bottom-left, for
                // DrawBorderPolyline, which draws a cloud for nonzero intensity and a plain closed
                // polygon otherwise.
                PointF[] rectPoints;
                if (borderOffsets != null)
                {
                    var borderOff = borderOffsets.Value;
                    bounds.X += borderOff.Left;
                    bounds.Y += borderOff.Top;

                    bounds.Width -= borderOff.Left + borderOff.Right;
                    bounds.Height -= borderOff.Top + borderOff.Bottom;
                }

                rectPoints = new PointF[4];
                rectPoints[0] = new PointF(bounds.Left, bounds.Bottom);
                rectPoints[1] = new PointF(bounds.Left, bounds.Top);
                rectPoints[2] = new PointF(bounds.Right, bounds.Top);
                rectPoints[3] = new PointF(bounds.Right, bounds.Bottom);
                DrawBorderPolyline(g, rectPoints, 0, 0, borderColor, fillColor, borderWidth, dashPattern, be);
            }
        }

        /// <summary>
        /// The check, cross and circle variants all delegate to the icon's own Draw, with black as
        /// the first colour and the requested colour as the second.
        /// </summary>
        internal static void DrawCheckIcon(this GcGraphics g, AnnotationIconMetrics icon, RectangleF bounds, Color color, float borderWidth)
        {
            icon.Draw(g, bounds, Color.Black, color, borderWidth);
        }

        internal static void DrawCrossIcon(this GcGraphics g, AnnotationIconMetrics icon, RectangleF bounds, Color color, float borderWidth)
        {
            icon.Draw(g, bounds, Color.Black, color, borderWidth);
        }

        internal static void DrawCircleIcon(this GcGraphics g, AnnotationIconMetrics icon, RectangleF bounds, Color color, float borderWidth)
        {
            icon.Draw(g, bounds, Color.Black, color, borderWidth);
        }

        /// <summary>
        /// Draws ink strokes, smoothing strokes of more than two points with Bezier curves.
        /// </summary>
        internal static void DrawInk(this GcGraphics g, IEnumerable<IReadOnlyList<PointF>> inkList, float offsetX, float offsetY, Color color, float lineWidth, float[] dashPattern)
        {
            // Shifts every stroke point by the offsets before it enters the path.
            PointF Offset(PointF pt) => new PointF(pt.X + offsetX, pt.Y + offsetY);

            using (IPath path = CreatePath(g))
            {
                foreach (var points in inkList)
                {
                    // Strokes that are null or have fewer than two points are skipped; two points
                    // make a straight line.
                    if (points == null || points.Count < 2)
                        continue;
                    if (points.Count == 2)
                    {
                        path.BeginFigure(Offset(points[0]));
                        path.AddLine(Offset(points[1]));
                        path.EndFigure(FigureEnd.Open);
                    }
                    else
                    {
                        // Longer strokes become a smooth curve. The list from CreateBezierPoints
                        // is read as a start point followed by groups of three (two controls and
                        // an end), one cubic Bezier per group.
                        IList<PointF> bezierPoints = DocumentUtilities.CreateBezierPoints(points, 0.5f);
                        path.BeginFigure(Offset(bezierPoints[0]));
                        for (int i = 1; i < bezierPoints.Count; i += 3)
                            path.AddBezier(Offset(bezierPoints[i]), Offset(bezierPoints[i + 1]), Offset(bezierPoints[i + 2]));
                        path.EndFigure(FigureEnd.Open);
                    }
                }
                // All strokes share one path and one pen, so a single DrawPath call strokes them
                // together.
                path.Close();
                var pen = new Pen(color, lineWidth);
                pen.DashPattern = DocumentUtilities.DivideValues(dashPattern, lineWidth);
                g.DrawPath(path, pen);
            }
        }

        /// <summary>
        /// Draws a border frame transformed by the specified matrix.
        /// </summary>
        internal static void DrawBorderFrame(this GcGraphics g, RectangleF bounds, Matrix3x2 matrix, Border border)
        {
            // Each corner goes through the matrix separately rather than the rectangle as a whole,
            // so rotated or skewed frames keep their shape. Underline draws only the bottom edge.
            var style = border.Style;
            if (style == BorderStyle.Underline)
            {
                using (IPath path = CreatePath(g))
                {
                    path.BeginFigure(GrapeCity.Documents.Drawing.Extensions.Transform(matrix, bounds.Left, bounds.Bottom));
                    path.AddLine(GrapeCity.Documents.Drawing.Extensions.Transform(matrix, bounds.Right, bounds.Bottom));
                    path.EndFigure(FigureEnd.Open);
                    g.DrawPath(path, border.Color, border.Width, DashStyle.Solid);
                }
            }
            else
            {
                using (IPath path = CreatePath(g))
                {
                    path.BeginFigure(GrapeCity.Documents.Drawing.Extensions.Transform(matrix, bounds.Left, bounds.Top));
                    path.AddLine(GrapeCity.Documents.Drawing.Extensions.Transform(matrix, bounds.Right, bounds.Top));
                    path.AddLine(GrapeCity.Documents.Drawing.Extensions.Transform(matrix, bounds.Right, bounds.Bottom));
                    path.AddLine(GrapeCity.Documents.Drawing.Extensions.Transform(matrix, bounds.Left, bounds.Bottom));
                    path.EndFigure(FigureEnd.Closed);
                    // Dashed frames use the border's dash pattern passed through
                    // DocumentUtilities.DivideValues with the width. The early return still
                    // disposes the path through the using block. Every other style is solid.
                    if (style == BorderStyle.Dashed)
                    {
                        g.DrawPath(path, border.Color, border.Width, DocumentUtilities.DivideValues(border.DashPattern, border.Width));
                        return;
                    }
                    g.DrawPath(path, border.Color, border.Width, DashStyle.Solid);
                }
            }
        }

        /// <summary>
        /// Draws a closed polygon border, optionally with a cloudy border effect.
        /// </summary>
        internal static void DrawBorderPolyline(this GcGraphics g, IReadOnlyList<PointF> points, float offsetX, float offsetY, Color borderColor, Color fillColor, float borderWidth, float[] dashPattern, BorderEffect be)
        {
            // Adds offsetX and offsetY to each point before drawing.
            PointF Offset(PointF pt) => new PointF(pt.X + offsetX, pt.Y + offsetY);

            // Fewer than two points draw nothing.
            if (points == null || points.Count <= 1)
                return;

            // Any effect type other than None with nonzero intensity is drawn as a closed cloud.
            // The points are copied with the shift applied because DrawCloudyPolyline takes no
            // offsets.
            if (be != null && be.Type != BorderEffectType.None && FloatCompare.NE(be.Intensity, 0))
            {
                float intensity = Math.Min(2, be.Intensity);
                var shifted = new PointF[points.Count];
                for (int i = 0; i < shifted.Length; i++)
                    shifted[i] = Offset(points[i]);
                var pen = new Pen(borderColor, borderWidth);
                pen.DashPattern = DocumentUtilities.DivideValues(dashPattern, borderWidth);
                pen.LineCap = PenLineCap.Flat;
                DrawCloudyPolyline(g, shifted, true, intensity, pen, fillColor);
                return;
            }

            // Otherwise, a closed polygon is drawn through the shifted points, filled if the
            // colour is visible and then stroked with flat caps.
            using (IPath path = CreatePath(g))
            {
                path.BeginFigure(Offset(points[0]));
                for (int i = 1; i < points.Count; i++)
                    path.AddLine(Offset(points[i]));
                path.EndFigure(FigureEnd.Closed);
                if (fillColor.IsVisible())
                    g.FillPath(path, fillColor);
                var pen = new Pen(borderColor, borderWidth);
                pen.DashPattern = DocumentUtilities.DivideValues(dashPattern, borderWidth);
                pen.LineCap = PenLineCap.Flat;
                g.DrawPath(path, pen);
            }
        }

        /// <summary>
        /// Draws a free text field with optional callout line.
        /// </summary>
        internal static void DrawTextField(this GcGraphics g, RectangleF bounds, DefaultAppearance appearance, float opacity, Color backColor, Offsets? borderOffsets, float borderWidth, float[] dashPattern, VariableTextJustification justification, IReadOnlyList<PointF> calloutLine, LineEndingStyle lineEnding, string text, string richText, string defaultStyle, float rotation)
        {
            // The background is the back colour with the opacity applied. The text colour is
            // resolved from the default appearance, falling back to the standard font, size 0 (fit
            // to the box) and black, then given the same opacity. The pen for the border and
            // callout uses this text colour.
            Color fillColor = DocumentUtilities.WithAlpha(opacity, backColor);
            appearance.ResolveWithFallback(out Font font, out float fontSize, out Color foreColor, AppearanceRendererBase.StandardFont, 0, Color.Black, true);
            foreColor = DocumentUtilities.WithAlpha(opacity, foreColor);
            var pen = new Pen(foreColor, borderWidth) { DashPattern = DocumentUtilities.DivideValues(dashPattern, borderWidth) };

            var rect = bounds;
            if (borderOffsets != null)
            {
                var borderOff = borderOffsets.Value;
                rect.X += borderOff.Left;
                rect.Y += borderOff.Top;
                rect.Width -= borderOff.Left + borderOff.Right;
                rect.Height -= borderOff.Top + borderOff.Bottom;
            }

            // Visibility is tested on the original back colour. The border is inset by half its
            // width so it stays inside the box.
            if (backColor.IsVisible())
                g.FillRectangle(rect, fillColor);
            if (borderWidth > 0)
                g.DrawRectangle(RectangleF.Inflate(rect, -borderWidth / 2, -borderWidth / 2), pen);

            // Text is inset by twice the border width horizontally, and vertically by twice the
            // width less one unit, or nothing when the width is at most 1. At 90 or 270 degrees
            // the axes swap because the box is turned. Example at 0 degrees with width 2: 4 units
            // are trimmed from each side horizontally and 2 vertically.
            float dx = 0;
            float dy;
            if (FloatCompare.LE(borderWidth, 1))
                dy = -borderWidth;
            else
                dy = -1;
            if (FloatCompare.EQ(rotation, 90) || FloatCompare.EQ(rotation, 270))
                BitFlags.Swap(ref dx, ref dy);

            var textRect = RectangleF.Inflate(rect, -(borderWidth + dx) * 2, -(borderWidth + dy) * 2);
            var matrix = EnsureUprightText(g, ref textRect, rotation);
            // Rich text, when present, replaces the plain text and is drawn through DrawFieldText
            // inside the upright box.
            if (!string.IsNullOrEmpty(richText))
                DrawFieldText(g, textRect, richText, defaultStyle);
            else
                DrawJustifiedText(g, text, textRect, justification, font, fontSize, foreColor);
            RestoreUprightText(g, matrix);

            // A callout is drawn only with a positive border and two or three points. Its start
            // gets the requested ending and its far end none, and endings are filled with the
            // background colour.
            if (borderWidth > 0 && calloutLine != null)
            {
                if (calloutLine.Count == 2 || calloutLine.Count == 3)
                    DrawPdfLine(g, calloutLine, borderWidth, foreColor, DocumentUtilities.DivideValues(dashPattern, borderWidth), lineEnding, LineEndingStyle.None, fillColor);
            }
        }

        /// <summary>
        /// Draws a signature box with the signer name and optional details.
        /// </summary>
        internal static void DrawSignatureBox(this GcGraphics g, RectangleF bounds, string name, string details, Font font, float fontSize, Color color, float borderWidth)
        {
            // The background is a gradient between two lightened tints of the colour. The text
            // area is inset by 3 units plus the border width.
            var brush = new LinearGradientBrush(GeometryUtils.Lighten(color, 0.8f), GeometryUtils.Lighten(color, 0.9f));
            g.FillRectangle(bounds, brush);

            var textBounds = bounds;
            textBounds.Inflate(-(3 + borderWidth), -(3 + borderWidth));

            var textLayout = g.CreateTextLayout();
            textLayout.ParagraphAlignment = ParagraphAlignment.Center;
            textLayout.TextAlignment = TextAlignment.Center;
            textLayout.WrapMode = WrapMode.NoWrap;
            textLayout.DefaultFormat.Font = font;
            textLayout.DefaultFormat.ForeColor = color;
            // The name is italic at the given size. Details, if any, go on a new line at size 8 in
            // a darker tint. FitToBounds then runs against the inset box's limits.
            textLayout.Append(name, new TextFormat(textLayout.DefaultFormat) { FontSize = fontSize, FontStyle = FontStyle.Italic });
            if (!string.IsNullOrEmpty(details))
            {
                textLayout.AppendLine();
                textLayout.Append(details, new TextFormat(textLayout.DefaultFormat) { FontSize = 8, ForeColor = GeometryUtils.Darken(color, 0.4f) });
            }
            textLayout.MaxWidth = textBounds.Width;
            textLayout.MaxHeight = textBounds.Height;
            GeometryUtils.FitToBounds(textLayout);
            g.DrawTextLayout(textLayout, textBounds.Location);

            // The border is drawn last, inset by half its width.
            if (borderWidth > 0)
                g.DrawRectangle(RectangleF.Inflate(bounds, -borderWidth / 2, -borderWidth / 2), color, borderWidth, DashStyle.Solid);
        }

        /// <summary>
        /// Draws a box with an icon in its lower left corner.
        /// </summary>
        internal static void DrawIconBox(this GcGraphics g, RectangleF bounds, Color borderColor, float borderWidth, Color backColor)
        {
            // The icon sits at a fixed size and margin from the lower-left corner of the area
            // inside the border. Example: bounds (0,0,100,50) with border 1 give an inner area
            // (1,1,98,48) and an icon at (9,25), 16 by 16.
            g.FillRectangle(bounds, backColor);
            var iconBounds = bounds;
            if (borderWidth > 0)
                iconBounds.Inflate(-borderWidth, -borderWidth);
            iconBounds = new RectangleF(iconBounds.Left + buttonMarginLeft, iconBounds.Bottom - buttonMarginBottom - signedAnnotationSize, signedAnnotationSize, unsignedAnnotationSize);
            AnnotationIconMetrics.SignatureIcon.Draw(g, iconBounds, Color.Transparent, Color.Transparent, 1f);
            // The border is drawn after the icon, inset by half its width.
            if (borderWidth > 0)
            {
                iconBounds = RectangleF.Inflate(bounds, -borderWidth / 2, -borderWidth / 2);
                g.DrawRectangle(iconBounds, borderColor, borderWidth, DashStyle.Solid);
            }
        }

        /// <summary>
        /// Draws a PDF page.
        /// </summary>
        public static void DrawPdfPage(this GcGraphics g, Page page, RectangleF bounds, bool drawAnnotations = true, bool drawFormFields = true, RenderingCache renderingCache = null, bool print = false, bool ignoreErrors = true)
        {
            page.Draw(g, bounds, drawAnnotations, drawFormFields, renderingCache, print, ignoreErrors);
        }

        /// <summary>
        /// Draws a CheckBox.
        /// </summary>
        public static void DrawCheckBox(this GcGraphics g, RectangleF bounds, bool value, Font font, float fontSize, Color foreColor, Color backColor, Border border, float orientation, string checkMark = null)
        {
            // Orientation 90, 180 or 270 rotates everything drawn up to RestoreUprightText at the
            // end, including the border.
            var matrix = EnsureUprightText(g, ref bounds, orientation);

            // An empty or null mark defaults to a check mark. The filled-circle mark switches the
            // background and border to round shapes.
            if (string.IsNullOrEmpty(checkMark))
                checkMark = "✓";

            if (checkMark == "●")
            {
                g.FillEllipse(bounds, backColor);
            }
            else
            {
                g.FillRectangle(bounds, backColor);
            }

            // Only a checked box draws its mark. The mark is centred in the rectangle from
            // GetOuterRectangle (or in bounds when there is no border) and uses ZapfDingbats when
            // no font is given. Autosize is on, so a size of zero or less fits the mark to that
            // rectangle.
            if (value)
            {
                var r = border == null ? bounds : border.GetOuterRectangle(g, bounds);

                if (font == null)
                    font = StandardFonts.ZapfDingbats;
                var textLayout = g.CreateTextLayout();
                ConfigureTextLayoutWithFont(textLayout, r.Width, r.Height, font, fontSize, foreColor, checkMark, true, TextAlignment.Center, ParagraphAlignment.Center);
                g.DrawTextLayout(textLayout, r.Location);
            }

            if (border != null)
            {
                if (checkMark == "●")
                {
                    border.DrawCircle(g, bounds, null);
                }
                else
                {
                    border.Draw(g, bounds, null);
                }
            }
            RestoreUprightText(g, matrix);
        }

        /// <summary>
        /// Passes orientation 0, which EnsureUprightText leaves unrotated; the other overloads
        /// without an orientation do the same.
        /// </summary>
        public static void DrawCheckBox(this GcGraphics g, RectangleF bounds, bool value, Font font, float fontSize, Color foreColor, Color backColor, Border border, string checkMark = null) =>
            DrawCheckBox(g, bounds, value, font, fontSize, foreColor, backColor, border, 0, checkMark);

        /// <summary>
        /// Draws a DropDownButton.
        /// </summary>
        public static void DrawDropDownButton(this GcGraphics g, RectangleF bounds)
        {
            // Draws a bevelled button: a light face, a white one-unit highlight along the top and
            // left, a dim gray outer shadow on the right and bottom, and a mid gray shadow one
            // unit inside that.
            Color lightGray = Color.FromArgb(LightGrayColor);
            g.FillRectangle(bounds, lightGray);

            Color white = Color.FromArgb(WhiteColor);
            //Rectangle white top
            var r = new RectangleF(bounds.X, bounds.Y, bounds.Width - 1, 1);
            g.FillRectangle(r, white);
            //Rectangle white left
            r = new RectangleF(bounds.X, bounds.Y, 1, bounds.Height - 1);
            g.FillRectangle(r, white);

            Color gray = Color.FromArgb(DimGrayColor);
            //Rectangle gray right
            r = new RectangleF(bounds.Right - 1, bounds.Y, 1, bounds.Height);
            g.FillRectangle(r, gray);
            //Rectangle gray bottom
            r = new RectangleF(bounds.X, bounds.Bottom - 1, bounds.Width, 1);
            g.FillRectangle(r, gray);

            Color darkGray = Color.FromArgb(MidGrayColor);
            //Rectangle dark gray right
            r = new RectangleF(bounds.Right - 2, bounds.Y + 1, 1, bounds.Height - 2);
            g.FillRectangle(r, darkGray);
            //Rectangle dark gray bottom
            r = new RectangleF(bounds.X + 1, bounds.Bottom - 2, bounds.Width - 2, 1);
            g.FillRectangle(r, darkGray);

            // The arrow is a triangle centred in the face minus the bevel. Its base is half the
            // face width, its height a quarter of it, and its apex points toward larger Y.
            // Example: a face 16 wide gives rd 13 wide, a base of 6.5 and a height of 3.25.
            RectangleF rd = new RectangleF(bounds.X + 1, bounds.Y + 1, bounds.Width - 3, bounds.Height - 3);
            float w = rd.Width / 2;
            float h = w / 2;
            PointF pD = new PointF(
                rd.X + rd.Width / 2,
                rd.Y + rd.Height / 2);
            using (var path = g.CreatePath())
            {
                //draw black triangle
                path.BeginFigure(pD.X - w / 2, pD.Y - h / 2);
                path.AddLine(pD.X + w / 2, pD.Y - h / 2);
                path.AddLine(pD.X, pD.Y + h / 2);
                path.EndFigure(FigureEnd.Closed);
                g.FillPath(path, Color.FromArgb(BlackColor));
            }
        }

        /// <summary>
        /// Draws a ComboBox.
        /// </summary>
        public static void DrawComboBox(this GcGraphics g, RectangleF bounds, string fieldText, TextFormat textFormat, Color backColor, Border border, bool required, float orientation, bool drawButton)
        {
            // Draws the current value as one left-aligned, vertically centred line, fitted to the
            // box when no size is set. A clip is added only when the laid-out content does not
            // match the text box size.
            var matrix = EnsureUprightText(g, ref bounds, orientation);

            g.FillRectangle(bounds, backColor);

            var r = border == null ? bounds : border.GetOuterRectangle(g, bounds);
            if (!string.IsNullOrEmpty(fieldText))
            {
                var textLayout = g.CreateTextLayout();
                ConfigureTextLayout(textLayout, r.Width, r.Height, textFormat, fieldText, true, TextAlignment.Leading, ParagraphAlignment.Center, false);
                using (EnsureClip(g, r, textLayout.ContentWidth, textLayout.ContentHeight))
                {
                    g.DrawTextLayout(textLayout, r.Location);
                }
            }
            // The button is 16 units wide at the right of the text box. It is drawn after the
            // text, so it covers any text beneath it.
            if (drawButton)
            {
                var btnRc = new RectangleF(r.Right - 16, r.Y, 16, r.Height);
                DrawDropDownButton(g, btnRc);
            }
            // Required fields pass red to the border; otherwise null is passed. The border is
            // drawn before the rotation is undone.
            border?.Draw(g, bounds, required ? Color.Red : (Color?)null);
            RestoreUprightText(g, matrix);
        }

        public static void DrawComboBox(this GcGraphics g, RectangleF bounds, string fieldText, TextFormat textFormat, Color backColor, Border border, bool required) =>
            DrawComboBox(g, bounds, fieldText, textFormat, backColor, border, required, 0, false);

        /// <summary>
        /// Draws a ComboBox.
        /// </summary>
        public static void DrawComboBox(this GcGraphics g, RectangleF bounds, string fieldText, Font font, float fontSize, Color foreColor, Color backColor, Border border, bool required, float orientation, bool drawButton)
        {
            // Builds a TextFormat with the size in graphic units and defers to the TextFormat
            // overload; the other font-based overloads follow the same pattern.
            var textFormat = new TextFormat()
            {
                Font = font,
                FontSize = fontSize,
                FontSizeInGraphicUnits = true,
                ForeColor = foreColor
            };
            DrawComboBox(g, bounds, fieldText, textFormat, backColor, border, required, orientation, drawButton);
        }

        public static void DrawComboBox(this GcGraphics g, RectangleF bounds, string fieldText, Font font, float fontSize, Color foreColor, Color backColor, Border border, bool required) =>
            DrawComboBox(g, bounds, fieldText, font, fontSize, foreColor, backColor, border, required, 0, false);

        /// <summary>
        /// Draws a ComboBox.
        /// </summary>
        public static void DrawComboBox(this GcGraphics g, RectangleF bounds, IList<ChoiceFieldItem> items, int selectedIndex, TextFormat textFormat, Color backColor, Border border, bool required, float orientation, bool drawButton)
        {
            // The selected item's text is shown. An empty list or an index out of range leaves the
            // text null, so only the box, the border and the optional button are drawn.
            string fieldText = null;
            if (items != null && items.Count > 0)
            {
                if (selectedIndex >= 0 && selectedIndex < items.Count)
                {
                    fieldText = items[selectedIndex].Text;
                }
                else
                {
                    fieldText = null;
                }
            }

            DrawComboBox(g, bounds, fieldText, textFormat, backColor, border, required, orientation, drawButton);
        }

        public static void DrawComboBox(this GcGraphics g, RectangleF bounds, IList<ChoiceFieldItem> items, int selectedIndex, TextFormat textFormat, Color backColor, Border border, bool required) =>
            DrawComboBox(g, bounds, items, selectedIndex, textFormat, backColor, border, required, 0, false);

        /// <summary>
        /// Draws a ComboBox.
        /// </summary>
        public static void DrawComboBox(this GcGraphics g, RectangleF bounds, IList<ChoiceFieldItem> items, int selectedIndex, Font font, float fontSize, Color foreColor, Color backColor, Border border, bool required, float orientation, bool drawButton)
        {
            var textFormat = new TextFormat()
            {
                Font = font,
                FontSize = fontSize,
                FontSizeInGraphicUnits = true,
                ForeColor = foreColor
            };
            DrawComboBox(g, bounds, items, selectedIndex, textFormat, backColor, border, required, orientation, drawButton);
        }

        public static void DrawComboBox(this GcGraphics g, RectangleF bounds, IList<ChoiceFieldItem> items, int selectedIndex, Font font, float fontSize, Color foreColor, Color backColor, Border border, bool required) =>
            DrawComboBox(g, bounds, items, selectedIndex, font, fontSize, foreColor, backColor, border, required, 0, false);

        /// <summary>
        /// Draws a Comb TextBox.
        /// </summary>
        public static void DrawCombTextBox(this GcGraphics g, RectangleF bounds, string text, int maxLen, TextFormat textFormat, Color backColor, Border border, VariableTextJustification justification, bool required, float orientation)
        {
            var matrix = EnsureUprightText(g, ref bounds, orientation);

            g.FillRectangle(bounds, backColor);

            var r = border == null ? bounds : border.GetOuterRectangle(g, bounds);

            // Each of the maxLen cells gets an equal share of the text box width.
            var cellWidth = r.Width / maxLen;

            if (!string.IsNullOrEmpty(text))
            {
                var textLayout = g.CreateTextLayout();

                textLayout.WrapMode = WrapMode.NoWrap;

                textFormat.CopyTo(textLayout.DefaultFormat);
                if (textLayout.DefaultFormat.Font == null)
                    textLayout.DefaultFormat.Font = DefaultFont;
                textLayout.ParagraphAlignment = ParagraphAlignment.Center;
                textLayout.TextAlignment = TextAlignment.Center;
                // Each character is laid out alone in a box one cell wide and the full height,
                // centred both ways.
                textLayout.MaxWidth = cellWidth;
                textLayout.MaxHeight = r.Height;

                var x = r.X;

                // When the text is shorter than maxLen, centring or right justification shifts the
                // start by whole cells, and integer division rounds the centred shift down.
                // Example: with maxLen 10 and 5 characters, centred text starts 2 cells in and
                // right-justified text 5 cells in.
                if (maxLen > text.Length)
                {
                    switch (justification)
                    {
                        case VariableTextJustification.Centered:
                            x += cellWidth * ((maxLen - text.Length) / 2);
                            break;
                        case VariableTextJustification.RightJustified:
                            x += cellWidth * (maxLen - text.Length);
                            break;
                    }
                }

                // Characters beyond maxLen are not drawn.
                for (int i = 0; (i < maxLen) && (i < text.Length); i++)
                {
                    textLayout.Clear();
                    textLayout.Append(new string(text[i], 1));
                    // With no size set, each character is fitted to its cell from scale and size
                    // 1. Both are reset for every character, so no fit starts from the previous
                    // character's result.
                    if (textFormat.FontSize <= 0)
                    {
                        textLayout.FontScaleFactor = 1;
                        textLayout.DefaultFormat.FontSize = 1;
                        GeometryUtils.FitToBounds(textLayout);
                    }
                    else
                    {
                        textLayout.PerformLayout(true);
                    }
                    g.DrawTextLayout(textLayout, new PointF(x, r.Y));
                    x += cellWidth;
                }
            }
            // maxLen - 1 separators go between the cells. They are positioned from the text box's
            // left edge but span the full bounds height, and the outer border follows.
            if (border != null)
            {
                Color? borderColor = required ? Color.Red : (Color?) null;
                var x = r.X + cellWidth;
                for (int i = 0; i < maxLen - 1; i++)
                {
                    border.DrawSeparator(g, x, bounds.Y, bounds.Height, borderColor);
                    x += cellWidth;
                }
                border.Draw(g, bounds, borderColor);
            }
            RestoreUprightText(g, matrix);
        }

        public static void DrawCombTextBox(this GcGraphics g, RectangleF bounds, string text, int maxLen, TextFormat textFormat, Color backColor, Border border, VariableTextJustification justification, bool required) =>
            DrawCombTextBox(g, bounds, text, maxLen, textFormat, backColor, border, justification, required, 0);

        /// <summary>
        /// Draws a Comb TextBox.
        /// </summary>
        public static void DrawCombTextBox(this GcGraphics g, RectangleF bounds, string text, int maxLen, Font font, float fontSize, Color foreColor, Color backColor, Border border, VariableTextJustification justification, bool required, float orientation)
        {
            var textFormat = new TextFormat()
            {
                Font = font,
                FontSize = fontSize,
                FontSizeInGraphicUnits = true,
                ForeColor = foreColor
            };

            DrawCombTextBox(g, bounds, text, maxLen, textFormat, backColor, border, justification, required, orientation);
        }

        public static void DrawCombTextBox(this GcGraphics g, RectangleF bounds, string text, int maxLen, Font font, float fontSize, Color foreColor, Color backColor, Border border, VariableTextJustification justification, bool required) =>
            DrawCombTextBox(g, bounds, text, maxLen, font, fontSize, foreColor, backColor, border, justification, required, 0);

        /// <summary>
        /// Draws a ListBox.
        /// </summary>
        public static void DrawListBox(this GcGraphics g, RectangleF bounds, IList<ChoiceFieldItem> items, int[] si, int topIndex, TextFormat textFormat, Color backColor, Border border, bool required, float orientation)
        {
            var matrix = EnsureUprightText(g, ref bounds, orientation);

            g.FillRectangle(bounds, backColor);

            // A null or empty list gets only the background and border.
            if (items != null && items.Count > 0)
            {
                // Text starts one unit in from the left of the text box.
                var outerRect = border == null ? bounds : border.GetOuterRectangle(g, bounds);
                var textBounds = new RectangleF(
                    outerRect.X + 1,
                    outerRect.Y,
                    outerRect.Width - 1,
                    outerRect.Height
                );

                // The first visible row index is clamped into 0..Count-1: 7 with five items
                // becomes 4, and -2 becomes 0.
                var topIndex1 = Math.Min(items.Count - 1, Math.Max(0, topIndex));

                List<string> itemTexts = new List<string>();
                for (int i = topIndex1; i < items.Count; i++)
                {
                    var item = items[i];
                    // Empty item texts become a space so the row still takes up a line height.
                    itemTexts.Add(string.IsNullOrEmpty(item.Text) ? " " : item.Text);
                }

                var textLayout = g.CreateTextLayout();
                textLayout.WrapMode = WrapMode.NoWrap;
                textFormat.CopyTo(textLayout.DefaultFormat);
                if (textLayout.DefaultFormat.Font == null)
                    textLayout.DefaultFormat.Font = DefaultFont;
                textLayout.ParagraphAlignment = ParagraphAlignment.Near;
                textLayout.TextAlignment = TextAlignment.Leading;
                textLayout.MaxWidth = textBounds.Width;
                // There is no height limit, so every row is measured at its natural height.
                textLayout.MaxHeight = null;
                // With no size set, each visible item is measured at size 12. The size is then
                // scaled by the smallest box-to-content width ratio so the widest item fits, and
                // it is never enlarged. Example: a widest item 240 wide in a 120-wide box gives
                // size 6.
                if (textFormat.FontSize <= 0)
                {
                    textLayout.DefaultFormat.FontSize = 12;
                    var ratio = 1f;
                    for (int i = 0; i < itemTexts.Count; i++)
                    {
                        textLayout.Clear();
                        textLayout.Append(itemTexts[i]);
                        textLayout.RecalculateGlyphs();
                        textLayout.PerformLayout(false);
                        float textWidth = textLayout.ContentWidth;
                        if (textWidth > textBounds.Width)
                        {
                            ratio = Math.Min(ratio, textBounds.Width / textWidth);
                        }
                    }
                    textLayout.DefaultFormat.FontSize = 12 * ratio;
                }

                var rowy = outerRect.Y;
                // Rows stack downward from the top, each as tall as its laid-out content, until
                // the next row would start at or below the bottom. si holds absolute item indexes.
                // A selected row gets a highlight band across the full width behind its text.
                for (int i = topIndex1; i < items.Count && rowy < textBounds.Bottom; i++)
                {
                    var text = itemTexts[i - topIndex1];
                    var selected = si != null && si.Contains(i);

                    textLayout.Clear();
                    textLayout.Append(text);
                    textLayout.RecalculateGlyphs();
                    textLayout.PerformLayout(false);
                    float height = textLayout.ContentHeight;

                    if (selected)
                        g.FillRectangle(
                            new RectangleF(
                                outerRect.X,
                                rowy,
                                outerRect.Width,
                                height
                            ),
                            Color.FromArgb(
                                unchecked((int)0xFF99C1DA)
                            )
                        );

                    g.DrawTextLayout(textLayout, new PointF(textBounds.X, rowy));

                    rowy += height;
                }
            }
            border?.Draw(g, bounds, required ? Color.Red : (Color?)null);
            RestoreUprightText(g, matrix);
        }

        public static void DrawListBox(this GcGraphics g, RectangleF bounds, IList<ChoiceFieldItem> items, int[] si, int topIndex, TextFormat textFormat, Color backColor, Border border, bool required) =>
            DrawListBox(g, bounds, items, si, topIndex, textFormat, backColor, border, required, 0);

        /// <summary>
        /// Draws a ListBox.
        /// </summary>
        public static void DrawListBox(this GcGraphics g, RectangleF bounds, IList<ChoiceFieldItem> items, int[] si, int topIndex, Font font, float fontSize, Color foreColor, Color backColor, Border border, bool required, float orientation)
        {
            var textFormat = new TextFormat()
            {
                Font = font,
                FontSize = fontSize,
                FontSizeInGraphicUnits = true,
                ForeColor = foreColor
            };

            DrawListBox(g, bounds, items, si, topIndex, textFormat, backColor, border, required, orientation);
        }

        public static void DrawListBox(this GcGraphics g, RectangleF bounds, IList<ChoiceFieldItem> items, int[] si, int topIndex, Font font, float fontSize, Color foreColor, Color backColor, Border border, bool required) =>
            DrawListBox(g, bounds, items, si, topIndex, font, fontSize, foreColor, backColor, border, required, 0);

        /// <summary>
        /// Draws a PushButton with Caption and Image relation.
        /// </summary>
        public static void DrawPushButton(this GcGraphics g, RectangleF bounds, string caption, object image, TextFormat textFormat, Color backColor, ImageScaleMode imageScaleMode, bool imageScaleProportional, PointF imageScalePosition, bool imageScaleIgnoreBorder, CaptionImageRelation captionImageRelation, Border border, float orientation)
        {
            var matrix = EnsureUprightText(g, ref bounds, orientation);

            g.FillRectangle(bounds, backColor);

            var outerRect = border == null ? bounds : border.GetOuterRectangle(g, bounds);
            // imageBounds is the whole widget when the image scale ignores the border, and
            // otherwise the rectangle from GetOuterRectangle.
            var imageBounds = imageScaleIgnoreBorder ? bounds : outerRect;

            // The local function reads imageBounds when it runs, so it uses the adjustments the
            // switch below makes.
            void DrawButtonImage() =>
                DrawImage(g, image, imageBounds, imageScaleMode, imageScaleProportional, imageScalePosition, imageScaleIgnoreBorder);

            // The caption is drawn alone when requested or when there is no image: centred, and
            // fitted if no size is set.
            if ((captionImageRelation == CaptionImageRelation.CaptionOnly) || (image == null))
            {
                if (!string.IsNullOrEmpty(caption))
                {
                    var textLayout = g.CreateTextLayout();
                    ConfigureTextLayout(textLayout, outerRect.Width, outerRect.Height, textFormat, caption, true, TextAlignment.Center, ParagraphAlignment.Center, false);
                    g.DrawTextLayout(textLayout, outerRect.Location);
                }
            }
            else if ((captionImageRelation == CaptionImageRelation.ImageOnly) || string.IsNullOrEmpty(caption))
            {
                // The image is drawn alone when requested or when the caption is empty.
                if (image != null)
                    DrawButtonImage();
            }
            else if (captionImageRelation == CaptionImageRelation.CaptionOverlaid)
            {
                // Overlaid: the image is drawn first, then the centred caption on top.
                DrawButtonImage();

                var textLayout = g.CreateTextLayout();
                ConfigureTextLayout(textLayout, outerRect.Width, outerRect.Height, textFormat, caption, true, TextAlignment.Center, ParagraphAlignment.Center, false);
                g.DrawTextLayout(textLayout, outerRect.Location);
            }
            else
            {
                // Side-by-side layouts measure the caption at its natural size, with no limits or
                // fitting. The caption is placed 2 units from the matching edge and centred on the
                // other axis, and the image area is trimmed to the space beside it.
                var textLayout = g.CreateTextLayout();
                ConfigureTextLayout(textLayout, null, null, textFormat, caption, false, TextAlignment.Leading, ParagraphAlignment.Near, false);
                var captionWidth = textLayout.ContentWidth;
                var captionHeight = textLayout.ContentHeight;
                var r = new RectangleF(0, 0, captionWidth, captionHeight);

                switch (captionImageRelation)
                {
                    // Example with imageBounds = outer (0,0,100,60) and a 40 by 12 caption: the
                    // caption lands at (30,2), its bottom is 14, and the image area becomes
                    // (0,14,100,46).
                    case CaptionImageRelation.CaptionAboveIcon:
                        r.Y = outerRect.Y + 2;
                        r.X = outerRect.X + (outerRect.Width - captionWidth) / 2;
                        imageBounds.Height -= r.Bottom - imageBounds.Y;
                        imageBounds.Y = r.Bottom;
                        break;
                    case CaptionImageRelation.CaptionAtLeft:
                        r.Y = outerRect.Y + (outerRect.Height - captionHeight) / 2;
                        r.X = outerRect.X + 2;
                        imageBounds.Width -= r.Right - imageBounds.X;
                        imageBounds.X = r.Right;
                        break;
                    case CaptionImageRelation.CaptionAtRight:
                        r.Y = outerRect.Y + (outerRect.Height - captionHeight) / 2;
                        r.X = outerRect.Right - 2 - captionWidth;
                        imageBounds.Width = r.Left - imageBounds.X;
                        break;
                    case CaptionImageRelation.CaptionBelowIcon:
                        r.Y = outerRect.Bottom - 2 - captionHeight;
                        r.X = outerRect.X + (outerRect.Width - captionWidth) / 2;
                        imageBounds.Height = r.Top - imageBounds.Y;
                        break;
                }

                DrawButtonImage();
                g.DrawTextLayout(textLayout, r.Location);
            }
            // The border is drawn over the image and caption, with no required-field colour.
            border?.Draw(g, bounds, null);
            RestoreUprightText(g, matrix);
        }

        public static void DrawPushButton(this GcGraphics g, RectangleF bounds, string caption, object image, TextFormat textFormat, Color backColor, ImageScale imageScale, CaptionImageRelation captionImageRelation, Border border, float orientation) => DrawPushButton(g, bounds, caption, image, textFormat, backColor,
            imageScale.Mode, imageScale.Proportional, imageScale.Position, imageScale.IgnoreBorder, captionImageRelation, border, orientation);

        public static void DrawPushButton(this GcGraphics g, RectangleF bounds, string caption, object image, TextFormat textFormat, Color backColor, ImageScale imageScale, CaptionImageRelation captionImageRelation, Border border) =>
            DrawPushButton(g, bounds, caption, image, textFormat, backColor, imageScale, captionImageRelation, border, 0);

        /// <summary>
        /// Draws a PushButton with Caption and Image relation.
        /// </summary>
        public static void DrawPushButton(this GcGraphics g, RectangleF bounds, string caption, object image, Font font, float fontSize, Color foreColor, Color backColor, ImageScaleMode imageScaleMode, bool imageScaleProportional, PointF imageScalePosition, bool imageScaleIgnoreBorder, CaptionImageRelation captionImageRelation, Border border, float orientation)
        {
            var textFormat = new TextFormat()
            {
                Font = font,
                FontSize = fontSize,
                FontSizeInGraphicUnits = true,
                ForeColor = foreColor
            };

            DrawPushButton(g, bounds, caption, image, textFormat, backColor, imageScaleMode, imageScaleProportional, imageScalePosition, imageScaleIgnoreBorder, captionImageRelation, border, orientation);
        }

        public static void DrawPushButton(this GcGraphics g, RectangleF bounds, string caption, object image, Font font, float fontSize, Color foreColor, Color backColor, ImageScale imageScale, CaptionImageRelation captionImageRelation, Border border, float orientation) => DrawPushButton(g, bounds, caption, image, font, fontSize, foreColor, backColor,
            imageScale.Mode, imageScale.Proportional, imageScale.Position, imageScale.IgnoreBorder, captionImageRelation, border, orientation);

        public static void DrawPushButton(this GcGraphics g, RectangleF bounds, string caption, object image, Font font, float fontSize, Color foreColor, Color backColor, ImageScale imageScale, CaptionImageRelation captionImageRelation, Border border) =>
            DrawPushButton(g, bounds, caption, image, font, fontSize, foreColor, backColor, imageScale, captionImageRelation, border, 0);

        /// <summary>
        /// Draws an image or form XObject scaled within the specified bounds.
        /// </summary>
        public static void DrawImage(this GcGraphics g, object image, RectangleF bounds, ImageScaleMode imageScaleMode,
            bool imageScaleProportional, PointF imageScalePosition, bool imageScaleIgnoreBorder)
        {
            // Nothing is drawn for an empty box, or for an object that is neither an IImage nor a
            // FormXObject.
            if (bounds.Width <= 0 || bounds.Height <= 0)
                return;
            SizeF sourceSize;
            FormXObject formXObject = null;
            IImage wImage = image as IImage;
            if (wImage != null)
            {
                sourceSize = g.GetImageSize(wImage);
            }
            else
            {
                // A form's size in PDF units of 1/72 inch is converted to the surface resolution:
                // a form 144 wide at resolution 96 counts as 192.
                formXObject = image as FormXObject;
                if (formXObject != null)
                    sourceSize = new SizeF(formXObject.Bounds.Width * g.Resolution / 72, formXObject.Bounds.Height * g.Resolution / 72);
                else
                    return;
            }

            SizeF iconSize = sourceSize;

            // Scale factors are set per axis. Always fits the box, Smaller only enlarges a smaller
            // image and Bigger only shrinks a larger one; otherwise the factor stays 1.
            var sx = 1f;
            if ((imageScaleMode == ImageScaleMode.Always) ||
                (iconSize.Width < bounds.Width && imageScaleMode == ImageScaleMode.Smaller) ||
                (iconSize.Width > bounds.Width && imageScaleMode == ImageScaleMode.Bigger))
            {
                sx = bounds.Width / iconSize.Width;
            }

            var sy = 1f;
            if ((imageScaleMode == ImageScaleMode.Always) ||
                (iconSize.Height < bounds.Height && imageScaleMode == ImageScaleMode.Smaller) ||
                (iconSize.Height > bounds.Height && imageScaleMode == ImageScaleMode.Bigger))
            {
                sy = bounds.Height / iconSize.Height;
            }

            SizeF size;
            // Proportional scaling uses the smaller factor for both axes. Example: a 200 by 100
            // image in a 100 by 100 box with Bigger gives sx 0.5 and sy 1, so the result is 100 by
            // 50; without proportion it would be 100 by 100.
            if (imageScaleProportional)
            {
                float s = Math.Min(sx, sy);
                size = new SizeF(iconSize.Width * s, iconSize.Height * s);
            }
            else
            {
                size = new SizeF(iconSize.Width * sx, iconSize.Height * sy);
            }

            // The position gives the image centre as fractions of the box, X from the left and Y
            // up from the bottom; (0.5, 0.5) centres the image.
            PointF pos = new PointF(
                bounds.X + (imageScalePosition.X * bounds.Width),
                bounds.Bottom - (imageScalePosition.Y * bounds.Height)
            );

            var imageBounds = new RectangleF(
                pos.X - size.Width / 2,
                pos.Y - size.Height / 2,
                size.Width,
                size.Height
            );

            // The image is pushed back inside the box one edge at a time. Left and top are applied
            // last, so an image larger than the box stays aligned to them. Example: an image 150
            // wide in a 100-wide box ends up flush with the left edge.
            if (imageBounds.Bottom > bounds.Bottom)
                imageBounds.Offset(0, bounds.Bottom - imageBounds.Bottom);

            if (imageBounds.Top < bounds.Top)
                imageBounds.Offset(0, bounds.Top - imageBounds.Top);

            if (imageBounds.Right > bounds.Right)
                imageBounds.Offset(bounds.Right - imageBounds.Right, 0);

            if (imageBounds.Left < bounds.Left)
                imageBounds.Offset(bounds.Left - imageBounds.Left, 0);
            if (wImage != null)
                g.DrawImage(wImage, imageBounds, bounds, ImageAlign.StretchImage, 1f);
            else if (formXObject != null)
            {
                EldeRaGraphics pdfGraphics = g as EldeRaGraphics;
                if (pdfGraphics != null)
                    pdfGraphics.DrawForm(formXObject, imageBounds, bounds, ImageAlign.StretchImage);
                else
                {
                    // On other surfaces the form is rendered through a matrix that scales its
                    // bounds to imageBounds and flips Y. Form y = 0 maps to the bottom of
                    // imageBounds, and y = form height maps to its top.
                    Matrix3x2 m = new Matrix3x2(imageBounds.Width / formXObject.Bounds.Width, 0, 0, -imageBounds.Height / formXObject.Bounds.Height, imageBounds.X, imageBounds.Y + (formXObject.Bounds.Height * imageBounds.Height / formXObject.Bounds.Height));
                    formXObject.Render(g, new RectangleF(0, 0, formXObject.Bounds.Width, formXObject.Bounds.Height), null, m, null, null, ErrorMode.Ignore);
                }
            }
        }

        public static void DrawImage(this GcGraphics g, object image, RectangleF bounds, ImageScale imageScale) =>
            DrawImage(g, image, bounds, imageScale.Mode, imageScale.Proportional, imageScale.Position, imageScale.IgnoreBorder);

        /// <summary>
        /// Draws an unsigned SignatureField.
        /// </summary>
        public static void DrawUnsignedSignature(this GcGraphics g, RectangleF bounds, TextFormat textFormat, Color backColor, Border border, float orientation)
        {
            var matrix = EnsureUprightText(g, ref bounds, orientation);

            g.FillRectangle(bounds, backColor);

            // The localized prompt from Strings.ClickToSign is centred in the box inset by 3
            // units, and fitted when no size is set.
            var textBounds = bounds;
            textBounds.Inflate(-3, -3);

            var textLayout = g.CreateTextLayout();
            ConfigureTextLayout(textLayout, textBounds.Width, textBounds.Height, textFormat, Strings.ClickToSign, true, TextAlignment.Center, ParagraphAlignment.Center, false);
            g.DrawTextLayout(textLayout, textBounds.Location);

            border?.Draw(g, bounds, null);
            RestoreUprightText(g, matrix);
        }

        public static void DrawUnsignedSignature(this GcGraphics g, RectangleF bounds, TextFormat textFormat, Color backColor, Border border) =>
            DrawUnsignedSignature(g, bounds, textFormat, backColor, border, 0);

        public static void DrawUnsignedSignature(this GcGraphics g, RectangleF bounds, Font font, float fontSize, Color foreColor, Color backColor, Border border, float orientation)
        {
            var textFormat = new TextFormat()
            {
                Font = font,
                FontSize = fontSize,
                FontSizeInGraphicUnits = true,
                ForeColor = foreColor
            };

            DrawUnsignedSignature(g, bounds, textFormat, backColor, border, orientation);
        }

        public static void DrawUnsignedSignature(this GcGraphics g, RectangleF bounds, Font font, float fontSize, Color foreColor, Color backColor, Border border) =>
            DrawUnsignedSignature(g, bounds, font, fontSize, foreColor, backColor, border, 0);

        /// <summary>
        /// Draws a TextField.
        /// </summary>
        public static void DrawTextBox(this GcGraphics g, RectangleF bounds, string text, bool multiLine, TextFormat textFormat, Color backColor, Border border, VariableTextJustification justification, bool required, float orientation)
        {
            var matrix = EnsureUprightText(g, ref bounds, orientation);

            g.FillRectangle(bounds, backColor);

            if (!string.IsNullOrEmpty(text))
            {
                var r = border == null ? bounds : border.GetOuterRectangle(g, bounds);
                var ta = ToTextAlignment(justification);
                var textLayout = g.CreateTextLayout();
                // Multi-line text wraps, starts at the top and is never fitted, so a size of zero
                // or less becomes 8. Single-line text does not wrap, is centred vertically and is
                // fitted to the box when no size is set.
                if (multiLine)
                {
                    ConfigureTextLayout(textLayout, r.Width, r.Height, textFormat, text, false, ta, ParagraphAlignment.Near, true);
                }
                else
                {
                    ConfigureTextLayout(textLayout, r.Width, r.Height, textFormat, text, true, ta, ParagraphAlignment.Center, false);
                }
                // A clip is added only when the laid-out content size differs from the text box.
                using (EnsureClip(g, r, textLayout.ContentWidth, textLayout.ContentHeight))
                {
                    g.DrawTextLayout(textLayout, r.Location);
                }
            }
            border?.Draw(g, bounds, required ? Color.Red : (Color?)null);
            RestoreUprightText(g, matrix);
        }

        public static void DrawTextBox(this GcGraphics g, RectangleF bounds, string text, bool multiLine, TextFormat textFormat, Color backColor, Border border, VariableTextJustification justification, bool required) => DrawTextBox(g, bounds, text, multiLine, textFormat, backColor, border, justification, required, 0);

        /// <summary>
        /// Draws a TextField.
        /// </summary>
        public static void DrawTextBox(this GcGraphics g, RectangleF bounds, string text, bool multiLine, Font font, float fontSize, Color foreColor, Color backColor, Border border, VariableTextJustification justification, bool required, float orientation)
        {
            var textFormat = new TextFormat()
            {
                Font = font,
                FontSize = fontSize,
                FontSizeInGraphicUnits = true,
                ForeColor = foreColor
            };
            DrawTextBox(g, bounds, text, multiLine, textFormat, backColor, border, justification, required, orientation);
        }

        public static void DrawTextBox(this GcGraphics g, RectangleF bounds, string text, bool multiLine, Font font, float fontSize, Color foreColor, Color backColor,
            Border border, VariableTextJustification justification, bool required) =>
            DrawTextBox(g, bounds, text, multiLine, font, fontSize, foreColor, backColor, border, justification, required, 0);

        /// <summary>
        /// Fills the box, draws the rich text as plain text, then draws the border, in red when the
        /// field is required.
        /// </summary>
        internal static void DrawFieldBox(this GcGraphics g, RectangleF bounds, string richText, string defaultStyle, Color backColor, Border border, bool required)
        {
            g.FillRectangle(bounds, backColor);
            DrawFieldText(g, bounds, richText, defaultStyle);
            border?.Draw(g, bounds, required ? Color.Red : (Color?)null);
        }

        internal static void DrawFieldText(this GcGraphics g, RectangleF bounds, string richText, string defaultStyle)
        {
            // Markup is reduced to plain text by HtmlToText, and an empty result draws nothing.
            // Otherwise the text is left-aligned in black in the standard font, and fitted to the
            // box because the size passed is 0.
            var str = DocumentUtilities.HtmlToText(richText);
            if (string.IsNullOrEmpty(str))
                return;
            DrawJustifiedText(g, str, bounds, VariableTextJustification.LeftJustified, AppearanceRendererBase.StandardFont, 0, Color.Black);
        }

        /// <summary>
        /// Draws SingleLine annotations
        /// </summary>
        public static void DrawPdfLine(this GcGraphics g, IReadOnlyList<PointF> points, float lineWidth, Color lineColor, float[] lineDashPattern, LineEndingStyle lineStartStyle, LineEndingStyle lineEndStyle, Color lineEndingsFillColor)
        {
            IPath p = null;
            Pen pen = new Pen(lineColor, lineWidth) { DashPattern = lineDashPattern };

            // Endings are drawn before the line. The start ending points from the first point
            // toward the second, and the end ending from the last point toward the one before it,
            // so at least two points are needed. Styles without a shape return null and draw
            // nothing; filled endings add their outlines to p.
            var x = LineEnding.ForStyle(lineStartStyle);
            if (x != null) x.Draw(g, points[0], points[1], pen, lineStartStyle, lineEndingsFillColor, ref p);

            x = LineEnding.ForStyle(lineEndStyle);
            if (x != null) x.Draw(g, points[points.Count - 1], points[points.Count - 2], pen, lineEndStyle, lineEndingsFillColor, ref p);

            IClipRegion region = null;
            // If any ending was filled, the clip is built from the points' bounding box, grown by
            // the ending size plus twice the line width, combined with the ending shapes under the
            // alternate (even-odd) rule. The line is then drawn everywhere except over the filled
            // endings.
            if (p != null)
            {
                var bound = DocumentUtilities.GetBoundingRect(points);
                var penWidth = DocumentUtilities.ScaleSize(lineWidth) + lineWidth * 2;

                bound.Inflate(penWidth, penWidth);
                p.AddRect(bound, FigureEnd.Closed);
                p.SetFillMode(FillMode.Alternate);
                p.Close();
                region = g.CreateClipRegion(p);

                g.PushClip(region);
            }

            using (IPath path = CreatePath(g))
            {
                path.BeginFigure(points[0]);
                for (int i = 1; i < points.Count; i++)
                {
                    path.AddLine(points[i]);
                }
                path.EndFigure(FigureEnd.Open);
                g.DrawPath(path, pen);
            }

            // The clip is popped, and the region and the collected path are disposed, only when
            // they were created.
            if (region != null)
            {
                g.PopClip(region);
                region.Dispose();
                p.Dispose();
            }
        }
        #endregion

        #region Helper types

        /// <summary>
        /// Describes one bump of DrawCloudy: Start is the circle centre, Mid the point where its
        /// arc begins and End the point where it ends.
        /// </summary>
        private class ArcSegmentInfo
        {
            public PointF Start;
            public PointF Mid;
            public PointF End;

            public ArcSegmentInfo(PointF start, PointF mid, PointF end)
            {
                Start = start;
                Mid = mid;
                End = end;
            }
        }

        /// <summary>
        /// One straight run of DrawCloudyPolyline. It holds its direction, its length and, in
        /// OffsetX and OffsetY, the vector of one bump step: step units long, along the segment.
        /// </summary>
        private class LineSegmentInfo
        {
            public PointF Origin;
            public PointF Target;
            public float DeltaX;
            public float DeltaY;
            public float Length;
            public float Angle;
            public float OffsetX;
            public float OffsetY;
            public LineJoin2 StartJoin;
            public LineJoin2 EndJoin;

            /// <summary>
            /// Example: origin (0,0), target (30,40) and step 20 give length 50, offsets (12,16)
            /// and angle atan2(40,30).
            /// </summary>
            public LineSegmentInfo(PointF origin, PointF target, float step)
            {
                Origin = origin;
                Target = target;
                DeltaX = Target.X - Origin.X;
                DeltaY = Target.Y - Origin.Y;
                Length = (float)Math.Sqrt(DeltaX * DeltaX + DeltaY * DeltaY);
                OffsetX = step * DeltaX / Length;
                OffsetY = step * DeltaY / Length;
                Angle = (float)Math.Atan2(DeltaY, DeltaX);
            }

            /// <summary>
            /// Returns the point that lies distance away from point, in the segment's direction
            /// turned by -90 degrees. DrawCloudyPolyline uses it as the reference for choosing
            /// between two intersection points.
            /// </summary>
            public PointF PerpendicularPoint(PointF point, float distance)
            {
                float angle = Angle - (float)(Math.PI / 2);
                float sin = (float)Math.Sin(angle);
                float cos = (float)Math.Cos(angle);
                return new PointF(point.X + cos * distance, point.Y + sin * distance);
            }
        }

        /// <summary>
        /// A bump centre (Point) and the points where its arc enters and leaves. Those two stay
        /// null until the passes in DrawCloudyPolyline compute them. A short segment shares one
        /// instance for both of its ends.
        /// </summary>
        private class LineJoin2
        {
            public PointF Point;
            public PointF? StartPoint;
            public PointF? EndPoint;
        }

        /// <summary>
        /// Base class for the line-ending shapes. Each Draw receives the end point, the
        /// neighbouring point that sets the direction, the line's pen and the fill colour. Filled
        /// shapes add themselves to clipPath, creating it on first use.
        /// </summary>
        internal abstract class LineEnding
        {
            /// <summary>
            /// UnitScale times the pen width sets how far an arrow's tip is pulled back from the
            /// end point. WingAngle and SlashAngle are radians for Matrix3x2.CreateRotation.
            /// </summary>
            public const float UnitScale = 1f;
            public const float WingAngle = 0.5235988f;
            public const float SlashAngle = 1.134464f;

            public abstract void Draw(GcGraphics g, PointF point, PointF next, Pen pen, LineEndingStyle style, Color fillColor, ref IPath clipPath);

            /// <summary>
            /// Returns the point distance units from the start along the straight line toward to.
            /// </summary>
            public static PointF PointAlongLine(PointF from, PointF to, float distance)
            {
                float dx = to.X - from.X;
                float dy = to.Y - from.Y;
                float length = (float)Math.Sqrt(dx * dx + dy * dy);
                return new PointF(from.X + distance * dx / length, from.Y + distance * dy / length);
            }

            /// <summary>
            /// The tip p2 is set back from the end point by the pen width along the line. p1 and p3
            /// are wing ends ScaleSize(width) from the tip, rotated by plus and minus angle from
            /// the direction toward next, so the wings trail back along the line.
            /// </summary>
            public static void ComputeOpenArrowPoints(PointF tip, PointF next, float width, float angle, out PointF p1, out PointF p2, out PointF p3)
            {
                p2 = PointAlongLine(tip, next, UnitScale * width);
                float lineAngle = (float)Math.Atan2(next.Y - tip.Y, next.X - tip.X);
                float size = DocumentUtilities.ScaleSize(width);
                Matrix3x2 m = Matrix3x2.CreateRotation(angle + lineAngle);
                p1 = GrapeCity.Documents.Drawing.Extensions.Transform(m, size, 0);
                p1.X += p2.X;
                p1.Y += p2.Y;
                m = Matrix3x2.CreateRotation(-angle + lineAngle);
                p3 = GrapeCity.Documents.Drawing.Extensions.Transform(m, size, 0);
                p3.X += p2.X;
                p3.Y += p2.Y;
            }

            /// <summary>
            /// Reversed arrows keep the tip on the end point and turn the wings by a further π, so
            /// they point outward past the end of the line.
            /// </summary>
            public static void ComputeReversedArrowPoints(PointF tip, PointF next, float width, float angle, out PointF p1, out PointF p2, out PointF p3)
            {
                p2 = tip;
                float lineAngle = (float)Math.Atan2(next.Y - tip.Y, next.X - tip.X);
                float size = DocumentUtilities.ScaleSize(width);
                Matrix3x2 m = Matrix3x2.CreateRotation((float)Math.PI - angle + lineAngle);
                p1 = GrapeCity.Documents.Drawing.Extensions.Transform(m, size, 0);
                p1.X += p2.X;
                p1.Y += p2.Y;
                m = Matrix3x2.CreateRotation((float)Math.PI + angle + lineAngle);
                p3 = GrapeCity.Documents.Drawing.Extensions.Transform(m, size, 0);
                p3.X += p2.X;
                p3.Y += p2.Y;
            }

            /// <summary>
            /// Returns the shared instance for a style, or null for a style with no entry, such as
            /// None.
            /// </summary>
            public static LineEnding ForStyle(LineEndingStyle style)
            {
                if (!s_instances.TryGetValue(style, out var result))
                    result = null;
                return result;
            }

            /// <summary>
            /// One instance per style, holding no state and shared by all calls.
            /// </summary>
            private static Dictionary<LineEndingStyle, LineEnding> s_instances = new Dictionary<LineEndingStyle, LineEnding>()
            {
                { LineEndingStyle.Circle, new CircleEnding() },
                { LineEndingStyle.Square, new SquareEnding() },
                { LineEndingStyle.Diamond, new DiamondEnding() },
                { LineEndingStyle.OpenArrow, new OpenArrowEnding() },
                { LineEndingStyle.ROpenArrow, new ROpenArrowEnding() },
                { LineEndingStyle.ClosedArrow, new ClosedArrowEnding() },
                { LineEndingStyle.RClosedArrow, new RClosedArrowEnding() },
                { LineEndingStyle.Butt, new ButtEnding() },
                { LineEndingStyle.Slash, new SlashEnding() },
            };
        }

        private class CircleEnding : LineEnding
        {
            /// <summary>
            /// A circle of diameter ScaleSize(pen width) centred on the end point. When it is
            /// filled, the clip shape is grown by half the pen width so the line stops at the
            /// outside of the stroked outline.
            /// </summary>
            public override void Draw(GcGraphics g, PointF point, PointF next, Pen pen, LineEndingStyle style, Color fillColor, ref IPath clipPath)
            {
                float size = DocumentUtilities.ScaleSize(pen.Width);
                var rect = new RectangleF(point.X - size / 2, point.Y - size / 2, size, size);
                if (fillColor.IsVisible())
                {
                    g.FillEllipse(rect, fillColor);
                    if (clipPath == null)
                        clipPath = CreatePath(g);
                    clipPath.AddEllipse(RectangleF.Inflate(rect, pen.Width / 2, pen.Width / 2), FigureEnd.Closed);
                }
                g.DrawEllipse(rect, pen);
            }
        }

        private class SquareEnding : LineEnding
        {
            /// <summary>
            /// Same as the circle but with an axis-aligned square, including the grown clip shape.
            /// </summary>
            public override void Draw(GcGraphics g, PointF point, PointF next, Pen pen, LineEndingStyle style, Color fillColor, ref IPath clipPath)
            {
                float size = DocumentUtilities.ScaleSize(pen.Width);
                var rect = new RectangleF(point.X - size / 2, point.Y - size / 2, size, size);
                if (fillColor.IsVisible())
                {
                    g.FillRectangle(rect, fillColor);
                    if (clipPath == null)
                        clipPath = CreatePath(g);
                    clipPath.AddRect(RectangleF.Inflate(rect, pen.Width / 2, pen.Width / 2), FigureEnd.Closed);
                }
                g.DrawRectangle(rect, pen);
            }
        }

        private class DiamondEnding : LineEnding
        {
            /// <summary>
            /// A diamond with corners size/2 from the end point along both axes. When it is filled,
            /// the same diamond is added to the clip path.
            /// </summary>
            public override void Draw(GcGraphics g, PointF point, PointF next, Pen pen, LineEndingStyle style, Color fillColor, ref IPath clipPath)
            {
                float size = DocumentUtilities.ScaleSize(pen.Width);
                using (IPath path = CreatePath(g))
                {
                    path.BeginFigure(new PointF(point.X, point.Y - size / 2));
                    path.AddLine(new PointF(point.X + size / 2, point.Y));
                    path.AddLine(new PointF(point.X, point.Y + size / 2));
                    path.AddLine(new PointF(point.X - size / 2, point.Y));
                    path.EndFigure(FigureEnd.Closed);
                    path.Close();
                    if (fillColor.IsVisible())
                    {
                        g.FillPath(path, fillColor);
                        if (clipPath == null)
                            clipPath = CreatePath(g);
                        clipPath.BeginFigure(new PointF(point.X, point.Y - size / 2));
                        clipPath.AddLine(new PointF(point.X + size / 2, point.Y));
                        clipPath.AddLine(new PointF(point.X, point.Y + size / 2));
                        clipPath.AddLine(new PointF(point.X - size / 2, point.Y));
                        clipPath.EndFigure(FigureEnd.Closed);
                    }
                    g.DrawPath(path, pen);
                }
            }
        }

        private class OpenArrowEnding : LineEnding
        {
            /// <summary>
            /// An open chevron of two wings meeting at the tip; it is never filled and never added
            /// to the clip.
            /// </summary>
            public override void Draw(GcGraphics g, PointF point, PointF next, Pen pen, LineEndingStyle style, Color fillColor, ref IPath clipPath)
            {
                ComputeOpenArrowPoints(point, next, pen.Width, WingAngle, out var p1, out var p2, out var p3);
                using (IPath path = CreatePath(g))
                {
                    path.BeginFigure(p1);
                    path.AddLine(p2);
                    path.AddLine(p3);
                    path.EndFigure(FigureEnd.Open);
                    path.Close();
                    g.DrawPath(path, pen);
                }
            }
        }

        private class ROpenArrowEnding : LineEnding
        {
            /// <summary>
            /// The same chevron with its tip on the end point and its wings flaring outward.
            /// </summary>
            public override void Draw(GcGraphics g, PointF point, PointF next, Pen pen, LineEndingStyle style, Color fillColor, ref IPath clipPath)
            {
                ComputeReversedArrowPoints(point, next, pen.Width, WingAngle, out var p1, out var p2, out var p3);
                using (IPath path = CreatePath(g))
                {
                    path.BeginFigure(p1);
                    path.AddLine(p2);
                    path.AddLine(p3);
                    path.EndFigure(FigureEnd.Open);
                    path.Close();
                    g.DrawPath(path, pen);
                }
            }
        }

        private class ClosedArrowEnding : LineEnding
        {
            /// <summary>
            /// A closed triangle on the same points as the open arrow. It is filled and added to
            /// the clip path when the fill colour is visible.
            /// </summary>
            public override void Draw(GcGraphics g, PointF point, PointF next, Pen pen, LineEndingStyle style, Color fillColor, ref IPath clipPath)
            {
                ComputeOpenArrowPoints(point, next, pen.Width, WingAngle, out var p1, out var p2, out var p3);
                using (IPath path = CreatePath(g))
                {
                    path.BeginFigure(p1);
                    path.AddLine(p2);
                    path.AddLine(p3);
                    path.EndFigure(FigureEnd.Closed);
                    path.Close();
                    if (fillColor.IsVisible())
                    {
                        g.FillPath(path, fillColor);
                        if (clipPath == null)
                            clipPath = CreatePath(g);
                        clipPath.BeginFigure(p1);
                        clipPath.AddLine(p2);
                        clipPath.AddLine(p3);
                        clipPath.EndFigure(FigureEnd.Closed);
                    }
                    g.DrawPath(path, pen);
                }
            }
        }

        private class RClosedArrowEnding : LineEnding
        {
            /// <summary>
            /// The closed form of the reversed arrow, filled and clipped like ClosedArrowEnding.
            /// </summary>
            public override void Draw(GcGraphics g, PointF point, PointF next, Pen pen, LineEndingStyle style, Color fillColor, ref IPath clipPath)
            {
                ComputeReversedArrowPoints(point, next, pen.Width, WingAngle, out var p1, out var p2, out var p3);
                using (IPath path = CreatePath(g))
                {
                    path.BeginFigure(p1);
                    path.AddLine(p2);
                    path.AddLine(p3);
                    path.EndFigure(FigureEnd.Closed);
                    path.Close();
                    if (fillColor.IsVisible())
                    {
                        g.FillPath(path, fillColor);
                        if (clipPath == null)
                            clipPath = CreatePath(g);
                        clipPath.BeginFigure(p1);
                        clipPath.AddLine(p2);
                        clipPath.AddLine(p3);
                        clipPath.EndFigure(FigureEnd.Closed);
                    }
                    g.DrawPath(path, pen);
                }
            }
        }

        private class ButtEnding : LineEnding
        {
            /// <summary>
            /// A line through the end point at right angles to the line, reaching ScaleSize(pen
            /// width) to each side.
            /// </summary>
            public override void Draw(GcGraphics g, PointF point, PointF next, Pen pen, LineEndingStyle style, Color fillColor, ref IPath clipPath)
            {
                float lineAngle = (float)Math.Atan2(next.Y - point.Y, next.X - point.X);
                float size = DocumentUtilities.ScaleSize(pen.Width);
                Matrix3x2 m = Matrix3x2.CreateRotation((float)(Math.PI / 2) + lineAngle);
                PointF p1 = GrapeCity.Documents.Drawing.Extensions.Transform(m, size, 0);
                p1.X += point.X;
                p1.Y += point.Y;
                m = Matrix3x2.CreateRotation(-(float)(Math.PI / 2) + lineAngle);
                PointF p2 = GrapeCity.Documents.Drawing.Extensions.Transform(m, size, 0);
                p2.X += point.X;
                p2.Y += point.Y;
                g.DrawLine(p1, p2, pen);
            }
        }

        private class SlashEnding : LineEnding
        {
            /// <summary>
            /// A line through the end point reaching ScaleSize(pen width) each way, tilted by
            /// SlashAngle from the line direction. The two rotations differ by π, so its ends lie
            /// on opposite sides of the point.
            /// </summary>
            public override void Draw(GcGraphics g, PointF point, PointF next, Pen pen, LineEndingStyle style, Color fillColor, ref IPath clipPath)
            {
                float lineAngle = (float)Math.Atan2(next.Y - point.Y, next.X - point.X);
                float size = DocumentUtilities.ScaleSize(pen.Width);
                Matrix3x2 m = Matrix3x2.CreateRotation(-SlashAngle + lineAngle);
                PointF p1 = GrapeCity.Documents.Drawing.Extensions.Transform(m, size, 0);
                p1.X += point.X;
                p1.Y += point.Y;
                m = Matrix3x2.CreateRotation((float)Math.PI - SlashAngle + lineAngle);
                PointF p2 = GrapeCity.Documents.Drawing.Extensions.Transform(m, size, 0);
                p2.X += point.X;
                p2.Y += point.Y;
                g.DrawLine(p1, p2, pen);
            }
        }

        #endregion
    }
}
