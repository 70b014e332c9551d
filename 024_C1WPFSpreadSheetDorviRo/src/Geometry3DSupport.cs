using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace C1.WPF.SpreadSheet.DorviRo
{
	/// <summary>Something that draws itself from a <see cref="RenderContext"/>.</summary>
	public interface ISupportRender
	{
		void Render(RenderContext rc);
	}

	/// <summary>The shape of a 3D element: its mesh and its centre.</summary>
	public interface IGeometry3D : ISupportRender
	{
		Geometry3D Geometry { get; }

		Point3D Center { get; }
	}

	/// <summary>Changes a mesh after it is built, such as squeezing it toward one end.</summary>
	public interface ITransformMesh
	{
		void TransformMesh(MeshGeometry3D mesh);
	}

	/// <summary>
	/// The slice of a pie: its centre, radii and inner radius (for a ring), the angle it starts
	/// at and the angle it sweeps (in degrees), its height and the Z its bottom lies at.
	/// </summary>
	public struct PieInfo
	{
		public PieInfo(Point center, double radiusX, double radiusY, double innerRadius, double angle, double sweep, double height, double z)
			: this()
		{
			this.Center = center;
			this.RadiusX = radiusX;
			this.RadiusY = radiusY;
			this.InnerRadius = innerRadius;
			this.Angle = angle;
			this.Sweep = sweep;
			this.Height = height;
			this.Z = z;
		}

		public Point Center { get; set; }

		public double RadiusX { get; set; }

		public double RadiusY { get; set; }

		public double InnerRadius { get; set; }

		public double Angle { get; set; }

		public double Sweep { get; set; }

		public double Height { get; set; }

		public double Z { get; set; }
	}

	/// <summary>Constants of the geometry code.</summary>
	internal static class Consts
	{
		internal const double AnglesToRadians = Math.PI / 180;
	}

	/// <summary>Helpers of the chart's layout and meshes.</summary>
	internal static class Utils
	{
		/// <summary>The vector scaled to length 1; the zero vector stays as it is.</summary>
		internal static Point GetNormal(Point vector)
		{
			double length = Math.Sqrt(vector.X * vector.X + vector.Y * vector.Y);
			return length == 0 ? vector : new Point(vector.X / length, vector.Y / length);
		}

		/// <summary>The size the element wants, measuring it first where it has not been.</summary>
		internal static Size GetSize(UIElement element)
		{
			if (element == null)
				return new Size();

			if (element.DesiredSize.Width == 0 && element.DesiredSize.Height == 0)
				element.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
			return element.DesiredSize;
		}
	}

	/// <summary>
	/// The smoothing of a series' line: a Catmull-Rom curve through the points, each span cut in
	/// <see cref="Steps"/> parts. <see cref="Spline3D"/> and <see cref="SplineNew"/> smooth the
	/// same way, so a curve and its base keep matching points.
	/// </summary>
	internal static class CatmullRom
	{
		internal const int Steps = 8;

		internal static double Point(double p0, double p1, double p2, double p3, double t)
		{
			double t2 = t * t, t3 = t2 * t;
			return 0.5 * (2 * p1 + (p2 - p0) * t + (2 * p0 - 5 * p1 + 4 * p2 - p3) * t2 + (3 * p1 - p0 - 3 * p2 + p3) * t3);
		}

		/// <summary>The number of points a curve through the given number of points has.</summary>
		internal static int Count(int points)
		{
			return points < 2 ? points : (points - 1) * Steps + 1;
		}
	}

	/// <summary>A smooth curve through 3D points.</summary>
	internal class Spline3D
	{
		private readonly Point3D[] _points;

		internal Spline3D(Point3D[] points)
		{
			_points = points;
		}

		internal Point3D[] Calculate()
		{
			Point3D[] p = _points;
			if (p == null || p.Length < 2)
				return p;

			Point3D[] result = new Point3D[CatmullRom.Count(p.Length)];
			int k = 0;
			for (int i = 0; i + 1 < p.Length; i++)
			{
				Point3D p0 = p[Math.Max(i - 1, 0)], p1 = p[i], p2 = p[i + 1], p3 = p[Math.Min(i + 2, p.Length - 1)];
				for (int s = 0; s < CatmullRom.Steps; s++)
				{
					double t = (double)s / CatmullRom.Steps;
					result[k++] = new Point3D(CatmullRom.Point(p0.X, p1.X, p2.X, p3.X, t), CatmullRom.Point(p0.Y, p1.Y, p2.Y, p3.Y, t), CatmullRom.Point(p0.Z, p1.Z, p2.Z, p3.Z, t));
				}
			}
			result[k] = p[p.Length - 1];
			return result;
		}
	}

	/// <summary>A smooth curve through points in a plane.</summary>
	internal class SplineNew
	{
		private readonly Point[] _points;

		internal SplineNew(Point[] points)
		{
			_points = points;
		}

		internal Point[] Calculate()
		{
			Point[] p = _points;
			if (p == null || p.Length < 2)
				return p;

			Point[] result = new Point[CatmullRom.Count(p.Length)];
			int k = 0;
			for (int i = 0; i + 1 < p.Length; i++)
			{
				Point p0 = p[Math.Max(i - 1, 0)], p1 = p[i], p2 = p[i + 1], p3 = p[Math.Min(i + 2, p.Length - 1)];
				for (int s = 0; s < CatmullRom.Steps; s++)
				{
					double t = (double)s / CatmullRom.Steps;
					result[k++] = new Point(CatmullRom.Point(p0.X, p1.X, p2.X, p3.X, t), CatmullRom.Point(p0.Y, p1.Y, p2.Y, p3.Y, t));
				}
			}
			result[k] = p[p.Length - 1];
			return result;
		}
	}

	/// <summary>
	/// Natural cubic splines through the points of several series that share their X values:
	/// the value of series index at any X.
	/// </summary>
	internal class Spline
	{
		private readonly double[] _x;
		private readonly double[][] _y;
		private readonly double[][] _second;

		internal Spline(double[] x, double[][] y)
		{
			_x = x;
			_y = y;
			_second = new double[y.Length][];
			for (int s = 0; s < y.Length; s++)
				_second[s] = SecondDerivatives(x, y[s]);
		}

		internal double Interpolate(double x, int index)
		{
			double[] xs = _x, ys = _y[index], y2 = _second[index];
			int n = xs.Length;
			if (n == 0)
				return double.NaN;
			if (n == 1)
				return ys[0];

			int lo = 0, hi = n - 1;
			while (hi - lo > 1)
			{
				int mid = (hi + lo) / 2;
				if (xs[mid] > x)
					hi = mid;
				else
					lo = mid;
			}

			double h = xs[hi] - xs[lo];
			if (h == 0)
				return ys[lo];
			double a = (xs[hi] - x) / h, b = (x - xs[lo]) / h;
			return a * ys[lo] + b * ys[hi] + ((a * a * a - a) * y2[lo] + (b * b * b - b) * y2[hi]) * h * h / 6;
		}

		// The second derivatives of the natural spline (zero at both ends).
		private static double[] SecondDerivatives(double[] x, double[] y)
		{
			int n = x.Length;
			double[] y2 = new double[n];
			double[] u = new double[n];
			for (int i = 1; i < n - 1; i++)
			{
				double sig = (x[i] - x[i - 1]) / (x[i + 1] - x[i - 1]);
				double p = sig * y2[i - 1] + 2;
				y2[i] = (sig - 1) / p;
				u[i] = (y[i + 1] - y[i]) / (x[i + 1] - x[i]) - (y[i] - y[i - 1]) / (x[i] - x[i - 1]);
				u[i] = (6 * u[i] / (x[i + 1] - x[i - 1]) - sig * u[i - 1]) / p;
			}
			for (int k = n - 2; k >= 0; k--)
				y2[k] = y2[k] * y2[k + 1] + u[k];
			return y2;
		}
	}

	/// <summary>
	/// The canvas that holds a 3D view: it rebuilds the view, where needed, each time it is
	/// drawn, so a change is shown on the next render.
	/// </summary>
	internal class MyCanvas : System.Windows.Controls.Canvas
	{
		internal ChartViewport _vp;

		protected override void OnRender(DrawingContext dc)
		{
			if (_vp != null)
				_vp.RebuildPort();
			base.OnRender(dc);
		}
	}

	/// <summary>The face of the 3D view's box a wall lies on.</summary>
	internal enum ViewPlaneType
	{
		XY,
		XZ,
		YZ,
	}
}
