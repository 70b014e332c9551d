using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Imaging
{
    /// <summary>
    /// Collects finished figures and holds at most one figure under construction in _figureBuilder;
    /// BeginFigure throws while one is open, and EndFigure or CancelFigure clears it.
    /// </summary>
    public class PathBuilder
    {
        readonly List<IFigure> _figures;

        PathFigure _figureBuilder;

        /// <summary>
        /// When true, ToPath hands clones to the path, so later transforms on the path's figures
        /// leave this builder's figures unchanged. When false, the path receives the very figure
        /// instances stored here.
        /// </summary>
        readonly bool _sharePath;

        public PathBuilder()
        {
            _figures = new List<IFigure>();
            // The public constructor always shares, so repeated ToPath calls on the same builder
            // each get independent figures.
            _sharePath = true;
        }

        internal PathBuilder(int capacity, bool sharePath)
        {
            _figures = new List<IFigure>(capacity);
            _sharePath = sharePath;
        }

        /// <summary>
        /// Returns figures as <c>IEnumerable</c> for specifying as <c>GraphicsPath</c> parameters.
        /// DO NOT CHANGE THE CONTENTS OF THE RETURNED ENUM. IT SHOULD BE READ-ONLY.
        /// </summary>
        public List<IFigure> Figures
        {
            get => _figures;
        }

        /// <summary>
        /// Clears the figures.
        /// </summary>
        public void Clear()
        {
            _figures.Clear();
            _figureBuilder = null;
        }

        /// <summary>
        /// Adds a figure.
        /// </summary>
        /// <param name="figure">The <c>IFigure</c> to add.</param>
        public void AddFigure(IFigure figure)
        {
            if (figure == null)
                throw new ArgumentNullException(nameof(figure));
            _figures.Add(figure);
        }

        /// <summary>
        /// Adds figures.
        /// </summary>
        /// <param name="figures">The <c>IEnumerable</c> of <c>IFigure</c>s to add.</param>
        public void AddFigures(params IFigure[] figures)
        {
            if (figures == null)
                throw new ArgumentNullException(nameof(figures));
            for (int i = 0; i < figures.Length; i++)
            {
                if (figures[i] == null)
                    throw new ArgumentNullException($"{nameof(figures)}[{i}]");
            }

            _figures.AddRange(figures);
        }

        public GraphicsPath ToPath(FillMode fillMode = FillMode.Alternate)
        {
            var figures = _figures;
            var figs = new IFigure[figures.Count];
            if (_sharePath)
            {
                for (int i = 0; i < figs.Length; i++)
                {
                    // Clone copies the segment list reference, transform, Closed and reversed
                    // state, but no flattened points, so each clone flattens again on first use.
                    figs[i] = figures[i].Clone();
                }
            }
            else
            {
                // Without sharing, the path and this builder hold the same figure objects;
                // anything the path does to them is visible here.
                _figures.CopyTo(figs, 0);
            }

            return new GraphicsPath(fillMode, figs);
        }

        public GraphicsPath ToPath(FillMode fillMode, System.Numerics.Matrix3x2 worldTransform)
        {
            var figures = _figures;
            var figs = new IFigure[figures.Count];
            if (_sharePath)
            {
                for (int i = 0; i < figs.Length; i++)
                {
                    var fig = figures[i].Clone();
                    // The world transform is multiplied onto the clone only, so the builder's
                    // figure keeps its own Transform. With Matrix3x2 row-vector order the figure's
                    // own transform applies first, then worldTransform.
                    fig.Transform *= worldTransform;

                    figs[i] = fig;
                }
            }
            else
            {
                for (int i = 0; i < figs.Length; i++)
                {
                    var fig = figures[i];
                    // Here the stored figure itself is modified, so each call multiplies
                    // worldTransform onto it again. Two calls with a scale of 2 leave the figure
                    // scaled by 4.
                    fig.Transform *= worldTransform;

                    figs[i] = fig;
                }
            }

            return new GraphicsPath(fillMode, figs);
        }


        /// <summary>
        /// Gets a value indicating whether the path contains a started, but
        /// unfinished, figure.
        /// </summary>
        public bool FigureStarted
        {
            get => _figureBuilder != null;
        }

        /// <summary>
        /// Gets a value indicating whether the path contains a started figure, and
        /// that started figure has segments.
        /// </summary>
        public bool FigureHasSegments
        {
            // Segments stays null until the first segment is actually added. Empty AddLines or
            // AddCubicBeziers calls and a zero-length arc never create the list, so this is false
            // after them.
            get => _figureBuilder?.Segments != null;
        }

        /// <summary>
        /// Starts a new figure without closing the current figure. All
        /// subsequent points added to this path are added to this figure.
        /// </summary>
        /// <param name="startPoint">A <c>PointF</c> structure that represents the
        /// starting point of this path.</param>
        public void BeginFigure(PointF startPoint)
        {
            if (_figureBuilder != null)
            {
                throw new Exception(Localization.Strings.FigureAlreadyStarted);
            }

            _figureBuilder = new PathFigure(startPoint);
        }

        /// <summary>
        /// Starts a new figure without closing the current figure. All
        /// subsequent points added to this path are added to this figure.
        /// </summary>
        /// <param name="startX">The x-coordinate of the starting point of this path.</param>
        /// <param name="startY">The y-coordinate of the starting point of this path.</param>
        public void BeginFigure(float startX, float startY)
        {
            if (_figureBuilder != null)
            {
                throw new Exception(Localization.Strings.FigureAlreadyStarted);
            }

            _figureBuilder = new PathFigure(new PointF(startX, startY));
        }

        /// <summary>
        /// Closes figure opened by <c>BeginFigure</c> and adds it to figures, if it has any segments.
        /// </summary>
        /// <param name="closeFigure"><c>true</c> to specify that the start
        /// point is connected to the end point with a straight line, or
        /// <c>false</c> to prevent connection.</param>
        public IFigure EndFigure(bool closeFigure)
        {
            var builder = _figureBuilder;
            if (builder == null)
            {
                throw new Exception(Localization.Strings.NoTargetFigure);
            }

            // The open figure is released before the empty check, so a figure with no segments is
            // dropped and returns null, and BeginFigure can be called again either way.
            _figureBuilder = null;

            if (builder.Segments == null)
            {
                return null;
            }

            // Passing false never clears Closed; it only leaves the default false in place for a
            // fresh figure.
            if (closeFigure)
            {
                builder.Closed = true;
            }

            _figures.Add(builder);

            return builder;
        }

        /// <summary>
        /// Cancels current (unfinished) figure.
        /// </summary>
        public void CancelFigure()
        {
            _figureBuilder = null;
        }

        /// <summary>
        /// Adds a line to a figure after the end of the last line, if any.
        /// </summary>
        /// <param name="endPoint">A <c>PointF</c> structure that represents the endpoint
        /// of the line.</param>
        public void AddLine(PointF endPoint)
        {
            var builder = _figureBuilder;
            if (builder == null)
            {
                throw new Exception(Localization.Strings.NoTargetFigure);
            }

            var segments = builder.Segments;
            // Every segment adder creates the list lazily, so FigureHasSegments and EndFigure can
            // rely on null meaning "nothing added".
            if (segments == null)
            {
                segments = new List<IPathSegment>();
                builder.Segments = segments;
            }

            segments.Add(new PointSegment(endPoint));
        }

        /// <summary>
        /// Adds a line to a figure after the end of the last line, if any.
        /// </summary>
        /// <param name="endPointX">The x-coordinate of the endpoint of the line.</param>
        /// <param name="endPointY">The y-coordinate of the endpoint of the line.</param>
        public void AddLine(float endPointX, float endPointY)
        {
            var builder = _figureBuilder;
            if (builder == null)
            {
                throw new Exception(Localization.Strings.NoTargetFigure);
            }

            var segments = builder.Segments;
            if (segments == null)
            {
                segments = new List<IPathSegment>();
                builder.Segments = segments;
            }

            segments.Add(new PointSegment(new PointF(endPointX, endPointY)));
        }

        /// <summary>
        /// Adds a series of lines to a figure after the end of the last line, if any.
        /// Each endpoint is connected to the subsequent starting point of the next line.
        /// </summary>
        /// <param name="points">An IEnumerable that represents the points that make up the vertices
        /// of the lines.</param>
        public void AddLines(params PointF[] points)
        {
            if (points == null)
            {
                throw new ArgumentNullException(nameof(points));
            }

            var builder = _figureBuilder;
            if (builder == null)
            {
                throw new Exception(Localization.Strings.NoTargetFigure);
            }

            // An empty array is accepted and adds nothing, leaving Segments null if nothing else
            // was added.
            if (points.Length == 0)
                return;

            var segments = builder.Segments;
            if (segments == null)
            {
                segments = new List<IPathSegment>();
                builder.Segments = segments;
            }

            segments.Add(new PointArraySegment(points, false));
        }

        /// <summary>
        /// Adds a cubic Bézier curve to the figure after the end of the previous segment.
        /// </summary>
        /// <param name="controlPoint1">A point that contains coordinates for the first control point of
        /// the Bézier curve.</param>
        /// <param name="controlPoint2">A point that contains coordinates for the second control point of
        /// the Bézier curve.</param>
        /// <param name="endPoint">A point that contains coordinates for the endpoint of
        /// the Bézier curve.</param>
        public void AddCubicBezier(PointF controlPoint1, PointF controlPoint2, PointF endPoint)
        {
            var builder = _figureBuilder;
            if (builder == null)
            {
                throw new Exception(Localization.Strings.NoTargetFigure);
            }

            var segments = builder.Segments;
            if (segments == null)
            {
                segments = new List<IPathSegment>();
                builder.Segments = segments;
            }

            segments.Add(new CubicBezierSegment(controlPoint1, controlPoint2, endPoint));
        }

        /// <summary>
        /// Adds a cubic Bézier curves to the figure after the end of the previous segment.
        /// </summary>
        /// <param name="points">Number of points provided must be divisable by 3.
        /// Sets of 3 points should represent  controlPoint1, controlPoint2, endPoint of Bezier Curveses
        /// to be added as cubic Bézier curves. Each endpoint is connected to the subsequent control point
        /// of the next Beziercurve.</param>
        public void AddCubicBeziers(params PointF[] points)
        {
            if (points == null)
            {
                throw new ArgumentNullException(nameof(points));
            }

            var builder = _figureBuilder;
            if (builder == null)
            {
                throw new Exception(Localization.Strings.NoTargetFigure);
            }

            var num = points.Length;
            if (num > 0)
            {
                // The count must be a whole number of (control1, control2, end) triples. An empty
                // array is allowed and adds nothing.
                if (num % 3 != 0)
                {
                    throw new Exception(Localization.Strings.CubicBezierRequires3Points);
                }

                var segments = builder.Segments;
                if (segments == null)
                {
                    segments = new List<IPathSegment>();
                    builder.Segments = segments;
                }

                segments.Add(new BezierPathSegment(points));
            }
        }

        /// <summary>
        /// Adds a quadratic Bézier curve to the figure after the end of the previous segment.
        /// </summary>
        /// <param name="controlPoint">A point that contains coordinates for the control point of the Bézier curve.</param>
        /// <param name="endPoint">A point that contains coordinates for the endpoint of the Bézier curve.</param>
        public void AddQuadraticBezier(PointF controlPoint, PointF endPoint)
        {
            var builder = _figureBuilder;
            if (builder == null)
            {
                throw new Exception(Localization.Strings.NoTargetFigure);
            }

            var segments = builder.Segments;
            if (segments == null)
            {
                segments = new List<IPathSegment>();
                builder.Segments = segments;
            }

            segments.Add(new QuadraticBezierSegment(controlPoint, endPoint));
        }

        /// <summary>
        /// Adds a quadratic Bézier curves to the figure after the end of the previous segment.
        /// Each endpoint is connected to the subsequent control point of the next Bezier curve.
        /// </summary>
        /// <param name="points">Number of points provided must be divisable by 2.
        /// Sets of 2 points should represent controlPoint, endPoint of Bezier Curveses to be added as quadratic Bézier curve.</param>
        public void AddQuadraticBeziers(params PointF[] points)
        {
            if (points == null)
            {
                throw new ArgumentNullException(nameof(points));
            }

            var builder = _figureBuilder;
            if (builder == null)
            {
                throw new Exception(Localization.Strings.NoTargetFigure);
            }

            var num = points.Length;
            if (num > 0)
            {
                // An odd count is rejected because points come in (control, end) pairs.
                if ((num & 1) != 0)
                {
                    throw new Exception(Localization.Strings.QuadraticBezierRequires2Points);
                }

                var segments = builder.Segments;
                if (segments == null)
                {
                    segments = new List<IPathSegment>();
                    builder.Segments = segments;
                }

                segments.Add(new BezierFigure(points));
            }
        }

        /// <summary>
        /// Adds an elliptical arc to the figure after the end of the previous segment.
        /// </summary>
        public void AddArc(ArcSegment arcSegment)
        {
            var builder = _figureBuilder;
            if (builder == null)
            {
                throw new Exception(Localization.Strings.NoTargetFigure);
            }

            var segments = builder.Segments;
            // The arc starts where the previous segment ended, or at the figure start when no
            // segment exists yet.
            var start = segments == null || segments.Count == 0 ? builder.StartPoint : segments[segments.Count - 1].EndPoint;
            float x1 = start.X, y1 = start.Y;
            float x2 = arcSegment.Point.X, y2 = arcSegment.Point.Y;

            // https://www.w3.org/TR/SVG/implnote.html#ArcImplementationNotes

            if (Math.Abs(x1 - x2) < 1E-4 && Math.Abs(y1 - y2) < 1E-4)
                return;

            // An arc whose end coincides with its start (within 1E-4) was already skipped above,
            // before the list was created, so it adds nothing at all.
            if (segments == null)
            {
                segments = new List<IPathSegment>();
                builder.Segments = segments;
            }

            var rx = Math.Abs(arcSegment.Size.Width);
            var ry = Math.Abs(arcSegment.Size.Height);
            // A radius that is effectively zero turns the arc into a straight line to the end
            // point.
            if (rx < 1E-4 || ry < 1E-4)
            {
                segments.Add(new PointSegment(arcSegment.Point));
            }
            else
            {
                // X axis rotation by rotation angle
                var phi = arcSegment.RotationAngle * (float)(Math.PI / 180.0);
                // RotationAngle is in degrees; phi is in radians.
                float sinphi = (float)Math.Sin(phi), cosphi = (float)Math.Cos(phi);

                // Compute (x1', y1')
                var x1y1Half = new PointF((x1 - x2) / 2, (y1 - y2) / 2);
                // The half-difference of start and end, rotated by -phi into the ellipse's own
                // axes. All following center math happens in that unrotated frame.
                var x1y1 = new PointF(
                    x1y1Half.X * cosphi + x1y1Half.Y * sinphi,
                    x1y1Half.Y * cosphi - x1y1Half.X * sinphi);
                float x1_2 = x1y1.X * x1y1.X, y1_2 = x1y1.Y * x1y1.Y;
                float rx1_2 = rx * rx, ry1_2 = ry * ry;

                float Num;
                var sweep = arcSegment.ArcSize == ArcSize.Large;
                var clockwise = arcSegment.SweepDirection == SweepDirection.Clockwise;
                // Num is the radius check ratio; above 1 the radii are too small for the ellipse
                // to pass through both points.
                Num = x1_2 / rx1_2 + y1_2 / ry1_2;
                PointF cx1cy1;

                // Ensure radii are large enough
                if (Num > 1)
                {
                    // Scaling both radii by sqrt(Num) makes the ellipse just reach both points,
                    // with the center at their midpoint. For start (0,0), end (10,0) and radii 2,
                    // Num = 25/4 = 6.25, the radii become 5, and the center is (5,0).
                    Num = (float)Math.Sqrt(Num);
                    rx *= Num;
                    ry *= Num;

                    cx1cy1 = new PointF(0, 0);
                }
                else
                {
                    // Numerator of the center-offset formula. The sign picks one of the two
                    // possible centers: it is negated when the large-arc choice equals the
                    // clockwise choice.
                    Num = rx1_2 * ry1_2 - rx1_2 * y1_2 - ry1_2 * x1_2;
                    Num = (float)Math.Sqrt(Math.Max(0f, Num) / (rx1_2 * y1_2 + ry1_2 * x1_2));

                    if (sweep == clockwise)
                        Num = -Num;

                    // Compute (cx', cy')
                    cx1cy1 = new PointF(Num * rx * x1y1.Y / ry, -Num * ry * x1y1.X / rx);
                }

                // Compute (cx, cy) from (cx', cy')
                var c = new PointF(
                    cx1cy1.X * cosphi - cx1cy1.Y * sinphi + (x1 + x2) / 2,
                    cx1cy1.X * sinphi + cx1cy1.Y * cosphi + (y1 + y2) / 2);
                // Start and end angles are taken on the unit circle after dividing by the radii,
                // so they are ellipse parameter angles, not geometric angles.
                var theta1 = (float)Math.Atan2((x1y1.Y - cx1cy1.Y) / ry, (x1y1.X - cx1cy1.X) / rx);
                var theta2 = (float)Math.Atan2((-x1y1.Y - cx1cy1.Y) / ry, (-x1y1.X - cx1cy1.X) / rx);

                var delta = theta2 - theta1;

                // Ensure delta theta is proper size
                if (clockwise)
                {
                    // A clockwise sweep forces delta into [0, 2π); a counter-clockwise sweep
                    // forces it into (-2π, 0].
                    if (delta < 0)
                        delta = delta + (float)(Math.PI * 2);
                }
                else
                {
                    if (delta > 0)
                        delta = delta - (float)(Math.PI * 2);
                }

                // The arc is split into pieces of at most 60 degrees, rounding up. For delta = 2.0
                // rad, 2.0 / 1.047 = 1.91, so there are 2 pieces. The result is 0 only when delta
                // is zero.
                var segs = (int)(Math.Abs(delta / (float)(Math.PI * 2 / 6)) + 0.9999f);
                if (segs == 0)
                {
                    // With no sweep, a straight line to the end point keeps the figure connected.
                    segments.Add(new PointSegment(arcSegment.Point));
                }
                else
                {
                    var segs1 = segs - 1;
                    var delta1 = delta / segs;
                    // 4/3·tan(θ/4) is the handle length factor that lets one cubic Bézier
                    // approximate a circular arc of angle θ; here it is scaled by the radii along
                    // the ellipse tangent.
                    var t = (float)(Math.Tan(delta1 / 4) * 4f / 3);
                    float sinTheta = (float)Math.Sin(theta1), cosTheta = (float)Math.Cos(theta1);


                    for (int i = 0; i < segs; i++)
                    {
                        if (i < segs1)
                        {
                            // All pieces but the last advance by the same step, and delta keeps
                            // the angle that still remains.
                            theta1 += delta1;
                            delta -= delta1;
                        }
                        else
                        {
                            // The last piece snaps to theta2 and the exact end point, so float
                            // drift from the repeated steps cannot move the arc's end. t is
                            // recomputed only if the remainder differs from the regular step.
                            theta1 = theta2;
                            if (delta != delta1)
                                t = (float)(Math.Tan(delta / 4) * 4f / 3);
                        }

                        float sinTheta1 = (float)Math.Sin((double)theta1), cosTheta1 = (float)Math.Cos((double)theta1);

                        float px2, py2;
                        if (i < segs1)
                        {
                            px2 = cosphi * rx * cosTheta1 - sinphi * ry * sinTheta1 + c.X;
                            py2 = sinphi * rx * cosTheta1 + cosphi * ry * sinTheta1 + c.Y;
                        }
                        else
                        {
                            px2 = x2;
                            py2 = y2;
                        }

                        // Starting control point
                        var point1 = new PointF(
                            x1 + (-cosphi * rx * sinTheta - sinphi * ry * cosTheta) * t,
                            y1 + (-sinphi * rx * sinTheta + cosphi * ry * cosTheta) * t);

                        // Ending control point
                        var point2 = new PointF(
                            px2 + (cosphi * rx * sinTheta1 + sinphi * ry * cosTheta1) * t,
                            py2 + (sinphi * rx * sinTheta1 - cosphi * ry * cosTheta1) * t);

                        // The control points sit on the ellipse tangents at the piece's start and
                        // end angles, each offset by t times the derivative of the parametric
                        // ellipse.
                        var point3 = new PointF(px2, py2);

                        segments.Add(new CubicBezierSegment(point1, point2, point3));

                        // This piece's end angle and point become the next piece's start.
                        sinTheta = sinTheta1;
                        cosTheta = cosTheta1;
                        x1 = px2;
                        y1 = py2;
                    }
                }
            }
        }

        /// <summary>
        /// Builds a circular arc of the given radius around pp0 from pp1 to pp2, assuming both
        /// points lie at that distance from pp0.
        /// </summary>
        internal void AddArcThroughPoints(PointF pp0, PointF pp1, PointF pp2, float radius)
        {
            var builder = _figureBuilder;
            if (builder == null)
            {
                throw new Exception(Localization.Strings.NoTargetFigure);
            }

            var segments = builder.Segments;
            if (segments == null)
            {
                segments = new List<IPathSegment>();
                builder.Segments = segments;
            }

            // When sa is positive a single cubic is used. Otherwise the arc is split at an
            // intermediate point, so that no single cubic has to span too wide an angle.
            var sa = PixelOps.DotProduct(pp0, pp1, pp2);

            double i;
            float j;
            if (sa > 0)
            {
                // The cosine is clamped to [-1, 1] so rounding in the dot product cannot make Acos
                // return NaN.
                i = Math.Acos(Math.Max(-1.0, Math.Min(1.0, sa / (radius * radius))));
                j = (float)(Math.Tan(i / 4.0) * 4.0 / 3.0);
                AddCircuralArc(segments, pp0, pp1, pp2, j);
            }
            else
            {
                float dx = pp2.X - pp1.X, dy = pp2.Y - pp1.Y;
                // The point radius away from pp0, perpendicular to the pp1→pp2 chord, serves as
                // the split point on the circle.
                var k = radius / PixelOps.Distance(dx, dy);

                var center = new PointF(pp0.X + k * dy, pp0.Y - k * dx);
                // Of the two perpendicular candidates, the one on the same side as the arc from
                // pp1 is kept.
                if (PixelOps.CrossProduct(pp1, pp0, center) > 0)
                {
                    center = new PointF(pp0.X - k * dy, pp0.Y + k * dx);
                }

                i = Math.Acos(Math.Max(-1.0, Math.Min(1.0, PixelOps.DotProduct(pp0, pp1, center) / (radius * radius))));
                // Both halves use the same handle factor, computed from the angle between pp1 and
                // the split point.
                j = (float)(Math.Tan(i / 4.0) * 4.0 / 3.0);
                AddCircuralArc(segments, pp0, pp1, center, j);
                AddCircuralArc(segments, pp0, center, pp2, j);
            }
        }

        /// <summary>
        /// p0 is the circle center. Each control point is offset from its endpoint along the radius
        /// vector rotated by 90 degrees, which is the tangent direction. cp1 uses +90° and cp2 uses
        /// -90°, so the handles point toward each other.
        /// </summary>
        static void AddCircuralArc(List<IPathSegment> segments, PointF p0, PointF p1, PointF p2, float k)
        {
            var cp1 = new PointF(p1.X - (p1.Y - p0.Y) * k, p1.Y + (p1.X - p0.X) * k);
            var cp2 = new PointF(p2.X + (p2.Y - p0.Y) * k, p2.Y - (p2.X - p0.X) * k);
            segments.Add(new CubicBezierSegment(cp1, cp2, p2));
        }
    }
}
