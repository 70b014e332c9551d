using System;
using System.Windows;
using System.Windows.Media.Media3D;

namespace C1.WPF.SpreadSheet.DorviRo
{
	/// <summary>
	/// What a renderer hands a plot element to draw from: the points of the series in plot
	/// coordinates, the plot bounds and the conversion of data values to plot coordinates. A 3D
	/// renderer fills the 3D members: the element's box, the view's box and the current point.
	/// </summary>
	public class RenderContext
	{
		/// <summary>True where one of the points is missing (a NaN coordinate).</summary>
		internal bool hasNan;

		private Point[] _points;

		internal RenderContext()
		{
			this.OptimizationRadius = double.NaN;
		}

		internal RenderContext(IRenderer renderer, Rect bounds2D)
			: this()
		{
			this.Renderer = renderer;
			this.Bounds2D = bounds2D;
		}

		/// <summary>The renderer drawing the element.</summary>
		public IRenderer Renderer { get; internal set; }

		/// <summary>The points of the series, in plot coordinates.</summary>
		public Point[] Points
		{
			get { return _points; }
			internal set
			{
				_points = value;
				this.hasNan = false;
				if (value != null)
				{
					foreach (Point p in value)
					{
						if (double.IsNaN(p.X) || double.IsNaN(p.Y))
						{
							this.hasNan = true;
							break;
						}
					}
				}
			}
		}

		/// <summary>The points of a 3D series, in view coordinates.</summary>
		public Point3D[] Points3D { get; internal set; }

		/// <summary>In a stacked chart, the stacked values of the series below, by point.</summary>
		public double[] PreviousValues { get; internal set; }

		/// <summary>The plot area.</summary>
		public Rect Bounds2D { get; internal set; }

		/// <summary>The box of the element in a 3D view.</summary>
		public Rect3D Bounds { get; internal set; }

		/// <summary>The box of the whole 3D view, which elements are clipped to.</summary>
		public Rect3D ViewBounds { get; internal set; }

		/// <summary>The current point of a 3D series, in view coordinates.</summary>
		public Point3D Current { get; internal set; }

		/// <summary>True where the elements clip themselves rather than being clipped to the plot.</summary>
		public bool IsCustomClipping { get; internal set; }

		/// <summary>Points closer than this to each other may be dropped when drawing; NaN keeps all.</summary>
		public double OptimizationRadius { get; internal set; }

		/// <summary>The series the optimization radius applies to.</summary>
		public OptimizationScope OptimizationRadiusScope { get; internal set; }

		public bool XReversed { get; internal set; }

		public bool YReversed { get; internal set; }

		internal Func<double, double> XConverter { get; set; }

		internal Func<double, double> YConverter { get; set; }

		/// <summary>The plot coordinate of an X value.</summary>
		public double ConvertX(double x)
		{
			return this.XConverter != null ? this.XConverter(x) : x;
		}

		/// <summary>The plot coordinate of a Y value.</summary>
		public double ConvertY(double y)
		{
			return this.YConverter != null ? this.YConverter(y) : y;
		}
	}

	/// <summary>The series that point reduction applies to.</summary>
	[Flags]
	public enum OptimizationScope
	{
		None = 0,
		FirstChartSeries = 1,
	}
}
