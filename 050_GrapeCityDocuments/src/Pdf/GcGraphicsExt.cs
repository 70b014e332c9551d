/*
 * Paints PDF page content and form-field appearances onto a GcGraphics: pages, cloudy ellipse and
 * polyline borders, text markup, annotation boxes and headers, lines with end markers, and widgets
 * such as check boxes, combo, comb, list and text boxes, push buttons and unsigned signatures.
 * Most widget painters share one order. RotateText pre-rotates the transform and swaps the bounds
 * for 90, 180 or 270 degrees, then the background is filled. Text goes through ConfigureTextLayout
 * or ConfigureStyledTextLayout, which auto-size non-positive font sizes. The border comes last,
 * and RestoreTransform puts the saved transform back. Shorter overloads only supply defaults or
 * build a TextFormat before forwarding.
 */
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Core;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Text;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;
using FormXObject = GrapeCity.Documents.Pdf.Graphics.FormXObject;
using ImageAlign = GrapeCity.Documents.Drawing.ImageAlign;
using Font = GrapeCity.Documents.Text.Font;
using Pen = GrapeCity.Documents.Drawing.Pen;

namespace GrapeCity.Documents.Pdf
{
    /// <summary>
    /// Contains extension methods for <see cref="GcGraphics"/> that are specific to EldeRaGraphics.
    /// </summary>
    public static class GcGraphicsExt
    {
        #region fields

        /// <summary>
        /// The default font size to be used if font size is 0.
        /// </summary>
        internal const float DefaultFontSize = 8f;

        /// <summary>
        /// Size of the note glyph and its gap from the left and bottom edges of the border-inset
        /// bounds; DrawNoteIcon places a 16 by 16 icon 8 units in from each of those edges.
        /// </summary>
        private const float NoteIconWidth = 16f;
        private const float NoteIconHeight = 16f;
        private const float NoteIconMarginX = 8f;
        private const float NoteIconMarginY = 8f;

        /// <summary>
        /// Packed 32-bit ARGB values that DrawDropDownButton turns into colours with Color.FromArgb
        /// for the button face, the light top and left edges and the two shades of the right and
        /// bottom edges.
        /// </summary>
        internal const int ButtonFaceColor = -986896;
        internal const int WhiteColor = -1;
        internal const int ShadowColor = -6250336;
        internal const int DarkShadowColor = -9868951;
        internal const int BlackColor = -16777216;
        internal const int UnitValue = 1;
        internal const int DefaultIconSize = 16;

        // default Helvetica font instance
        internal static readonly Font DefaultFont = StandardFonts.Helvetica;

        #endregion

        #region helpers

        /// <summary>
        /// One bump of an elliptical cloud: an arc of radius halfRadius centred on Origin, running
        /// from StartPoint to EndPoint; DrawCloudy collects these in order around the ellipse and
        /// turns each into one path arc.
        /// </summary>
        private class CloudArcPoints
        {
            public PointF Origin;
            public PointF StartPoint;
            public PointF EndPoint;

            public CloudArcPoints(PointF origin, PointF startPoint, PointF endPoint)
            {
                this.Origin = origin;
                this.StartPoint = startPoint;
                this.EndPoint = endPoint;
            }
        }

        /// <summary>
        /// One straight piece of a cloudy polyline, with the step data DrawCloudyPath needs to walk
        /// bumps along it and the first and last bump it places on it.
        /// </summary>
        private class CloudSegment
        {
            public PointF Start;
            public PointF End;
            public float DeltaX;
            public float DeltaY;
            public float Length;
            public float Angle;
            public float OffsetX;
            public float OffsetY;
            public CloudVertex StartBump;
            public CloudVertex EndBump;

            /// <summary>
            /// Derives the step between bump centres: Offset is the unit direction scaled to
            /// radius, so start (0,0), end (30,40) and radius 10 give length 50 and offset (6,8);
            /// Angle is the direction in radians, read by GetOffsetPoint.
            /// </summary>
            public CloudSegment(PointF start, PointF end, float radius)
            {
                Start = start;
                End = end;
                DeltaX = End.X - Start.X;
                DeltaY = End.Y - Start.Y;
                Length = (float)Math.Sqrt(DeltaX * DeltaX + DeltaY * DeltaY);
                OffsetX = radius * DeltaX / Length;
                OffsetY = radius * DeltaY / Length;
                Angle = (float)Math.Atan2(DeltaY, DeltaX);
            }

            // point at the given distance from pt, perpendicular to the segment
            public PointF GetOffsetPoint(PointF pt, float distance)
            {
                // Subtracting pi/2 turns the segment direction a quarter turn; for a segment along
                // +X (Angle 0) this gives cos 0 and sin -1, so the point moves distance units
                // toward -Y. DrawCloudyPath calls the result outerPoint and prefers joints nearer
                // to it.
                float normal = Angle - 1.5707964f;
                float sin = (float)Math.Sin(normal);
                float cos = (float)Math.Cos(normal);
                return new PointF(pt.X + cos * distance, pt.Y + sin * distance);
            }
        }

        /// <summary>
        /// Centre of one bump plus the points where the drawn arc enters (LeftEdge) and leaves
        /// (RightEdge) it; the edges stay null until DrawCloudyPath's passes fill them, and a
        /// one-bump segment shares a single instance as its start and end bump.
        /// </summary>
        private class CloudVertex
        {
            public PointF Point;
            public PointF? LeftEdge;
            public PointF? RightEdge;
        }

        /// <summary>
        /// Picks the large or small arc flag for an arc around centre a from b to c by measuring
        /// the polar angles of b and c from a, each normalised to 0..2pi, and taking their
        /// difference. With a=(0,0), b=(1,0), c=(0,1) the angles are 0 and 3pi/2, the difference
        /// wraps to pi/2 and the result is Small; with c=(0,-1) it is 3pi/2 and Large.
        /// </summary>
        private static ArcSize getArcSize(PointF a, PointF b, PointF c)
        {
            // The Y difference is taken as a.Y minus b.Y, flipping the Y axis so angles are
            // measured as if Y pointed up.
            double arc = Math.Atan2(a.Y - b.Y, b.X - a.X);
            if (arc < 0)
            {
                arc += 2 * Math.PI;
            }
            double arc0 = Math.Atan2(a.Y - c.Y, c.X - a.X);
            if (arc0 < 0)
            {
                arc0 += 2 * Math.PI;
            }
            double angle = arc - arc0;
            if (angle < 0)
            {
                angle += 2 * Math.PI;
            }
            // A difference of exactly pi, within FloatComparer tolerance, still counts as Small.
            return FloatComparer.Le((float)angle, 3.1415927f) ? ArcSize.Small : ArcSize.Large;
        }

        // pre-rotate text wrapped into a rect
        // when text will be rendered in a layout
        private static Matrix3x2? RotateText(GrapeCity.Documents.Drawing.GcGraphics g, ref RectangleF bounds, float orientation)
        {
            // Returns the transform that was current before the rotation, or null when orientation
            // is not 90, 180 or 270; 0 and any other angle leave both g and bounds untouched.
            // Callers hand the result to RestoreTransform once drawing is done.
            Matrix3x2? saveTransform = null;
            if (FloatComparer.Eq(orientation, 90) || FloatComparer.Eq(orientation, 180) || FloatComparer.Eq(orientation, 270))
            {
                Vector2 center = new Vector2(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2);
                // Rotates by minus orientation degrees (0.017453292 is pi/180) about the centre of
                // bounds, so the rotated content stays centred on the field.
                Matrix3x2 m = Matrix3x2.CreateRotation(-orientation * 0.017453292f, center);
                if (!FloatComparer.Eq(orientation, 180))
                {
                    // For quarter turns width and height swap around the same centre, so text lays
                    // out along the rotated long side; bounds (0,0,100,20) has centre (50,10) and
                    // becomes (40,-40,20,100). A half turn keeps the rectangle as it is.
                    bounds = new RectangleF(center.X - bounds.Height / 2, center.Y - bounds.Width / 2, bounds.Height, bounds.Width);
                }
                saveTransform = g.Transform;
                // The rotation is multiplied in front of the saved transform, so with
                // System.Numerics row vectors it acts on drawing coordinates before the existing
                // transform does.
                g.Transform = m * saveTransform.Value;
            }
            return saveTransform;
        }

        /// <summary>
        /// Puts back the transform RotateText saved; null means no rotation was applied, and g is
        /// left unchanged.
        /// </summary>
        private static void RestoreTransform(GrapeCity.Documents.Drawing.GcGraphics g, Matrix3x2? m)
        {
            if (m != null)
                g.Transform = m.Value;
        }

        /// <summary>
        /// Pushes a clip to bounds only when the laid-out content is wider or taller than bounds
        /// and returns null otherwise; callers wrap the result in a using statement, which does
        /// nothing for null, so fitting text is drawn unclipped.
        /// </summary>
        private static GrapeCity.Documents.Drawing.GcGraphics.Clip PushClipIfOverflow(GrapeCity.Documents.Drawing.GcGraphics g, RectangleF bounds, float contentWidth, float contentHeight)
        {
            if (FloatComparer.Gt(contentWidth, bounds.Width) || FloatComparer.Gt(contentHeight, bounds.Height))
            {
                return g.PushClip(bounds);
            }
            else
                return null;
        }

        /// <summary>
        /// Returns only the first two of the up to four points BitFlags.IntersectCircleEllipse
        /// reports; the other two are dropped, and both outputs start as the default (0,0) point.
        /// </summary>
        private static void IntersectCircleWithEllipse(PointF circleCenter, float radius, PointF ellipseCenter, float radiusX, float radiusY, out PointF p0, out PointF p1)
        {
            p0 = default(PointF);
            p1 = default(PointF);
            PointF p2 = default(PointF), p3 = default(PointF);
            BitFlags.IntersectCircleEllipse(circleCenter.X, circleCenter.Y, radius, ellipseCenter.X, ellipseCenter.Y, radiusX, radiusY, ref p0, ref p1, ref p2, ref p3);
        }
        #endregion

        #region DrawPdfPage

        /// <summary>
        /// Draws the specified page.
        /// </summary>
        /// <param name="g"></param>
        /// <param name="page">
        /// The page.
        /// Must be valid, not null.
        /// </param>
        /// <param name="bounds">
        /// The destination rectangle.
        /// </param>
        /// <param name="drawAnnotations">
        /// If true, annotations will be drawn.
        /// </param>
        /// <param name="drawFormFields">
        /// If true, form fields will be drawn.
        /// </param>
        /// <param name="renderingCache">
        /// When multiple pages are drawn, a rendering cache may be used to improve performance.
        /// Rendering cache contains objects (fonts, images, etc.) that may be used by consequent drawings.
        /// <para/>
        /// Specifying a rendering cache may reduce the time required to draw the second and other pages
        /// compared to drawing the first page. The total time will also be reduced.
        /// <para/>
        /// Specifying a rendering cache also allows using <see cref="GrapeCity.Documents.Pdf.RenderingCache.Reset"/>
        /// method when some memory-consuming operations such as processing another document are performed and it is
        /// desirable to destroy the cache and release the memory. Note that no method
        /// other than <see cref="GrapeCity.Documents.Pdf.RenderingCache.Reset"/> can be called on rendering cache after using.
        /// </param>
        /// <param name="print">
        /// If true, non-printable elements will be skipped during rendering.
        /// </param>
        /// <param name="ignoreErrors">
        /// If true, rendering errors will be ignored.
        /// </param>
        public static void DrawPdfPage(
            this GrapeCity.Documents.Drawing.GcGraphics g,
            Page page,
            RectangleF bounds,
            bool drawAnnotations = true,
            bool drawFormFields = true,
            RenderingCache renderingCache = null,
            bool print = false,
            bool ignoreErrors = true
            )
        {
            // Delegates entirely to Page.Draw; the extension form only lets callers write
            // g.DrawPdfPage(page, bounds).
            page.Draw(g, bounds, drawAnnotations, drawFormFields, renderingCache, print, ignoreErrors);
        }

        #endregion

        #region DrawPdfLines

        /// <summary>
        /// Draws an ellipse inscribed in bounds as a closed chain of round bumps, fills it when
        /// fillColor is coloured, and returns false without drawing when bounds is empty or the
        /// bumps would not fit, so callers can fall back to a plain ellipse.
        /// </summary>
        public static bool DrawCloudy(this GrapeCity.Documents.Drawing.GcGraphics g, RectangleF bounds, float intensity, Pen pen, Color fillColor)
        {
            // A zero or negative width or height leaves no ellipse to walk around.
            if (FloatComparer.Le(bounds.Width, 0) || FloatComparer.Le(bounds.Height, 0))
                return false;

            // Intensity is capped at 2 before BorderEffect.IntensityToRadius turns it into the
            // bump spacing; every bump circle has radius halfRadius.
            intensity = Math.Min(2f, intensity);
            float radius = BorderEffect.IntensityToRadius(intensity);
            float halfRadius = radius / 2;
            // When 1.5 times halfRadius exceeds the larger side the bumps cannot be placed; radius
            // 20 gives halfRadius 10, so a 14 by 8 box is rejected because 15 is greater than 14.
            if (halfRadius * 1.5f > Math.Max(bounds.Width, bounds.Height))
                return false;

            // The ellipse is inscribed in bounds, and the walk starts at its leftmost point, which
            // becomes the centre of the first bump.
            float radiusX = bounds.Width / 2;
            float radiusY = bounds.Height / 2;
            PointF center = new PointF(bounds.X + radiusX, bounds.Y + radiusY);
            PointF start = new PointF(bounds.X, center.Y);

            List<CloudArcPoints> arcs = new List<CloudArcPoints>();
            PointF p0, p1;
            // The first bump's circle meets the ellipse on both sides of the start; after the swap
            // p0 is the point with the larger Y, so the first arc runs from that point to the
            // smaller-Y one and the walk continues from there.
            IntersectCircleWithEllipse(start, halfRadius, center, radiusX, radiusY, out p0, out p1);
            if (p0.Y < p1.Y)
                BitFlags.Swap(ref p0, ref p1);
            arcs.Add(new CloudArcPoints(start, p0, p1));

            PointF q0 = default(PointF), q1 = default(PointF);
            // Each pass adds one bump: the next centre lies on the ellipse halfRadius from the
            // previous bump's end point, and that centre's own meeting with the ellipse becomes
            // the next end point. The loop ends only through the closing branch.
            while (true)
            {
                CloudArcPoints last = arcs[arcs.Count - 1];
                // One of the two meeting points around the last end point is the previous bump's
                // centre; when p1 matches it, p0 is used instead so the walk keeps moving forward.
                IntersectCircleWithEllipse(last.EndPoint, halfRadius, center, radiusX, radiusY, out p0, out p1);
                if (FloatComparer.Eq(p1, last.Origin))
                    p1 = p0;

                // Once the new centre is closer to the starting centre than radius minus 1, a
                // further full bump would overlap the first one, so the cloud is closed here.
                float distance = BitFlags.Distance(p1, start);
                if (distance - radius < -1f)
                {
                    // close the cloud at the first bump
                    int nIntersections = BitFlags.IntersectCircles(p1, halfRadius, start, halfRadius, ref q0, ref q1);
                    if (nIntersections == 2 && BitFlags.Distance(center, q1) > BitFlags.Distance(center, q0))
                        q0 = q1;
                    CloudArcPoints closing = new CloudArcPoints(p1, last.EndPoint, q0);
                    // arcs[0] is the object the figure starts from, so rewriting its StartPoint
                    // moves the figure's first point to the closing joint and the outline meets
                    // itself there.
                    arcs[0].StartPoint = q0;
                    arcs.Add(closing);
                    break;
                }

                PointF n0, n1;
                // The new bump ends at its meeting with the ellipse that is not the previous end
                // point.
                IntersectCircleWithEllipse(p1, halfRadius, center, radiusX, radiusY, out n0, out n1);
                if (FloatComparer.Eq(n1, last.EndPoint))
                    n1 = n0;
                arcs.Add(new CloudArcPoints(p1, last.EndPoint, n1));
            }

            // All bumps go into one figure: each arc runs clockwise with radius halfRadius from
            // the previous end point, and getArcSize decides from the bump centre whether the
            // short or the long way round is needed.
            using (IPath path = g.CreatePath())
            {
                path.BeginFigure(arcs[0].StartPoint);
                ArcSegment arcSegment = default(ArcSegment);
                arcSegment.Size = new SizeF(halfRadius, halfRadius);
                arcSegment.SweepDirection = SweepDirection.Clockwise;
                foreach (CloudArcPoints arc in arcs)
                {
                    arcSegment.Point = arc.EndPoint;
                    arcSegment.ArcSize = getArcSize(arc.Origin, arc.StartPoint, arc.EndPoint);
                    path.AddArc(arcSegment);
                }
                // The figure is closed and filled before stroking, so the pen is drawn over the
                // edge of the fill.
                path.EndFigure(FigureEnd.Closed);
                if (ColorHelper.IsColored(fillColor))
                    g.FillPath(path, fillColor);
                g.DrawPath(path, pen);
            }
            return true;
        }

