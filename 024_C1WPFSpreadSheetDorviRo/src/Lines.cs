using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace C1.WPF.SpreadSheet.DorviRo
{
	/// <summary>
	/// The line that joins the points of a series. Missing values (NaN) leave gaps: the points
	/// are split into runs and each run is drawn on its own.
	/// </summary>
	public class Lines : PlotElement
	{
		public Lines()
		{
			this.StrokeThickness = 1;
		}

		protected override bool Render(RenderContext rc)
		{
			Point[] points = rc.Points;
			if (points == null || points.Length < 2)
				return false;

			PathGeometry pg = (PathGeometry)this.geometry;
			List<Point[]> segments = rc.hasNan ? SplitPointsWithHoles(points) : new List<Point[]> { points };
			foreach (Point[] segment in segments)
			{
				foreach (PathFigure figure in RenderSegment(segment, double.NaN, rc.IsCustomClipping ? rc.Bounds2D : Rect.Empty))
					pg.Figures.Add(figure);
			}

			if (!rc.IsCustomClipping)
				this.Clip = new RectangleGeometry(rc.Bounds2D);
			return true;
		}

		/// <summary>
		/// Turns points into steps: after each point the line runs level to the next point's X,
		/// then up or down to it. Inverted charts step the other way: level in Y, then across.
		/// </summary>
		internal static Point[] CreateSteps(Point[] points, bool inverted = false)
		{
			if (points == null || points.Length < 2)
				return points;

			Point[] steps = new Point[2 * points.Length - 1];
			for (int i = 0; i < points.Length; i++)
			{
				steps[2 * i] = points[i];
				if (i + 1 < points.Length)
					steps[2 * i + 1] = inverted ? new Point(points[i].X, points[i + 1].Y) : new Point(points[i + 1].X, points[i].Y);
			}
			return steps;
		}

		/// <summary>The values matching <see cref="CreateSteps(Point[], bool)"/>: each corner keeps the value before it.</summary>
		internal static double[] CreateSteps(double[] values)
		{
			if (values == null || values.Length < 2)
				return values;

			double[] steps = new double[2 * values.Length - 1];
			for (int i = 0; i < values.Length; i++)
			{
				steps[2 * i] = values[i];
				if (i + 1 < values.Length)
					steps[2 * i + 1] = values[i];
			}
			return steps;
		}

		/// <summary>The runs of points between missing ones (a NaN coordinate); runs of one point are dropped.</summary>
		protected static List<Point[]> SplitPointsWithHoles(Point[] points)
		{
			List<Point[]> segments = new List<Point[]>();
			List<Point> current = new List<Point>();
			foreach (Point p in points)
			{
				if (double.IsNaN(p.X) || double.IsNaN(p.Y))
				{
					if (current.Count > 1)
						segments.Add(current.ToArray());
					current.Clear();
				}
				else
					current.Add(p);
			}
			if (current.Count > 1)
				segments.Add(current.ToArray());
			return segments;
		}

		/// <summary>
		/// The open figures of a run of points. Where a clip rectangle is given, only the parts
		/// inside it are kept, so a run may come back as several figures. Where a radius is given,
		/// points closer than it to the last kept point are skipped.
		/// </summary>
		protected static PathFigure[] RenderSegment(Point[] points, double radius, Rect clip)
		{
			List<PathFigure> figures = new List<PathFigure>();
			PathFigure figure = null;
			Point last = new Point(double.NaN, double.NaN);

			for (int i = 0; i + 1 < points.Length; i++)
			{
				Point a = points[i], b = points[i + 1];
				if (!clip.IsEmpty && !ClipSegment(clip, ref a, ref b))
				{
					figure = null;
					continue;
				}

				if (figure == null || a != last)
				{
					figure = new PathFigure { StartPoint = a, IsClosed = false, IsFilled = false };
					figures.Add(figure);
					last = a;
				}

				if (!double.IsNaN(radius) && (b - last).Length < radius && i + 2 < points.Length)
					continue;

				figure.Segments.Add(new LineSegment(b, true));
				last = b;
			}
			return figures.ToArray();
		}

		// Cuts the segment to the rectangle (Liang-Barsky); false where nothing of it is inside.
		private static bool ClipSegment(Rect clip, ref Point a, ref Point b)
		{
			double t0 = 0, t1 = 1;
			double dx = b.X - a.X, dy = b.Y - a.Y;
			double[] p = { -dx, dx, -dy, dy };
			double[] q = { a.X - clip.Left, clip.Right - a.X, a.Y - clip.Top, clip.Bottom - a.Y };
			for (int i = 0; i < 4; i++)
			{
				if (p[i] == 0)
				{
					if (q[i] < 0)
						return false;
					continue;
				}

				double t = q[i] / p[i];
				if (p[i] < 0)
					t0 = Math.Max(t0, t);
				else
					t1 = Math.Min(t1, t);
				if (t0 > t1)
					return false;
			}

			Point start = a;
			a = new Point(start.X + t0 * dx, start.Y + t0 * dy);
			b = new Point(start.X + t1 * dx, start.Y + t1 * dy);
			return true;
		}
	}

	/// <summary>
	/// The area between a series' line and its baseline, the value <see cref="Origin"/>; in a
	/// stacked chart, the area between the series and the one below it.
	/// </summary>
	public class Area : PlotElement
	{
		public static readonly DependencyProperty OriginProperty = DependencyProperty.Register(
			"Origin", typeof(double), typeof(Area), new PropertyMetadata(0.0));

		/// <summary>The value the area is filled down (or up) to.</summary>
		public double Origin
		{
			get { return (double)GetValue(OriginProperty); }
			set { SetValue(OriginProperty, value); }
		}

		protected override bool Render(RenderContext rc)
		{
			Point[] points = rc.Points;
			if (points == null)
				return false;

			BaseRenderer renderer = rc.Renderer as BaseRenderer;
			bool inv = renderer != null && renderer.Inverted;
			double min = inv ? rc.ConvertX(this.Origin) : rc.ConvertY(this.Origin);
			PathGeometry pg = (PathGeometry)this.geometry;

			if (renderer != null && renderer.IsStacked && rc.PreviousValues != null)
			{
				int count = points.Length;
				Point[] band = new Point[2 * count];
				for (int i = 0; i < count; i++)
				{
					band[i] = points[i];
					double previous = rc.PreviousValues[count - i - 1];
					band[count + i] = inv
						? new Point(rc.ConvertX(previous), points[count - i - 1].Y)
						: new Point(points[count - i - 1].X, rc.ConvertY(previous));
				}
				pg.Figures.Add(RenderSegment(band));
			}
			else
			{
				foreach (Point[] segment in SplitPointsWithHoles(points))
				{
					PathFigure figure = RenderNonStacked(segment, min, inv, double.NaN, Rect.Empty);
					if (figure != null)
						pg.Figures.Add(figure);
				}
			}

			this.Clip = new RectangleGeometry(rc.Bounds2D);
			return true;
		}

		/// <summary>The runs of points between missing ones (a NaN coordinate).</summary>
		protected static List<Point[]> SplitPointsWithHoles(Point[] points)
		{
			List<Point[]> segments = new List<Point[]>();
			List<Point> current = new List<Point>();
			foreach (Point p in points)
			{
				if (double.IsNaN(p.X) || double.IsNaN(p.Y))
				{
					if (current.Count > 0)
						segments.Add(current.ToArray());
					current.Clear();
				}
				else
					current.Add(p);
			}
			if (current.Count > 0)
				segments.Add(current.ToArray());
			return segments;
		}

		/// <summary>A closed, filled figure through the points.</summary>
		protected static PathFigure RenderSegment(Point[] points)
		{
			PathFigure figure = new PathFigure { StartPoint = points[0], IsClosed = true, IsFilled = true };
			for (int i = 1; i < points.Length; i++)
				figure.Segments.Add(new LineSegment(points[i], true));
			return figure;
		}

		/// <summary>
		/// The run of points closed down to the baseline: from the baseline under the first
		/// point, along the points, and back to the baseline under the last. Points closer than
		/// the radius to the last kept point are skipped; a clip rectangle keeps the baseline
		/// inside it.
		/// </summary>
		protected static PathFigure RenderNonStacked(Point[] points, double min, bool inverted, double radius, Rect clip)
		{
			if (points == null || points.Length == 0)
				return null;

			if (!clip.IsEmpty)
			{
				if (inverted)
					min = Math.Max(clip.Left, Math.Min(clip.Right, min));
				else
					min = Math.Max(clip.Top, Math.Min(clip.Bottom, min));
			}

			Point first = points[0], last = points[points.Length - 1];
			PathFigure figure = new PathFigure
			{
				StartPoint = inverted ? new Point(min, first.Y) : new Point(first.X, min),
				IsClosed = true,
				IsFilled = true
			};

			Point kept = first;
			figure.Segments.Add(new LineSegment(first, true));
			for (int i = 1; i < points.Length; i++)
			{
				if (!double.IsNaN(radius) && i + 1 < points.Length && (points[i] - kept).Length < radius)
					continue;
				figure.Segments.Add(new LineSegment(points[i], true));
				kept = points[i];
			}
			figure.Segments.Add(new LineSegment(inverted ? new Point(min, last.Y) : new Point(last.X, min), true));
			return figure;
		}
	}
}
