/*
 * Holds a vector path as a flat list of segment records (move, line, cubic Bézier, figure end) and
 * builds, transforms, measures and hit-tests shapes with it. The Add methods append segments.
 * AddLine, AddLines and AddBeziers start a new figure with a MoveTo when the list is empty or ends
 * in a FigureEnd, and otherwise join the open figure with a LineTo. Most add and transform methods
 * clear the cached bounding box, which GetBounds recomputes lazily from lines and exact Bézier
 * extrema. Flatten replaces curves by runs of lines; Widen builds on Flatten, and IsVisible builds
 * on GetBounds. PathPoints and PathTypes expose the segments as a point array and a parallel array
 * of type bytes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;
using GrapeCity.QuaveRen.Chart.Rendering;
using Math = System.Math;

namespace GrapeCity.QuaveRen.Chart.Drawing.Drawing2D
{
  /// <summary>
  /// A mutable path: callers holding the same instance see each other's changes, so Clone is the
  /// way to get an independent copy.
  /// </summary>
  public sealed class GraphicsPath : IDisposable
  {
    /// <summary>
    /// One record per path step, and which fields matter depends on Kind. MoveTo and LineTo use
    /// only Point. BezierTo uses Point and SecondPoint as its control points and ThirdPoint as its
    /// end. FigureEnd uses only IsClosed.
    /// </summary>
    internal struct PathSegment
    {
      public PointF Point;
      public PointF SecondPoint;
      public PointF ThirdPoint;
      public bool IsClosed;
      public SegmentType Kind;

      public static PathSegment CreateMoveTo(PointF point)
      {
        return new PathSegment()
        {
          Kind = SegmentType.MoveTo,
          Point = point
        };
      }

      public static PathSegment CreateLineTo(PointF point)
      {
        return new PathSegment()
        {
          Kind = SegmentType.LineTo,
          Point = point
        };
      }

      /// <summary>
      /// The end point is stored in ThirdPoint, not Point, so code that needs a segment's end must
      /// use EndPoint or check Kind.
      /// </summary>
      public static PathSegment CreateBezierTo(PointF control1, PointF control2, PointF end)
      {
        return new PathSegment()
        {
          Kind = SegmentType.BezierTo,
          Point = control1,
          SecondPoint = control2,
          ThirdPoint = end
        };
      }

      /// <summary>
      /// Marks the end of a figure; with close true, IsVisible adds the closing edge back to the
      /// figure's first point and EnumerateTypes flags the last point with 128.
      /// </summary>
      public static PathSegment CreateFigureEnd(bool close)
      {
        return new PathSegment()
        {
          Kind = SegmentType.FigureEnd,
          IsClosed = close
        };
      }

      /// <summary>
      /// Builds debug text from one resource format string per kind; an unknown kind falls back to
      /// the struct's type name.
      /// </summary>
      public override string ToString()
      {
        switch (Kind)
        {
          case SegmentType.MoveTo:
            return string.Format(ResourceStrings.dwz(20997), (object) Point);
          case SegmentType.LineTo:
            return string.Format(ResourceStrings.dwz(21200), (object) Point);
          case SegmentType.BezierTo:
            return string.Format(ResourceStrings.dwz(21231), (object) Point, (object) SecondPoint, (object) ThirdPoint);
          case SegmentType.FigureEnd:
            return string.Format(ResourceStrings.dwz(21168), (object) this.IsClosed);
          default:
            return base.ToString();
        }
      }

      /// <summary>
      /// For a FigureEnd this returns the default Point of (0,0), because CreateFigureEnd sets no
      /// point.
      /// </summary>
      internal PointF EndPoint
      {
        get
        {
          if (this.Kind != SegmentType.BezierTo)
            return this.Point;
          return this.ThirdPoint;
        }
      }
    }

    internal enum SegmentType
    {
      MoveTo,
      LineTo,
      BezierTo,
      FigureEnd,
    }

    /// <summary>
    /// The values match the bytes written by EnumerateTypes: 0 for a start, 1 for a line, 3 for a
    /// Bézier, with 128 added to close a subpath.
    /// </summary>
    private enum PathPointType
    {
      Start = 0,
      Line = 1,
      Bezier = 3,
      PathTypeMask = 7,
      DashMode = 16,
      PathMarker = 32,
      CloseSubpath = 128,
      Bezier3 = 3,
    }

    /// <summary>
    /// Tolerance in path units: GetBounds uses it for zero width or height, IntersectLines for
    /// coincident points and near-vertical lines, and SegmentsIntersect for its final range check.
    /// </summary>
    private const float Epsilon = 0.01f;
    /// <summary>
    /// Segments in drawing order; each figure starts with a MoveTo and may or may not end with a
    /// FigureEnd (AddLine, for example, never adds one).
    /// </summary>
    private List<PathSegment> segments = new List<PathSegment>();
    /// <summary>
    /// Null means stale; GetBounds fills it, and methods that change points set it back to null.
    /// </summary>
    private RectangleF? cachedBounds;

    public GraphicsPath()
    {
    }

    /// <summary>
    /// PathSegment is a struct, so the new list holds copies and later edits to either path leave
    /// the other alone; the cached bounds are carried over.
    /// </summary>
    public GraphicsPath Clone()
    {
      return new GraphicsPath((IEnumerable<PathSegment>) this.segments, this.cachedBounds);
    }

    /// <summary>
    /// The rect argument becomes the cache as is, without checking that it matches the segments.
    /// </summary>
    private GraphicsPath(IEnumerable<PathSegment> segments, RectangleF? rect = null)
    {
      this.segments.AddRange(segments);
      this.cachedBounds = rect;
    }

    /// <summary>
    /// Does nothing on an empty path. If the last segment already ends a figure, that end is
    /// replaced by a closed one rather than a second FigureEnd being added, so calling this twice
    /// leaves a single end marker.
    /// </summary>
    public void CloseFigure()
    {
      if (this.segments.Count <= 0)
        return;
      if (this.segments[this.segments.Count - 1].Kind == SegmentType.FigureEnd)
        this.segments[this.segments.Count - 1] = PathSegment.CreateFigureEnd(true);
      else
        this.segments.Add(PathSegment.CreateFigureEnd(true));
    }

    /// <summary>
    /// Every open FigureEnd is rewritten as closed. A closing end is then appended only when the
    /// last segment isn't already a FigureEnd, so a trailing figure that was never ended is closed
    /// too.
    /// </summary>
    public void CloseAllFigures()
    {
      for (int index = 0; index < this.segments.Count; ++index)
      {
        PathSegment segment = this.segments[index];
        if (segment.Kind == SegmentType.FigureEnd && !segment.IsClosed)
          this.segments[index] = new PathSegment()
          {
            IsClosed = true,
            Point = segment.Point,
            SecondPoint = segment.SecondPoint,
            ThirdPoint = segment.ThirdPoint,
            Kind = segment.Kind
          };
      }
      if (this.segments.Count <= 0 || this.segments.Last().Kind == SegmentType.FigureEnd)
        return;
      this.segments.Add(PathSegment.CreateFigureEnd(true));
    }

    /// <summary>
    /// FigureEnd records carry no point and are skipped. For a Bézier all three points go through
    /// d.qh with the matrix, for other kinds only Point does. Because PathSegment is a struct, the
    /// changed copy must be written back into the list.
    /// </summary>
    public void Transform(Matrix3x2 matrix)
    {
      for (int index = 0; index < this.segments.Count; ++index)
      {
        PathSegment segment = this.segments[index];
        if (segment.Kind != SegmentType.FigureEnd)
        {
          if (segment.Kind == SegmentType.BezierTo)
          {
            segment.SecondPoint = d.qh(segment.SecondPoint, matrix);
            segment.ThirdPoint = d.qh(segment.ThirdPoint, matrix);
          }
          segment.Point = d.qh(segment.Point, matrix);
          this.segments[index] = segment;
        }
      }
      this.cachedBounds = new RectangleF?();
    }

    /// <summary>
    /// Always starts a new figure with a MoveTo at the top-left, whatever figure is open, and
    /// traces the top, right and bottom edges. The closed FigureEnd supplies the left edge.
    /// </summary>
    public void AddRectangle(RectangleF rectangle)
    {
      this.segments.Add(PathSegment.CreateMoveTo(new PointF(rectangle.Left, rectangle.Top)));
      this.segments.Add(PathSegment.CreateLineTo(new PointF(rectangle.Right, rectangle.Top)));
      this.segments.Add(PathSegment.CreateLineTo(new PointF(rectangle.Right, rectangle.Bottom)));
      this.segments.Add(PathSegment.CreateLineTo(new PointF(rectangle.Left, rectangle.Bottom)));
      this.segments.Add(PathSegment.CreateFigureEnd(true));
      this.cachedBounds = new RectangleF?();
    }

    /// <summary>
    /// Builds a smooth curve through all the points. Tension is clamped to 0..1, per-point tangents
    /// come from ComputeCurveTangents, and each span between neighbouring points becomes one
    /// Bézier. With fewer than two points nothing is added; with exactly two the tangents are zero,
    /// so the span is straight.
    /// </summary>
    public void AddCurve(PointF[] points, float tension)
    {
      if (points.Length <= 1)
        return;
      if ((double) tension > 1.0)
        tension = 1f;
      if ((double) tension < 0.0)
        tension = 0.0f;
      AddCurveSegments(points, ComputeCurveTangents(points, tension));
      this.cachedBounds = new RectangleF?();
    }

    /// <summary>
    /// Fewer than two segments give Empty before the cache is even checked. Otherwise the walk
    /// keeps the pen position in previous: MoveTo only moves it, LineTo and BezierTo widen the box
    /// by their extent from it, and FigureEnd clears it, so a LineTo that follows without a MoveTo
    /// adds nothing.
    /// </summary>
    public RectangleF GetBounds()
    {
      if (this.segments.Count < 2)
        return RectangleF.Empty;
      if (this.cachedBounds.HasValue)
        return this.cachedBounds.Value;
      float? minX = new float?();
      float? minY = new float?();
      float? maxX = new float?();
      float? maxY = new float?();
      PointF? previous = new PointF?();
      foreach (PathSegment segment in this.segments)
      {
        switch (segment.Kind)
        {
          case SegmentType.MoveTo:
            previous = new PointF?(segment.Point);
            continue;
          case SegmentType.LineTo:
            if (previous.HasValue)
            {
              PointF end = segment.Point;
              float left = Math.Min(previous.Value.X, end.X);
              float top = Math.Min(previous.Value.Y, end.Y);
              float right = Math.Max(previous.Value.X, end.X);
              float bottom = Math.Max(previous.Value.Y, end.Y);
              minX = new float?(minX.HasValue ? Math.Min(minX.Value, left) : left);
              maxX = new float?(maxX.HasValue ? Math.Max(maxX.Value, right) : right);
              minY = new float?(minY.HasValue ? Math.Min(minY.Value, top) : top);
              maxY = new float?(maxY.HasValue ? Math.Max(maxY.Value, bottom) : bottom);
              previous = new PointF?(end);
              continue;
            }
            continue;
          case SegmentType.BezierTo:
            if (previous.HasValue)
            {
              // Uses the curve's real extremes rather than its control points, so control points
              // lying outside the curve don't enlarge the box.
              RectangleF rect = GetBezierBounds(previous.Value, segment.Point, segment.SecondPoint, segment.ThirdPoint);
              minX = new float?(minX.HasValue ? Math.Min(minX.Value, rect.X) : rect.X);
              maxX = new float?(maxX.HasValue ? Math.Max(maxX.Value, rect.Right) : rect.Right);
              minY = new float?(minY.HasValue ? Math.Min(minY.Value, rect.Y) : rect.Y);
              maxY = new float?(maxY.HasValue ? Math.Max(maxY.Value, rect.Bottom) : rect.Bottom);
              previous = new PointF?(segment.ThirdPoint);
              continue;
            }
            continue;
          case SegmentType.FigureEnd:
            previous = new PointF?();
            continue;
          default:
            continue;
        }
      }
      // A box narrower than Epsilon in either direction is reported as Empty. For example, a line
      // from (0,5) to (10,5) has height 0 and so gives Empty, which also makes IsVisible return
      // false for every point.
      if (!minX.HasValue || !maxX.HasValue || !minY.HasValue || !maxY.HasValue || Math.Abs(minX.Value - maxX.Value) < Epsilon || Math.Abs(minY.Value - maxY.Value) < Epsilon)
        this.cachedBounds = new RectangleF?(RectangleF.Empty);
      else
        this.cachedBounds = new RectangleF?(RectangleF.FromLTRB(minX.Value, minY.Value, maxX.Value, maxY.Value));
      return this.cachedBounds.Value;
    }

    /// <summary>
    /// Adds a closed figure of four Béziers inscribed in the given rectangle.
    /// </summary>
    public void AddEllipse(float x, float y, float width, float height)
    {
      AddEllipseSegments(x, y, width, height, true);
      this.cachedBounds = new RectangleF?();
    }

    public void AddLine(float x1, float y1, float x2, float y2)
    {
      this.AddLine(new PointF(x1, y1), new PointF(x2, y2));
    }

    /// <summary>
    /// Starts a new figure when none is open. Otherwise it joins the current end to point1 with a
    /// LineTo only when the two differ, so chained calls that share endpoints add no duplicate
    /// vertex. For example, AddLine((0,0),(5,0)) followed by AddLine((5,0),(5,5)) gives
    /// MoveTo(0,0), LineTo(5,0), LineTo(5,5).
    /// </summary>
    public void AddLine(PointF point1, PointF point2)
    {
      if (this.segments.Count == 0 || this.segments.Last().Kind == SegmentType.FigureEnd)
      {
        this.segments.Add(PathSegment.CreateMoveTo(point1));
      }
      else
      {
        PathSegment last = this.segments.Last();
        if (((last.Kind == SegmentType.LineTo || last.Kind == SegmentType.MoveTo) && last.Point != point1) || (last.Kind == SegmentType.BezierTo && last.ThirdPoint != point1))
          this.segments.Add(PathSegment.CreateLineTo(point1));
      }
      this.segments.Add(PathSegment.CreateLineTo(point2));
      this.cachedBounds = new RectangleF?();
    }

    /// <summary>
    /// Expects a start point followed by groups of three points (control, control, end), so the
    /// length must be 3n+1; seven points, for example, give two Béziers. The start point opens a
    /// new figure or is joined to the open one with a LineTo, even when it equals the current end.
    /// </summary>
    public void AddBeziers(PointF[] points)
    {
      if (points == null || points.Length == 0)
        return;
      if (points.Length % 3 != 1)
        throw new ArgumentException(ResourceStrings.dwz(28636));
      if (this.segments.Count == 0 || this.segments[this.segments.Count - 1].Kind == SegmentType.FigureEnd)
        this.segments.Add(PathSegment.CreateMoveTo(points[0]));
      else
        this.segments.Add(PathSegment.CreateLineTo(points[0]));
      // Index steps by 3, and the 3n+1 check keeps index+2 inside the array.
      for (int index = 1; index < points.Length; index += 3)
        this.segments.Add(PathSegment.CreateBezierTo(points[index], points[index + 1], points[index + 2]));
      this.cachedBounds = new RectangleF?();
    }

    /// <summary>
    /// Uses the same joining rule as AddBeziers, with no duplicate check; a single point adds just
    /// one MoveTo or LineTo.
    /// </summary>
    public void AddLines(PointF[] points)
    {
      if (points.Length == 0)
        return;
      this.segments.Add(this.SegmentsReadOnly.Count == 0 || this.SegmentsReadOnly.Last().Kind == SegmentType.FigureEnd ? PathSegment.CreateMoveTo(points[0]) : PathSegment.CreateLineTo(points[0]));
      for (int index = 1; index < points.Length; ++index)
        this.segments.Add(PathSegment.CreateLineTo(points[index]));
      this.cachedBounds = new RectangleF?();
    }

    /// <summary>
    /// Needs at least three points and always starts its own closed figure, ignoring any open one.
    /// </summary>
    public void AddPolygon(PointF[] points)
    {
      if (points.Length <= 2)
        return;
      this.segments.Add(PathSegment.CreateMoveTo(points[0]));
      for (int index = 1; index < points.Length; ++index)
        this.segments.Add(PathSegment.CreateLineTo(points[index]));
      this.segments.Add(PathSegment.CreateFigureEnd(true));
      this.cachedBounds = new RectangleF?();
    }

    /// <summary>
    /// Without connect, the other path's segments are appended as they stand and its figures stay
    /// separate. With connect, a trailing FigureEnd on this path is dropped so its last figure
    /// reopens, and the other path's leading MoveTo is either turned into a LineTo or dropped.
    /// </summary>
    public void AddPath(GraphicsPath addingPath, bool connect)
    {
      if (!connect)
      {
        this.segments.AddRange((IEnumerable<PathSegment>) addingPath.segments);
        this.cachedBounds = new RectangleF?();
      }
      else
      {
        IReadOnlyCollection<PathSegment> added = addingPath.SegmentsReadOnly;
        if (added.Count == 0)
          return;
        if (this.segments.Count > 0 && this.segments.Last().Kind == SegmentType.FigureEnd)
          this.segments.RemoveAt(this.segments.Count - 1);
        PathSegment first = added.First();
        if (first.Kind == SegmentType.MoveTo && this.segments.Count == 0)
        {
          this.segments.Add(first);
        }
        else if (first.Kind == SegmentType.MoveTo)
        {
          PathSegment last = this.segments.Last();
          // The MoveTo is dropped when its point is within float.Epsilon of the last segment's
          // Point field on both axes, so no zero-length edge is added; otherwise it becomes a
          // LineTo.
          if ((double) Math.Abs(last.Point.X - first.Point.X) > float.Epsilon || (double) Math.Abs(last.Point.Y - first.Point.Y) > float.Epsilon)
          {
            first = PathSegment.CreateLineTo(first.Point);
            this.segments.Add(first);
          }
        }
        else
          this.segments.Add(first);
        // Skip(1) drops the first segment, which the branches above have already handled.
        this.segments.AddRange(addingPath.segments.Skip<PathSegment>(1));
        this.cachedBounds = new RectangleF?();
      }
    }

    /// <summary>
    /// A sweep of 360 degrees or more adds a full ellipse left open, ignoring the start angle;
    /// smaller sweeps are split into pieces by AddArcSegments.
    /// </summary>
    public void AddArc(float x, float y, float width, float height, float startAngle, float sweepAngle)
    {
      if ((double) Math.Abs(sweepAngle) >= 360.0)
      {
        AddEllipseSegments(x, y, width, height, false);
        this.cachedBounds = new RectangleF?();
      }
      else
      {
        AddArcSegments(x, y, width, height, startAngle, sweepAngle);
        this.cachedBounds = new RectangleF?();
      }
    }

    /// <summary>
    /// A trailing FigureEnd is removed and its closed flag remembered, the old list is reversed in
    /// place, and a new list is rebuilt from it. The first reversed segment's end becomes the new
    /// MoveTo. Each following segment's end becomes the target of a segment of the kind of the one
    /// before it in reversed order, with Bézier controls swapped. Each FigureEnd then carries the
    /// flag of the figure it now ends.
    /// </summary>
    public void Reverse()
    {
      if (this.segments.Count == 0)
        return;
      // Reversed is the same list object as segments; it is reversed in place before segments is
      // pointed at a fresh list.
      List<PathSegment> reversed = this.segments;
      bool close = false;
      PathSegment last = this.segments.Last();
      if (last.Kind == SegmentType.FigureEnd)
      {
        close = last.IsClosed;
        this.segments.RemoveAt(this.segments.Count - 1);
      }
      reversed.Reverse();
      this.segments = new List<PathSegment>();
      PathSegment previous = reversed.First();
      this.segments.Add(PathSegment.CreateMoveTo(previous.EndPoint));
      foreach (PathSegment segment in reversed.Skip<PathSegment>(1))
      {
        if (segment.Kind == SegmentType.FigureEnd)
        {
          this.segments.Add(PathSegment.CreateFigureEnd(close));
          close = segment.IsClosed;
        }
        else
        {
          // For example, MoveTo A, LineTo B, Bezier(c1,c2,C) becomes MoveTo C, Bezier(c2,c1,B),
          // LineTo A. A segment right after a FigureEnd follows a MoveTo, so it becomes the MoveTo
          // of the next figure.
          this.segments.Add(previous.Kind == SegmentType.BezierTo ? PathSegment.CreateBezierTo(previous.SecondPoint, previous.Point, segment.EndPoint) : (previous.Kind == SegmentType.LineTo ? PathSegment.CreateLineTo(segment.EndPoint) : PathSegment.CreateMoveTo(segment.EndPoint)));
          previous = segment;
        }
      }
      // The final rebuilt figure (the original first one) gets an end marker only when that
      // original figure was closed.
      if (close)
        this.segments.Add(PathSegment.CreateFigureEnd(true));
      this.cachedBounds = new RectangleF?();
    }

    /// <summary>
    /// The last element of PathPoints, which is the end of the last drawing segment;
    /// Enumerable.Last throws InvalidOperationException when the path has no points.
    /// </summary>
    public PointF GetLastPoint()
    {
      return this.EnumeratePoints().Last();
    }

    /// <summary>
    /// Rebuilds the list with each Bézier replaced by the LineTo points from FlattenBezier,
    /// followed by a LineTo to the curve's end. MoveTo, LineTo and FigureEnd pass through
    /// unchanged, and a Bézier with no current point is dropped.
    /// </summary>
    public void Flatten(float splineApproximatePrecision)
    {
      List<PathSegment> original = this.segments;
      this.segments = new List<PathSegment>();
      PointF? previous = new PointF?();
      foreach (PathSegment segment in original)
      {
        switch (segment.Kind)
        {
          case SegmentType.MoveTo:
          case SegmentType.LineTo:
            this.segments.Add(segment);
            previous = new PointF?(segment.Point);
            continue;
          case SegmentType.BezierTo:
            if (previous.HasValue)
            {
              // AddFlattenedPoint appends to this.segments, which by now is the new list, so its
              // points land between the previous segment and the LineTo to the curve end.
              FlattenBezier(previous.Value, segment.Point, segment.SecondPoint, segment.ThirdPoint, splineApproximatePrecision, new Action<PointF>(this.AddFlattenedPoint));
              this.segments.Add(PathSegment.CreateLineTo(segment.ThirdPoint));
              previous = new PointF?(segment.ThirdPoint);
              continue;
            }
            continue;
          case SegmentType.FigureEnd:
            previous = new PointF?();
            this.segments.Add(segment);
            continue;
          default:
            continue;
        }
      }
    }

    /// <summary>
    /// Runs an even-odd test per figure. A horizontal ray from the point is checked against every
    /// edge, with each Bézier sampled into eight chords, and a closed figure with an odd crossing
    /// count means the point is inside. Points outside GetBounds return false at once, and a figure
    /// not followed by a closed FigureEnd never reports a hit.
    /// </summary>
    public bool IsVisible(PointF point)
    {
      var context = new HitTestState();
      context.testPoint = point;
      RectangleF bounds = this.GetBounds();
      if (!bounds.Contains(context.testPoint.X, context.testPoint.Y))
        return false;
      // The ray ends 10 units past the right edge of the bounds, so it spans every edge to the
      // right of the point.
      context.rayEnd = new PointF(bounds.Right + 10f, context.testPoint.Y);
      context.lastVertex = new PointF?();
      PointF? figureStart = new PointF?();
      context.crossingCount = 0;
      foreach (PathSegment segment in this.segments)
      {
        switch (segment.Kind)
        {
          case SegmentType.MoveTo:
            context.lastVertex = new PointF?(segment.Point);
            figureStart = context.lastVertex;
            context.crossingCount = 0;
            continue;
          case SegmentType.LineTo:
            if (context.lastVertex.HasValue)
            {
              if (SegmentsIntersect(context.rayEnd, context.testPoint, context.lastVertex.Value, segment.Point))
                ++context.crossingCount;
              context.lastVertex = new PointF?(segment.Point);
              continue;
            }
            continue;
          case SegmentType.BezierTo:
            if (context.lastVertex.HasValue)
            {
              // The callback is created once and cached on the state object. OnBezierSample moves
              // lastVertex along the samples, and afterwards lastVertex is set to the exact curve
              // end.
              SampleBezier(context.lastVertex.Value, segment.Point, segment.SecondPoint, segment.ThirdPoint, 9, context.bezierCallback ?? (context.bezierCallback = new Action<PointF>(context.OnBezierSample)));
              context.lastVertex = new PointF?(segment.ThirdPoint);
              continue;
            }
            continue;
          case SegmentType.FigureEnd:
            // A closed figure first adds its closing edge, from the last vertex back to the
            // figure's start, before the parity test.
            if (segment.IsClosed && figureStart.HasValue && (context.lastVertex.HasValue && context.lastVertex.Value != figureStart.Value) && SegmentsIntersect(context.rayEnd, context.testPoint, context.lastVertex.Value, figureStart.Value))
              ++context.crossingCount;
            if (segment.IsClosed && context.crossingCount % 2 == 1)
              return true;
            context.crossingCount = 0;
            context.lastVertex = new PointF?();
            continue;
          default:
            continue;
        }
      }
      return false;
    }

    /// <summary>
    /// Flattens curves, using width as the flattening precision too, and then replaces each figure
    /// with an outline offset by half the width on both sides, closing each outline. A trailing
    /// figure without a FigureEnd is widened as well.
    /// </summary>
    public void Widen(float width)
    {
      this.Flatten(width);
      List<PathSegment> flattened = this.segments;
      this.segments = new List<PathSegment>();
      var figure = new List<PathSegment>(flattened.Count);
      foreach (PathSegment segment in flattened)
      {
        if (segment.Kind != SegmentType.FigureEnd)
        {
          figure.Add(segment);
        }
        else
        {
          // CloseFigure after each outline lets the next outline start a new figure, because the
          // helpers it uses open a figure after a FigureEnd.
          this.WidenFigure(figure, width);
          figure.Clear();
          this.CloseFigure();
        }
      }
      if (figure.Count > 0)
        this.WidenFigure(figure, width);
      this.CloseFigure();
    }

    /// <summary>
    /// Walks the figure forward and then a reversed copy without its MoveTo, offsetting each
    /// non-zero-length line by half the width to one side of its direction. Because the reversed
    /// pass runs the other way, the two passes trace the two sides, and consecutive offset lines
    /// are joined where they meet. The copy gets no FigureEnd because figure contains none, so only
    /// MoveTo and LineTo should reach the switch; Béziers must be flattened first or the default
    /// branch throws.
    /// </summary>
    private void WidenFigure(IList<PathSegment> figure, float width)
    {
      var path = new GraphicsPath(figure);
      path.Reverse();
      PathSegment? previous = new PathSegment?();
      Tuple<PointF, PointF> lastOffset = (Tuple<PointF, PointF>) null;
      bool singlePoint = true;
      foreach (PathSegment segment in (IEnumerable<PathSegment>) figure.Concat<PathSegment>((IEnumerable<PathSegment>) path.SegmentsReadOnly.Skip<PathSegment>(1)))
      {
        switch (segment.Kind)
        {
          case SegmentType.MoveTo:
            previous = new PathSegment?(segment);
            continue;
          case SegmentType.LineTo:
            if (!previous.HasValue)
              throw new InvalidOperationException(ResourceStrings.dwz(20582));
            PointF start = previous.Value.Point;
            PointF end = segment.Point;
            // Uses exact equality: a zero-length step has no direction to offset along, so it only
            // moves previous and adds nothing.
            if ((double) start.X != (double) end.X || (double) start.Y != (double) end.Y)
            {
              singlePoint = false;
              Tuple<PointF, PointF> leftRightPoints = OffsetSegment(start, end, width / 2f);
              // The first real step of the forward pass opens the outline with a MoveTo to its
              // offset start.
              if (previous.Value.Kind == SegmentType.MoveTo)
                this.segments.Add(PathSegment.CreateMoveTo(leftRightPoints.Item1));
              else if (lastOffset != null)
              {
                // Returns the joining corner, or two points when the offset lines are parallel and
                // apart; AddLines appends them in order.
                PointF[] pointFs = IntersectLines(lastOffset.Item1, lastOffset.Item2, leftRightPoints.Item1, leftRightPoints.Item2);
                this.AddLines(pointFs);
              }
              lastOffset = leftRightPoints;
              previous = new PathSegment?(segment);
              continue;
            }
            previous = new PathSegment?(segment);
            continue;
          default:
            throw new ArgumentOutOfRangeException(ResourceStrings.dwz(20512));
        }
      }
      // Ends the outline at the end of the last offset line, unless the last segment is a closed
      // FigureEnd.
      if (lastOffset != null)
        this.AddLineIfOpen(lastOffset.Item2);
      if (!singlePoint || !previous.HasValue)
        return;
      PointF center = previous.Value.Point;
      // A figure with no non-zero step becomes a square with side width around its point; for
      // centre (5,5) and width 2 the corners are (4,4), (4,6), (6,6) and (6,4).
      this.AddLines(new PointF[4]
      {
        new PointF(center.X - width / 2f, center.Y - width / 2f),
        new PointF(center.X - width / 2f, center.Y + width / 2f),
        new PointF(center.X + width / 2f, center.Y + width / 2f),
        new PointF(center.X + width / 2f, center.Y - width / 2f)
      });
    }

    private void AddLineIfOpen(PointF point)
    {
      if (this.segments.Count == 0 || this.segments.Last().IsClosed)
        return;
      this.segments.Add(PathSegment.CreateLineTo(point));
      this.cachedBounds = new RectangleF?();
    }

    /// <summary>
    /// The delta is thickness times (dy, −dx) divided by the length, a perpendicular of length
    /// thickness. For example, from (0,0) to (10,0) with thickness 2, atan2(10,0) is π/2 and the
    /// delta is (0,−2). Both endpoints are combined with it through d.Add.
    /// </summary>
    private static Tuple<PointF, PointF> OffsetSegment(PointF point1, PointF point2, float thickness)
    {
      double angle = Math.Atan2(point2.X - point1.X, point2.Y - point1.Y);
      double offsetX = (double) thickness * Math.Cos(angle);
      double offsetY = -(double) thickness * Math.Sin(angle);
      var delta = new PointF((float) offsetX, (float) offsetY);
      return new Tuple<PointF, PointF>(d.Add(point1, delta), d.Add(point2, delta));
    }

    /// <summary>
    /// Intersects the infinite line through point1 and point2 with the one through point3 and
    /// point4, testing special cases in order. Endpoints shared within Epsilon return that point.
    /// Two vertical lines, or two with equal slope, return point2 and point3 when they are apart,
    /// or point2 alone when they coincide. A single vertical line is solved by substituting its x.
    /// </summary>
    private static PointF[] IntersectLines(
      PointF point1,
      PointF point2,
      PointF point3,
      PointF point4)
    {
      if (((double) Math.Abs(point1.X - point3.X) < (double) Epsilon && (double) Math.Abs(point1.Y - point3.Y) < (double) Epsilon) || ((double) Math.Abs(point1.X - point4.X) < (double) Epsilon && (double) Math.Abs(point1.Y - point4.Y) < (double) Epsilon))
        return new PointF[1]{ point1 };
      if (((double) Math.Abs(point2.X - point3.X) < (double) Epsilon && (double) Math.Abs(point2.Y - point3.Y) < (double) Epsilon) || ((double) Math.Abs(point2.X - point4.X) < (double) Epsilon && (double) Math.Abs(point2.Y - point4.Y) < (double) Epsilon))
        return new PointF[1]{ point2 };
      bool firstVertical = (double) Math.Abs(point1.X - point2.X) < (double) Epsilon;
      bool secondVertical = (double) Math.Abs(point3.X - point4.X) < (double) Epsilon;
      if (firstVertical & secondVertical && (double) Math.Abs(point1.X - point3.X) > (double) Epsilon)
        return new PointF[2]{ point2, point3 };
      if (firstVertical & secondVertical)
        return new PointF[1]{ point2 };
      float slope1 = 0.0f;
      float intercept1 = 0.0f;
      float slope2 = 0.0f;
      float intercept2 = 0.0f;
      if (!firstVertical)
      {
        slope1 = (point1.Y - point2.Y) / (point1.X - point2.X);
        intercept1 = point1.Y - slope1 * point1.X;
      }
      if (!secondVertical)
      {
        slope2 = (point3.Y - point4.Y) / (point3.X - point4.X);
        intercept2 = point3.Y - slope2 * point3.X;
      }
      // Here the first line is vertical, so its x is put into the second line's equation; slope1
      // keeps its initial 0 but isn't used.
      if (firstVertical)
        return new PointF[1]{ new PointF(point1.X, slope2 * point1.X + intercept2) };
      if (secondVertical)
        return new PointF[1]{ new PointF(point3.X, slope1 * point3.X + intercept1) };
      if ((double) Math.Abs(slope1 - slope2) < (double) Epsilon && (double) Math.Abs(intercept1 - intercept2) > (double) Epsilon)
        return new PointF[2]{ point2, point3 };
      if ((double) Math.Abs(slope1 - slope2) < (double) Epsilon)
        return new PointF[1]{ point2 };
      // For example, y = x (slope 1, intercept 0) and y = −x + 4 (slope −1, intercept 4) give x =
      // 4/2 = 2 and y = 2.
      float x = -(intercept1 - intercept2) / (slope1 - slope2);
      float y = slope1 * x + intercept1;
      return new PointF[1]{ new PointF(x, y) };
    }

    /// <summary>
    /// Each tangent is tension/3 times the difference between its two neighbours, and at the ends
    /// the missing neighbour is the point itself. For example, (0,0), (3,3), (6,0) at tension 1
    /// give (1,1), (2,0) and (1,−1). Two or fewer points get zero tangents.
    /// </summary>
    private static PointF[] ComputeCurveTangents(IReadOnlyList<PointF> points, float tension)
    {
      float scale = tension / 3f;
      int count = points.Count;
      PointF[] tangents = new PointF[count];
      if (count <= 2)
        return tangents;
      for (int index = 0; index < count; ++index)
      {
        int next = index + 1;
        int prev = index - 1;
        if (next >= count)
          next = count - 1;
        if (prev < 0)
          prev = 0;
        tangents[index].X += scale * (points[next].X - points[prev].X);
        tangents[index].Y += scale * (points[next].Y - points[prev].Y);
      }
      return tangents;
    }

    /// <summary>
    /// Always starts a new figure, left open. Span i gets control points at point i plus its
    /// tangent and point i+1 minus its tangent, so neighbouring spans meet heading the same way. In
    /// the example above, the first span's controls are (1,1) and (1,3), ending at (3,3).
    /// </summary>
    private void AddCurveSegments(IReadOnlyList<PointF> points, IReadOnlyList<PointF> tangents)
    {
      this.segments.Add(PathSegment.CreateMoveTo(points[0]));
      int lastIndex = points.Count - 1;
      for (int index = 0; index < lastIndex; ++index)
      {
        int nextIndex = index + 1;
        float control1X = points[index].X + tangents[index].X;
        float control1Y = points[index].Y + tangents[index].Y;
        float control2X = points[nextIndex].X - tangents[nextIndex].X;
        float control2Y = points[nextIndex].Y - tangents[nextIndex].Y;
        this.segments.Add(PathSegment.CreateBezierTo(new PointF(control1X, control1Y), new PointF(control2X, control2Y), points[nextIndex]));
      }
    }

    /// <summary>
    /// Adds four quarter Béziers starting at the rightmost point and running through the bottom,
    /// left and top. The 0.5522848 factor scales each radius to place the control points. For a 10
    /// by 10 box at the origin it starts at (10,5), and the first curve has controls (10,7.76) and
    /// (7.76,10) and ends at (5,10).
    /// </summary>
    private void AddEllipseSegments(float x, float y, float width, float height, bool closeFigure)
    {
      float offsetX = 0.5522848f * width / 2f;
      float offsetY = 0.5522848f * height / 2f;
      float right = x + width;
      float bottom = y + height;
      float centerX = x + width / 2f;
      float centerY = y + height / 2f;
      this.segments.Add(PathSegment.CreateMoveTo(new PointF(right, centerY)));
      this.segments.Add(PathSegment.CreateBezierTo(new PointF(right, centerY + offsetY), new PointF(centerX + offsetX, bottom), new PointF(centerX, bottom)));
      this.segments.Add(PathSegment.CreateBezierTo(new PointF(centerX - offsetX, bottom), new PointF(x, centerY + offsetY), new PointF(x, centerY)));
      this.segments.Add(PathSegment.CreateBezierTo(new PointF(x, centerY - offsetY), new PointF(centerX - offsetX, y), new PointF(centerX, y)));
      this.segments.Add(PathSegment.CreateBezierTo(new PointF(centerX + offsetX, y), new PointF(right, centerY - offsetY), new PointF(right, centerY)));
      this.segments.Add(PathSegment.CreateFigureEnd(closeFigure));
    }

    /// <summary>
    /// Splits the sweep into at most four pieces of 90 degrees in the sweep's direction, with a
    /// shorter last piece. For example, start 30 and sweep 200 give 30→120, 120→210 and 210→230. A
    /// remainder within 0.0001 degrees of zero stops the loop, and only the first piece may start
    /// the figure.
    /// </summary>
    private void AddArcSegments(float x, float y, float width, float height, float startAngle, float sweepAngle)
    {
      float endAngle = startAngle + sweepAngle;
      float step = endAngle < startAngle ? -90f : 90f;
      float swept = 0.0f;
      bool finished = false;
      for (int index = 0; index < 4; ++index)
      {
        float fromAngle = startAngle + swept;
        if (!finished)
        {
          float part = endAngle - fromAngle;
          if (Math.Abs(part) > 90f)
          {
            part = step;
          }
          else
          {
            if (part >= -0.0001f && part <= 0.0001f)
              break;
            finished = true;
          }
          this.AddArcSegment(index == 0, x, y, width, height, fromAngle, fromAngle + part);
          swept += part;
        }
        else
          break;
      }
    }

    /// <summary>
    /// Turns each angle into an ellipse parameter with atan2 of the radius-scaled sine and cosine,
    /// so the angle is the direction of the point as seen from the centre. If the two parameters
    /// differ by more than π, 2π is taken off the larger so that a piece of at most 90 degrees
    /// isn't drawn the long way round.
    /// </summary>
    private void AddArcSegment(
      bool startFigure,
      float x,
      float y,
      float width,
      float height,
      float fromDeg,
      float toDeg)
    {
      float radiusX = width / 2f;
      float radiusY = height / 2f;
      float centerX = x + radiusX;
      float centerY = y + radiusY;
      double fromRad = (double) fromDeg * 3.1415926535897931 / 180.0;
      double toRad = (double) toDeg * 3.1415926535897931 / 180.0;
      double startParam = Math.Atan2((double) radiusX * Math.Sin(fromRad), (double) radiusY * Math.Cos(fromRad));
      double endParam = Math.Atan2((double) radiusX * Math.Sin(toRad), (double) radiusY * Math.Cos(toRad));
      if (Math.Abs(endParam - startParam) > 3.1415926535897931)
      {
        if (endParam > startParam)
          endParam -= 6.2831853071795862;
        else
          startParam -= 6.2831853071795862;
      }
      double sweep = endParam - startParam;
      // This equals 4/3·tan(sweep/4), the control arm length for a cubic on a unit circle, later
      // scaled by each radius; a 90-degree piece gives 4/3·0.4142, about 0.5523.
      double factor = 1.3333333333333333 * (1.0 - Math.Cos(sweep / 2.0)) / Math.Sin(sweep / 2.0);
      double sinStart = Math.Sin(startParam);
      double sinEnd = Math.Sin(endParam);
      double cosStart = Math.Cos(startParam);
      double cosEnd = Math.Cos(endParam);
      double startX = (double) centerX + (double) radiusX * cosStart;
      double startY = (double) centerY + (double) radiusY * sinStart;
      // Only the first piece adds a start point: a LineTo from the end of an open figure, or a
      // MoveTo otherwise. Later pieces continue from the previous piece's end.
      if (startFigure)
        this.segments.Add(this.segments.Count > 0 && this.segments.Last().Kind != SegmentType.FigureEnd ? PathSegment.CreateLineTo(new PointF((float) startX, (float) startY)) : PathSegment.CreateMoveTo(new PointF((float) startX, (float) startY)));
      this.segments.Add(PathSegment.CreateBezierTo(new PointF((float) ((double) centerX + (double) radiusX * (cosStart - factor * sinStart)), (float) ((double) centerY + (double) radiusY * (sinStart + factor * cosStart))), new PointF((float) ((double) centerX + (double) radiusX * (cosEnd + factor * sinEnd)), (float) ((double) centerY + (double) radiusY * (sinEnd - factor * cosEnd))), new PointF((float) ((double) centerX + (double) radiusX * cosEnd), (float) ((double) centerY + (double) radiusY * sinEnd))));
    }

    /// <summary>
    /// Starts from the box of the two end points and, on each axis, solves the curve's derivative,
    /// quadratic·t² + linear·t + constant = 0. Only roots strictly between 0 and 1 are evaluated
    /// and added to the box.
    /// </summary>
    private static RectangleF GetBezierBounds(PointF p0, PointF p1, PointF p2, PointF p3)
    {
      var min = new PointF(Math.Min(p0.X, p3.X), Math.Min(p0.Y, p3.Y));
      var max = new PointF(Math.Max(p0.X, p3.X), Math.Max(p0.Y, p3.Y));
      for (int axis = 0; axis < 2; ++axis)
      {
        float linear;
        float quadratic;
        float constant;
        if (axis == 0)
        {
          linear = 6f * p0.X - 12f * p1.X + 6f * p2.X;
          quadratic = -3f * p0.X + 9f * p1.X - 9f * p2.X + 3f * p3.X;
          constant = 3f * p1.X - 3f * p0.X;
        }
        else
        {
          linear = 6f * p0.Y - 12f * p1.Y + 6f * p2.Y;
          quadratic = -3f * p0.Y + 9f * p1.Y - 9f * p2.Y + 3f * p3.Y;
          constant = 3f * p1.Y - 3f * p0.Y;
        }
        // For example, with p0 (0,0), p1 (0,10), p2 (10,10), p3 (10,0), the y axis has quadratic
        // 0, linear −60 and constant 30, so t = 0.5 and y reaches 7.5. On the x axis the roots are
        // 0 and 1, which lie outside the open range, so the box runs from (0,0) to (10,7.5).
        if (Math.Abs(quadratic) < float.Epsilon)
        {
          if (!(Math.Abs(linear) < float.Epsilon))
          {
            float t = -constant / linear;
            if (t > 0f && t < 1f)
              ExpandBoundsAtParameter(p0, p1, p2, p3, ref min, ref max, t);
          }
        }
        else
        {
          float discriminant = linear * linear - 4f * constant * quadratic;
          if (discriminant < 0f)
          {
            // A slightly negative discriminant within float.Epsilon is treated as a double root;
            // otherwise this axis has no turning point.
            if (!(Math.Abs(discriminant) > float.Epsilon))
            {
              float t = -linear / (2f * quadratic);
              if (t > 0f && t < 1f)
                ExpandBoundsAtParameter(p0, p1, p2, p3, ref min, ref max, t);
            }
          }
          else
          {
            float root = (float) Math.Sqrt((double) discriminant);
            float t1 = (-linear + root) / (2f * quadratic);
            if (t1 > 0f && t1 < 1f)
              ExpandBoundsAtParameter(p0, p1, p2, p3, ref min, ref max, t1);
            float t2 = (-linear - root) / (2f * quadratic);
            if (t2 > 0f && t2 < 1f)
              ExpandBoundsAtParameter(p0, p1, p2, p3, ref min, ref max, t2);
          }
        }
      }
      return RectangleF.FromLTRB(min.X, min.Y, max.X, max.Y);
    }

    /// <summary>
    /// Evaluates the cubic in Bernstein form at t and grows min and max on each coordinate
    /// independently.
    /// </summary>
    private static void ExpandBoundsAtParameter(PointF p0, PointF p1, PointF p2, PointF p3, ref PointF min, ref PointF max, float t)
    {
      float u = 1f - t;
      float x = u * u * u * p0.X + 3f * u * u * t * p1.X + 3f * u * t * t * p2.X + t * t * t * p3.X;
      if (x < min.X)
        min = new PointF(x, min.Y);
      if (x > max.X)
        max = new PointF(x, max.Y);
      float y = u * u * u * p0.Y + 3f * u * u * t * p1.Y + 3f * u * t * t * p2.Y + t * t * t * p3.Y;
      if (y < min.Y)
        min = new PointF(min.X, y);
      if (y > max.Y)
        max = new PointF(max.X, y);
    }

    /// <summary>
    /// Yields the stored points: one for each MoveTo or LineTo, three for each Bézier (two
    /// controls, then the end), and none for a FigureEnd.
    /// </summary>
    private IEnumerable<PointF> EnumeratePoints()
    {
      foreach (PathSegment segment in this.segments)
      {
        switch (segment.Kind)
        {
          case SegmentType.MoveTo:
          case SegmentType.LineTo:
            yield return segment.Point;
            continue;
          case SegmentType.BezierTo:
            yield return segment.Point;
            yield return segment.SecondPoint;
            yield return segment.ThirdPoint;
            continue;
          default:
            continue;
        }
      }
    }

    /// <summary>
    /// Emits one byte per point from EnumeratePoints, so PathTypes lines up with PathPoints: 0 for
    /// a MoveTo, 1 for a LineTo, and 3 three times for a Bézier. 128 is added to a LineTo or to a
    /// Bézier's last byte when the next segment is a closed FigureEnd, and a FigureEnd emits
    /// nothing itself.
    /// </summary>
    private IEnumerable<byte> EnumerateTypes()
    {
      for (int segmentIndex = 0; segmentIndex < this.segments.Count; ++segmentIndex)
      {
        PathSegment segment = this.segments[segmentIndex];
        // The factories set IsClosed only on FigureEnd records, so for drawing segments the flag
        // comes from the next segment.
        byte close = segment.IsClosed ? (byte) 128 : (byte) 0;
        if (!segment.IsClosed && segmentIndex < this.segments.Count - 1)
        {
          PathSegment next = this.segments[segmentIndex + 1];
          close = next.Kind == SegmentType.FigureEnd && next.IsClosed ? (byte) 128 : (byte) 0;
        }
        switch (segment.Kind)
        {
          case SegmentType.MoveTo:
            yield return 0;
            break;
          case SegmentType.LineTo:
            yield return (byte) (1 + close);
            break;
          case SegmentType.BezierTo:
            yield return 3;
            yield return 3;
            yield return (byte) (3 + close);
            break;
        }
      }
    }

    /// <summary>
    /// Reports whether segment point1–point2 crosses segment point3–point4. Two vertical or two
    /// horizontal segments on the same line count as crossing without any overlap check, and on
    /// different lines as not crossing. Otherwise the crossing of the two supporting lines is
    /// computed and accepted only if it lies within both segments' ranges widened by Epsilon.
    /// </summary>
    private static bool SegmentsIntersect(
      PointF point1,
      PointF point2,
      PointF point3,
      PointF point4)
    {
      double x1 = (double) point1.X;
      double y1 = (double) point1.Y;
      double x2 = (double) point2.X;
      double y2 = (double) point2.Y;
      double x3 = (double) point3.X;
      double y3 = (double) point3.Y;
      double x4 = (double) point4.X;
      double y4 = (double) point4.Y;
      if (x1 == x2 && x3 == x4 && x1 == x3)
        return true;
      if (y1 == y2 && y3 == y4 && y1 == y3)
        return true;
      if (x1 == x2 && x3 == x4)
        return false;
      if (y1 == y2 && y3 == y4)
        return false;
      double crossX;
      double crossY;
      // A nearly vertical first segment (x difference under about 0.01) is solved by substituting
      // its x into the other line.
      if (Math.Abs(x1 - x2) < 0.0099999997764825821)
      {
        double slope = (y4 - y3) / (x4 - x3);
        double intercept = -slope * x3 + y3;
        crossX = x1;
        crossY = intercept + slope * x1;
      }
      else if (Math.Abs(x3 - x4) < 0.0099999997764825821)
      {
        double slope = (y2 - y1) / (x2 - x1);
        double intercept = -slope * x1 + y1;
        crossX = x3;
        crossY = intercept + slope * x3;
      }
      else
      {
        double slope1 = (y2 - y1) / (x2 - x1);
        double intercept1 = -slope1 * x1 + y1;
        double slope2 = (y4 - y3) / (x4 - x3);
        double intercept2 = -slope2 * x3 + y3;
        crossX = (intercept1 - intercept2) / (slope2 - slope1);
        crossY = intercept2 + slope2 * crossX;
        // The computed point is checked against both line equations, and a mismatch of more than
        // about 0.01 returns false.
        if (Math.Abs(-slope1 * crossX + crossY - intercept1) > 0.0099999997764825821 || Math.Abs(-slope2 * crossX + crossY - intercept2) > 0.0099999997764825821)
          return false;
      }
      // A crossing at point3 is rejected. In IsVisible, point3 is the previous vertex, so a ray
      // through a vertex is counted once, for the edge that ends there, rather than twice.
      if (Math.Abs(crossX - (double) point3.X) < 0.0099999997764825821 && Math.Abs(crossY - (double) point3.Y) < 0.0099999997764825821)
        return false;
      float minX1 = Math.Min(point1.X, point2.X);
      float maxX1 = Math.Max(point1.X, point2.X);
      float minY1 = Math.Min(point1.Y, point2.Y);
      float maxY1 = Math.Max(point1.Y, point2.Y);
      float minX2 = Math.Min(point3.X, point4.X);
      float maxX2 = Math.Max(point3.X, point4.X);
      float minY2 = Math.Min(point3.Y, point4.Y);
      float maxY2 = Math.Max(point3.Y, point4.Y);
      return crossX >= minX1 - Epsilon && crossX <= maxX1 + Epsilon && crossX >= minX2 - Epsilon && crossX <= maxX2 + Epsilon && crossY >= minY1 - Epsilon && crossY <= maxY1 + Epsilon && crossY >= minY2 - Epsilon && crossY <= maxY2 + Epsilon;
    }

    /// <summary>
    /// Evaluates the cubic at t = i/(subdivisions−1) for i from 1 up, skipping t = 0, which is the
    /// start the caller already holds. With 9 subdivisions that gives eight points, the last one
    /// exactly at t = 1.
    /// </summary>
    private static void SampleBezier(PointF p0, PointF p1, PointF p2, PointF p3, int subdivisions, Action<PointF> addPoint)
    {
      for (int index = 1; index < subdivisions; ++index)
      {
        float t = (float) index / (float) (subdivisions - 1);
        float u = 1f - t;
        float tSquared = t * t;
        float uSquared = u * u;
        float uCubed = uSquared * u;
        float tCubed = tSquared * t;
        var point = new PointF(p0.X * uCubed, p0.Y * uCubed);
        var delta1 = new PointF(3f * uSquared * t * p1.X, 3f * uSquared * t * p1.Y);
        var delta2 = new PointF(3f * u * tSquared * p2.X, 3f * u * tSquared * p2.Y);
        var delta3 = new PointF(tCubed * p3.X, tCubed * p3.Y);
        addPoint(new PointF(point.X + delta1.X + delta2.X + delta3.X, point.Y + delta1.Y + delta2.Y + delta3.Y));
      }
    }

    /// <summary>
    /// Splits the curve at t = 0.5 by repeated midpoints: x1 to x3 at the first level, x4 and x5 at
    /// the second, and x6,y6 the point on the curve. Each distance is a control's offset from the
    /// chord times the chord length, so the test requires the squared sum of both offsets not to
    /// exceed precision. Otherwise both halves recurse, left first, so points come out in curve
    /// order; the end point itself is added by Flatten.
    /// </summary>
    private static void FlattenBezier(PointF start, PointF control1, PointF control2, PointF end, float precision, Action<PointF> addPoint)
    {
      float x1 = (start.X + control1.X) / 2f;
      float y1 = (start.Y + control1.Y) / 2f;
      float x2 = (control1.X + control2.X) / 2f;
      float y2 = (control1.Y + control2.Y) / 2f;
      float x3 = (control2.X + end.X) / 2f;
      float y3 = (control2.Y + end.Y) / 2f;
      float x4 = (x1 + x2) / 2f;
      float y4 = (y1 + y2) / 2f;
      float x5 = (x2 + x3) / 2f;
      float y5 = (y2 + y3) / 2f;
      float x6 = (x4 + x5) / 2f;
      float y6 = (y4 + y5) / 2f;
      float dx = end.X - start.X;
      float dy = end.Y - start.Y;
      double distance1 = (double) Math.Abs((control1.X - end.X) * dy - (control1.Y - end.Y) * dx);
      double distance2 = (double) Math.Abs((control2.X - end.X) * dy - (control2.Y - end.Y) * dx);
      // For example, controls 1 unit off a 10-unit chord give (10+10)² = 400 against
      // precision·100, so a precision of 4 or more stops here. A curve whose ends coincide stops
      // at once, because both distances are then zero.
      if ((distance1 + distance2) * (distance1 + distance2) <= precision * (dx * dx + dy * dy))
      {
        addPoint(new PointF(x6, y6));
      }
      else
      {
        FlattenBezier(start, new PointF(x1, y1), new PointF(x4, y4), new PointF(x6, y6), precision, addPoint);
        FlattenBezier(new PointF(x6, y6), new PointF(x5, y5), new PointF(x3, y3), end, precision, addPoint);
      }
    }

    /// <summary>
    /// Callback for FlattenBezier. It appends to whatever list segments refers to at the time,
    /// which Flatten has already replaced with the new one.
    /// </summary>
    private void AddFlattenedPoint(PointF point)
    {
      this.segments.Add(PathSegment.CreateLineTo(point));
    }

    /// <summary>
    /// A read-only wrapper over the current list that reflects later changes, but only until
    /// Flatten, Reverse or Widen swaps in a new list.
    /// </summary>
    internal IReadOnlyCollection<PathSegment> SegmentsReadOnly
    {
      get
      {
        return this.segments.AsReadOnly();
      }
    }

    /// <summary>
    /// Releases nothing, so calling it has no effect on the path.
    /// </summary>
    public void Dispose()
    {
    }

    /// <summary>
    /// Mutable state shared by IsVisible and its Bézier sampling callback, so sampled chords move
    /// lastVertex and crossingCount forward just as line segments do.
    /// </summary>
    private sealed class HitTestState
    {
      /// <summary>
      /// The ray runs from rayEnd to testPoint and is passed to SegmentsIntersect as its first
      /// segment.
      /// </summary>
      public PointF rayEnd;
      public PointF testPoint;
      public PointF? lastVertex;
      /// <summary>
      /// Reset at each MoveTo and FigureEnd, so the parity is counted per figure.
      /// </summary>
      public int crossingCount;
      public Action<PointF> bezierCallback;

      /// <summary>
      /// Counts a crossing for the chord from the last vertex to this sample, then makes the sample
      /// the new last vertex. lastVertex must already be set, which IsVisible checks before
      /// sampling.
      /// </summary>
      internal void OnBezierSample(PointF point2)
      {
        if (GraphicsPath.SegmentsIntersect(this.rayEnd, this.testPoint, this.lastVertex.Value, point2))
          ++this.crossingCount;
        this.lastVertex = new PointF?(point2);
      }
    }

    /// <summary>
    /// Builds a new array on each call, holding both control points of every Bézier as well as its
    /// end.
    /// </summary>
    public PointF[] PathPoints
    {
      get
      {
        return this.EnumeratePoints().ToArray<PointF>();
      }
    }

    /// <summary>
    /// Same length and order as PathPoints; for example, a path built by AddRectangle gives 0, 1,
    /// 1, 129.
    /// </summary>
    public byte[] PathTypes
    {
      get
      {
        return this.EnumerateTypes().ToArray<byte>();
      }
    }
  }
}
