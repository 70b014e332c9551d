/*
 * Holds the path and clip types used by the PDF graphics. A path is a list of figures, and each
 * figure is a start point plus line and cubic Bézier segments. Callers open a figure with
 * BeginFigure, append segments to the last figure and end it with EndFigure, so every Add method
 * needs an open figure first. Elliptical arcs and quadratic curves are converted to cubics as they
 * are added, so only two segment kinds reach output as PDF m, l, c and h operators. Bounds are
 * found by replaying the figures into a PathBuilder. A clip region is only a path, built directly
 * or from a rectangle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;
using GrapeCity.Documents.Core;
using GrapeCity.Documents.Drawing;
using PathBuilder = GrapeCity.Documents.Imaging.PathBuilder;

namespace GrapeCity.Documents.Pdf
{
  public partial class EldeRaGraphics
  {
    private class PathGeometry : List<PathGeometry.PathFigure>, IPath, IDisposable
    {
      private const double DegreesToRadians = 0.017453292519943295;
      private const double TwoPi = 6.283185307179586;

      public FillMode FillMode;

      private bool _closed;

      public bool IsClosed => _closed;

      /// <summary>
      /// True while the last figure has been begun but not ended; false for an empty path.
      /// </summary>
      public bool FigureStarted => Count > 0 && !CurrentFigure.IsFigureClosed;

      public bool FigureHasSegments => CurrentFigure.Count > 0;

      /// <summary>
      /// The list indexer throws when there are no figures, so any Add call before BeginFigure
      /// fails.
      /// </summary>
      public PathFigure CurrentFigure => this[Count - 1];

      /// <summary>
      /// Returns the angle from vector u to vector v in [0, 2π): the difference of their atan2
      /// angles, with 2π added when it would be negative. Example: u=(1,0), v=(0,-1) gives 0 and
      /// -π/2, so the result is 2π - π/2 = 3π/2.
      /// </summary>
      private static double AngleBetween(double uX, double uY, double vX, double vY)
      {
        var cosO = Math.Atan2(uY, uX);
        var cosI = Math.Atan2(vY, vX);
        return cosI >= cosO ? cosI - cosO : TwoPi - (cosO - cosI);
      }

      /// <summary>
      /// Replays every figure into a temporary PathBuilder and asks the built path for its bounds
      /// under the transform. The builder is always given Alternate, whatever FillMode holds. An
      /// empty path returns RectangleF.Empty.
      /// </summary>
      public RectangleF GetBounds(Matrix3x2 transform)
      {
        if (Count <= 0)
        {
          return RectangleF.Empty;
        }

        var path = new PathBuilder(16, false);
        foreach (var figure in this)
        {
          path.BeginFigure(figure.StartPoint);
          foreach (var segment in figure)
          {
            segment.AddTo(path);
          }
          path.EndFigure(figure.EndMode == FigureEnd.Closed);
        }

        var aux = path.ToPath(FillMode.Alternate);

        return aux.GetBounds(transform);
      }

      public RectangleF GetBounds()
      {
        return GetBounds(Matrix3x2.Identity);
      }

      public void WritePath(ContentWriter stream, Matrix3x2 transform)
      {
        foreach (var figure in this)
        {
          figure.WritePath(stream, transform);
        }
      }

      public void Dispose()
      {
      }

      public void SetFillMode(FillMode value)
      {
        FillMode = value;
      }

      public void BeginFigure(PointF point)
      {
        Add(new PathFigure {StartPoint = point});
      }

      /// <summary>
      /// Marks the last figure ended. Only FigureEnd.Closed makes it emit a closing h operator.
      /// </summary>
      public void EndFigure(FigureEnd type)
      {
        var currentFigure = CurrentFigure;
        currentFigure.EndMode = type;
        currentFigure.IsFigureClosed = true;
      }

      /// <summary>
      /// Drops the last figure only if it is still open. An ended figure or an empty path is left
      /// as is.
      /// </summary>
      public void CancelFigure()
      {
        var index = Count - 1;
        if ((index >= 0) && !this[index].IsFigureClosed)
        {
          RemoveAt(index);
        }
      }

      /// <summary>
      /// Only sets the IsClosed flag; no figure is touched.
      /// </summary>
      public void Close()
      {
        _closed = true;
      }

      /// <summary>
      /// Converts an arc, given by its end points, from the current point to arc.Point. It is
      /// turned into center form and then into cubic Béziers of at most a quarter turn each. A
      /// zero-length arc adds nothing. A non-positive radius adds a straight line instead.
      /// </summary>
      public void AddArc(ArcSegment arc)
      {
        var currentFigure = CurrentFigure;

        // The current point is the figure's start while it has no segments, otherwise the last
        // segment's end.
        var origin = currentFigure.Count <= 0 ? currentFigure.StartPoint : currentFigure[currentFigure.Count - 1].EndPoint;
        var point = arc.Point;
        if (origin == point)
        {
          return;
        }

        double rx = arc.Size.Width;
        double ry = arc.Size.Height;

        if (rx <= 0 || ry <= 0)
        {
          currentFigure.Add(new LineSegment {EndPoint = point});
          return;
        }

        var th = Math.Sin(arc.RotationAngle * DegreesToRadians);
        var co = Math.Cos(arc.RotationAngle * DegreesToRadians);

        // u and v are half the chord from the end point to the current point, rotated by minus the
        // ellipse rotation so the ellipse becomes axis-aligned around the chord midpoint.
        var u = (co * (origin.X - point.X) / 2) + (th * (origin.Y - point.Y) / 2);
        var v = (-th * (origin.X - point.X) / 2) + (co * (origin.Y - point.Y) / 2);

        double coef;

        // reg is the numerator of the center-offset term. A negative value means the radii are too
        // small to span the chord.
        var reg = (rx * rx * ry * ry) - (rx * rx * v * v) - (ry * ry * u * u);

        if (reg < 0)
        {
          // Both radii grow by the same factor until the ellipse just reaches both points, with
          // the center on the chord midpoint (coef 0). Example: rx=ry=1 with the points 4 apart
          // horizontally gives u=2, v=0 and reg=-3. Then m=√(1+3)=2, so both radii become 2.
          var m = Math.Sqrt(1 - (reg / (rx * rx * ry * ry)));
          rx *= m;
          ry *= m;
          coef = 0;
        }
        else
        {
          // The sign picks one of the two possible centers. Large with clockwise, and small with
          // counter-clockwise, take the negative root; the other two combinations take the
          // positive root.
          coef = ((arc.ArcSize == ArcSize.Large) && (arc.SweepDirection == SweepDirection.Clockwise)
                    || (arc.ArcSize == ArcSize.Small) && (arc.SweepDirection == SweepDirection.CounterClockwise)
                    ? -1
                    : 1) * Math.Sqrt(reg / ((rx * rx * v * v) + (ry * ry * u * u)));
        }

        // (dx, dy) is the center offset in the rotated frame. cx and cy rotate it back and add the
        // chord midpoint.
        var dx = coef * rx * v / ry;
        var dy = -coef * ry * u / rx;

        var cx = (co * dx) - (th * dy) + ((origin.X + point.X) / 2);
        var cy = (th * dx) + (co * dy) + ((origin.Y + point.Y) / 2);

        // startAngle is the angle of the first point on the unit circle. delta is the sweep to the
        // end point and comes out in [0, 2π); a counter-clockwise sweep then subtracts 2π to make
        // it negative.
        var startAngle = AngleBetween(1, 0, (u - dx) / rx, (v - dy) / ry);
        var delta =
          AngleBetween((u - dx) / rx, (v - dy) / ry, (-u - dx) / rx, (-v - dy) / ry);

        if ((arc.SweepDirection == SweepDirection.CounterClockwise) && (delta > 0))
        {
          delta -= TwoPi;
        }
        if ((arc.SweepDirection == SweepDirection.Clockwise) && (delta < 0))
        {
          delta += TwoPi;
        }

        // One cubic for each started quarter turn. Example: delta=π gives 2 segments of π/2 each,
        // and t = 8/3·sin²(π/8)/sin(π/4) ≈ 0.5523, the handle length per unit radius.
        var segments = (int)Math.Ceiling(Math.Abs(delta / (Math.PI / 2)));

        var delta2 = delta / segments;
        var t = 8.0 / 3.0 * Math.Sin(delta2 / 4) * Math.Sin(delta2 / 4) / Math.Sin(delta2 / 2);

        double startX = origin.X;
        double startY = origin.Y;

        // Each step emits one cubic from startAngle to endAngle. Its handles are the tangent
        // vectors at both ends, scaled by t and the radii and rotated back into user space. The
        // step's end becomes the next step's start.
        for (var i = 0; i < segments; ++i)
        {
          var cosStartAngle = Math.Cos(startAngle);
          var sinStartAngle = Math.Sin(startAngle);
          var endAngle = startAngle + delta2;
          var cosEndAngle = Math.Cos(endAngle);
          var sinEndAngle = Math.Sin(endAngle);

          var endX = co * rx * cosEndAngle - th * ry * sinEndAngle + cx;
          var endY = th * rx * cosEndAngle + co * ry * sinEndAngle + cy;

          var dx1 = t * (-co * rx * sinStartAngle - th * ry * cosStartAngle);
          var dy1 = t * (-th * rx * sinStartAngle + co * ry * cosStartAngle);

          var dx2 = t * (co * rx * sinEndAngle + th * ry * cosEndAngle);
          var dy2 = t * (th * rx * sinEndAngle - co * ry * cosEndAngle);

          var point1 = new PointF((float)startX, (float)startY);
          // Adds a line to the step's start whenever that start differs from the arc's origin. On
          // the first step the two are equal, so no line is added.
          if (origin != point1)
          {
            currentFigure.Add(new LineSegment {EndPoint = point1});
          }
          currentFigure.Add(new BezierSegment
          {
            ControlPoint1 = new PointF((float) (startX + dx1), (float) (startY + dy1)),
            ControlPoint2 = new PointF((float) (endX + dx2), (float) (endY + dy2)),
            EndPoint = new PointF((float) (endX), (float) (endY)),
          });

          startAngle = endAngle;
          startX = endX;
          startY = endY;
        }
      }

      public void AddBezier(PointF point1, PointF point2, PointF point3)
      {
        CurrentFigure.Add(new BezierSegment {ControlPoint1 = point1, ControlPoint2 = point2, EndPoint = point3});
      }

      /// <summary>
      /// Raises a quadratic curve to a cubic: each control point lies two thirds of the way from an
      /// end point toward the middle point. Example: start (0,0), middle (3,3) and end (6,0) give
      /// controls (2,2) and (4,2).
      /// </summary>
      public void AddQuadraticBezier(PointF middlePoint, PointF endPoint)
      {
        var currentFigure = CurrentFigure;

        var startPoint = currentFigure.Count <= 0 ? currentFigure.StartPoint : currentFigure[currentFigure.Count - 1].EndPoint;
        currentFigure.Add(new BezierSegment
        {
          ControlPoint1 = new PointF((middlePoint.X - startPoint.X) * 2f / 3f + startPoint.X, (middlePoint.Y - startPoint.Y) * 2f / 3f + startPoint.Y),
          ControlPoint2 = new PointF((middlePoint.X - endPoint.X) * 2f / 3f + endPoint.X, (middlePoint.Y - endPoint.Y) * 2f / 3f + endPoint.Y),
          EndPoint = endPoint,
        });
      }

      public void AddLine(PointF point)
      {
        CurrentFigure.Add(new LineSegment {EndPoint = point});
      }

      /// <summary>
      /// IsFigureClosed means the figure has ended and takes no more segments. EndMode separately
      /// decides whether the figure is closed with h.
      /// </summary>
      public class PathFigure : List<PathSegment>
      {
        public PointF StartPoint;
        public FigureEnd EndMode;
        public bool IsFigureClosed;

        /// <summary>
        /// Writes m at the transformed start, then each segment in order, then h only for a closed
        /// figure. The caller appends the painting or clipping operator.
        /// </summary>
        public void WritePath(ContentWriter stream, Matrix3x2 transform)
        {
          var start = transform.Transform(StartPoint);
          stream.BeginContentSection();
          stream.WriteFloat(start.X);
          stream.WriteFloat(start.Y);
          stream.AsContentSection(PdfTokens.m);

          foreach (var s in this)
          {
            s.WritePath(stream, transform);
          }

          if (EndMode == FigureEnd.Closed)
          {
            stream.BeginContentSection();
            stream.AsContentSection(PdfTokens.h);
          }
        }
      }

      public abstract class PathSegment
      {
        public PointF EndPoint;

        /// <summary>
        /// AddTo replays the segment into a PathBuilder for bounds. WritePath emits the PDF
        /// operator with every point transformed.
        /// </summary>
        public abstract void AddTo(PathBuilder path);

        public abstract void WritePath(ContentWriter stream, Matrix3x2 transform);
      }

      public class LineSegment : PathSegment
      {
        public override void AddTo(PathBuilder path)
        {
          path.AddLine(EndPoint);
        }

        public override void WritePath(ContentWriter stream, Matrix3x2 transform)
        {
          var p = transform.Transform(EndPoint);
          stream.BeginContentSection();
          stream.WriteFloat(p.X);
          stream.WriteFloat(p.Y);
          stream.AsContentSection(PdfTokens.l);
        }
      }

      public class BezierSegment : PathSegment
      {
        public PointF ControlPoint1;
        public PointF ControlPoint2;

        public override void AddTo(PathBuilder path)
        {
          path.AddCubicBezier(ControlPoint1, ControlPoint2, EndPoint);
        }

        public override void WritePath(ContentWriter stream, Matrix3x2 transform)
        {
          stream.BeginContentSection();
          var p1 = transform.Transform(ControlPoint1);
          stream.WriteFloat(p1.X);
          stream.WriteFloat(p1.Y);
          var p2 = transform.Transform(ControlPoint2);
          stream.WriteFloat(p2.X);
          stream.WriteFloat(p2.Y);
          var p3 = transform.Transform(EndPoint);
          stream.WriteFloat(p3.X);
          stream.WriteFloat(p3.Y);
          stream.AsContentSection(PdfTokens.c);
        }
      }
    }

    /// <summary>
    /// A clip is only a path, which the graphics later serializes into W or W* operators.
    /// </summary>
    private class ClipRegion : IClipRegion, IDisposable
    {
      public PathGeometry Path;

      /// <summary>
      /// Builds one closed four-corner figure from the bounds, starting at the left-top corner,
      /// with a new path's default fill mode.
      /// </summary>
      public ClipRegion(RectangleF bounds)
      {
        Path = new PathGeometry();
        Path.BeginFigure(new PointF(bounds.Left, bounds.Top));
        Path.AddLine(new PointF(bounds.Right, bounds.Top));
        Path.AddLine(new PointF(bounds.Right, bounds.Bottom));
        Path.AddLine(new PointF(bounds.Left, bounds.Bottom));
        Path.EndFigure(FigureEnd.Closed);
      }

      /// <summary>
      /// Keeps a reference to the given path, not a copy.
      /// </summary>
      public ClipRegion(PathGeometry path)
      {
        Path = path;
      }

      public void Dispose()
      {
      }
    }
  }
}
