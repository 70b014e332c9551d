/*
 * Stores a vector path as one flat list of segments. Each figure opens with a MoveTo, goes on with
 * lines and cubic Beziers, and may end with a FigureEnd marker that says whether it is closed. The
 * Add methods append geometry, either joining it to the open figure or starting a new one, and
 * clear the cached bounds; arcs, ellipses and cardinal curves become cubic Beziers as they are
 * added. Flatten turns Beziers into line points, and Widen builds on it to trace an outline around
 * each figure. GetBounds and IsVisible walk the same list to get an extents rectangle, cached
 * until the next change, and an even-odd ray test per closed figure.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;

namespace GrapeCity.QuaveRen.Drawing
{
    /// <summary>
    /// Mutating members work on the private segment list in place, so a caller that needs the old
    /// geometry must call Clone before calling Flatten, Widen, Reverse, Transform or Translate.
    /// </summary>
    public sealed class PathEx : ICloneable
    {
        /// <summary>
        /// FigureEnd carries no point; it only separates figures and records, through Closed,
        /// whether the figure is joined back to its first point.
        /// </summary>
        public enum SegmentType { MoveTo, LineTo, BezierTo, FigureEnd }

        /// <summary>
        /// A mutable value type: a Segment read from the list is a copy, so any change must be
        /// written back by index, as Transform and CloseAllFigures do.
        /// </summary>
        public struct Segment
        {
            /// <summary>
            /// For MoveTo and LineTo this is the target point; for BezierTo it is the first control
            /// point.
            /// </summary>
            public Vector2 Point1;
            public Vector2 Point2;
            public Vector2 Point3;
            /// <summary>
            /// Read only on FigureEnd segments; the factory methods leave it false on every other
            /// kind.
            /// </summary>
            public bool Closed;

            public SegmentType Type;

            public static Segment MoveTo(Vector2 point)
            {
                return new Segment { Type = SegmentType.MoveTo, Point1 = point };
            }

            public static Segment LineTo(Vector2 point)
            {
                return new Segment { Type = SegmentType.LineTo, Point1 = point };
            }

            public static Segment BezierTo(Vector2 p1, Vector2 p2, Vector2 endPoint)
            {
                return new Segment
                {
                    Type = SegmentType.BezierTo,
                    Point1 = p1,
                    Point2 = p2,
                    Point3 = endPoint
                };
            }

            public static Segment FigureEnd(bool closed)
            {
                return new Segment { Type = SegmentType.FigureEnd, Closed = closed };
            }

            public override string ToString()
            {
                switch (Type)
                {
                    case SegmentType.MoveTo:
                        return $"MoveTo({Point1})";
                    case SegmentType.LineTo:
                        return $"LineTo({Point1})";
                    case SegmentType.BezierTo:
                        return $"BezierTo({Point1},{Point2},{Point3})";
                    case SegmentType.FigureEnd:
                        return $"FigureEnd({Closed})";
                }
                return base.ToString();
            }

            /// <summary>
            /// End point of a drawing segment, used by Reverse to chain segments backwards; for a
            /// FigureEnd it returns the unset Point1.
            /// </summary>
            internal Vector2 LastPoint => Type == SegmentType.BezierTo ? Point3 : Point1;
        }

        /// <summary>
        /// Tolerance in path units for the geometric tests in GetIntersection, Intersect and
        /// GetBounds, much coarser than float.Epsilon, which AddPath and GetBezierBounds use
        /// instead.
        /// </summary>
        private const float Epsilon = 0.01f;

        /// <summary>
        /// Cached result of GetBounds; null means it must be computed again, and the
        /// geometry-changing methods reset it to null.
        /// </summary>
        private RectangleF? _bounds;
        /// <summary>
        /// Figures are not stored separately: a MoveTo begins one and a FigureEnd, if present, ends
        /// it, so an open figure is one whose last segment is not a FigureEnd.
        /// </summary>
        private List<Segment> _gpath = new List<Segment>();

        /// <summary>
        /// Initialize instance of <see cref="PathEx"/> class.
        /// </summary>
        public PathEx()
        {
        }

        /// <summary>
        /// Initialize instance of <see cref="PathEx"/> class with specified set of path segments and <see cref="FillModeEx"/>.
        /// </summary>
        internal PathEx(IEnumerable<Segment> gpath, FillModeEx fillMode)
        {
            // The sequence is copied into a new list, so later changes to this path never alter
            // the caller's collection; PartWidden relies on this when it reverses a copy of a
            // figure.
            _gpath = new List<Segment>(gpath);
            FillMode = fillMode;
        }

        /// <summary>
        /// Create a copy of the current object.
        /// </summary>
        /// <returns>The copy of the object.</returns>
        object ICloneable.Clone()
        {
            return Clone();
        }

        #region Public members

        /// <summary>
        /// Gets the collection of path segments defining the shape of graphics path.
        /// </summary>
        public IReadOnlyCollection<Segment> Segments => _gpath.AsReadOnly();

        /// <summary>
        /// Gets all the points in array including generated control points for closed curves (Bezier splines).
        /// </summary>
        public Vector2[] PathPoints
        {
            // FigureEnd segments add nothing, and a Bezier adds both control points and its end
            // point, so the array length is the count of MoveTo and LineTo segments plus three per
            // Bezier.
            get
            {
                var points = new List<Vector2>();
                foreach (var seg in _gpath)
                {
                    switch (seg.Type)
                    {
                        case SegmentType.MoveTo:
                        case SegmentType.LineTo:
                            points.Add(seg.Point1);
                            break;
                        case SegmentType.BezierTo:
                            points.Add(seg.Point1);
                            points.Add(seg.Point2);
                            points.Add(seg.Point3);
                            break;
                    }
                }
                return points.ToArray();
            }
        }

        /// <summary>
        /// Sets the current figure open and adds a cardinal spline curve to it.
        /// </summary>
        /// <param name="points">An array of PointF structures that represent the points that make up the curve.</param>
        /// <param name="tension">A value greater than or equal to 0.0F that specifies the tension of the curve. A tension of 0.0F induces a cardinal spline that is equivalent to a Catmull-Rom spline.</param>
        public void AddCurve(Vector2[] points, float tension)
        {
            // One point cannot form a curve, so such a call adds nothing and leaves the bounds
            // cache as it was.
            if (points.Length <= 1)
                return;

            // Tension is held in the range 0 to 1 before GetOpenCurveTangents divides it by three.
            if (tension > 1)
            {
                tension = 1;
            }
            if (tension < 0)
            {
                tension = 0;
            }
            // The curve always begins with its own MoveTo, so it is not joined to an open figure
            // and no FigureEnd is added after it.
            AppendOpenCurve(points, GetOpenCurveTangents(points, tension));
            _bounds = null;
        }

        /// <summary>
        /// Appends a shape comprised of lines to the current path.
        /// </summary>
        /// <param name="pointData">An array of PointF structures to define the shape.</param>
        public void AddPolygon(Vector2[] pointData)
        {
            // At least three points are needed; with two or fewer the call does nothing.
            if (pointData.Length <= 2)
                return;

            // Always opens a new figure with a MoveTo and always closes it, whatever state the
            // previous figure is in.
            _gpath.Add(Segment.MoveTo(pointData[0]));
            for (var i = 1; i < pointData.Length; i++)
            {
                _gpath.Add(Segment.LineTo(pointData[i]));
            }
            _gpath.Add(Segment.FigureEnd(true));
            _bounds = null;
        }

        /// <summary>
        /// Appends an ellipse to the current path.
        /// </summary>
        /// <param name="x">>The X coordinate of the upper-left corner of the rectangle that defines the ellipse.</param>
        /// <param name="y">>The Y coordinate of the upper-left corner of the rectangle that defines the ellipse.</param>
        /// <param name="width">>The width of the rectangle that defines the ellipse.</param>
        /// <param name="height">>The height of the rectangle that defines the ellipse.</param>
        public void AddEllipse(float x, float y, float width, float height)
        {
            // The private overload with closed set to true adds four Beziers as a separate closed
            // figure.
            AddEllipse(x, y, width, height, true);
            _bounds = null;
        }

        /// <summary>
        /// Appends a Bezier curve to the current path.
        /// </summary>
        /// <param name="points">An array of Vector2 structures that represent the points that determine the curve.</param>
        public void AddBeziers(Vector2[] points)
        {
            // A run of Beziers needs a start point plus three points per curve: 4 points give one
            // curve, 7 give two, and 5 are rejected.
            if (points.Length % 3 != 1)
                throw new ArgumentException(nameof(points));

            // With no open figure the first point starts one; otherwise a line joins the current
            // end to it, so the curves continue the figure.
            if (_gpath.Count == 0 || _gpath[_gpath.Count - 1].Type == SegmentType.FigureEnd)
                _gpath.Add(Segment.MoveTo(points[0]));
            else
                _gpath.Add(Segment.LineTo(points[0]));

            // Each step takes two control points and an end point; the end point becomes the start
            // of the next curve.
            for (var i = 1; i < points.Length; i += 3)
            {
                _gpath.Add(Segment.BezierTo(points[i], points[i + 1], points[i + 2]));
            }
            _bounds = null;
        }

        /// <summary>
        /// Appends the specified path to this path.
        /// </summary>
        /// <param name="graphicsPath">The path to add.</param>
        public void AddPath(PathEx graphicsPath)
        {
            // Segments are value types, so the added path's segments are copied and later changes
            // to either path do not affect the other.
            _gpath.AddRange(graphicsPath._gpath);
            _bounds = null;
        }

        /// <summary>
        /// Appends the specified path to this path.
        /// </summary>
        /// <param name="graphicsPath">The path to add.</param>
        /// <param name="connected">Whether the first figure of the added path is connected to the last figure of this path.</param>
        public void AddPath(PathEx graphicsPath, bool connected)
        {
            // Without connection the other path's segments are appended as they stand, keeping its
            // own figure boundaries.
            if (!connected)
            {
                AddPath(graphicsPath);
                return;
            }

            var segments = graphicsPath.Segments;
            if (segments.Count == 0)
                return;

            var count = _gpath.Count;
            // Removing this path's final FigureEnd reopens its last figure so the added path can
            // continue it.
            if (count > 0 && _gpath.Last().Type == SegmentType.FigureEnd)
                _gpath.RemoveAt(_gpath.Count - 1);

            // A leading MoveTo of the added path is replaced by a LineTo to the same point, or
            // dropped when that point equals the last segment's Point1 within float.Epsilon; any
            // other first segment is kept as is.
            var nearest = segments.First();
            if (nearest.Type == SegmentType.MoveTo && _gpath.Count == 0)
            {
                _gpath.Add(nearest);
            }
            else if (nearest.Type == SegmentType.MoveTo)
            {
                var last = _gpath.Last();
                if (Math.Abs(last.Point1.X - nearest.Point1.X) > float.Epsilon
                    || Math.Abs(last.Point1.Y - nearest.Point1.Y) > float.Epsilon)
                    _gpath.Add(Segment.LineTo(nearest.Point1));
            }
            else
                _gpath.Add(nearest);

            // The first added segment was handled above, so only the remaining ones are copied.
            _gpath.AddRange(graphicsPath._gpath.Skip(1));
            _bounds = null;
        }

        /// <summary>
        /// Appends an arc to the current figure.
        /// </summary>
        /// <param name="x">The x-coordinate of the upper-left corner of the bounding rectangle that defines the ellipse from which the arc is drawn.</param>
        /// <param name="y">The y-coordinate of the upper-left corner of the bounding rectangle that defines the ellipse from which the arc is drawn.</param>
        /// <param name="width">Width of the bounding rectangle that defines the ellipse from which the arc is drawn.</param>
        /// <param name="height">Height of the bounding rectangle that defines the ellipse from which the arc is drawn.</param>
        /// <param name="startAngle">The angle measured in degrees clockwise from the x-axis to the starting point of the arc.</param>
        /// <param name="sweepAngle">The angle measured in degrees clockwise from the startAngle parameter to ending point of the arc.</param>
        public void AddArc(float x, float y, float width, float height, float startAngle, float sweepAngle)
        {
            // A sweep of a full turn or more draws the whole ellipse as its own figure, ignoring
            // startAngle, and ends it with an open FigureEnd.
            if (Math.Abs(sweepAngle) >= 360)
            {
                AddEllipse(x, y, width, height, false);
                _bounds = null;
                return;
            }

            // Shorter sweeps are split into pieces of at most 90 degrees, each drawn as one Bezier
            // joined to the open figure.
            AddArcImpl(x, y, width, height, startAngle, sweepAngle);
            _bounds = null;
        }

        /// <summary>
        /// Appends a line segment to the current path.
        /// </summary>
        /// <param name="point1">PointF structure that represents the starting point of the line.</param>
        /// <param name="point2">Vector2 structure that represents the endpoint of the line.</param>
        public void AddLine(Vector2 point1, Vector2 point2)
        {
            // With no open figure point1 starts a new one; otherwise a connecting line to point1
            // is added only when it differs from the current end. After LineTo((5,5)),
            // AddLine((5,5),(8,8)) adds just LineTo((8,8)).
            if (_gpath.Count == 0 || _gpath.Last().Type == SegmentType.FigureEnd)
            {
                _gpath.Add(Segment.MoveTo(point1));
            }
            else
            {
                var last = _gpath.Last();
                // The current end is Point1 for lines and moves and Point3 for Beziers, so each
                // kind is compared with its own end point.
                if ((last.Type == SegmentType.LineTo || last.Type == SegmentType.MoveTo)
                    && last.Point1 != point1
                    || last.Type == SegmentType.BezierTo && last.Point3 != point1)
                {
                    _gpath.Add(Segment.LineTo(point1));
                }
            }
            _gpath.Add(Segment.LineTo(point2));
            _bounds = null;
        }

        /// <summary>
        /// Appends a series of connected line segments to the current path.
        /// </summary>
        /// <param name="linePoints">An array of Vector2 points that represent the vertices of the line segments.</param>
        public void AddLines(Vector2[] linePoints)
        {
            if (linePoints.Length == 0)
                return;

            // The first point becomes a MoveTo when no figure is open, or a LineTo that continues
            // the current figure; the figure is left open.
            _gpath.Add(Segments.Count == 0 || Segments.Last().Type == SegmentType.FigureEnd ? Segment.MoveTo(linePoints[0]) : Segment.LineTo(linePoints[0]));
            for (var i = 1; i < linePoints.Length; i++)
            {
                _gpath.Add(Segment.LineTo(linePoints[i]));
            }
            _bounds = null;
        }

        /// <summary>
        /// Appends a closed rectangle figure to the current path.
        /// </summary>
        /// <param name="rectangle">The rectangle to add.</param>
        public void AddRectangle(RectangleF rectangle)
        {
            // Corners are added left-top, right-top, right-bottom, left-bottom as a new closed
            // figure; the closing FigureEnd supplies the fourth side.
            _gpath.Add(Segment.MoveTo(new Vector2(rectangle.Left, rectangle.Top)));
            _gpath.Add(Segment.LineTo(new Vector2(rectangle.Right, rectangle.Top)));
            _gpath.Add(Segment.LineTo(new Vector2(rectangle.Right, rectangle.Bottom)));
            _gpath.Add(Segment.LineTo(new Vector2(rectangle.Left, rectangle.Bottom)));
            _gpath.Add(Segment.FigureEnd(true));
            _bounds = null;
        }

        /// <summary>
        /// Closes all figures of the current graphics path.
        /// </summary>
        public void CloseAllFigures()
        {
            // Every FigureEnd is marked closed, whether it was closed before or not.
            for (var i = 0; i < _gpath.Count; i++)
            {
                var seg = _gpath[i];
                switch (seg.Type)
                {
                    case SegmentType.FigureEnd:
                        if (!seg.Closed)
                        {
                            _gpath[i] = new Segment
                            {
                                Type = seg.Type,
                                Closed = true,
                                Point1 = seg.Point1, Point2 = seg.Point2, Point3 = seg.Point3
                            };
                        }
                        break;
                }
            }
            // A last figure with no terminator is closed too, so after this call the list ends
            // with a closed FigureEnd unless it is empty.
            if (_gpath.Count > 0 && _gpath.Last().Type != SegmentType.FigureEnd)
                _gpath.Add(Segment.FigureEnd(true));
        }

        public void CloseFigure()
        {
            // Repeated calls never stack terminators: an existing final FigureEnd is replaced by a
            // closed one rather than a second being appended.
            var count = _gpath.Count;
            if (count > 0)
            {
                if (_gpath[_gpath.Count - 1].Type != SegmentType.FigureEnd)
                    _gpath.Add(Segment.FigureEnd(true));
                else
                    _gpath[_gpath.Count - 1] = Segment.FigureEnd(true);
            }
        }

        /// <summary>
        /// Add a line from latest point to specified one
        /// </summary>
        /// <param name="point">The end point of the line.</param>
        public void AddLineTo(Vector2 point)
        {
            // Nothing is added on an empty path or after a closed FigureEnd; otherwise the line
            // continues from whatever the last segment is.
            if (_gpath.Count == 0 || _gpath.Last().Closed)
                return;

            _gpath.Add(Segment.LineTo(point));
            _bounds = null;
        }

        /// <summary>
        /// Creates a copy of the current object.
        /// </summary>
        /// <returns>The copy of the object.</returns>
        public PathEx Clone()
        {
            // The segments are copied into a new list and the fill mode and cached bounds carried
            // over, so the clone is independent of this path.
            return new PathEx(_gpath.ToArray().Clone() as Segment[], FillMode) { _bounds = _bounds };
        }

        /// <summary>
        /// Gets the fill mode.
        /// </summary>
        public FillModeEx FillMode { get; set; }

        /// <summary>
        /// Gets whether the graphics path contains any figures.
        /// </summary>
        public bool IsEmpty => Segments.Count == 0;

        /// <summary>
        /// Applies a matrix transformation to the path geometry.
        /// </summary>
        /// <param name="matrix">The <see cref="Matrix3x2"/> structure with which the path is transformed.</param>
        public void Transform(Matrix3x2 matrix)
        {
            // Each point is mapped with Vector2.Transform; the changed copy is written back, since
            // list items are value copies.
            for (var i = 0; i < _gpath.Count; i++)
            {
                var segment = _gpath[i];
                switch (segment.Type)
                {
                    case SegmentType.MoveTo:
                    case SegmentType.LineTo:
                        break;
                    case SegmentType.BezierTo:
                        segment.Point2 = Vector2.Transform(segment.Point2, matrix);
                        segment.Point3 = Vector2.Transform(segment.Point3, matrix);
                        break;

                    default:
                        // FigureEnd has no points, so it skips the shared Point1 transform below
                        // and the write-back.
                        continue;
                }
                // MoveTo and LineTo reach this shared step directly; Beziers reach it after their
                // other two points have been moved.
                segment.Point1 = Vector2.Transform(segment.Point1, matrix);
                _gpath[i] = segment;
            }
            _bounds = null;
        }

        /// <summary>
        /// Translates the coordinate system by the specified offsets.
        /// </summary>
        /// <param name="x">Horizontal offset.</param>
        /// <param name="y">Vertical offset.</param>
        public void Translate(float x, float y)
        {
            // The list is rebuilt with each drawing segment shifted by (x, y); FigureEnd segments
            // are returned unchanged.
            _gpath = _gpath.Select(seg =>
            {
                switch (seg.Type)
                {
                    case SegmentType.MoveTo:
                    case SegmentType.LineTo:
                    case SegmentType.BezierTo:
                        seg.Point1 = new Vector2(seg.Point1.X + x, seg.Point1.Y + y);
                        if (seg.Type == SegmentType.BezierTo)
                        {
                            seg.Point2 = new Vector2(seg.Point2.X + x, seg.Point2.Y + y);
                            seg.Point3 = new Vector2(seg.Point3.X + x, seg.Point3.Y + y);
                        }
                        break;
                }
                return seg;
            }).ToList();
            _bounds = null;
        }

        /// <summary>
        /// Starts a new figure without closing the current figure.
        /// All subsequent points added to the path are added to this new figure.
        /// </summary>
        public void StartFigure()
        {
            // An open FigureEnd is appended only when a figure is open, so calling this twice in a
            // row adds one terminator.
            _bounds = null;
            if (_gpath.Count > 0 && _gpath[_gpath.Count - 1].Type != SegmentType.FigureEnd)
                _gpath.Add(Segment.FigureEnd(false));
        }

        /// <summary>
        /// Reverses the order of points in the path.
        /// </summary>
        public void Reverse()
        {
            // An empty path is left as it is, with its bounds cache untouched.
            if (_gpath.Count == 0)
                return;

            // This is the same list object as _gpath, so removing the final FigureEnd and
            // reversing change it in place before _gpath is pointed at a new list.
            var newSegments = _gpath;
            var isClosed = false;
            var last = _gpath.Last();
            if (last.Type == SegmentType.FigureEnd)
            {
                isClosed = last.Closed;
                _gpath.RemoveAt(_gpath.Count - 1);
            }
            // After reversal the former last segment comes first, and its end point becomes the
            // new starting point.
            newSegments.Reverse();
            _gpath = new List<Segment>();
            var cur = newSegments.First();
            // Each reversed segment takes the kind of the segment that used to follow it and ends
            // at the end point of the segment that used to precede it. For MoveTo A, LineTo B,
            // BezierTo(c1,c2,C), closed, the result is MoveTo C, BezierTo(c2,c1,B), LineTo A,
            // closed.
            _gpath.Add(Segment.MoveTo(cur.LastPoint));
            foreach (var segment in newSegments.Skip(1))
            {
                switch (segment.Type)
                {
                    // A terminator met here ends the figure emitted so far, so it takes the closed
                    // flag of the figure that followed it in the original order; its own flag is
                    // kept for the next figure. cur is not updated, so the following segment comes
                    // out as a MoveTo.
                    case SegmentType.FigureEnd:
                        _gpath.Add(Segment.FigureEnd(isClosed));
                        isClosed = segment.Closed;
                        continue;
                    default:
                        // A Bezier's control points are swapped so the reversed curve keeps the
                        // same shape.
                        _gpath.Add(
                            cur.Type == SegmentType.BezierTo ? Segment.BezierTo(cur.Point2, cur.Point1, segment.LastPoint) :
                            cur.Type == SegmentType.LineTo ? Segment.LineTo(segment.LastPoint) :
                            Segment.MoveTo(segment.LastPoint)
                        );
                        break;
                }
                cur = segment;
            }
            // The last figure written is the original first one; it gets a terminator only if that
            // figure was closed.
            if (isClosed)
                _gpath.Add(Segment.FigureEnd(true));
            _bounds = null;
        }

        /// <summary>
        /// Flattens the Path by converting each curve in the path into a sequence of connected line segments.
        /// </summary>
        /// <param name="flatness">The maximum error tolerance allowed in the resulting path.</param>
        public void Flatten(float flatness)
        {
            // The old list is walked while a new one is built, so the adaptive subdivision can
            // append to _gpath without disturbing the walk.
            var oldPath = _gpath;
            _gpath = new List<Segment>();
            Vector2? lastPoint = null;
            foreach (var segment in oldPath)
            {
                switch (segment.Type)
                {
                    case SegmentType.MoveTo:
                    case SegmentType.LineTo:
                        _gpath.Add(segment);
                        lastPoint = segment.Point1;
                        break;
                    // A Bezier with no current point before it is dropped, so after this call the
                    // path holds only MoveTo, LineTo and FigureEnd segments.
                    case SegmentType.BezierTo when lastPoint != null:
                        RecursiveBezierFlatten(lastPoint.Value, segment.Point1, segment.Point2, segment.Point3, flatness, p => _gpath.Add(Segment.LineTo(p)));
                        // The subdivision adds only points inside the curve, so the end point is
                        // added here.
                        _gpath.Add(Segment.LineTo(segment.Point3));
                        lastPoint = segment.Point3;
                        break;
                    case SegmentType.FigureEnd:
                        lastPoint = null;
                        _gpath.Add(segment);
                        break;
                }
            }
        }

        /// <summary>
        /// Replaces the bezier curves in the path with a sequence of connected line segments.
        /// </summary>
        /// <param name="segmentsCount">The number of line segments that each curve resolves into.</param>
        public void Flatten(int segmentsCount)
        {
            // Each Bezier becomes segmentsCount - 1 line points, the last of which is its end
            // point. With segmentsCount 9 the points are at t = 1/8, 2/8 up to 1; with 1 or less
            // the curve adds nothing.
            var oldPath = _gpath;
            _gpath = new List<Segment>();
            Vector2? lastPoint = null;
            foreach (var segment in oldPath)
            {
                switch (segment.Type)
                {
                    case SegmentType.MoveTo:
                    case SegmentType.LineTo:
                        _gpath.Add(segment);
                        lastPoint = segment.Point1;
                        break;
                    // As in the tolerance-based overload, a Bezier without a preceding point is
                    // dropped.
                    case SegmentType.BezierTo when lastPoint != null:
                        BezierFlatten(lastPoint.Value, segment.Point1, segment.Point2, segment.Point3, segmentsCount,
                            p => _gpath.Add(Segment.LineTo(p)));
                        lastPoint = segment.Point3;
                        break;
                    case SegmentType.FigureEnd:
                        lastPoint = null;
                        _gpath.Add(segment);
                        break;
                }
            }
        }

        /// <summary>
        /// Widens this path by the specified amount.
        /// </summary>
        /// <param name="width">width</param>
        public void Widen(float width)
        {
            // The path is flattened first, with the width used as the flatness tolerance, since
            // PartWidden can only process line segments.
            Flatten(width);

            var oldSegments = _gpath;
            _gpath = new List<Segment>();
            var curSegments = new List<Segment>(oldSegments.Count);
            // Segments are gathered until each FigureEnd; every group is outlined and then closed
            // as a figure of its own.
            foreach (var seg in oldSegments)
            {
                if (seg.Type != SegmentType.FigureEnd)
                {
                    curSegments.Add(seg);
                }
                else
                {
                    PartWidden(curSegments, width);
                    curSegments.Clear();
                    CloseFigure();
                }
            }
            // A trailing figure without a terminator is outlined as well.
            if (curSegments.Count > 0)
                PartWidden(curSegments, width);
            // The outline of the last figure is closed too; after a terminator this only marks
            // that terminator closed.
            CloseFigure();
        }

        /// <summary>
        /// Builds the outline of one flattened figure by walking its lines forward and then back
        /// again. Every line is shifted sideways by half the width; on the way back the direction,
        /// and so the side, flips, which encloses the polyline. Neighbouring shifted lines are
        /// joined at their intersection.
        /// </summary>
        private void PartWidden(IList<Segment> pathPart, float width)
        {
            // The reversed copy supplies the return walk; its first MoveTo is skipped, so the walk
            // goes on from the figure's last point.
            var reversePath = new PathEx(pathPart, FillMode);
            reversePath.Reverse();
            Segment? start = null;
            Tuple<Vector2, Vector2> prev = null;
            var isPoint = true;
            // After Flatten and the split in Widen, only MoveTo and LineTo can occur here; any
            // other kind throws.
            foreach (var segment in pathPart.Concat(reversePath.Segments.Skip(1)))
            {
                switch (segment.Type)
                {
                    case SegmentType.MoveTo:
                        start = segment;
                        break;
                    case SegmentType.LineTo:
                        if (start == null)
                            throw new InvalidOperationException("Line start point is undefined.");
                        var p1 = start.Value.Point1;
                        var p2 = segment.Point1;
                        // A zero-length line has no direction to offset along, so it is skipped
                        // and only moves the start on.
                        if (p1 == p2)
                        {
                            start = segment;
                            break;
                        }
                        isPoint = false;
                        // The first line after a MoveTo opens the outline figure at the shifted
                        // start; later lines are joined to the previous shifted line through one
                        // or two join points.
                        var pl = MoveLineOrthogonal(p1, p2, width / 2);
                        if (start.Value.Type == SegmentType.MoveTo)
                            _gpath.Add(Segment.MoveTo(pl.Item1));
                        else if (prev != null)
                        {
                            var ints = GetIntersection(prev.Item1, prev.Item2, pl.Item1, pl.Item2);
                            AddLines(ints);
                        }
                        prev = pl;
                        start = segment;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(segment.Type));
                }
            }
            // The end of the last shifted line completes the outline.
            if (prev != null)
                AddLineTo(prev.Item2);

            // When every line had zero length, a square with side width around the point stands in
            // for the outline.
            if (isPoint && start != null)
            {
                var pt = start.Value.Point1;
                AddLines(new[]
                {
                    new Vector2(pt.X - width / 2, pt.Y - width / 2), new Vector2(pt.X - width / 2, pt.Y + width / 2),
                    new Vector2(pt.X + width / 2, pt.Y + width / 2), new Vector2(pt.X + width / 2, pt.Y - width / 2)
                });
            }
        }

        /// <summary>
        /// Shifts a segment by dist along its normal. atan2 is given (dx, dy), so cos and sin of
        /// the angle are dy/len and dx/len, and the offset is dist·(dy, -dx)/len. For (0,0)-(10,0)
        /// and dist 1 the offset is (0,-1).
        /// </summary>
        private static Tuple<Vector2, Vector2> MoveLineOrthogonal(Vector2 p1, Vector2 p2, float dist)
        {
            var gradient = Math.Atan2(p2.X - p1.X, p2.Y - p1.Y);
            var offset = new Vector2((float)(dist * Math.Cos(gradient)), (float)(-dist * Math.Sin(gradient)));
            return new Tuple<Vector2, Vector2>(p1 + offset, p2 + offset);
        }

        /// <summary>
        /// Returns the joint between two shifted lines: a shared endpoint, the crossing point of
        /// their infinite lines, or, for parallel lines that are not the same line, the end of the
        /// first and the start of the second so a short bridge joins them.
        /// </summary>
        private static Vector2[] GetIntersection(Vector2 line1V1, Vector2 line1V2, Vector2 line2V1, Vector2 line2V2)
        {
            // Endpoints that coincide within Epsilon need no calculation; that point is the joint.
            if (Math.Abs(line1V1.X - line2V1.X) < Epsilon && Math.Abs(line1V1.Y - line2V1.Y) < Epsilon
                || Math.Abs(line1V1.X - line2V2.X) < Epsilon && Math.Abs(line1V1.Y - line2V2.Y) < Epsilon)
            {
                return new[] { line1V1 };
            }
            if (Math.Abs(line1V2.X - line2V1.X) < Epsilon && Math.Abs(line1V2.Y - line2V1.Y) < Epsilon
                || Math.Abs(line1V2.X - line2V2.X) < Epsilon && Math.Abs(line1V2.Y - line2V2.Y) < Epsilon)
            {
                return new[] { line1V2 };
            }
            var vertical1 = Math.Abs(line1V1.X - line1V2.X) < Epsilon;
            var vertical2 = Math.Abs(line2V1.X - line2V2.X) < Epsilon;
            // Two vertical lines further apart than Epsilon cannot meet, so they are bridged;
            // otherwise they lie on one line and the first line's end is enough.
            if (vertical1 && vertical2 && Math.Abs(line1V1.X - line2V1.X) > Epsilon)
                return new[] { line1V2, line2V1 };
            if (vertical1 && vertical2)
                return new[] { line1V2 };

            float a1 = 0, b1 = 0, a2 = 0, b2 = 0;
            if (!vertical1)
            {
                a1 = (line1V1.Y - line1V2.Y) / (line1V1.X - line1V2.X);
                b1 = line1V1.Y - a1 * line1V1.X;
            }
            if (!vertical2)
            {
                a2 = (line2V1.Y - line2V2.Y) / (line2V1.X - line2V2.X);
                b2 = line2V1.Y - a2 * line2V1.X;
            }
            if (vertical1)
                return new[] { new Vector2(line1V1.X, a2 * line1V1.X + b2) };
            if (vertical2)
                return new[] { new Vector2(line2V1.X, a1 * line2V1.X + b1) };
            // Same slope within Epsilon: different intercepts mean a bridge, equal ones mean one
            // line.
            if (Math.Abs(a1 - a2) < Epsilon && Math.Abs(b1 - b2) > Epsilon)
                return new[] { line1V2, line2V1 };
            if (Math.Abs(a1 - a2) < Epsilon)
                return new[] { line1V2 };
            // Solves a1·x + b1 = a2·x + b2. For (0,0)-(2,2) and (0,2)-(2,0), a1 = 1, b1 = 0, a2 =
            // -1 and b2 = 2, so x = 1 and y = 1.
            var x = -(b1 - b2) / (a1 - a2);
            var y = a1 * x + b1;
            return new[] { new Vector2(x, y) };
        }

        /// <summary>
        /// Gets the smallest rectangle that encloses all the points leading in this path.
        /// </summary>
        /// <returns>The rectangle that contains all points.</returns>
        public RectangleF GetBounds()
        {
            // With fewer than two segments there can be no drawn extent; this Empty is returned
            // without being cached.
            if (_gpath.Count < 2)
                return RectangleF.Empty;

            // The cached rectangle is valid until a geometry-changing method resets it to null.
            if (_bounds != null)
                return _bounds.Value;

            float? left = null, right = null, top = null, bottom = null;

            Vector2? start = null;
            foreach (var segment in _gpath)
            {
                switch (segment.Type)
                {
                    case SegmentType.MoveTo:
                        start = segment.Point1;
                        break;
                    // Only points reached by drawing from a current point count, so a lone MoveTo
                    // adds nothing to the bounds.
                    case SegmentType.LineTo when start != null:
                    {
                        var end = segment.Point1;
                        var l = Math.Min(start.Value.X, end.X);
                        var t = Math.Min(start.Value.Y, end.Y);
                        var r = Math.Max(start.Value.X, end.X);
                        var b = Math.Max(start.Value.Y, end.Y);

                        left = left.HasValue ? Math.Min(left.Value, l) : (float?) l;
                        right = right.HasValue ? Math.Max(right.Value, r) : (float?) r;
                        top = top.HasValue ? Math.Min(top.Value, t) : (float?) t;
                        bottom = bottom.HasValue ? Math.Max(bottom.Value, b) : (float?) b;

                        start = end;
                        break;
                    }
                    // Beziers add their exact extent, including bulges past the end points, not
                    // the hull of their control points.
                    case SegmentType.BezierTo when start != null:
                    {
                        var bound = GetBezierBounds(start.Value, segment.Point1, segment.Point2, segment.Point3);
                        left = left.HasValue ? Math.Min(left.Value, bound.X) : bound.X;
                        right = right.HasValue ? Math.Max(right.Value, bound.Right) : bound.Right;
                        top = top.HasValue ? Math.Min(top.Value, bound.Y) : bound.Y;
                        bottom = bottom.HasValue ? Math.Max(bottom.Value, bound.Bottom) : bound.Bottom;
                        start = segment.Point3;
                        break;
                    }
                    case SegmentType.FigureEnd:
                        start = null;
                        break;
                }
            }

            // A result thinner than Epsilon in either direction counts as empty, so a single
            // horizontal line has Empty bounds and IsVisible is false for every point on it.
            if (left == null || right == null || top == null || bottom == null ||
                Math.Abs(left.Value - right.Value) < Epsilon || Math.Abs(top.Value - bottom.Value) < Epsilon)
                _bounds = RectangleF.Empty;
            else
                _bounds = RectangleF.FromLTRB(left.Value, top.Value, right.Value, bottom.Value);
            return _bounds.Value;
        }

        /// <summary>
        /// Determines whether the specified point is contained within this <see cref="PathEx"/>.
        /// </summary>
        /// <param name="point">The point to test.</param>
        /// <returns>true if the point is contained by this GraphicsPath; otherwise, false.</returns>
        public bool IsVisible(Vector2 point)
        {
            // Points outside the bounds are rejected before any edge is tested.
            var bounds = GetBounds();
            if (!bounds.Contains(point.X, point.Y))
                return false;
            // The test ray runs from the point to 10 units past the right edge at the same height,
            // so it leaves every figure.
            var outerPoint = new Vector2(bounds.Right + 10, point.Y);
            Vector2? last = null;
            var intersectionCount = 0;
            Vector2? start = null;
            foreach (var seg in _gpath)
            {
                switch (seg.Type)
                {
                    case SegmentType.MoveTo:
                        start = last = seg.Point1;
                        break;
                    // Crossings are counted per figure; a LineTo without a current point is
                    // ignored.
                    case SegmentType.LineTo when last != null:
                        if (Intersect(outerPoint, point, last.Value, seg.Point1))
                            intersectionCount++;
                        last = seg.Point1;
                        break;
                    case SegmentType.BezierTo when last != null:
                        // Each Bezier is tested as eight chords from BezierFlatten with nine
                        // steps; the callback moves last along the chord ends.
                        BezierFlatten(last.Value, seg.Point1, seg.Point2, seg.Point3, 9,
                            p =>
                            {
                                if (Intersect(outerPoint, point, last.Value, p))
                                    intersectionCount++;
                                last = p;
                            });
                        last = seg.Point3;
                        break;
                    case SegmentType.FigureEnd:
                        // A closed figure also gets the edge from its last point back to its
                        // first, unless these coincide.
                        if (seg.Closed && start != null && last != null && last.Value != start.Value && Intersect(outerPoint, point, last.Value, start.Value))
                            intersectionCount++;
                        // An odd number of crossings means inside for this closed figure, and the
                        // first such figure ends the search; open figures and a figure with no
                        // terminator never count.
                        if (seg.Closed && intersectionCount % 2 == 1)
                            return true;
                        intersectionCount = 0;
                        last = null;
                        break;
                }
            }
            return false;
        }

        /// <summary>
        /// Tests whether two segments meet within Epsilon. A crossing exactly at the second
        /// segment's start point is not counted, so a ray through a shared vertex counts once per
        /// vertex.
        /// </summary>
        private static bool Intersect(Vector2 line1V1, Vector2 line1V2, Vector2 line2V1, Vector2 line2V2)
        {
            double x1 = line1V1.X;
            double y1 = line1V1.Y;
            double x2 = line1V2.X;
            double y2 = line1V2.Y;
            double x3 = line2V1.X;
            double y3 = line2V1.Y;
            double x4 = line2V2.X;
            double y4 = line2V2.Y;
            // Overlapping vertical or horizontal segments on the same line count as touching
            // without checking whether their ranges overlap; parallel segments on different lines
            // do not touch.
            if (x1 == x2 && x3 == x4 && x1 == x3)
                return true;
            if (y1 == y2 && y3 == y4 && y1 == y3)
                return true;
            if (x1 == x2 && x3 == x4)
                return false;
            if (y1 == y2 && y3 == y4)
                return false;
            double x, y;
            // A vertical segment has no slope, so x is taken from it and y from the other
            // segment's line equation.
            if (Math.Abs(x1 - x2) < Epsilon)
            {
                var a2 = (y4 - y3) / (x4 - x3);
                var b2 = -a2 * x3 + y3;
                x = x1;
                y = b2 + a2 * x1;
            }
            else if (Math.Abs(x3 - x4) < Epsilon)
            {
                var a1 = (y2 - y1) / (x2 - x1);
                var b1 = -a1 * x1 + y1;
                x = x3;
                y = b1 + a1 * x3;
            }
            else
            {
                var a1 = (y2 - y1) / (x2 - x1);
                var b1 = -a1 * x1 + y1;
                var a2 = (y4 - y3) / (x4 - x3);
                var b2 = -a2 * x3 + y3;
                x = (b1 - b2) / (a2 - a1);
                y = b2 + a2 * x;
                // A solved point that misses either line equation by more than Epsilon is treated
                // as no intersection.
                if (Math.Abs(-a1*x + y - b1) > Epsilon || Math.Abs(-a2*x + y - b2) > Epsilon)
                    return false;
            }
            if (Math.Abs(x - line2V1.X) < Epsilon && Math.Abs(y - line2V1.Y) < Epsilon) //should be only one intersection for vertex
                return false;
            // The point must lie within both segments' x and y ranges, each widened by Epsilon.
            var areX = Math.Min(x1, x2) - Epsilon <= x && x <= Math.Max(x1, x2) + Epsilon
                       && Math.Min(x3, x4) - Epsilon <= x && x <= Math.Max(x3, x4) + Epsilon;
            var areY = Math.Min(y1, y2) - Epsilon <= y && y <= Math.Max(y1, y2) + Epsilon
                       && Math.Min(y3, y4) - Epsilon <= y && y <= Math.Max(y3, y4) + Epsilon;
            return areX && areY;
        }

        /// <summary>
        /// Evaluates the cubic Bernstein form at t = i/(segmentsCount-1) for i from 1 to
        /// segmentsCount-1; the start point is skipped and the last point is the end point, so the
        /// caller supplies the start and gets no extra end point.
        /// </summary>
        private static void BezierFlatten(Vector2 p1, Vector2 c1, Vector2 c2, Vector2 p2, int segmentsCount, Action<Vector2> addPoint)
        {
            for (var i = 1; i < segmentsCount; i++)
            {
                // The divisor is segmentsCount - 1, so 2 gives only the end point at t = 1.
                var t = i / (float)(segmentsCount - 1);
                var t1 = 1 - t;
                var t2 = t*t;
                var t1sq = t1 * t1;
                var t1cu = t1sq * t1;
                var t3 = t2 * t;
                var p = new Vector2(p1.X*t1cu, p1.Y*t1cu);
                p = new Vector2(p.X + 3 * t1sq * t * c1.X, p.Y + 3 * t1sq * t * c1.Y);
                p = new Vector2(p.X + 3 * t1 * t2 * c2.X, p.Y + 3 * t1 * t2 * c2.Y);
                addPoint(new Vector2(p.X + t3 * p2.X, p.Y + t3 * p2.Y));
            }
        }

        /// <summary>
        /// Splits the curve in half with de Casteljau steps until each piece is flat enough. For
        /// each flat piece it reports the piece's midpoint: the left half goes first, so points
        /// arrive in order along the curve. Neither end point is reported, and depth stops at 16,
        /// at most 65536 points per curve.
        /// </summary>
        private static void RecursiveBezierFlatten(Vector2 p1, Vector2 c1, Vector2 c2, Vector2 p2, float flatness, Action<Vector2> addPoint, int depth = 0)
        {
            // x1..x3 are midpoints of the control polygon's sides, x12 and x23 midpoints of those,
            // and x123 is the curve point at t = 0.5, shared by both halves.
            float x1 = (p1.X + c1.X) / 2.0f;
            float y1 = (p1.Y + c1.Y) / 2.0f;
            float x2 = (c1.X + c2.X) / 2.0f;
            float y2 = (c1.Y + c2.Y) / 2.0f;
            float x3 = (c2.X + p2.X) / 2.0f;
            float y3 = (c2.Y + p2.Y) / 2.0f;
            float x12 = (x1 + x2) / 2.0f;
            float y12 = (y1 + y2) / 2.0f;
            float x23 = (x2 + x3) / 2.0f;
            float y23 = (y2 + y3) / 2.0f;
            float x123 = (x12 + x23) / 2.0f;
            float y123 = (y12 + y23) / 2.0f;

            // d2 and d3 are cross products with the chord, each a control point's distance from
            // the chord line times the chord length; for control points on the chord both are
            // zero. For (0,0),(1,0),(2,0),(3,0) the test passes at once and (1.5,0) is reported.
            float dx = p2.X - p1.X;
            float dy = p2.Y - p1.Y;
            double d2 = Math.Abs(((c1.X - p2.X) * dy - (c1.Y - p2.Y) * dx));
            double d3 = Math.Abs(((c2.X - p2.X) * dy - (c2.Y - p2.Y) * dx));

            // The squared deviation of the control points from the chord, compared with flatness
            // times the squared chord length. A split whose half equals the whole curve, or the
            // 16th split, which a zero flatness reaches, also stops.
            if ((d2 + d3) * (d2 + d3) < flatness * (dx * dx + dy * dy)
                || x1 == c1.X && y1 == c1.Y && x12 == c2.X && y12 == c2.Y && x123 == p2.X && y123 == p2.Y
                || x123 == p1.X && y123 == p1.Y && x23 == c1.X && y23 == c1.Y && x3 == c2.X && y3 == c2.Y
                || depth == 16)
            {
                addPoint(new Vector2(x123, y123));
                return;
            }

            // The left half is drawn from p1 to the midpoint and the right half from the midpoint
            // to p2, with the split control points.
            RecursiveBezierFlatten(p1, new Vector2(x1, y1), new Vector2(x12, y12), new Vector2(x123, y123), flatness, addPoint, depth + 1);
            RecursiveBezierFlatten(new Vector2(x123, y123), new Vector2(x23, y23), new Vector2(x3, y3), p2, flatness, addPoint, depth + 1);
        }

        /// <summary>
        /// Each tangent is tension/3 times the vector from the previous to the next point, with the
        /// neighbours clamped at both ends. With tension 1 and points (0,0), (10,0), (20,10),
        /// tangent 0 is (3.33,0) and tangent 1 is (6.67,3.33).
        /// </summary>
        private static Vector2[] GetOpenCurveTangents(Vector2[] points, float tension)
        {
            // Dividing by three turns the tangent into the Bezier control-point offset used by
            // AppendOpenCurve.
            tension /= 3f;

            var pointCount = points.Length;
            var returnValue = new Vector2[pointCount];

            // With two points every tangent stays zero, so the single Bezier's control points sit
            // on its end points and it draws a straight line.
            if (pointCount <= 2)
                return returnValue;

            for (int i = 0; i < pointCount; i += 1)
            {
                var ip1 = i + 1;
                var im1 = i - 1;

                // Clamping makes an end point use itself as the missing neighbour.
                if (ip1 >= pointCount)
                    ip1 = pointCount - 1;

                if (im1 < 0)
                    im1 = 0;

                var prevToNext = points[ip1] - points[im1];

                returnValue[i].X += tension * prevToNext.X;
                returnValue[i].Y += tension * prevToNext.Y;
            }

            return returnValue;
        }

        /// <summary>
        /// Adds one Bezier per pair of neighbouring points, leaving the figure open. Each starts
        /// with its start point plus that point's tangent and ends with the end point minus its
        /// tangent, so neighbouring pieces share a direction.
        /// </summary>
        private void AppendOpenCurve(Vector2[] points, Vector2[] tangents)
        {
            _gpath.Add(Segment.MoveTo(points[0]));
            var last = points.Length - 1;
            for (int i = 0; i < last; ++i)
            {
                int n = i + 1;
                // In the example above, the first curve's control points are (3.33,0) and
                // (10,0)-(6.67,3.33) = (3.33,-3.33).
                _gpath.Add(Segment.BezierTo(new Vector2(points[i].X + tangents[i].X, points[i].Y + tangents[i].Y), new Vector2(points[n].X - tangents[n].X, points[n].Y - tangents[n].Y), points[n]));
            }
        }

        /// <summary>
        /// Walks from startAngle towards the end in steps of at most 90 degrees, up to four steps.
        /// With start 0 and sweep 200 the pieces are 0–90, 90–180 and 180–200; a sweep near zero
        /// adds nothing, not even a start point.
        /// </summary>
        private void AddArcImpl(float x, float y, float width, float height, float startAngle, float sweepAngle)
        {
            float endAngle = startAngle + sweepAngle;
            float drawnAngle = startAngle;
            float increment;
            // The step's sign follows the sweep, so negative sweeps are drawn backwards.
            if (endAngle < drawnAngle)
                increment = -90;
            else
                increment = 90;

            float drawAngle = 0;
            var done = false;
            for (int i = 0; i < 4; i++)
            {
                float currentAngle = startAngle + drawAngle;
                if (done)
                    break;

                float d = endAngle - currentAngle;
                // A remaining angle above 90 degrees draws a full step; a smaller one draws the
                // rest and ends the loop.
                if (Math.Abs(d) > 90)
                    d = increment;
                else
                {
                    // A remainder within 0.0001 degrees means the sweep is already covered, so no
                    // zero-length piece is drawn.
                    if (d >= -0.0001f && d <= 0.0001f)
                        break;
                    done = true;
                }
                AppendArc(i == 0, x, y, width, height, currentAngle, currentAngle + d);
                drawAngle = (drawAngle + d);
            }
        }

        /// <summary>
        /// Appends one cubic Bezier for an elliptic arc piece of at most 90 degrees, and when first
        /// is set also its start point, as a LineTo joining the open figure or as a MoveTo when no
        /// figure is open.
        /// </summary>
        private void AppendArc(bool first, float x, float y, float width, float height, float startAngle, float endAngle)
        {
            var rx = width / 2.0f;
            var ry = height / 2.0f;

            // Center
            var cx = x + rx;
            var cy = y + ry;

            var a1 = startAngle * Math.PI / 180;
            var a2 = endAngle * Math.PI / 180;
            // The given angle is the direction from the center to the point; atan2(rx·sin, ry·cos)
            // turns it into the ellipse's parametric angle. On a circle the two are equal.
            a1 = Math.Atan2(rx * Math.Sin(a1), ry * Math.Cos(a1));
            a2 = Math.Atan2(rx * Math.Sin(a2), ry * Math.Cos(a2));

            // The parametric angles are moved by a full turn where needed so the piece goes the
            // short way, at most half a turn.
            if (Math.Abs(a2 - a1) > Math.PI)
            {
                if (a2 > a1)
                {
                    a2 -= 2 * Math.PI;
                }
                else
                {
                    a1 -= 2 * Math.PI;
                }
            }

            double totalAngle = a2 - a1;
            // This is 4/3·tan(Δ/4), the handle length of a cubic that follows a circular arc; for
            // Δ = 90° it is about 0.5523, the kappa used by AddEllipse.
            double a = (4.0 / 3) * (1 - Math.Cos(totalAngle / 2)) / Math.Sin(totalAngle / 2);
            var sinA1 = Math.Sin(a1);
            var sinA2 = Math.Sin(a2);
            var cosA1 = Math.Cos(a1);
            var cosA2 = Math.Cos(a2);
            var ax = cx + (rx * cosA1);
            var ay = cy + (ry * sinA1);
            // When first is false, the previous piece already ends at this start point.
            if (first)
                _gpath.Add(_gpath.Count > 0 && _gpath.Last().Type != SegmentType.FigureEnd ? Segment.LineTo(new Vector2((float)ax, (float)ay)) : Segment.MoveTo(new Vector2((float)ax, (float)ay)));

            // The handles are tangent to the ellipse at both ends, scaled by a and by the radii.
            _gpath.Add(Segment.BezierTo(new Vector2((float)(cx + rx * (cosA1 - a * sinA1)), (float)(cy + ry * (sinA1 + (a * cosA1)))), new Vector2((float)(cx + rx * (cosA2 + (a * sinA2))), (float)(cy + ry * (sinA2 - (a * cosA2)))), new Vector2((float)(cx + rx * cosA2), (float)(cy + ry * sinA2))));
        }

        /// <summary>
        /// Draws the ellipse as four quarter Beziers, starting at the right middle and going
        /// through the bottom, left and top back to the start, as one figure with its own MoveTo
        /// and a FigureEnd with the given closed flag.
        /// </summary>
        private void AddEllipse(float x, float y, float width, float height, bool closed)
        {
            // The quarter-circle handle factor, 4/3·(√2 − 1), the same value AppendArc computes
            // for 90 degrees.
            const float kappa = 0.5522848f;

            var ax = kappa * width / 2;
            var ay = kappa * height / 2;
            var right = x + width;
            var bottom = y + height;
            var cx = x + width / 2;
            var cy = y + height / 2;
            // For (0,0,10,10): ax = ay ≈ 2.76, the figure starts at (10,5), and the first curve
            // goes through controls (10,7.76) and (7.76,10) to (5,10).
            _gpath.Add(Segment.MoveTo(new Vector2(right, cy)));
            _gpath.Add(Segment.BezierTo(new Vector2(right, cy + ay), new Vector2(cx + ax, bottom), new Vector2(cx, bottom)));
            _gpath.Add(Segment.BezierTo(new Vector2(cx - ax, bottom), new Vector2(x, cy + ay), new Vector2(x, cy)));
            _gpath.Add(Segment.BezierTo(new Vector2(x, cy - ay), new Vector2(cx - ax, y), new Vector2(cx, y)));
            _gpath.Add(Segment.BezierTo(new Vector2(cx + ax, y), new Vector2(right, cy - ay), new Vector2(right, cy)));
            _gpath.Add(Segment.FigureEnd(closed));
        }

        /// <summary>
        /// Starts with the end points and then adds every point, one axis at a time, where the
        /// curve's derivative on that axis is zero for t strictly between 0 and 1, found from a·t²
        /// + b·t + c = 0.
        /// </summary>
        private static RectangleF GetBezierBounds(Vector2 p1, Vector2 c1, Vector2 c2, Vector2 p2)
        {
            var min = new Vector2(Math.Min(p1.X, p2.X), Math.Min(p1.Y, p2.Y));
            var max = new Vector2(Math.Max(p1.X, p2.X), Math.Max(p1.Y, p2.Y));

            for (var i = 0; i < 2; i++)
            {
                // a, b and c are the derivative's coefficients. For y of
                // (0,0),(0,10),(10,10),(10,0): a = 0, b = -60 and c = 30, so t = 0.5 and y = 7.5
                // is the top.
                var a = i == 0
                    ? -3f * p1.X + 9f * c1.X - 9f * c2.X + 3f * p2.X
                    : -3f * p1.Y + 9f * c1.Y - 9f * c2.Y + 3f * p2.Y;

                var b = i == 0
                    ? 6f * p1.X - 12f * c1.X + 6f * c2.X
                    : 6f * p1.Y - 12f * c1.Y + 6f * c2.Y;

                var c = i == 0
                    ? 3f * c1.X - 3f * p1.X
                    : 3f * c1.Y - 3f * p1.Y;

                // With a zero quadratic term the derivative is linear, and its one root is used;
                // if b is zero too, the derivative is constant on this axis and nothing is added.
                if (Math.Abs(a) < float.Epsilon)
                {
                    if (Math.Abs(b) < float.Epsilon)
                        continue;

                    var t = -c / b;
                    if (0f < t && t < 1f)
                        UpdateMinMax(p1, c1, c2, p2, ref min, ref max, t);
                    continue;
                }

                // A slightly negative discriminant, within float.Epsilon, is taken as a double
                // root; a clearly negative one means no turning point on this axis.
                var b2ac = b * b - 4f * c * a;
                if (b2ac < 0f)
                {
                    if (Math.Abs(b2ac) > float.Epsilon)
                        continue;

                    var t = -b / (2f * a);
                    if (0f < t && t < 1f)
                        UpdateMinMax(p1, c1, c2, p2, ref min, ref max, t);
                    continue;
                }

                // Roots at exactly 0 or 1 are excluded because the end points are already counted.
                var sqrt = (float) Math.Sqrt(b2ac);

                var t1 = (-b + sqrt) / (2f * a);
                if (0f < t1 && t1 < 1f)
                    UpdateMinMax(p1, c1, c2, p2, ref min, ref max, t1);

                var t2 = (-b - sqrt) / (2f * a);
                if (0f < t2 && t2 < 1f)
                    UpdateMinMax(p1, c1, c2, p2, ref min, ref max, t2);
            }

            return RectangleF.FromLTRB(min.X, min.Y, max.X, max.Y);
        }

        /// <summary>
        /// Evaluates the cubic at t on both axes and widens min and max to include that point; an
        /// axis value inside the current range leaves it unchanged.
        /// </summary>
        private static void UpdateMinMax(Vector2 p1, Vector2 c1, Vector2 c2, Vector2 p2, ref Vector2 min, ref Vector2 max,
            float t)
        {
            var u = 1 - t;
            var x = u*u*u*p1.X + 3*u*u*t*c1.X + 3*u*t*t*c2.X + t*t*t*p2.X;
            if (x < min.X)
                min = new Vector2(x, min.Y);
            if (x > max.X)
                max = new Vector2(x, max.Y);
            var y = u * u * u * p1.Y + 3 * u * u * t * c1.Y + 3 * u * t * t * c2.Y + t * t * t * p2.Y;
            if (y < min.Y)
                min = new Vector2(min.X, y);
            if (y > max.Y)
                max = new Vector2(max.X, y);
        }
        #endregion
    }
}