        /// <summary>
        /// Draws a polyline as a chain of bumps in four passes: merge straight runs into segments,
        /// place each segment's first and last bump, compute joints between neighbouring segments,
        /// then emit arcs. points needs at least two entries; closed also joins the last point back
        /// to the first and closes the figure.
        /// </summary>
        internal static void DrawCloudyPath(this GrapeCity.Documents.Drawing.GcGraphics g, IList<PointF> points, bool closed, float intensity, Pen pen, Color fillColor)
        {
            intensity = Math.Min(2f, intensity);
            // Same intensity cap and radius as DrawCloudy: bump centres step radius apart along a
            // segment and each bump circle has radius halfRadius.
            float radius = BorderEffect.IntensityToRadius(intensity);
            float halfRadius = radius / 2;

            int count = points.Count;
            int lastIndex = count - 1;
            PointF pt0 = points[0];
            PointF pt1 = points[1];
            // i indexes the candidate next point, pt0 is the start of the segment being grown and
            // pt1 its current end.
            int i = 1;

            List<CloudSegment> segments = new List<CloudSegment>();

            // PASS 1: collect the segments, skipping points that lie on a straight line
            while (i != 0)
            {
                // For closed paths i wraps to 0 after the last point, so points[0] is tested once
                // and the loop then stops; open paths leave through the break once the last point
                // is reached.
                if (i < lastIndex)
                    i++;
                else if (!closed)
                    break;
                else
                    i = 0;

                PointF pt2 = points[i];
                // When BitFlags.Subtends holds for pt0, pt2 and pt1, the segment is simply
                // extended to pt2; otherwise pt0-pt1 is stored and a new segment starts at pt1.
                // For open A, B, C with a corner at B this stores A-B here and B-C after the loop.
                if (BitFlags.Subtends(pt0, pt2, pt1))
                {
                    pt1 = pt2;
                }
                else
                {
                    segments.Add(new CloudSegment(pt0, pt1, radius));
                    pt0 = pt1;
                    pt1 = pt2;
                }
            }

            // The segment still being grown is emitted after the loop. For a closed triangle A, B,
            // C it is C-A, whose end already equals the first segment's start, so no extra closing
            // segment follows.
            segments.Add(new CloudSegment(pt0, pt1, radius));
            if (closed)
            {
                CloudSegment first = segments[0];
                // A closing segment from the last end back to the first start is added when the
                // two points differ, so the chain of segments forms a loop.
                if (!FloatComparer.Eq(pt1.X, first.Start.X) || !FloatComparer.Eq(pt1.Y, first.Start.Y))
                    segments.Add(new CloudSegment(pt1, first.Start, radius));
            }

            int nSegments = segments.Count;
            int lastSegment = nSegments - 1;

            // PASS 2: place the first and the last bump of each segment
            for (i = 0; i < nSegments; i++)
            {
                // Pass 2 treats each segment on its own and uses prior and next only to know
                // whether neighbours exist; an open path has none before its first segment or
                // after its last.
                CloudSegment seg = segments[i];
                CloudSegment prior = i > 0 ? segments[i - 1] : closed ? segments[lastSegment] : null;
                CloudSegment next = i < lastSegment ? segments[i + 1] : closed ? segments[0] : null;

                float startLength;
                // The first segment of an open path starts with a bump half a step in, whose left
                // edge is the path's own start, and reserves a full radius; a segment with a
                // neighbour centres its first bump on the shared corner and reserves halfRadius.
                if (prior == null)
                {
                    seg.StartBump = new CloudVertex
                    {
                        Point = new PointF(seg.Start.X + seg.OffsetX / 2, seg.Start.Y + seg.OffsetY / 2),
                        LeftEdge = seg.Start
                    };
                    startLength = radius;
                }
                else
                {
                    seg.StartBump = new CloudVertex { Point = seg.Start };
                    startLength = halfRadius;
                }

                // Likewise halfRadius is kept free before a following corner, while an open path's
                // last segment keeps none.
                float endLength = next == null ? 0 : halfRadius;
                // bumps counts the further radius steps that fit. With length 100, radius 10 and
                // neighbours on both sides it is (100 - 5 - 5) / 10 = 9, and the end bump then
                // lands 10 steps, exactly 100, from the start, on the far corner.
                float bumps = (seg.Length - startLength - endLength) / radius;

                // A segment with room for no more than half a step gets one bump shared as start
                // and end, and later passes treat it as a single vertex.
                if (FloatComparer.Le(bumps, 0.5f))
                {
                    seg.EndBump = seg.StartBump;
                }
                else
                {
                    seg.EndBump = new CloudVertex();
                    int nBumps = (int)bumps;
                    // The end bump sits nBumps + 1 steps past the start bump; truncating to int
                    // drops the fraction, leaving any leftover between the last bump and the
                    // segment end. An open path's first segment of length 100 with radius 10 has
                    // bumps 8.5, so its end bump is at 5 + 9 * 10 = 95.
                    seg.EndBump.Point = new PointF(seg.StartBump.Point.X + seg.OffsetX + seg.OffsetX * nBumps, seg.StartBump.Point.Y + seg.OffsetY + seg.OffsetY * nBumps);
                    seg.EndBump.LeftEdge = new PointF(seg.EndBump.Point.X - seg.OffsetX, seg.EndBump.Point.Y - seg.OffsetY);
                }

                // Bumps within one segment meet half a step from their centres, so a multi-bump
                // segment's start bump leaves at +offset/2 and its end bump is entered at
                // -offset/2; edges toward neighbouring segments are left for pass 3.
                if (seg.StartBump != seg.EndBump)
                {
                    seg.StartBump.RightEdge = new PointF(seg.StartBump.Point.X + seg.OffsetX / 2, seg.StartBump.Point.Y + seg.OffsetY / 2);
                    seg.EndBump.LeftEdge = new PointF(seg.EndBump.Point.X - seg.OffsetX / 2, seg.EndBump.Point.Y - seg.OffsetY / 2);
                }
            }

            // PASS 3: join the bumps of adjacent segments
            PointF c0 = default(PointF), c1 = default(PointF);
            // Pass 3 fills each start bump that still has no left edge, which is every segment
            // with a prior neighbour, with the point where its circle meets the prior segment's
            // end bump circle; that joint also becomes the end bump's right edge.
            for (i = 0; i < nSegments; i++)
            {
                CloudSegment seg = segments[i];
                CloudSegment prior = i > 0 ? segments[i - 1] : closed ? segments[lastSegment] : null;

                if (!seg.StartBump.LeftEdge.HasValue)
                {
                    PointF joint;
                    int nIntersections = BitFlags.IntersectCircles(seg.StartBump.Point, halfRadius, prior.EndBump.Point, halfRadius, ref c0, ref c1);
                    // A single meeting point means the two circles touch, and it is used as is.
                    if (nIntersections == 1)
                    {
                        joint = c0;
                    }
                    else if (nIntersections == 2)
                    {
                        // With two meeting points the one nearer a point radius out from the prior
                        // segment's end, on the side GetOffsetPoint picks, is kept, so the joint
                        // lies on that side of the corner.
                        PointF outerPoint = prior.GetOffsetPoint(prior.End, radius);
                        if (BitFlags.Distance(outerPoint, c0) < BitFlags.Distance(outerPoint, c1))
                            joint = c0;
                        else
                            joint = c1;
                    }
                    else
                    {
                        // When the circles do not meet, the joint is where this bump's circle
                        // crosses the prior segment's line, at the crossing nearer the prior
                        // segment's start.
                        BitFlags.IntersectCircleLine(seg.StartBump.Point, halfRadius, prior.Start, prior.End, ref c0, ref c1);
                        if (BitFlags.Distance(prior.Start, c0) < BitFlags.Distance(prior.Start, c1))
                            joint = c0;
                        else
                            joint = c1;
                    }
                    seg.StartBump.LeftEdge = joint;
                    prior.EndBump.RightEdge = joint;
                }
            }

            // An open path's last bump has no neighbour after it, so its right edge is found where
            // its circle crosses the normal through the path's end point.
            if (!closed)
            {
                CloudSegment last = segments[nSegments - 1];
                PointF outerPoint = last.GetOffsetPoint(last.End, radius);
                PointF e0 = default(PointF), e1 = default(PointF);
                int nIntersections = BitFlags.IntersectCircleLine(last.EndBump.Point, halfRadius, last.End, outerPoint, ref e0, ref e1);
                PointF endPoint;
                // With no crossing the arc ends half a step further along the segment; with one
                // crossing it ends there; with two, at the one nearer outerPoint.
                if (nIntersections == 0)
                    endPoint = new PointF(last.EndBump.Point.X + last.OffsetX / 2, last.EndBump.Point.Y + last.OffsetY / 2);
                else if (nIntersections == 1)
                    endPoint = e0;
                else if (BitFlags.Distance(outerPoint, e0) < BitFlags.Distance(outerPoint, e1))
                    endPoint = e0;
                else
                    endPoint = e1;
                last.EndBump.RightEdge = endPoint;
            }

            // FINAL PASS: draw the arcs
            using (IPath path = g.CreatePath())
            {
                // The figure starts at the first bump's left edge: the path start for open paths,
                // the joint from pass 3 for closed ones.
                path.BeginFigure(segments[0].StartBump.LeftEdge.Value);
                ArcSegment arcSegment = default(ArcSegment);
                arcSegment.Size = new SizeF(halfRadius, halfRadius);
                arcSegment.SweepDirection = SweepDirection.Clockwise;

                foreach (CloudSegment seg in segments)
                {
                    float halfOffsetX = seg.OffsetX / 2;
                    float halfOffsetY = seg.OffsetY / 2;

                    // Each segment first draws its start bump from left to right edge; for a
                    // one-bump segment this arc is the whole segment, since its right edge is the
                    // joint with the next segment.
                    arcSegment.Point = seg.StartBump.RightEdge.Value;
                    arcSegment.ArcSize = getArcSize(seg.StartBump.Point, seg.StartBump.LeftEdge.Value, seg.StartBump.RightEdge.Value);
                    path.AddArc(arcSegment);

                    if (seg.StartBump != seg.EndBump)
                    {
                        PointF bump = seg.StartBump.Point;
                        PointF lastBump = seg.EndBump.Point;
                        // Middle bumps are stepped one offset at a time from the start bump until
                        // the end bump's centre is reached within FloatComparer tolerance, each
                        // adding a small arc to the midpoint with the next bump; with nBumps 9,
                        // bumps 1 to 9 add one arc each.
                        while (true)
                        {
                            bump = new PointF(bump.X + seg.OffsetX, bump.Y + seg.OffsetY);
                            if (FloatComparer.Eq(bump.X, lastBump.X) && FloatComparer.Eq(bump.Y, lastBump.Y))
                                break;
                            arcSegment.Point = new PointF(bump.X + halfOffsetX, bump.Y + halfOffsetY);
                            arcSegment.ArcSize = ArcSize.Small;
                            path.AddArc(arcSegment);
                        }

                        // The end bump runs from its left edge, set in pass 2, to the right edge
                        // set by pass 3 or by the open-end step.
                        arcSegment.Point = seg.EndBump.RightEdge.Value;
                        arcSegment.ArcSize = getArcSize(seg.EndBump.Point, seg.EndBump.LeftEdge.Value, seg.EndBump.RightEdge.Value);
                        path.AddArc(arcSegment);
                    }
                }

                // Only closed paths close the figure; an open cloud keeps its two ends apart, and
                // any fill is applied to the figure as it stands.
                path.EndFigure(closed ? FigureEnd.Closed : FigureEnd.Open);
                if (ColorHelper.IsColored(fillColor))
                    g.FillPath(path, fillColor);
                g.DrawPath(path, pen);
            }
        }

        #endregion

        #region graphic objects

        /// <summary>
        /// Thin wrapper around g.CreatePath; the caller disposes the returned path.
        /// </summary>
        internal static IPath CreatePathFor(GrapeCity.Documents.Drawing.GcGraphics g)
        {
            return g.CreatePath();
        }

        #endregion

        #region DrawCheckBox, DrawDropDownButton etc.

