/*
 * Records IPath figures into a GDI+ GraphicsPath, tracking the pen position in _curPoint.
 * BeginFigure sets that point, and each Add method draws from it and moves it to the segment's
 * end, so the calls must run in the order BeginFigure, Add calls, EndFigure. Once Close or Dispose
 * sets IsClosed, every mutator returns without effect. Bounds queries keep working after Close and
 * return an empty rectangle once Dispose has nulled Path. Elliptical arcs are split into cubic
 * Béziers, and quadratic curves are raised to cubics before they reach the GraphicsPath.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Numerics;
using GrapeCity.Documents.Drawing;
using ArcSegment = GrapeCity.Documents.Drawing.ArcSegment;
using FillMode = GrapeCity.Documents.Drawing.FillMode;

namespace GrapeCity.QuaveRen.Rendering
{
	internal sealed class GdiGcPath : IPath
	{
		/// <summary>
		/// Gets the GdiPlus internal path.
		/// </summary>
		public GraphicsPath Path { get; private set; }

		/// <summary>
		/// Initializes an instance of the <see cref="GdiGcPath"/> class.
		/// </summary>
		public GdiGcPath()
		{
			Path = new GraphicsPath();
		}

		/// <inheritdoc />
		public void Dispose()
		{
			// A second Dispose returns here because Path is already null; SuppressFinalize stops
			// the finalizer from touching the disposed path.
			if (Path is null)
				return;

			// Setting IsClosed makes every later mutator a no-op, so none of them dereferences the
			// null Path.
			IsClosed = true;
			FigureStarted = false;
			FigureHasSegments = false;
			Path.Dispose();
			Path = null;
			GC.SuppressFinalize(this);
		}

		/// <inheritdoc />
		public void SetFillMode(FillMode fillMode)
		{
			if (IsClosed)
				return;

			// GraphicsPath.FillMode supports only two modes, any mode other than Winding is treated as Alternate.
			Path.FillMode = fillMode == FillMode.Winding
				? System.Drawing.Drawing2D.FillMode.Winding
				: System.Drawing.Drawing2D.FillMode.Alternate;
		}

		/// <summary>
		/// The current point of the geometry of the figure.
		/// </summary>
		private PointF _curPoint;

		/// <inheritdoc />
		public void BeginFigure(PointF point)
		{
			if (IsClosed)
				return;

			// StartFigure keeps the next segment from being joined to the previous figure.
			Path.StartFigure();
			_curPoint = new PointF(point.X, point.Y);
			FigureStarted = true;
			FigureHasSegments = false;
		}

		/// <inheritdoc />
		public void EndFigure(FigureEnd figureEnd)
		{
			if (IsClosed)
				return;

			// An open end leaves the figure as it is, while Closed adds the segment back to the
			// figure's start; _curPoint is not reset here.
			if (figureEnd == FigureEnd.Closed)
				Path.CloseFigure();

			FigureStarted = false;
			FigureHasSegments = false;
		}

		/// <inheritdoc />
		public void CancelFigure()
		{
		}

		/// <inheritdoc />
		public void Close()
		{
			// Unlike Dispose, Close keeps Path alive, so GetBounds still returns the recorded
			// geometry.
			_curPoint = PointF.Empty;
			IsClosed = true;
			FigureStarted = false;
			FigureHasSegments = false;
		}

		/// <inheritdoc />
		public RectangleF GetBounds()
		{
			if (Path is null)
				return RectangleF.Empty;

			var bounds = Path.GetBounds();
			return new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		}

		/// <inheritdoc />
		public RectangleF GetBounds(Matrix3x2 m)
		{
			if (Path is null)
				return RectangleF.Empty;

			// Maps Matrix3x2 into a GDI+ Matrix, with M31 and M32 as the translation; the Matrix
			// is disposed after use.
			using (var matrix = new Matrix(m.M11, m.M12, m.M21, m.M22, m.M31, m.M32))
			{
				var bounds = Path.GetBounds(matrix);
				return new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
			}
		}

		#region Path aggregations

		/// <inheritdoc />
		public void AddArc(ArcSegment arcSegment)
		{
			if (IsClosed)
				return;

			// Converts arc to the presentation as a set of Bezier curves according
			// the specification:
			// http://www.w3.org/TR/2003/REC-SVG11-20030114/implnote.html#ArcConversionEndpointToCenter

			var x1 = _curPoint.X;
			var y1 = _curPoint.Y;
			var x2 = arcSegment.Point.X;
			var y2 = arcSegment.Point.Y;

			// Coincident endpoints draw nothing, as the endpoint-arc rules require.
			if (Math.Abs(x1 - x2) < 0.0001
				&& Math.Abs(y1 - y2) < 0.0001)
				return;

			var rx = Math.Abs(arcSegment.Size.Width);
			var ry = Math.Abs(arcSegment.Size.Height);
			// A near-zero radius turns the arc into a straight line to the target.
			if (rx < 0.0001 || ry < 0.0001)
			{
				AddLine(arcSegment.Point);
				return;
			}

			// The half-difference of the endpoints is rotated by the negative of RotationAngle
			// into the ellipse's own axes, giving x1D and y1D.
			var dx2 = (x1 - x2) / 2;
			var dy2 = (y1 - y2) / 2;
			var angle = arcSegment.RotationAngle * (float)Math.PI / 180f;

			var sinusOfAngle = (float)Math.Sin(angle);
			var cosOfAngle = (float)Math.Cos(angle);

			var x1D = dx2 * cosOfAngle + dy2 * sinusOfAngle;
			var y1D = dy2 * cosOfAngle - dx2 * sinusOfAngle;

			var x1DSqr = x1D * x1D;
			var y1DSqr = y1D * y1D;
			var rxSqr = rx * rx;
			var rySqr = ry * ry;

			// When lambda is greater than 1, the radii are too small to span the endpoints, so
			// both are scaled by sqrt(lambda) and the centre falls on the midpoint (sign 0). For
			// example, rx=ry=1 with endpoints (0,0) and (4,0) gives lambda 4, radius 2 and centre
			// (2,0).
			var lambda = x1DSqr / rxSqr + y1DSqr / rySqr;
			var largeArc = arcSegment.ArcSize == ArcSize.Large;
			var sweepDirection = arcSegment.SweepDirection == SweepDirection.Clockwise;
			float sign;
			if (lambda > 1)
			{
				lambda = (float)Math.Sqrt(lambda);
				rx *= lambda;
				ry *= lambda;
				sign = 0;
			}
			else
			{
				var numerator = x1DSqr * rySqr + y1DSqr * rxSqr;
				// Of the two possible centres, the negated root is chosen when the large-arc flag
				// equals the clockwise flag.
				sign = (float)Math.Sqrt((rxSqr * rySqr - numerator) / numerator);
				if (largeArc == sweepDirection)
					sign = -sign;
			}

			var cxD = sign * rx * y1D / ry;
			var cyD = -sign * ry * x1D / rx;

			var cx = (x1 + x2) / 2 + cxD * cosOfAngle - cyD * sinusOfAngle;
			var cy = (y1 + y2) / 2 + cxD * sinusOfAngle + cyD * cosOfAngle;

			// endAngle is the parametric angle of the current point, and startAngle is the angle
			// of the target point.
			var endAngle = (float)Math.Atan2((y1D - cyD) / ry, (x1D - cxD) / rx);
			var startAngle = (float)Math.Atan2((-y1D - cyD) / ry, (-x1D - cxD) / rx);

			// The sweep is normalised to be positive for clockwise arcs and negative otherwise, so
			// the arc goes the requested way around.
			var sweepAngle = startAngle - endAngle; // sweepDirection == clockwise
			if (sweepDirection)
			{
				if (sweepAngle < 0)
					sweepAngle += (float)(2 * Math.PI);
			}
			else
			{
				if (sweepAngle > 0)
					sweepAngle -= (float)(2 * Math.PI);
			}

			// Adding 0.9999 and then truncating takes roughly the ceiling, so each segment spans
			// at most 60 degrees. A sweep of π gives 3 segments, and a sweep of π/2 gives
			// 1.5+0.9999, which truncates to 2.
			var segmentsNumber = (int)(Math.Abs(sweepAngle * 3 / Math.PI) + 9.999e-1);
			if (segmentsNumber == 0)
			{
				AddLine(arcSegment.Point);
				return;
			}

			var lastIndex = segmentsNumber - 1;
			var delta = sweepAngle / segmentsNumber;
			// The cubic handle factor is 4/3·tan(delta/4); for delta=π/3 it is about 0.357, and it
			// is later multiplied by the radii.
			var handleLength = (float)Math.Tan(delta * .25) * 4 / 3;

			var sinusOfEndAngle = (float)Math.Sin(endAngle);
			var cosOfEndAngle = (float)Math.Cos(endAngle);
			for (var i = 0; i < segmentsNumber; i++)
			{
				// Each loop pass advances endAngle to the end of this segment, and sweepAngle
				// keeps the remainder, so the last segment uses the exact leftover angle.
				if (i < lastIndex)
				{
					endAngle += delta;
					sweepAngle -= delta;
				}
				else
				{
					endAngle = startAngle;

					// The sum of segment angles is slightly different from the SweepAngle,
					// which cause overlapping if is used handle length previously calculated.
					// Therefore recalculates the handle length for the last segment.
					if (sweepAngle != delta)
						handleLength = (float)Math.Tan(sweepAngle * 0.25) * 4 / 3;
				}

				var sinusOfCurAngle = (float)Math.Sin(endAngle);
				var cosOfCurAngle = (float)Math.Cos(endAngle);

				float endPointX, endPointY;

				if (i < lastIndex)
				{
					endPointX = cosOfAngle * rx * cosOfCurAngle - sinusOfAngle * ry * sinusOfCurAngle + cx;
					endPointY = sinusOfAngle * rx * cosOfCurAngle + cosOfAngle * ry * sinusOfCurAngle + cy;
				}
				else
				{
					// The last segment ends exactly on the target point, so rounding in the angle
					// steps cannot leave a gap.
					endPointX = x2;
					endPointY = y2;
				}

				// pt1 is the ellipse tangent at the segment start, scaled by the handle length;
				// pt2 is the negated tangent at the segment end.
				var pt1X = (-cosOfAngle * rx * sinusOfEndAngle - sinusOfAngle * ry * cosOfEndAngle) * handleLength;
				var pt1Y = (-sinusOfAngle * rx * sinusOfEndAngle + cosOfAngle * ry * cosOfEndAngle) * handleLength;

				var pt2X = (cosOfAngle * rx * sinusOfCurAngle + sinusOfAngle * ry * cosOfCurAngle) * handleLength;
				var pt2Y = (sinusOfAngle * rx * sinusOfCurAngle - cosOfAngle * ry * cosOfCurAngle) * handleLength;

				AddBezier(
					new PointF(x1 + pt1X, y1 + pt1Y),
					new PointF(endPointX + pt2X, endPointY + pt2Y),
					new PointF(endPointX, endPointY));

				sinusOfEndAngle = sinusOfCurAngle;
				cosOfEndAngle = cosOfCurAngle;

				// The next segment starts where this one ended; AddBezier has already moved
				// _curPoint there.
				x1 = endPointX;
				y1 = endPointY;
			}
		}

		/// <inheritdoc />
		public void AddLine(PointF pointTo)
		{
			if (IsClosed)
				return;

			FigureHasSegments = true;
			// The arguments are evaluated left to right, so the old _curPoint is passed as the
			// start before the assignment moves it to pointTo.
			Path.AddLine(_curPoint, _curPoint = pointTo);
		}

		/// <inheritdoc />
		public void AddBezier(PointF p1, PointF p2, PointF endPoint)
		{
			if (IsClosed)
				return;

			FigureHasSegments = true;
			Path.AddBezier(_curPoint, p1, p2, _curPoint = endPoint);
		}

		/// <inheritdoc />
		public void AddQuadraticBezier(PointF p1, PointF endPoint)
		{
			// More details see here: 
			// https://social.msdn.microsoft.com/Forums/vstudio/en-US/c5aa23a4-8421-49e1-9ed4-fa6d4b040d62/system-drawing-drawing2d-graphicspath-addcurve-changes-control-point?forum=csharpgeneral

			if (IsClosed)
				return;

			FigureHasSegments = true;
			// Degree elevation places each cubic control point two-thirds of the way toward p1
			// from its end. For start (0,0), p1 (3,3) and end (6,0), this gives q0 (2,2) and q1
			// (4,2).
			var q0 = new PointF((p1.X - _curPoint.X) * 2.0F / 3.0F + _curPoint.X, (p1.Y - _curPoint.Y) * 2.0F / 3.0F + _curPoint.Y);
			var q1 = new PointF(endPoint.X + 2.0F / 3.0F * (p1.X - endPoint.X), endPoint.Y + 2.0F / 3.0F * (p1.Y - endPoint.Y));
			Path.AddBezier(_curPoint, q0, q1, endPoint);
			_curPoint = endPoint;
		}

		#endregion

		/// <inheritdoc />
		public bool IsClosed { get; private set; }

		/// <inheritdoc />
		public bool FigureStarted { get; private set; }

		/// <inheritdoc />
		public bool FigureHasSegments { get; private set; }

		/// <summary>
		/// The destructor.
		/// </summary>
		~GdiGcPath()
		{
			// Releases the GDI+ path if Dispose was never called.
			Path?.Dispose();
		}
	}
}