        // font = null and fontSize <= 0 - fontSize will be computed
        internal static void ConfigureTextLayout(TextLayout tl, float? maxWidth, float? maxHeight, TextFormat tf, string text, bool autosizeText, TextAlignment textAlign, ParagraphAlignment paraAlign, bool extendLines = false)
        {
            // Fills a layout from tf and appends text without clearing tl first, so every caller
            // passes a newly created layout; extendLines turns wrapping off so single-line fields
            // keep to one line per paragraph.
            tl.WrapMode = extendLines ? WrapMode.NoWrap : WrapMode.WordWrap;
            tf.CopyTo(tl.DefaultFormat);
            if (tl.DefaultFormat.Font == null)
                tl.DefaultFormat.Font = DefaultFont;
            tl.TextAlignment = textAlign;
            tl.ParagraphAlignment = paraAlign;
            tl.MaxWidth = maxWidth;
            tl.MaxHeight = maxHeight;

            // Auto-sizing needs all four conditions: a non-positive size, autosizeText, and both
            // maxWidth and maxHeight; then TextLayoutHelper.AutoSizeFont sizes the text starting
            // from 1, and any other combination takes the fixed-size branch.
            if (tl.DefaultFormat.FontSize <= 0 && autosizeText && maxWidth != null && maxHeight != null)
            {
                // adjust the font size to fit text in;
                // tabs are replaced by spaces as they are too narrow for 1 pt fonts
                text = text.Replace("\t", "        ");

                tl.Append(text);
                tl.DefaultFormat.FontSize = 1;
                TextLayoutHelper.AutoSizeFont(tl);
            }
            else
            {
                tl.Append(text);
                // A non-positive size that is not auto-sized becomes DefaultFontSize, 8;
                // DrawPushButton's caption-beside-image case, which passes no limits, always lands
                // here.
                if (tl.DefaultFormat.FontSize <= 0)
                    tl.DefaultFormat.FontSize = DefaultFontSize;
                tl.PerformLayout(true);
            }
        }

        /// <summary>
        /// Same job as ConfigureTextLayout but with font, size and colour passed separately; tabs
        /// are not replaced, the text is appended before the size is chosen, and fontSize rather
        /// than the layout format decides the branch.
        /// </summary>
        internal static void ConfigureStyledTextLayout(
             TextLayout tl, float? maxWidth,
             float? maxHeight,
             Font font,
             float fontSize,
             Color foreColor,
             string text, bool autosizeText,
             TextAlignment textAlign,
             ParagraphAlignment paraAlign,
             bool extendLines = false)
        {
            tl.WrapMode = extendLines ? WrapMode.NoWrap : WrapMode.WordWrap;
            tl.MaxWidth = maxWidth;
            tl.MaxHeight = maxHeight;
            tl.TextAlignment = textAlign;
            tl.ParagraphAlignment = paraAlign;
            // A null font becomes Helvetica.
            tl.DefaultFormat.Font = font == null ? DefaultFont : font;
            tl.DefaultFormat.ForeColor = foreColor;
            tl.Append(text);

            // With both limits and autosizeText a non-positive size is auto-sized from 1;
            // otherwise a non-positive size becomes 8 and a positive one is used as given.
            if (fontSize <= 0 && autosizeText && maxWidth != null && maxHeight != null)
            {
                tl.DefaultFormat.FontSize = 1;
                TextLayoutHelper.AutoSizeFont(tl);
            }
            else
            {
                if (fontSize <= 0)
                    fontSize = DefaultFontSize;
                tl.DefaultFormat.FontSize = fontSize;
                tl.PerformLayout(true);
            }
        }

        /// <summary>
        /// Maps the PDF justification to a layout alignment: Centered and RightJustified have their
        /// own cases, and every other value, LeftJustified included, gives Leading.
        /// </summary>
        internal static TextAlignment ToTextAlignment(VariableTextJustification justification)
        {
            switch(justification)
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
        /// Draws text without wrapping at the top of bounds; a non-positive fontSize is auto-sized
        /// to bounds because both limits and autosizeText are passed.
        /// </summary>
        internal static void DrawJustifiedText(this GrapeCity.Documents.Drawing.GcGraphics g, string text, RectangleF bounds, VariableTextJustification justification, Font font, float fontSize, Color foreColor)
        {
            TextLayout tl = g.CreateTextLayout();
            ConfigureStyledTextLayout(tl, bounds.Width, bounds.Height, font, fontSize, foreColor, text, true, ToTextAlignment(justification), ParagraphAlignment.Near, extendLines: true);
            g.DrawTextLayout(tl, bounds.Location);
        }

        /// <summary>
        /// Paints a text-markup mark for each quadrilateral: a strike line, an underline, a
        /// squiggle, or for any other type a filled band with rounded sides. Each quad is
        /// decomposed into a rectangle and a matrix, and the transform is set so the rectangle is
        /// centred on the origin, spanning -width/2..width/2 and -height/2..height/2.
        /// </summary>
        internal static void DrawTextMarkup(this GrapeCity.Documents.Drawing.GcGraphics g, IEnumerable<Quadrilateral> quadPoints, float ox, float oy, Matrix3x2 matrix, TextMarkupType type, Color color, BlendMode? blendMode)
        {
            GrapeCity.Documents.Drawing.GcGraphics gr = g;
            Matrix3x2 origTf = gr.Transform;
            BlendMode? origBlendMode = null;
            // The blend mode is switched only when one is requested and supported; otherwise
            // origBlendMode stays null, which tells the end of the method to leave the blend mode
            // alone.
            if (blendMode != null && gr.IsBlendModeSupported(blendMode.Value))
            {
                origBlendMode = gr.BlendMode;
                gr.BlendMode = blendMode.Value;
            }
            foreach (Quadrilateral pt in quadPoints)
            {
                // Each quad is shifted by ox, oy before it is decomposed.
                pt.Offset(ox, oy);
                PointF rectLocation;
                SizeF rectSize;
                float angle;
                Matrix3x2 rectMatrix;
                DocumentUtils.DecomposeQuad(pt, out rectLocation, out rectSize, out angle, out rectMatrix);
                // rectMatrix places the local rectangle, matrix follows and origTf comes last;
                // rebuilding from origTf for every quad keeps quads from compounding each other's
                // transforms.
                gr.Transform = Matrix3x2.Multiply(Matrix3x2.Multiply(rectMatrix, matrix), origTf);
                switch (type)
                {
                    case TextMarkupType.StrikeOut:
                        {
                            const float kStrikeOutOffset = 0.6f;
                            const float kStrikeOutThickness = 0.088f;
                            // The strike line sits 0.6 of the height from the -height/2 edge, 0.1
                            // height past centre, and is 0.088 height thick; for height 10 that is
                            // y 1 and thickness 0.88.
                            var y = rectSize.Height * kStrikeOutOffset - rectSize.Height / 2;
                            var thickness = rectSize.Height * kStrikeOutThickness;
                            gr.DrawLine(-rectSize.Width / 2, y, rectSize.Width / 2, y, color, thickness, DashStyle.Solid);
                        }
                        break;

                    case TextMarkupType.Underline:
                        {
                            const float kUnderlineOffset = 0.85f;
                            const float kUnderlineThickness = 0.088f;
                            // The underline sits 0.85 of the height from the -height/2 edge, 0.35
                            // height past centre; for height 10 that is y 3.5 with thickness 0.88.
                            var y = rectSize.Height * kUnderlineOffset - rectSize.Height / 2;
                            var thickness = rectSize.Height * kUnderlineThickness;
                            gr.DrawLine(-rectSize.Width / 2, y, rectSize.Width / 2, y, color, thickness, DashStyle.Solid);
                        }
                        break;

                    case TextMarkupType.Squiggly:
                        {
                            const float kSquigglyIntensity = 2.5f;
                            const float kSquigglyThickness = 0.05f;

                            // The zigzag is clipped to the quad rectangle so its last step cannot
                            // spill past the right edge; the clip is popped before the region is
                            // disposed.
                            using (IClipRegion clip = gr.CreateClipRegion(new RectangleF(-rectSize.Width / 2, -rectSize.Height / 2, rectSize.Width, rectSize.Height)))
                            {
                                gr.PushClip(clip);
                                // Thickness is 5 percent of the height, and each zigzag step moves
                                // gap = 2.5 times that across and also up or down; for height 10
                                // these are 0.5 and 1.25.
                                var thickness = rectSize.Height * kSquigglyThickness;
                                var gap = kSquigglyIntensity * thickness;

                                using (var path = CreatePathFor(gr))
                                {
                                    var x = -rectSize.Width / 2;
                                    // Starts at the left edge, half a line width inside the
                                    // +height/2 edge, then alternates between one gap toward the
                                    // centre and back.
                                    var y = rectSize.Height / 2 - thickness / 2;
                                    var dir = -1;
                                    path.BeginFigure(new PointF(x, y));
                                    // The loop runs at least once; the gap > 0 test ends it for a
                                    // zero-height quad, where gap is 0 and x would never advance.
                                    do
                                    {
                                        x += gap;
                                        y += dir * gap;
                                        dir = -dir;
                                        path.AddLine(new PointF(x, y));
                                    }
                                    while (gap > 0 && x < rectSize.Width / 2);
                                    path.EndFigure(FigureEnd.Open);
                                    gr.DrawPath(path, color, thickness, DashStyle.Solid);
                                }
                                gr.PopClip(clip);
                            }
                        }
                        break;

                    default:
                        {
                            // The band's left and right sides bulge outward as quadratic curves
                            // whose control points lie a quarter of the rectangle's height beyond
                            // the side edges.
                            using (var pp = CreatePathFor(gr))
                            {
                                var w = rectSize.Width / 2;
                                var h = rectSize.Height / 2;
                                pp.BeginFigure(new PointF(-w, h));
                                pp.AddQuadraticBezier(new PointF(-w - h / 2, 0), new PointF(-w, -h));
                                pp.AddLine(new PointF(w, -h));
                                pp.AddQuadraticBezier(new PointF(w + h / 2, 0), new PointF(w, h));
                                pp.EndFigure(FigureEnd.Closed);
                                pp.Close();
                                gr.FillPath(pp, color);
                            }
                        }
                        break;
                }
            }
            // Transform and blend mode are restored once, after all quads have been drawn.
            gr.Transform = origTf;
            if (origBlendMode != null)
                gr.BlendMode = origBlendMode.Value;
        }

        /// <summary>
        /// Draws an ellipse annotation border: a cloudy effect with positive intensity is tried
        /// first on the rectangle shrunk by borderWidths, and when no effect applies or DrawCloudy
        /// declines, a plain ellipse is filled and stroked.
        /// </summary>
        internal static void DrawEllipseBorder(
            this GrapeCity.Documents.Drawing.GcGraphics g,
            RectangleF rect,
            Offsets? borderWidths,
            Color color,
            Color fillColor,
            float borderWidth,
            float[] dashes,
            BorderEffect borderEffect)
        {
            if (borderEffect != null && borderEffect.Type != BorderEffectType.NoBorderEffect)
            {
                var rect0 = rect;
                if (borderWidths != null)
                {
                    var offs = borderWidths.Value;
                    rect0.X += offs.Left;
                    rect0.Y += offs.Top;
                    rect0.Width -= offs.Left + offs.Right;
                    rect0.Height -= offs.Top + offs.Bottom;
                }

                // If DrawCloudy returns false, because the rectangle is empty or too small for the
                // bumps, execution falls through to the plain ellipse below.
                if (borderEffect.Type == BorderEffectType.Cloudy && FloatComparer.Gt(borderEffect.Intensity, 0))
                {
                    var intensity = Math.Min(borderEffect.Intensity, 2f);
                    var pen = new Pen(color, borderWidth);
                    pen.DashPattern = DocumentUtils.DivideArray(dashes, borderWidth);
                    pen.LineCap = PenLineCap.Flat;
                    if (g.DrawCloudy(rect0, intensity, pen, fillColor))
                        return;
                }
            }

            // Without explicit border widths the rectangle shrinks by half the pen width per side
            // so the stroke, centred on the path, stays inside rect; width 2 turns (0,0,20,10)
            // into (1,1,18,8).
            if (borderWidths != null)
            {
                var offs = borderWidths.Value;
                rect.X += offs.Left;
                rect.Y += offs.Top;
                rect.Width -= offs.Left + offs.Right;
                rect.Height -= offs.Top + offs.Bottom;
            }
            else
            {
                float w2 = borderWidth / 2;
                rect.Inflate(-w2, -w2);
            }

            if (ColorHelper.IsColored(fillColor))
                g.FillEllipse(rect, fillColor);
            // The fill comes first so the outline lies on top; the outline is skipped for a
            // negative width or a colour ColorHelper.IsColored rejects.
            if (borderWidth >= 0 && ColorHelper.IsColored(color))
            {
                var borderPen = new Pen(color, borderWidth);
                borderPen.DashPattern = DocumentUtils.DivideArray(dashes, borderWidth);
                borderPen.LineCap = PenLineCap.Flat;
                g.DrawEllipse(rect, borderPen);
            }
        }

        /// <summary>
        /// Draws a rectangle border: without an effect it fills and strokes the inset rectangle;
        /// with any effect it hands the four corners to DrawPolyline, which draws a cloud for
        /// positive intensity and a straight closed outline otherwise.
        /// </summary>
        internal static void DrawRectangleBorder(
            this GrapeCity.Documents.Drawing.GcGraphics g,
            RectangleF rect,
            Offsets? borderWidths,
            Color color,
            Color fillColor,
            float borderWidth,
            float[] dashes,
            BorderEffect borderEffect)
        {
            if (borderEffect == null || borderEffect.Type == BorderEffectType.NoBorderEffect)
            {
                if (borderWidths != null)
                {
                    var offs = borderWidths.Value;
                    rect.X += offs.Left;
                    rect.Y += offs.Top;
                    rect.Width -= offs.Left + offs.Right;
                    rect.Height -= offs.Top + offs.Bottom;
                }
                else
                {
                    float w2 = borderWidth / 2;
                    rect.Inflate(-w2, -w2);
                }

                if (ColorHelper.IsColored(fillColor))
                    g.FillRectangle(rect, fillColor);
                if (borderWidth >= 0 && ColorHelper.IsColored(color))
                {
                    var borderPen = new Pen(color, borderWidth);
                    borderPen.DashPattern = DocumentUtils.DivideArray(dashes, borderWidth);
                    borderPen.LineCap = PenLineCap.Flat;
                    g.DrawRectangle(rect, borderPen);
                }
            }
            else
            {
                // In the effect branch only explicit border widths shrink the rectangle; no
                // half-pen inset is applied.
                if (borderWidths != null)
                {
                    var offs = borderWidths.Value;
                    rect.X += offs.Left;
                    rect.Y += offs.Top;
                    rect.Width -= offs.Left + offs.Right;
                    rect.Height -= offs.Top + offs.Bottom;
                }

                // Corners run bottom-left, top-left, top-right, bottom-right; DrawPolyline closes
                // the figure, and a cloud walks them in this order.
                var points = new PointF[4];
                points[0] = new PointF(rect.Left, rect.Bottom);
                points[1] = new PointF(rect.Left, rect.Top);
                points[2] = new PointF(rect.Right, rect.Top);
                points[3] = new PointF(rect.Right, rect.Bottom);
                g.DrawPolyline(points, 0, 0, color, fillColor, borderWidth, dashes, borderEffect);
            }
        }

        /// <summary>
        /// DrawInsetBorder, DrawRaisedBorder and DrawBevelBorder make the same call with black as
        /// the colour; only the BorderRenderer the caller passes changes the result.
        /// </summary>
        internal static void DrawInsetBorder(this GrapeCity.Documents.Drawing.GcGraphics g, BorderRenderer shape, RectangleF rect, Color fillColor, float width)
        {
            shape.Draw(g, rect, Color.Black, fillColor, width);
        }

        internal static void DrawRaisedBorder(this GrapeCity.Documents.Drawing.GcGraphics g, BorderRenderer shape, RectangleF rect, Color fillColor, float width)
        {
            shape.Draw(g, rect, Color.Black, fillColor, width);
        }

        internal static void DrawBevelBorder(this GrapeCity.Documents.Drawing.GcGraphics g, BorderRenderer shape, RectangleF rect, Color fillColor, float width)
        {
            shape.Draw(g, rect, Color.Black, fillColor, width);
        }

        /// <summary>
        /// Strokes several freehand paths as one path with one pen: two-point lists become straight
        /// lines, longer ones smooth curves from DocumentUtils.ToBezierPoints, and null lists or
        /// lists with fewer than two points are skipped.
        /// </summary>
        internal static void DrawPolylines(this GrapeCity.Documents.Drawing.GcGraphics g, IEnumerable<IReadOnlyList<PointF>> paths, float x, float y, Color color, float width, float[] dashes)
        {
            PointF Offset(PointF pt) => new PointF(pt.X + x, pt.Y + y);

            using (var path = CreatePathFor(g))
            {
                foreach (var pts in paths)
                {
                    if (pts != null && pts.Count >= 2)
                    {
                        if (pts.Count == 2)
                        {
                            path.BeginFigure(Offset(pts[0]));
                            path.AddLine(Offset(pts[1]));
                            path.EndFigure(FigureEnd.Open);
                        }
                        else
                        {
                            // The curve list is read as one start point followed by groups of
                            // three cubic Bezier points, so the loop expects 1 + 3k entries; each
                            // group adds one curve segment.
                            var lines = DocumentUtils.ToBezierPoints(pts, 0.5f);
                            path.BeginFigure(Offset(lines[0]));
                            for (var i = 1; i < lines.Count; i += 3)
                            {
                                path.AddBezier(Offset(lines[i]), Offset(lines[i + 1]), Offset(lines[i + 2]));
                            }
                            path.EndFigure(FigureEnd.Open);
                        }
                    }
                }
                // All figures are stroked once, with a pen whose dash pattern is passed through
                // DocumentUtils.DivideArray with the width.
                path.Close();

                var pen = new Pen(color, width);
                pen.DashPattern = DocumentUtils.DivideArray(dashes, width);
                g.DrawPath(path, pen);
            }
        }

        /// <summary>
        /// Draws a form field's border by mapping the rectangle corners through matrix before
        /// adding them, so g's own transform is not changed. Underline draws only the bottom edge;
        /// every other style draws the closed rectangle, dashed for Dashed and solid otherwise.
        /// </summary>
        internal static void DrawBorderLines(this GrapeCity.Documents.Drawing.GcGraphics g, RectangleF rect, Matrix3x2 matrix, Border border)
        {
            BorderStyle style = border.Style;
            if (style == BorderStyle.Underline)
            {
                using (var path = CreatePathFor(g))
                {
                    path.BeginFigure(GrapeCity.Documents.Drawing.Extensions.Transform(matrix, rect.Left, rect.Bottom));
                    path.AddLine(GrapeCity.Documents.Drawing.Extensions.Transform(matrix, rect.Right, rect.Bottom));
                    path.EndFigure(FigureEnd.Open);
                    g.DrawPath(path, border.Color, border.Width, DashStyle.Solid);
                }
            }
            else
            {
                using (var path = CreatePathFor(g))
                {
                    path.BeginFigure(GrapeCity.Documents.Drawing.Extensions.Transform(matrix, rect.Left, rect.Top));
                    path.AddLine(GrapeCity.Documents.Drawing.Extensions.Transform(matrix, rect.Right, rect.Top));
                    path.AddLine(GrapeCity.Documents.Drawing.Extensions.Transform(matrix, rect.Right, rect.Bottom));
                    path.AddLine(GrapeCity.Documents.Drawing.Extensions.Transform(matrix, rect.Left, rect.Bottom));
                    path.EndFigure(FigureEnd.Closed);
                    if (style == BorderStyle.Dashed)
                    {
                        g.DrawPath(path, border.Color, border.Width, DocumentUtils.DivideArray(border.DashPattern, border.Width));
                        return;
                    }
                    g.DrawPath(path, border.Color, border.Width, DashStyle.Solid);
                }
            }
        }

        /// <summary>
        /// Draws a closed polygon through points shifted by (x, y), or a cloud when a border effect
        /// with positive intensity is set; fewer than two points draws nothing.
        /// </summary>
        internal static void DrawPolyline(
            this GrapeCity.Documents.Drawing.GcGraphics g,
            IReadOnlyList<PointF> points, float x, float y,
            Color color,
            Color fillColor,
            float lineWidth,
            float[] lineDashPattern,
            BorderEffect borderEffect)
        {
            PointF Offset(PointF pt) => new PointF(pt.X + x, pt.Y + y);

            if (points == null || points.Count <= 1) return;

            if (borderEffect != null && borderEffect.Type != BorderEffectType.NoBorderEffect && FloatComparer.Gt(borderEffect.Intensity, 0))
            {
                // The shifted points are copied into a new array and passed with closed set to
                // true, so the cloud returns to the first point.
                var intensity = Math.Min(2f, borderEffect.Intensity);
                var arr = new PointF[points.Count];
                for (int i = 0; i < arr.Length; i++)
                {
                    var pt = points[i];
                    arr[i] = new PointF(pt.X + x, pt.Y + y);
                }
                var cloudyPen = new Pen(color, lineWidth);
                cloudyPen.DashPattern = DocumentUtils.DivideArray(lineDashPattern, lineWidth);
                cloudyPen.LineCap = PenLineCap.Flat;
                g.DrawCloudyPath(arr, true, intensity, cloudyPen, fillColor);
                return;
            }

            // Without a cloud the polygon is closed, filled when fillColor is coloured, then
            // stroked with flat caps.
            using (var path = CreatePathFor(g))
            {
                path.BeginFigure(Offset(points[0]));
                for (var i = 1; i < points.Count; i++)
                {
                    path.AddLine(Offset(points[i]));
                }
                path.EndFigure(FigureEnd.Closed);

                if (ColorHelper.IsColored(fillColor))
                    g.FillPath(path, fillColor);

                var borderPen = new Pen(color, lineWidth);
                borderPen.DashPattern = DocumentUtils.DivideArray(lineDashPattern, lineWidth);
                borderPen.LineCap = PenLineCap.Flat;
                g.DrawPath(path, borderPen);
            }
        }

        /// <summary>
        /// Paints a free-text annotation: background with opacity, optional border, rotated rich or
        /// plain text, then an optional callout line. Font, size and colour come from the default
        /// appearance, with FontDefaults.DefaultFont, 0 and black passed as the defaults.
        /// </summary>
        internal static void DrawFreeTextBox(
            this GrapeCity.Documents.Drawing.GcGraphics g,
            RectangleF bounds,
            DefaultAppearance appearance,
            float opacity,
            Color fillColor,
            Offsets? borderWidths,
            float borderWidth,
            float[] dashes,
            VariableTextJustification justification,
            IReadOnlyList<PointF> calloutLine,
            LineEndingStyle lineEndStyle,
            string text,
            string richText,
            string defaultStyle,
            float rotation)
        {
            // Opacity is folded into both the background and the text colour through
            // DocumentUtils.ColorWithAlpha.
            Color backColor = DocumentUtils.ColorWithAlpha(opacity, fillColor);
            Font font;
            float fontSize;
            Color foreColor;
            appearance.GetFontAndColor(out font, out fontSize, out foreColor, FontDefaults.DefaultFont, 0f, Color.Black, true);
            foreColor = DocumentUtils.ColorWithAlpha(opacity, foreColor);
            // The border pen uses the text colour.
            var pen = new Pen(foreColor, borderWidth) { DashPattern = DocumentUtils.DivideArray(dashes, borderWidth) };

            RectangleF rect = bounds;
            if (borderWidths != null)
            {
                var offs = borderWidths.Value;
                rect.X += offs.Left;
                rect.Y += offs.Top;
                rect.Width -= offs.Left + offs.Right;
                rect.Height -= offs.Top + offs.Bottom;
            }

            // Whether to fill is decided on the original fillColor, but the fill itself uses
            // backColor, which carries the opacity.
            if (ColorHelper.IsColored(fillColor))
                g.FillRectangle(rect, backColor);
            if (borderWidth > 0)
            {
                // The border is drawn on rect shrunk by half the border width so the whole stroke
                // stays inside.
                RectangleF borderRect = RectangleF.Inflate(rect, -borderWidth / 2, -borderWidth / 2);
                g.DrawRectangle(borderRect, pen);
            }

            float insetX = 0;
            float insetY;
            // The text rectangle shrinks by (borderWidth + inset) * 2 per side, with insetY
            // cancelling part of the vertical shrink. Width 1 gives insetY -1, no vertical shrink
            // and 2 horizontal; width 0.5 gives 0 and 1; width 3 gives (3 - 1) * 2 = 4 vertical
            // and 6 horizontal.
            if (FloatComparer.Le(borderWidth, 1f))
                insetY = -borderWidth;
            else
                insetY = -1f;
            // For quarter-turn rotations the two insets swap, because RotateText then swaps the
            // text rectangle's width and height.
            if (FloatComparer.Eq(rotation, 90) || FloatComparer.Eq(rotation, 270))
                BitFlags.Swap(ref insetX, ref insetY);

            RectangleF textRect = RectangleF.Inflate(rect, -(borderWidth + insetX) * 2, -(borderWidth + insetY) * 2);
            var savedMatrix = RotateText(g, ref textRect, rotation);
            // Rich text takes priority and goes through DrawLabelText, which turns it into plain
            // text with DocumentUtils.HtmlToText; defaultStyle is passed as that method's
            // defaultText argument.
            if (!string.IsNullOrEmpty(richText))
                DrawLabelText(g, textRect, richText, defaultStyle);
            else
                DrawJustifiedText(g, text, textRect, justification, font, fontSize, foreColor);
            // The transform is restored before the callout, so the callout uses unrotated
            // coordinates.
            RestoreTransform(g, savedMatrix);

            // The callout is drawn only with a positive border width and two or three points; the
            // annotation's ending style goes on the first point, none on the last, and filled
            // endings use the background colour.
            if (borderWidth > 0 && calloutLine != null && (calloutLine.Count == 2 || calloutLine.Count == 3))
            {
                DrawPdfLine(g, calloutLine, borderWidth, foreColor, DocumentUtils.DivideArray(dashes, borderWidth), lineEndStyle, LineEndingStyle.None, backColor);
            }
        }

        /// <summary>
        /// Draws a comment header: a gradient of two darkened shades of color, the author in bold
        /// at fontSize and the comment on a second line at size 8 in a lighter shade, auto-sized to
        /// the padded area, then an optional border.
        /// </summary>
        internal static void DrawGradientHeader(this GrapeCity.Documents.Drawing.GcGraphics g, RectangleF rect, String author, String comment, Font font, float fontSize, Color color, float width)
        {
            var backBrush = new GrapeCity.Documents.Drawing.LinearGradientBrush(TextLayoutHelper.Darken(color, .8f), TextLayoutHelper.Darken(color, .9f));
            g.FillRectangle(rect, backBrush);

            // Text sits 3 units plus the border width inside rect; with width 1 a 100 by 30 rect
            // leaves a 92 by 22 text area.
            var padding = 3 + width;
            var drawingRect = rect;
            drawingRect.Inflate(-padding, -padding);

            var textLayout = g.CreateTextLayout();
            textLayout.ParagraphAlignment = ParagraphAlignment.Center;
            textLayout.TextAlignment = TextAlignment.Center;
            textLayout.WrapMode = WrapMode.WordWrap;

            textLayout.DefaultFormat.Font = font;
            textLayout.DefaultFormat.ForeColor = color;

            textLayout.Append(author, new TextFormat(textLayout.DefaultFormat) { FontSize = fontSize, FontStyle = GrapeCity.Documents.Text.FontStyle.Bold });
            if (!string.IsNullOrEmpty(comment))
            {
                textLayout.AppendLine();
                textLayout.Append(comment, new TextFormat(textLayout.DefaultFormat) { FontSize = 8, ForeColor = TextLayoutHelper.Lighten(color, .4f) });
            }
            textLayout.MaxWidth = drawingRect.Width;
            textLayout.MaxHeight = drawingRect.Height;

            // The layout is auto-sized to the padded area only after both runs and both limits are
            // in place.
            TextLayoutHelper.AutoSizeFont(textLayout);
            g.DrawTextLayout(textLayout, drawingRect.Location);

            if (width > 0)
            {
                RectangleF borderRect = RectangleF.Inflate(rect, -(width / 2), -(width / 2));
                g.DrawRectangle(borderRect, color, width, DashStyle.Solid);
            }
        }

        /// <summary>
        /// Fills bounds, puts a 16 by 16 note glyph 8 units from the left and bottom of the
        /// border-inset area, then strokes the border inside bounds. Bounds (0,0,100,50) with
        /// border 2 give the inset area (2,2,96,46) and the icon at (10,24).
        /// </summary>
        internal static void DrawNoteIcon(this GrapeCity.Documents.Drawing.GcGraphics g, RectangleF bounds, Color borderColor, float borderWidth, Color backColor)
        {
            g.FillRectangle(bounds, backColor);
            RectangleF rect = bounds;
            if (borderWidth > 0)
                rect.Inflate(-borderWidth, -borderWidth);
            rect = new RectangleF(rect.Left + NoteIconMarginX, rect.Bottom - NoteIconMarginY - NoteIconHeight, NoteIconWidth, NoteIconHeight);
            BorderRenderer.NoteIcon.Draw(g, rect, Color.Transparent, Color.Transparent, 1f);
            if (borderWidth > 0)
            {
                rect = RectangleF.Inflate(bounds, -borderWidth / 2, -borderWidth / 2);
                g.DrawRectangle(rect, borderColor, borderWidth, DashStyle.Solid);
            }
        }

        /// <summary>
        /// Fills bounds, draws the field's HTML as plain text, and draws the border in red when
        /// required, otherwise with no colour override.
        /// </summary>
        internal static void DrawTextWithBorder(
            this GrapeCity.Documents.Drawing.GcGraphics g,
            RectangleF bounds,
            string fieldText,
            string defaultText,
            Color backColor,
            Border border,
            bool required)
        {
            g.FillRectangle(bounds, backColor);
            DrawLabelText(g, bounds, fieldText, defaultText);
            if (border != null)
                border.DrawRectangle(g, bounds,
                    required ? Color.Red : default(Color?)
                    );
        }

        /// <summary>
        /// Strips markup with DocumentUtils.HtmlToText and draws the result left-justified in black
        /// with FontDefaults.DefaultFont, auto-sized because fontSize is 0; an empty result draws
        /// nothing.
        /// </summary>
        internal static void DrawLabelText(
            this GrapeCity.Documents.Drawing.GcGraphics g,
            RectangleF bounds,
            string fieldText,
            string defaultText)
        {
            string s = DocumentUtils.HtmlToText(fieldText);
            if (string.IsNullOrEmpty(s))
                return;

            DrawJustifiedText(g, s, bounds,
                justification: VariableTextJustification.LeftJustified,
                font: FontDefaults.DefaultFont,
                fontSize: 0,
                foreColor: Color.Black);
        }

        /// <summary>
        /// Draws a polyline with optional start and end markers. Markers are drawn first, and
        /// filled ones add their outlines to a shared clip path so the line is kept out of their
        /// interiors; points needs at least two entries because the markers read the first two and
        /// last two.
        /// </summary>
        public static void DrawPdfLine(this GrapeCity.Documents.Drawing.GcGraphics g, IReadOnlyList<PointF> points, float lineWidth, Color lineColor, float[] lineDashPattern, LineEndingStyle lineStartStyle, LineEndingStyle lineEndStyle, Color lineEndingsFillColor)
        {
            IPath path = null;
            var pen = new Pen(lineColor, lineWidth);
            // The dash pattern is used as given; DrawFreeTextBox passes it through
            // DocumentUtils.DivideArray before calling.
            pen.DashPattern = lineDashPattern;

            var shape = LineEnding.GetLineEnding(lineStartStyle);
            if (shape != null)
            {
                // The start marker sits on points[0] and is oriented toward points[1].
                shape.DrawEnding(g, points[0], points[1], pen, lineStartStyle, lineEndingsFillColor, ref path);
            }

            shape = LineEnding.GetLineEnding(lineEndStyle);
            if (shape != null)
            {
                // The end marker sits on the last point and is oriented toward the one before it,
                // so each marker faces along the line from its own end.
                shape.DrawEnding(g, points[points.Count - 1], points[points.Count - 2], pen, lineEndStyle, lineEndingsFillColor, ref path);
            }

            IClipRegion clip = null;
            if (path != null)
            {
                // The clip is the points' bounding box grown by the marker size plus two line
                // widths, with the filled marker shapes added. Under the alternate (even-odd) rule
                // the markers become holes, so the line is drawn everywhere but inside them; width
                // 1 grows the box by ScaleLineHeight(1) + 2 per side.
                var r = DocumentUtils.GetBounds(points);
                var m = DocumentUtils.ScaleLineHeight(lineWidth) + lineWidth * 2;
                r.Inflate(m, m);

                path.AddRect(r, FigureEnd.Closed);
                path.SetFillMode(FillMode.Alternate);
                path.Close();

                clip = g.CreateClipRegion(path);
                g.PushClip(clip);
            }

            // The line itself is one open figure through all points.
            using (var p1 = CreatePathFor(g))
            {
                p1.BeginFigure(points[0]);
                for (var i = 1; i < points.Count; i++)
                {
                    p1.AddLine(points[i]);
                }
                p1.EndFigure(FigureEnd.Open);
                g.DrawPath(p1, pen);
            }

            // The clip is popped before it and its source path are disposed; without filled
            // markers nothing was created or pushed.
            if (clip != null)
            {
                g.PopClip(clip);
                clip.Dispose();
                path.Dispose();
            }
        }

        /// <summary>
        /// Draws a check box or radio button: the background is a circle when the mark is the
        /// bullet character and a square otherwise, the mark appears only when value is true, and
        /// the border follows the same shape.
        /// </summary>
        public static void DrawCheckBox(
            this GrapeCity.Documents.Drawing.GcGraphics g,
            RectangleF bounds,
            bool value,
            Font font,
            float fontSize,
            Color foreColor,
            Color backColor,
            Border border,
            float orientation,
            string checkMark = null
            )
        {
            // savedMatrix is null unless orientation is 90, 180 or 270; everything below draws in
            // the rotated frame until RestoreTransform.
            var savedMatrix = RotateText(g, ref bounds, orientation);

            // A null or empty mark falls back to the check-mark character.
            if (string.IsNullOrEmpty(checkMark))
                checkMark = "✓";

            if (checkMark == "●")
                g.FillEllipse(bounds, backColor);
            else
                g.FillRectangle(bounds, backColor);

            if (value)
            {
                // The mark is centred in the border's text area, or in bounds without a border; a
                // null font becomes ZapfDingbats and a non-positive size is auto-sized to fit.
                RectangleF b = border != null ? border.GetTextRect(g, bounds) : bounds;

                if (font == null)
                    font = StandardFonts.ZapfDingbats;

                TextLayout tl = g.CreateTextLayout();
                ConfigureStyledTextLayout(tl, b.Width, b.Height, font, fontSize, foreColor, checkMark, true, TextAlignment.Center, ParagraphAlignment.Center);
                g.DrawTextLayout(tl, b.Location);
            }

            if (border != null)
            {
                if (checkMark == "●")
                    border.DrawEllipse(g, bounds);
                else
                    border.DrawRectangle(g, bounds);
            }

            RestoreTransform(g, savedMatrix);
        }

        public static void DrawCheckBox(
            this GrapeCity.Documents.Drawing.GcGraphics g,
            RectangleF bounds,
            bool value,
            Font font,
            float fontSize,
            Color foreColor,
            Color backColor,
            Border border,
            string checkMark = null
            )
        {
            // Forwards with orientation 0, which RotateText treats as no rotation.
            g.DrawCheckBox(bounds, value, font, fontSize, foreColor, backColor, border, 0, checkMark);
        }

        /// <summary>
        /// Paints a bevelled drop-down button: face fill, one-unit light lines along top and left,
        /// one-unit dark lines along right and bottom, a shadow line just inside those, and a
        /// filled triangle centred in the inner area.
        /// </summary>
        public static void DrawDropDownButton(this GrapeCity.Documents.Drawing.GcGraphics g, RectangleF bounds)
        {
            g.FillRectangle(bounds, Color.FromArgb(ButtonFaceColor));

            var c = Color.FromArgb(WhiteColor);
            RectangleF r;
            // The light lines stop one unit short of the far corners, and the dark right and
            // bottom lines drawn next cover those corners.
            r = new RectangleF(bounds.X, bounds.Y, bounds.Width - 1, 1);
            g.FillRectangle(r, c);
            r = new RectangleF(bounds.X, bounds.Y, 1, bounds.Height - 1);
            g.FillRectangle(r, c);

            c = Color.FromArgb(DarkShadowColor);
            r = new RectangleF(bounds.Right - 1, bounds.Y, 1, bounds.Height);
            g.FillRectangle(r, c);
            r = new RectangleF(bounds.X, bounds.Bottom - 1, bounds.Width, 1);
            g.FillRectangle(r, c);

            c = Color.FromArgb(ShadowColor);
            r = new RectangleF(bounds.Right - 2, bounds.Y + 1, 1, bounds.Height - 2);
            g.FillRectangle(r, c);
            r = new RectangleF(bounds.X + 1, bounds.Bottom - 2, bounds.Width - 2, 1);
            g.FillRectangle(r, c);

            // Triangle size comes from the inner width: bounds 16 wide give an inner width of 13,
            // so the triangle is 6.5 wide and 3.25 tall, its base at the smaller Y and its tip at
            // the larger Y, centred on the inner area.
            var b = new RectangleF(bounds.X + 1, bounds.Y + 1, bounds.Width - 3, bounds.Height - 3);
            var the = b.Width / 2;
            var the2 = the / 2;
            var pt1 = new PointF(b.X + b.Width / 2, b.Y + b.Height / 2);

            using (var path = g.CreatePath())
            {
                path.BeginFigure(pt1.X - the / 2, pt1.Y - the2 / 2);
                path.AddLine(pt1.X + the / 2, pt1.Y - the2 / 2);
                path.AddLine(pt1.X, pt1.Y + the2 / 2);
                path.EndFigure(FigureEnd.Closed);
                g.FillPath(path, Color.FromArgb(BlackColor));
            }
        }

        /// <summary>
        /// Main combo-box painter: fills bounds, draws the text left-aligned and vertically centred
        /// in the border's text area, clipping only on overflow, adds a 16-unit drop-down button at
        /// that area's right if asked, and draws the border last, red when required.
        /// </summary>
        public static void DrawComboBox(
            this GrapeCity.Documents.Drawing.GcGraphics g,
            RectangleF bounds,
            string fieldText,
            TextFormat textFormat,
            Color backColor,
            Border border,
            bool required,
            float orientation,
            bool drawButton)
        {
            var savedMatrix = RotateText(g, ref bounds, orientation);

            g.FillRectangle(bounds, backColor);
            RectangleF textRect = border != null ? border.GetTextRect(g, bounds) : bounds;

            if (!string.IsNullOrEmpty(fieldText))
            {
                TextLayout tl = g.CreateTextLayout();
                // autosizeText is true, so a non-positive size in textFormat is fitted to the text
                // area.
                ConfigureTextLayout(tl, textRect.Width, textRect.Height, textFormat, fieldText, true, TextAlignment.Leading, ParagraphAlignment.Center);
                using (PushClipIfOverflow(g, textRect, tl.ContentWidth, tl.ContentHeight))
                {
                    g.DrawTextLayout(tl, textRect.Location);
                }
            }

            if (drawButton)
            {
                // The button covers the rightmost 16 units of the text area and is drawn after the
                // text, so it paints over any text there.
                RectangleF buttonRect = new RectangleF(textRect.Right - 16, textRect.Y, 16, textRect.Height);
                g.DrawDropDownButton(buttonRect);
            }

            if (border != null)
                border.DrawRectangle(g, bounds,
                    required ? Color.Red : default(Color?)
                    );

            RestoreTransform(g, savedMatrix);
        }

        public static void DrawComboBox(
            this GrapeCity.Documents.Drawing.GcGraphics g,
            RectangleF bounds,
            string fieldText,
            TextFormat textFormat,
            Color backColor,
            Border border,
            bool required)
        {
            // The shorter overloads that follow only supply orientation 0 and no button, or wrap a
            // font, size and colour into a TextFormat before forwarding.
            g.DrawComboBox(bounds, fieldText, textFormat, backColor, border, required, 0, false);
        }

        public static void DrawComboBox(
            this GrapeCity.Documents.Drawing.GcGraphics g,
            RectangleF bounds,
            string fieldText,
            Font font,
            float fontSize,
            Color foreColor,
            Color backColor,
            Border border,
            bool required,
            float orientation,
            bool drawButton)
        {
            // The size is flagged as graphic units; every font-based overload in this class builds
            // its TextFormat the same way.
            TextFormat textFormat = new TextFormat()
            {
                Font = font,
                FontSize = fontSize,
                FontSizeInGraphicUnits = true,
                ForeColor = foreColor,
            };
            g.DrawComboBox(bounds, fieldText, textFormat, backColor, border, required, orientation, drawButton);
        }

        public static void DrawComboBox(
            this GrapeCity.Documents.Drawing.GcGraphics g,
            RectangleF bounds,
            string fieldText,
            Font font,
            float fontSize,
            Color foreColor,
            Color backColor,
            Border border,
            bool required)
        {
            g.DrawComboBox(bounds, fieldText, font, fontSize, foreColor, backColor, border, required, 0, false);
        }

        public static void DrawComboBox(
            this GrapeCity.Documents.Drawing.GcGraphics g,
            RectangleF bounds,
            IList<AcroForms.ChoiceFieldItem> items,
            int selectedIndex,
            TextFormat textFormat,
            Color backColor,
            Border border,
            bool required,
            float orientation,
            bool drawButton)
        {
            // Shows the selected item's text; a null or empty list, or an index outside
            // 0..Count-1, leaves text null, so only the background, button and border are drawn.
            string text = null;
            if (items!=null && items.Count > 0)
            {
                if (selectedIndex >= 0 && selectedIndex < items.Count)
                {
                    text = items[selectedIndex].Text;
                }
                else
                {
                    text = null;
                }
            }
            g.DrawComboBox(bounds, text, textFormat, backColor, border, required, orientation, drawButton);
        }

        public static void DrawComboBox(
            this GrapeCity.Documents.Drawing.GcGraphics g,
            RectangleF bounds,
            IList<AcroForms.ChoiceFieldItem> items,
            int selectedIndex,
            TextFormat textFormat,
            Color backColor,
            Border border,
            bool required)
        {
            g.DrawComboBox(bounds, items, selectedIndex, textFormat, backColor, border, required, 0, false);
        }

        public static void DrawComboBox(
            this GrapeCity.Documents.Drawing.GcGraphics g,
            RectangleF bounds,
            IList<AcroForms.ChoiceFieldItem> items,
            int selectedIndex,
            Font font,
            float fontSize,
            Color foreColor,
            Color backColor,
            Border border,
            bool required)
        {
            g.DrawComboBox(bounds, items, selectedIndex, font, fontSize, foreColor, backColor, border, required, 0, false);
        }

        public static void DrawComboBox(
            this GrapeCity.Documents.Drawing.GcGraphics g,
            RectangleF bounds,
            IList<AcroForms.ChoiceFieldItem> items,
            int selectedIndex,
            Font font,
            float fontSize,
            Color foreColor,
            Color backColor,
            Border border,
            bool required,
            float orientation,
            bool drawButton)
        {
            TextFormat textFormat = new TextFormat()
            {
                Font = font,
                FontSize = fontSize,
                FontSizeInGraphicUnits = true,
                ForeColor = foreColor,
            };
            g.DrawComboBox(bounds, items, selectedIndex, textFormat, backColor, border, required, orientation, drawButton);
        }

        /// <summary>
        /// Draws a comb field: the text area is split into maxLen equal cells, one character per
        /// cell, with dividers drawn by the border; characters past maxLen are not drawn.
        /// </summary>
        public static void DrawCombTextBox(
            this GrapeCity.Documents.Drawing.GcGraphics g,
            RectangleF bounds,
            String text,
            int maxLen,
            TextFormat textFormat,
            Color backColor,
            Border border,
            VariableTextJustification justification,
            bool required, float orientation)
        {
            var savedMatrix = RotateText(g, ref bounds, orientation);

            g.FillRectangle(bounds, backColor);
            // Cells divide the border's text rectangle, or bounds itself without a border.
            RectangleF textRect = border != null ? border.GetTextRect(g, bounds) : bounds;

            // Cell width is the text area width divided by maxLen; a 100-unit area with maxLen 10
            // gives cells 10 wide.
            float cellSize = textRect.Width / maxLen;

            if (!string.IsNullOrEmpty(text))
            {
                TextLayout tl = g.CreateTextLayout();
                tl.WrapMode = WrapMode.WordWrap;
                textFormat.CopyTo(tl.DefaultFormat);
                if (tl.DefaultFormat.Font == null)
                    tl.DefaultFormat.Font = DefaultFont;
                tl.ParagraphAlignment = ParagraphAlignment.Center;
                tl.TextAlignment = TextAlignment.Center;
                // Each character is laid out in a layout one cell wide and centred both ways.
                tl.MaxWidth = cellSize;
                tl.MaxHeight = textRect.Height;

                #region calculate the start position
                float x = textRect.X;
                // Shorter text shifts by whole cells: Centered uses integer division, so maxLen 10
                // with 3 characters starts at cell (10 - 3) / 2 = 3, RightJustified at cell 7, and
                // any other value at cell 0.
                if (maxLen > text.Length)
                {
                    switch (justification)
                    {
                        case VariableTextJustification.Centered:
                            x += cellSize * ((maxLen - text.Length) / 2);
                            break;
                        case VariableTextJustification.RightJustified:
                            x += cellSize * (maxLen - text.Length);
                            break;
                    }
                }
                #endregion

                for (int i = 0; i < maxLen && i < text.Length; i++)
                {
                    // The layout is reused for each character; with a non-positive size, scale
                    // factor and size are reset to 1 before each character is auto-sized on its
                    // own.
                    tl.Clear();
                    tl.Append(text[i].ToString());
                    if (textFormat.FontSize <= 0)
                    {
                        tl.FontScaleFactor = 1;
                        tl.DefaultFormat.FontSize = 1;
                        TextLayoutHelper.AutoSizeFont(tl);
                    }
                    else
                    {
                        tl.PerformLayout(true);
                    }
                    g.DrawTextLayout(tl, new PointF(x, textRect.Y));
                    x += cellSize;
                }
            }
            if (border != null)
            {
                var lineColor = required ? Color.Red : default(Color?);
                // Dividers go at each interior cell boundary, maxLen - 1 of them, starting one
                // cell in from the text area's left and spanning the full bounds height; they and
                // the outer rectangle turn red when required.
                var xx = textRect.X + cellSize;
                for (var n = 0; n < maxLen - 1; n++)
                {
                    border.DrawLine(g, xx, bounds.Y, bounds.Height, lineColor);
                    xx += cellSize;
                }
                border.DrawRectangle(g, bounds, lineColor);
            }

            RestoreTransform(g, savedMatrix);
        }

        public static void DrawCombTextBox(
            this GrapeCity.Documents.Drawing.GcGraphics g,
            RectangleF bounds,
            String text,
            int maxLen,
            TextFormat textFormat,
            Color backColor,
            Border border,
            VariableTextJustification justification,
            bool required)
        {
            g.DrawCombTextBox(bounds, text, maxLen, textFormat, backColor, border, justification, required, 0);
        }

        public static void DrawCombTextBox(
            this GrapeCity.Documents.Drawing.GcGraphics g,
            RectangleF bounds,
            String text,
            int maxLen,
            Font font,
            float fontSize,
            Color foreColor,
            Color backColor,
            Border border,
            VariableTextJustification justification,
            bool required,
            float orientation)
        {
            TextFormat textFormat = new TextFormat()
            {
                Font = font,
                FontSize = fontSize,
                FontSizeInGraphicUnits = true,
                ForeColor = foreColor,
            };
            g.DrawCombTextBox(bounds, text, maxLen, textFormat, backColor, border, justification, required, orientation);
        }

        public static void DrawCombTextBox(
            this GrapeCity.Documents.Drawing.GcGraphics g,
            RectangleF bounds,
            String text,
            int maxLen,
            Font font,
            float fontSize,
            Color foreColor,
            Color backColor,
            Border border,
            VariableTextJustification justification,
            bool required)
        {
            g.DrawCombTextBox(bounds, text, maxLen, font, fontSize, foreColor, backColor, border, justification, required, 0);
        }

        /// <summary>
        /// Draws a list box from topIndex down: one item per row, selected items (indices in si)
        /// highlighted across the item area, and drawing stops once the next row would start at or
        /// below the text area's bottom.
        /// </summary>
        public static void DrawListBox(
            this GrapeCity.Documents.Drawing.GcGraphics g,
            RectangleF bounds,
            IList<AcroForms.ChoiceFieldItem> items,
            int[] si,
            int topIndex,
            TextFormat textFormat,
            Color backColor,
            Border border,
            bool required,
            float orientation)
        {
            var savedMatrix = RotateText(g, ref bounds, orientation);

            g.FillRectangle(bounds, backColor);

            if (items != null && items.Count > 0)
            {
                // Text starts one unit right of the item area's left edge, while the highlight
                // still spans the whole item area.
                RectangleF itemsRect = border != null ? border.GetTextRect(g, bounds) : bounds;
                RectangleF textRect = new RectangleF(itemsRect.X + 1, itemsRect.Y, itemsRect.Width - 1, itemsRect.Height);

                // topIndex is clamped to 0..Count-1, so a negative index starts at the first item
                // and one past the end shows only the last.
                int firstItem = Math.Min(items.Count - 1, Math.Max(0, topIndex));

                var itemStrings = new List<string>();
                for (int i = firstItem; i < items.Count; i++)
                {
                    AcroForms.ChoiceFieldItem item = items[i];
                    // Empty item text becomes a single space so the row still gets a measured
                    // height.
                    itemStrings.Add(string.IsNullOrEmpty(item.Text) ? " " : item.Text);
                }
                TextLayout tl = g.CreateTextLayout();
                tl.WrapMode = WrapMode.WordWrap;
                textFormat.CopyTo(tl.DefaultFormat);
                if (tl.DefaultFormat.Font == null)
                    tl.DefaultFormat.Font = DefaultFont;
                tl.ParagraphAlignment = ParagraphAlignment.Near;
                tl.TextAlignment = TextAlignment.Leading;
                tl.MaxWidth = textRect.Width;
                // No height limit is set, so ContentHeight below is the full height of one item's
                // lines.
                tl.MaxHeight = null;

                // With no size given, every item is measured at 12 and the size shrinks by the
                // worst overflow ratio; s starts at 1, so the size stays at most 12. A widest item
                // of 80 in a 50-unit area gives s 0.625 and size 7.5.
                if (textFormat.FontSize <= 0)
                {
                    tl.DefaultFormat.FontSize = 12;
                    float s = 1;
                    for (int i = 0; i < itemStrings.Count; i++)
                    {
                        tl.Clear();
                        tl.Append(itemStrings[i]);
                        tl.RecalculateGlyphs();
                        tl.PerformLayout(false);
                        var width = tl.ContentWidth;
                        if (width > textRect.Width)
                        {
                            s = Math.Min(s, textRect.Width / width);
                        }
                    }
                    tl.DefaultFormat.FontSize = 12 * s;
                }

                float y = itemsRect.Y;
                // A row is drawn whenever its top is above the text area's bottom, so the last row
                // can extend past it; no clip is pushed here.
                for (int i = firstItem; i < items.Count && y < textRect.Bottom; i++)
                {
                    var item = itemStrings[i - firstItem];
                    // si holds absolute item indices, so selection is tested with i, not with the
                    // position in itemStrings.
                    bool sel = si != null && si.Contains(i);
                    #region compute the text height and draw the highlight
                    tl.Clear();
                    tl.Append(item);
                    tl.RecalculateGlyphs();
                    tl.PerformLayout(false);
                    // Each row's height is that item's measured height, which grows when a long
                    // item wraps.
                    var h = tl.ContentHeight;

                    if (sel)
                    {
                        g.FillRectangle(new RectangleF(itemsRect.X, y, itemsRect.Width, h), Color.FromArgb(0xFF, 0x99, 0xC1, 0xDA));
                    }
                    #endregion

                    g.DrawTextLayout(tl, new PointF(textRect.X, y));
                    y += h;
                }
            }

            if (border != null)
                border.DrawRectangle(g, bounds, required ? Color.Red : default(Color?));

            RestoreTransform(g, savedMatrix);
        }

        public static void DrawListBox(
            this GrapeCity.Documents.Drawing.GcGraphics g,
            RectangleF bounds,
            IList<AcroForms.ChoiceFieldItem> items,
            int[] si,
            int topIndex,
            TextFormat textFormat,
            Color backColor,
            Border border,
            bool required)
        {
            g.DrawListBox(bounds, items, si, topIndex, textFormat, backColor, border, required, 0);
        }

        public static void DrawListBox(
            this GrapeCity.Documents.Drawing.GcGraphics g,
            RectangleF bounds,
            IList<AcroForms.ChoiceFieldItem> items,
            int[] si,
            int topIndex,
            Font font,
            float fontSize,
            Color foreColor,
            Color backColor,
            Border border,
            bool required,
            float orientation)
        {
            TextFormat textFormat = new TextFormat()
            {
                Font = font,
                FontSize = fontSize,
                FontSizeInGraphicUnits = true,
                ForeColor = foreColor,
            };
            g.DrawListBox(bounds, items, si, topIndex, textFormat, backColor, border, required, orientation);
        }

        public static void DrawListBox(
            this GrapeCity.Documents.Drawing.GcGraphics g,
            RectangleF bounds,
            IList<AcroForms.ChoiceFieldItem> items,
            int[] si,
            int topIndex,
            Font font,
            float fontSize,
            Color foreColor,
            Color backColor,
            Border border,
            bool required)
        {
            g.DrawListBox(bounds, items, si, topIndex, font, fontSize, foreColor, backColor, border, required, 0);
        }

        /// <summary>
        /// Draws a push button with a caption, an image or both, laid out by captionImageRelation;
        /// the image area includes the border when imageScaleIgnoreBorder is set, and the border is
        /// drawn last.
        /// </summary>
        public static void DrawPushButton(
            this GrapeCity.Documents.Drawing.GcGraphics g,
            RectangleF bounds,
            String caption,
            object image,
            TextFormat textFormat,
            Color backColor,
            ImageScaleMode imageScaleMode,
            bool imageScaleProportional,
            PointF imageScalePosition,
            bool imageScaleIgnoreBorder,
            CaptionImageRelation captionImageRelation,
            Border border,
            float orientation)
        {
            var savedMatrix = RotateText(g, ref bounds, orientation);

            g.FillRectangle(bounds, backColor);
            RectangleF textRectNoBorders = border != null ? border.GetTextRect(g, bounds) : bounds; // text is drawn here by default
            RectangleF imageRect = imageScaleIgnoreBorder ? bounds : textRectNoBorders;

            TextLayout tl;
            // Caption only, or no image: the caption is auto-sized and centred in the text area,
            // and an empty caption leaves only background and border.
            if (captionImageRelation == CaptionImageRelation.CaptionOnly || image == null)
            {
                if (!string.IsNullOrEmpty(caption))
                {
                    tl = g.CreateTextLayout();
                    ConfigureTextLayout(tl, textRectNoBorders.Width, textRectNoBorders.Height, textFormat, caption, true, TextAlignment.Center, ParagraphAlignment.Center);
                    g.DrawTextLayout(tl, textRectNoBorders.Location);
                }
            }
            else 
            if (captionImageRelation == CaptionImageRelation.ImageOnly || string.IsNullOrEmpty(caption))
            {
                // Reached for ImageOnly or an empty caption with an image present; the image fills
                // imageRect according to the scale settings.
                if (image != null)
                    g.DrawImage(
                        image,
                        imageRect,
                        imageScaleMode, imageScaleProportional, imageScalePosition, imageScaleIgnoreBorder);
            }
            else if (captionImageRelation == CaptionImageRelation.CaptionOverlaid)
            {
                // Overlaid: the image goes first and the auto-sized, centred caption is drawn on
                // top of it.
                g.DrawImage(
                    image,
                    imageRect,
                    imageScaleMode, imageScaleProportional, imageScalePosition, imageScaleIgnoreBorder);

                tl = g.CreateTextLayout();
                ConfigureTextLayout(tl, textRectNoBorders.Width, textRectNoBorders.Height, textFormat, caption, true, TextAlignment.Center, ParagraphAlignment.Center);
                g.DrawTextLayout(tl, textRectNoBorders.Location);
            }
            else
            {
                // Caption beside the image: the caption is laid out with no limits and no
                // auto-size, giving its natural size (a non-positive size becomes 8), then placed
                // 2 units from one edge while imageRect is cut back to the remaining space.
                tl = g.CreateTextLayout();
                ConfigureTextLayout(tl, null, null, textFormat, caption, false, TextAlignment.Leading, ParagraphAlignment.Near);
                float captionWidth = tl.ContentWidth;
                float captionHeight = tl.ContentHeight;
                RectangleF captionRect = new RectangleF(0, 0, captionWidth, captionHeight);
                switch (captionImageRelation)
                {
                    case CaptionImageRelation.CaptionAboveIcon:
                        {
                            captionRect.Y = textRectNoBorders.Y + 2;
                            captionRect.X = textRectNoBorders.X + (textRectNoBorders.Width - captionWidth) / 2;
                            // Caption above: the image's top moves to the caption's bottom; with
                            // the text area at Y 0 a caption 10 high sits at Y 2 and ends at 12,
                            // so the image starts at 12 and loses 12 of its height.
                            float dy = captionRect.Bottom - imageRect.Y;
                            imageRect.Height -= dy;
                            imageRect.Y += dy;
                        }
                        break;
                    case CaptionImageRelation.CaptionAtLeft:
                        {
                            captionRect.Y = textRectNoBorders.Y + (textRectNoBorders.Height - captionHeight) / 2;
                            captionRect.X = textRectNoBorders.X + 2;
                            // Caption at left: the image starts where the caption ends.
                            float dx = captionRect.Right - imageRect.X;
                            imageRect.Width -= dx;
                            imageRect.X += dx;
                        }
                        break;
                    case CaptionImageRelation.CaptionAtRight:
                        {
                            captionRect.Y = textRectNoBorders.Y + (textRectNoBorders.Height - captionHeight) / 2;
                            captionRect.X = textRectNoBorders.Right - 2 - captionWidth;
                            // Caption at right and below: imageRect keeps its left or top edge and
                            // ends where the caption begins.
                            imageRect.Width = captionRect.Left - imageRect.X;
                        }
                        break;
                    case CaptionImageRelation.CaptionBelowIcon:
                        {
                            captionRect.Y = textRectNoBorders.Bottom - 2 - captionHeight;
                            captionRect.X = textRectNoBorders.X + (textRectNoBorders.Width - captionWidth) / 2;
                            imageRect.Height = captionRect.Top - imageRect.Y;
                        }
                        break;
                }

                g.DrawImage(
                    image,
                    imageRect,
                    imageScaleMode, imageScaleProportional, imageScalePosition, imageScaleIgnoreBorder);

                g.DrawTextLayout(tl, captionRect.Location);
            }

            if (border != null)
                border.DrawRectangle(g, bounds);

            RestoreTransform(g, savedMatrix);
        }

        public static void DrawPushButton(
            this GrapeCity.Documents.Drawing.GcGraphics g,
            RectangleF bounds,
            String caption,
            object image,
            TextFormat textFormat,
            Color backColor,
            ImageScale imageScale,
            CaptionImageRelation captionImageRelation,
            Border border,
            float orientation)
        {
            // Unpacks ImageScale into its four settings and forwards.
            g.DrawPushButton(bounds, caption, image, textFormat, backColor,
                imageScale.Mode, imageScale.Proportional, imageScale.Position, imageScale.IgnoreBorder,
                captionImageRelation, border, orientation);
        }

        public static void DrawPushButton(
            this GrapeCity.Documents.Drawing.GcGraphics g,
            RectangleF bounds,
            String caption,
            object image,
            TextFormat textFormat,
            Color backColor,
            ImageScale imageScale,
            CaptionImageRelation captionImageRelation,
            Border border)
        {
            g.DrawPushButton(bounds, caption, image, textFormat, backColor,
                imageScale, captionImageRelation, border, 0);
        }

        public static void DrawPushButton(
            this GrapeCity.Documents.Drawing.GcGraphics g,
            RectangleF bounds,
            String caption,
            object image,
            Font font,
            float fontSize,
            Color foreColor,
            Color backColor,
            ImageScaleMode imageScaleMode,
            bool imageScaleProportional,
            PointF imageScalePosition,
            bool imageScaleIgnoreBorder,
            CaptionImageRelation captionImageRelation,
            Border border,
            float orientation)
        {
            TextFormat textFormat = new TextFormat()
            {
                Font = font,
                FontSize = fontSize,
                FontSizeInGraphicUnits = true,
                ForeColor = foreColor,
            };
            g.DrawPushButton(bounds, caption, image, textFormat, backColor,
                imageScaleMode, imageScaleProportional, imageScalePosition, imageScaleIgnoreBorder,
                captionImageRelation, border, orientation);
        }

        public static void DrawPushButton(
            this GrapeCity.Documents.Drawing.GcGraphics g,
            RectangleF bounds,
            String caption,
            object image,
            Font font,
            float fontSize,
            Color foreColor,
            Color backColor,
            ImageScale imageScale,
            CaptionImageRelation captionImageRelation,
            Border border,
            float orientation)
        {
            g.DrawPushButton(bounds, caption, image, font, fontSize, foreColor, backColor,
                imageScale.Mode, imageScale.Proportional, imageScale.Position, imageScale.IgnoreBorder,
                captionImageRelation, border, orientation);
        }

        public static void DrawPushButton(
            this GrapeCity.Documents.Drawing.GcGraphics g,
            RectangleF bounds,
            String caption,
            object image,
            Font font,
            float fontSize,
            Color foreColor,
            Color backColor,
            ImageScale imageScale,
            CaptionImageRelation captionImageRelation,
            Border border)
        {
            g.DrawPushButton(bounds, caption, image, font, fontSize, foreColor, backColor,
                imageScale, captionImageRelation, border, 0);
        }

        /// <summary>
        /// Draws an IImage or FormXObject inside bounds: scale each axis by the mode, optionally
        /// keep the aspect ratio, centre the result on a fractional position and push it back
        /// inside bounds. Any other object, or an empty bounds, draws nothing.
        /// </summary>
        public static void DrawImage(
            this GrapeCity.Documents.Drawing.GcGraphics g,
            object image,
            RectangleF bounds,
            ImageScaleMode imageScaleMode, bool imageScaleProportional, PointF imageScalePosition, bool imageScaleIgnoreBorder)
        {
            if (bounds.Width <= 0 || bounds.Height <= 0)
                return;

            SizeF imageSize;
            FormXObject formXObject = null;
            IImage iimg = image as IImage;
            if (iimg != null)
            {
                imageSize = g.GetImageSize(iimg);
            }
            else
            {
                formXObject = image as FormXObject;
                if (formXObject != null)
                {
                    // Form bounds are in points, 72 per inch, so they are converted to the
                    // graphics resolution; at 144 dpi a 100-point form measures 200 units.
                    imageSize = new SizeF(
                        formXObject.Bounds.Width * g.Resolution / 72f,
                        formXObject.Bounds.Height * g.Resolution / 72f);
                }
                else
                    return;
            }

            // AnyScale always scales; Smaller scales only an axis where the image is smaller than
            // bounds and Bigger only one where it is larger; otherwise that factor stays 1.
            float sx = 1, sy = 1;
            if (imageScaleMode == ImageScaleMode.AnyScale ||
                (imageSize.Width < bounds.Width && imageScaleMode == ImageScaleMode.Smaller) ||
                (imageSize.Width > bounds.Width && imageScaleMode == ImageScaleMode.Bigger))
                sx = bounds.Width / imageSize.Width;
            if (imageScaleMode == ImageScaleMode.AnyScale ||
                (imageSize.Height < bounds.Height && imageScaleMode == ImageScaleMode.Smaller) ||
                (imageSize.Height > bounds.Height && imageScaleMode == ImageScaleMode.Bigger))
                sy = bounds.Height / imageSize.Height;
            // Proportional scaling uses the smaller factor for both axes: a 200 by 100 image in
            // 100 by 100 bounds with Bigger gets sx 0.5 and sy 1, so proportional gives 100 by 50
            // and non-proportional 100 by 100.
            if (imageScaleProportional)
            {
                float s = Math.Min(sx, sy);
                imageSize = new SizeF(imageSize.Width * s, imageSize.Height * s);
            }
            else
                imageSize = new SizeF(imageSize.Width * sx, imageSize.Height * sy);

            // Position X counts from the left and Y from the bottom of bounds, and the image is
            // centred on that point; (0.5, 0.5) centres it in bounds.
            PointF imageLocation =
                new PointF(bounds.X + imageScalePosition.X * bounds.Width, bounds.Bottom - imageScalePosition.Y * bounds.Height);
            var destRect = new RectangleF(imageLocation.X - imageSize.Width / 2, imageLocation.Y - imageSize.Height / 2, imageSize.Width, imageSize.Height);

            // check if image can be placed in the draw rectangle at imageScalePosition

            if (destRect.Bottom > bounds.Bottom)
                destRect.Offset(0, bounds.Bottom - destRect.Bottom);
            // The bottom and right corrections run before the top and left ones, so an image
            // larger than bounds ends up aligned to the top and left edges.
            if (destRect.Top < bounds.Top)
                destRect.Offset(0, bounds.Top - destRect.Top);
            if (destRect.Right > bounds.Right)
                destRect.Offset(bounds.Right - destRect.Right, 0);
            if (destRect.Left < bounds.Left)
                destRect.Offset(bounds.Left - destRect.Left, 0);

            if (iimg != null)
            {
                g.DrawImage(iimg, destRect, bounds, ImageAlign.StretchImage, 1f);
                return;
            }
            else if (formXObject != null)
            {
                // EldeRaGraphics draws the form directly; any other graphics gets a matrix that
                // scales the form's bounds onto destRect and flips Y.
                var eldeRaGrphics = g as EldeRaGraphics;
                if (eldeRaGrphics != null)
                {
                    eldeRaGrphics.DrawForm(formXObject, destRect, bounds, ImageAlign.StretchImage);
                }
                else
                {
                    // The Y scale is negative and dy works out to destRect.Y + destRect.Height
                    // (the Bounds.Height factors cancel), so form Y 0 maps to destRect's bottom
                    // and form Y Bounds.Height to its top.
                    Matrix3x2 matrix = new Matrix3x2(
                        destRect.Width / formXObject.Bounds.Width, // sx
                        0,  //shy
                        0,  //shx
                        -destRect.Height / formXObject.Bounds.Height, //sy
                        destRect.X,
                        destRect.Y + (formXObject.Bounds.Height * destRect.Height / formXObject.Bounds.Height)
                        ); // dx, dy

                    formXObject.Draw(g, new RectangleF(0, 0, formXObject.Bounds.Width, formXObject.Bounds.Height), null, matrix, null, null, ContentDefaults.DefaultImageAlign);
                }
            }

        }

        public static void DrawImage(
            this GrapeCity.Documents.Drawing.GcGraphics g,
            object image,
            RectangleF bounds,
            ImageScale imageScale)
        {
            g.DrawImage(image, bounds, imageScale.Mode, imageScale.Proportional, imageScale.Position, imageScale.IgnoreBorder);
        }

        /// <summary>
        /// Draws the placeholder for an empty signature field: background, the localized
        /// Strings.UnsignedSignatureValue centred and auto-sized 3 units inside bounds, then the
        /// border.
        /// </summary>
        public static void DrawUnsignedSignature(
            this GrapeCity.Documents.Drawing.GcGraphics g,
            RectangleF bounds, TextFormat textFormat, Color backColor, Border border, float orientation)
        {
            var savedMatrix = RotateText(g, ref bounds, orientation);

            g.FillRectangle(bounds, backColor);

            RectangleF r = bounds;
            r.Inflate(-3, -3);
            TextLayout tl = g.CreateTextLayout();
            ConfigureTextLayout(tl, r.Width, r.Height, textFormat,
                Strings.UnsignedSignatureValue, true, TextAlignment.Center, ParagraphAlignment.Center);
            g.DrawTextLayout(tl, r.Location);

            if (border != null)
            {
                border.DrawRectangle(g, bounds);
            }

            RestoreTransform(g, savedMatrix);
        }

        public static void DrawUnsignedSignature(
            this GrapeCity.Documents.Drawing.GcGraphics g,
            RectangleF bounds, TextFormat textFormat, Color backColor, Border border)
        {
            g.DrawUnsignedSignature(bounds, textFormat, backColor, border, 0);
        }

        public static void DrawUnsignedSignature(
            this GrapeCity.Documents.Drawing.GcGraphics g,
            RectangleF bounds,
            Font font, float fontSize, Color foreColor, Color backColor, Border border, float orientation)
        {
            TextFormat textFormat = new TextFormat()
            {
                Font = font,
                FontSize = fontSize,
                FontSizeInGraphicUnits = true,
                ForeColor = foreColor,
            };
            g.DrawUnsignedSignature(bounds, textFormat, backColor, border, orientation);
        }

        public static void DrawUnsignedSignature(
            this GrapeCity.Documents.Drawing.GcGraphics g,
            RectangleF bounds,
            Font font, float fontSize, Color foreColor, Color backColor, Border border)
        {
            g.DrawUnsignedSignature(bounds, font, fontSize, foreColor, backColor, border, 0);
        }

        /// <summary>
        /// Draws a text field: multi-line text wraps from the near edge at a fixed size, while
        /// single-line text stays on one line, is centred vertically and auto-sized when no size is
        /// given; content that overflows the text area is clipped to it.
        /// </summary>
        public static void DrawTextBox(
            this GrapeCity.Documents.Drawing.GcGraphics g,
            RectangleF bounds,
            string text,
            bool multiLine,
            TextFormat textFormat,
            Color backColor,
            Border border,
            VariableTextJustification justification,
            bool required, float orientation)
        {
            var savedMatrix = RotateText(g, ref bounds, orientation);

            g.FillRectangle(bounds, backColor);
            if (!string.IsNullOrEmpty(text))
            {
                RectangleF textRect = border != null ? border.GetTextRect(g, bounds) : bounds;
                TextAlignment textAlign = ToTextAlignment(justification);

                TextLayout tl = g.CreateTextLayout();
                if (multiLine)
                {
                    // autosizeText is false here, so a non-positive size in textFormat becomes 8
                    // instead of being fitted.
                    ConfigureTextLayout(tl, textRect.Width, textRect.Height, textFormat, text, false, textAlign, ParagraphAlignment.Near);
                }
                else
                {
                    ConfigureTextLayout(tl, textRect.Width, textRect.Height, textFormat, text, true, textAlign, ParagraphAlignment.Center, extendLines: true);
                }

                using (PushClipIfOverflow(g, textRect, tl.ContentWidth, tl.ContentHeight))
                {
                    g.DrawTextLayout(tl, textRect.Location);
                }
            }

            if (border != null)
                border.DrawRectangle(g, bounds,
                    required ? Color.Red : default(Color?)
                    );

            RestoreTransform(g, savedMatrix);
        }

        public static void DrawTextBox(
            this GrapeCity.Documents.Drawing.GcGraphics g,
            RectangleF bounds,
            string text,
            bool multiLine,
            TextFormat textFormat,
            Color backColor,
            Border border,
            VariableTextJustification justification,
            bool required)
        {
            g.DrawTextBox(bounds, text, multiLine, textFormat, backColor, border, justification, required, 0);
        }

        public static void DrawTextBox(
            this GrapeCity.Documents.Drawing.GcGraphics g,
            RectangleF bounds,
            string text,
            bool multiLine,
            Font font,
            float fontSize,
            Color foreColor,
            Color backColor,
            Border border,
            VariableTextJustification justification,
            bool required,
            float orientation)
        {
            TextFormat textFormat = new TextFormat()
            {
                Font = font,
                FontSize = fontSize,
                FontSizeInGraphicUnits = true,
                ForeColor = foreColor,
            };
            g.DrawTextBox(bounds, text, multiLine, textFormat, backColor, border, justification, required, orientation);
        }

        public static void DrawTextBox(
            this GrapeCity.Documents.Drawing.GcGraphics g,
            RectangleF bounds,
            string text,
            bool multiLine,
            Font font,
            float fontSize,
            Color foreColor,
            Color backColor,
            Border border,
            VariableTextJustification justification,
            bool required)
        {
            g.DrawTextBox(bounds, text, multiLine, font, fontSize, foreColor, backColor, border, justification, required, 0);
        }

        #endregion

        #region line endings

        /// <summary>
        /// Base for the markers drawn at line ends. Subclasses keep no fields, so s_endings holds
        /// one shared instance per style; DrawEnding draws at point, oriented toward nextPoint, and
        /// may add its filled area to clipPath, creating the path when it is null.
        /// </summary>
        internal abstract class LineEnding
        {
            public const float DefaultScale = 1f;
            /// <summary>
            /// ArrowAngle is pi/6 radians, 30 degrees, the half-opening of arrow heads; ButtAngle
            /// is read by SlashLineEnding.
            /// </summary>
            public const float ArrowAngle = 0.5235988f;
            public const float ButtAngle = 1.134464f;

            public abstract void DrawEnding(GrapeCity.Documents.Drawing.GcGraphics g, PointF point, PointF nextPoint, Pen pen, LineEndingStyle style, Color fillColor, ref IPath clipPath);

            protected LineEnding()
            {
            }

            /// <summary>
            /// Returns the point distance units from from toward to; from (0,0) toward (3,4) at
            /// distance 2 gives (1.2, 1.6).
            /// </summary>
            public static PointF ExtendPoint(PointF from, PointF to, float distance)
            {
                float dx = to.X - from.X;
                float dy = to.Y - from.Y;
                float length = (float)Math.Sqrt(dx * dx + dy * dy);
                return new PointF(from.X + distance * dx / length, from.Y + distance * dy / length);
            }

            /// <summary>
            /// Arrow with wings pointing toward nextPoint: the tip p1 is set one line width in from
            /// point along the line, and p0 and p2 lie ScaleLineHeight(lineWidth) from the tip at
            /// plus and minus angle from the line direction.
            /// </summary>
            public static void ComputeOpenArrowPoints(PointF point, PointF nextPoint, float lineWidth, float angle, out PointF p0, out PointF p1, out PointF p2)
            {
                p1 = ExtendPoint(point, nextPoint, DefaultScale * lineWidth);
                float direction = (float)Math.Atan2(nextPoint.Y - point.Y, nextPoint.X - point.X);
                float size = DocumentUtils.ScaleLineHeight(lineWidth);
                Matrix3x2 m = Matrix3x2.CreateRotation(angle + direction);
                p0 = GrapeCity.Documents.Drawing.Extensions.Transform(m, size, 0f);
                p0.X += p1.X;
                p0.Y += p1.Y;
                m = Matrix3x2.CreateRotation(-angle + direction);
                p2 = GrapeCity.Documents.Drawing.Extensions.Transform(m, size, 0f);
                p2.X += p1.X;
                p2.Y += p1.Y;
            }

            /// <summary>
            /// Reverse arrow: the tip stays at point and the wings are turned by pi, at pi - angle
            /// and pi + angle from the line direction, so they open away from nextPoint.
            /// </summary>
            public static void ComputeClosedArrowPoints(PointF point, PointF nextPoint, float lineWidth, float angle, out PointF p0, out PointF p1, out PointF p2)
            {
                p1 = point;
                float direction = (float)Math.Atan2(nextPoint.Y - point.Y, nextPoint.X - point.X);
                float size = DocumentUtils.ScaleLineHeight(lineWidth);
                Matrix3x2 m = Matrix3x2.CreateRotation(3.1415927f - angle + direction);
                p0 = GrapeCity.Documents.Drawing.Extensions.Transform(m, size, 0f);
                p0.X += p1.X;
                p0.Y += p1.Y;
                m = Matrix3x2.CreateRotation(3.1415927f + angle + direction);
                p2 = GrapeCity.Documents.Drawing.Extensions.Transform(m, size, 0f);
                p2.X += p1.X;
                p2.Y += p1.Y;
            }

            /// <summary>
            /// Returns the shared marker for style, or null for any style not registered,
            /// LineEndingStyle.None included; DrawPdfLine skips null markers.
            /// </summary>
            public static LineEnding GetLineEnding(LineEndingStyle style)
            {
                LineEnding ending;
                if (!s_endings.TryGetValue(style, out ending))
                    ending = null;
                return ending;
            }

            /// <summary>
            /// Nine styles are registered, each with one instance used by every call.
            /// </summary>
            private static Dictionary<LineEndingStyle, LineEnding> s_endings = new Dictionary<LineEndingStyle, LineEnding>()
            {
                { LineEndingStyle.Circle, new CircleLineEnding() },
                { LineEndingStyle.Square, new SquareLineEnding() },
                { LineEndingStyle.Diamond, new DiamondLineEnding() },
                { LineEndingStyle.OpenArrow, new OpenArrowLineEnding() },
                { LineEndingStyle.ROpenArrow, new ROpenArrowLineEnding() },
                { LineEndingStyle.ClosedArrow, new ClosedArrowLineEnding() },
                { LineEndingStyle.RClosedArrow, new RClosedArrowLineEnding() },
                { LineEndingStyle.Butt, new ButtLineEnding() },
                { LineEndingStyle.Slash, new SlashLineEnding() },
            };
        }

        /// <summary>
        /// Circle of diameter ScaleLineHeight(pen width) centred on point; when filled, the circle
        /// grown by half the pen width joins the clip path, so the line is kept out from under the
        /// outline as well.
        /// </summary>
        private class CircleLineEnding : LineEnding
        {
            public override void DrawEnding(GrapeCity.Documents.Drawing.GcGraphics g, PointF point, PointF nextPoint, Pen pen, LineEndingStyle style, Color fillColor, ref IPath clipPath)
            {
                float size = DocumentUtils.ScaleLineHeight(pen.Width);
                RectangleF rect = new RectangleF(point.X - size / 2, point.Y - size / 2, size, size);
                if (ColorHelper.IsColored(fillColor))
                {
                    g.FillEllipse(rect, fillColor);
                    if (clipPath == null)
                        clipPath = CreatePathFor(g);
                    clipPath.AddEllipse(RectangleF.Inflate(rect, pen.Width / 2, pen.Width / 2), FigureEnd.Closed);
                }
                g.DrawEllipse(rect, pen);
            }
        }

        /// <summary>
        /// Square counterpart of the circle marker, with the same size, fill and clip handling.
        /// </summary>
        private class SquareLineEnding : LineEnding
        {
            public override void DrawEnding(GrapeCity.Documents.Drawing.GcGraphics g, PointF point, PointF nextPoint, Pen pen, LineEndingStyle style, Color fillColor, ref IPath clipPath)
            {
                float size = DocumentUtils.ScaleLineHeight(pen.Width);
                RectangleF rect = new RectangleF(point.X - size / 2, point.Y - size / 2, size, size);
                if (ColorHelper.IsColored(fillColor))
                {
                    g.FillRectangle(rect, fillColor);
                    if (clipPath == null)
                        clipPath = CreatePathFor(g);
                    clipPath.AddRect(RectangleF.Inflate(rect, pen.Width / 2, pen.Width / 2), FigureEnd.Closed);
                }
                g.DrawRectangle(rect, pen);
            }
        }

        /// <summary>
        /// Diamond with corners size/2 above, right of, below and left of point; unlike the circle
        /// and square, its clip copy is not grown by the pen width.
        /// </summary>
        private class DiamondLineEnding : LineEnding
        {
            public override void DrawEnding(GrapeCity.Documents.Drawing.GcGraphics g, PointF point, PointF nextPoint, Pen pen, LineEndingStyle style, Color fillColor, ref IPath clipPath)
            {
                float size = DocumentUtils.ScaleLineHeight(pen.Width);
                using (IPath path = CreatePathFor(g))
                {
                    path.BeginFigure(new PointF(point.X, point.Y - size / 2));
                    path.AddLine(new PointF(point.X + size / 2, point.Y));
                    path.AddLine(new PointF(point.X, point.Y + size / 2));
                    path.AddLine(new PointF(point.X - size / 2, point.Y));
                    path.EndFigure(FigureEnd.Closed);
                    path.Close();
                    if (ColorHelper.IsColored(fillColor))
                    {
                        g.FillPath(path, fillColor);
                        if (clipPath == null)
                            clipPath = CreatePathFor(g);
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

        /// <summary>
        /// Stroke-only arrow from ComputeOpenArrowPoints; it never fills or adds to the clip path,
        /// so fillColor has no effect.
        /// </summary>
        private class OpenArrowLineEnding : LineEnding
        {
            public override void DrawEnding(GrapeCity.Documents.Drawing.GcGraphics g, PointF point, PointF nextPoint, Pen pen, LineEndingStyle style, Color fillColor, ref IPath clipPath)
            {
                PointF p0, p1, p2;
                ComputeOpenArrowPoints(point, nextPoint, pen.Width, ArrowAngle, out p0, out p1, out p2);
                using (IPath path = CreatePathFor(g))
                {
                    path.BeginFigure(p0);
                    path.AddLine(p1);
                    path.AddLine(p2);
                    path.EndFigure(FigureEnd.Open);
                    path.Close();
                    g.DrawPath(path, pen);
                }
            }
        }

        /// <summary>
        /// Stroke-only reverse arrow from ComputeClosedArrowPoints, tip at point with the wings
        /// opening away from the line.
        /// </summary>
        private class ROpenArrowLineEnding : LineEnding
        {
            public override void DrawEnding(GrapeCity.Documents.Drawing.GcGraphics g, PointF point, PointF nextPoint, Pen pen, LineEndingStyle style, Color fillColor, ref IPath clipPath)
            {
                PointF p0, p1, p2;
                ComputeClosedArrowPoints(point, nextPoint, pen.Width, ArrowAngle, out p0, out p1, out p2);
                using (IPath path = CreatePathFor(g))
                {
                    path.BeginFigure(p0);
                    path.AddLine(p1);
                    path.AddLine(p2);
                    path.EndFigure(FigureEnd.Open);
                    path.Close();
                    g.DrawPath(path, pen);
                }
            }
        }

        /// <summary>
        /// Same points as the open arrow closed into a triangle; when filled, the triangle also
        /// joins the clip path.
        /// </summary>
        private class ClosedArrowLineEnding : LineEnding
        {
            public override void DrawEnding(GrapeCity.Documents.Drawing.GcGraphics g, PointF point, PointF nextPoint, Pen pen, LineEndingStyle style, Color fillColor, ref IPath clipPath)
            {
                PointF p0, p1, p2;
                ComputeOpenArrowPoints(point, nextPoint, pen.Width, ArrowAngle, out p0, out p1, out p2);
                using (IPath path = CreatePathFor(g))
                {
                    path.BeginFigure(p0);
                    path.AddLine(p1);
                    path.AddLine(p2);
                    path.EndFigure(FigureEnd.Closed);
                    path.Close();
                    if (ColorHelper.IsColored(fillColor))
                    {
                        g.FillPath(path, fillColor);
                        if (clipPath == null)
                            clipPath = CreatePathFor(g);
                        clipPath.BeginFigure(p0);
                        clipPath.AddLine(p1);
                        clipPath.AddLine(p2);
                        clipPath.EndFigure(FigureEnd.Closed);
                    }
                    g.DrawPath(path, pen);
                }
            }
        }

        /// <summary>
        /// Reverse triangle with its tip at point and base away from the line, with the same fill
        /// and clip handling.
        /// </summary>
        private class RClosedArrowLineEnding : LineEnding
        {
            public override void DrawEnding(GrapeCity.Documents.Drawing.GcGraphics g, PointF point, PointF nextPoint, Pen pen, LineEndingStyle style, Color fillColor, ref IPath clipPath)
            {
                PointF p0, p1, p2;
                ComputeClosedArrowPoints(point, nextPoint, pen.Width, ArrowAngle, out p0, out p1, out p2);
                using (IPath path = CreatePathFor(g))
                {
                    path.BeginFigure(p0);
                    path.AddLine(p1);
                    path.AddLine(p2);
                    path.EndFigure(FigureEnd.Closed);
                    path.Close();
                    if (ColorHelper.IsColored(fillColor))
                    {
                        g.FillPath(path, fillColor);
                        if (clipPath == null)
                            clipPath = CreatePathFor(g);
                        clipPath.BeginFigure(p0);
                        clipPath.AddLine(p1);
                        clipPath.AddLine(p2);
                        clipPath.EndFigure(FigureEnd.Closed);
                    }
                    g.DrawPath(path, pen);
                }
            }
        }

        /// <summary>
        /// Straight bar across the line at point, reaching size on each side through rotations of
        /// plus and minus pi/2, so it is twice ScaleLineHeight(pen width) long; it adds nothing to
        /// the clip path.
        /// </summary>
        private class ButtLineEnding : LineEnding
        {
            public override void DrawEnding(GrapeCity.Documents.Drawing.GcGraphics g, PointF point, PointF nextPoint, Pen pen, LineEndingStyle style, Color fillColor, ref IPath clipPath)
            {
                float direction = (float)Math.Atan2(nextPoint.Y - point.Y, nextPoint.X - point.X);
                float size = DocumentUtils.ScaleLineHeight(pen.Width);
                Matrix3x2 m = Matrix3x2.CreateRotation(1.5707964f + direction);
                PointF p0 = GrapeCity.Documents.Drawing.Extensions.Transform(m, size, 0f);
                p0.X += point.X;
                p0.Y += point.Y;
                m = Matrix3x2.CreateRotation(-1.5707964f + direction);
                PointF p1 = GrapeCity.Documents.Drawing.Extensions.Transform(m, size, 0f);
                p1.X += point.X;
                p1.Y += point.Y;
                g.DrawLine(p0, p1, pen);
            }
        }

        /// <summary>
        /// Tilted bar through point: p0 lies at -ButtAngle and p1 at 2.0071287, which equals pi -
        /// ButtAngle, so the ends are opposite and the bar crosses the line at ButtAngle from its
        /// direction, twice the size in length.
        /// </summary>
        private class SlashLineEnding : LineEnding
        {
            public override void DrawEnding(GrapeCity.Documents.Drawing.GcGraphics g, PointF point, PointF nextPoint, Pen pen, LineEndingStyle style, Color fillColor, ref IPath clipPath)
            {
                float direction = (float)Math.Atan2(nextPoint.Y - point.Y, nextPoint.X - point.X);
                float size = DocumentUtils.ScaleLineHeight(pen.Width);
                Matrix3x2 m = Matrix3x2.CreateRotation(-ButtAngle + direction);
                PointF p0 = GrapeCity.Documents.Drawing.Extensions.Transform(m, size, 0f);
                p0.X += point.X;
                p0.Y += point.Y;
                m = Matrix3x2.CreateRotation(2.0071287f + direction);
                PointF p1 = GrapeCity.Documents.Drawing.Extensions.Transform(m, size, 0f);
                p1.X += point.X;
                p1.Y += point.Y;
                g.DrawLine(p0, p1, pen);
            }
        }

        #endregion
    }
}
