using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace C1.WPF.SpreadSheet.DorviRo
{
	/// <summary>An element that stands on a base, such as a bar: it is drawn from the origin to its value.</summary>
	public interface ISupportOrigin
	{
	}

	/// <summary>
	/// The base of the renderers that lay out points along an axis in a 3D view: they keep the
	/// names of the points for that axis and the labels of the elements, which follow the view
	/// when it turns.
	/// </summary>
	public abstract class BaseRenderer3D : BaseRenderer
	{
		private readonly Dictionary<object, Point3D> _labels = new Dictionary<object, Point3D>();

		/// <summary>The labels of the elements and the point in the view each is centred on.</summary>
		internal Dictionary<object, Point3D> Labels
		{
			get { return _labels; }
		}

		/// <summary>The names of the points, shown along the point axis; the chart's item names.</summary>
		internal string[] ItemNames
		{
			get { return this.Chart != null && this.Chart.Data != null ? this.Chart.Data.ItemNames : null; }
		}

		internal override AxisView AxisView
		{
			get { return AxisView.Cartseian3D; }
		}

		/// <summary>Centres each label on its point as the view shows it: m3 projects, m2 places on the canvas.</summary>
		internal void ArrangeLabels(Matrix3D m3, Matrix m2)
		{
			foreach (KeyValuePair<object, Point3D> pair in _labels)
			{
				UIElement label = pair.Key as UIElement;
				if (label == null)
					continue;

				Point3D p = m3.Transform(pair.Value);
				Point at = m2.Transform(new Point(p.X, p.Y));
				Size size = Utils.GetSize(label);
				Canvas.SetLeft(label, at.X - 0.5 * size.Width);
				Canvas.SetTop(label, at.Y - 0.5 * size.Height);
			}
		}
	}

	/// <summary>
	/// Draws each point of each series as a 3D element, by default a bar: the points run along
	/// X, the series along Y, and the values up Z. Elements that stand on a base
	/// (<see cref="ISupportOrigin"/>) reach from 0 to the value, others sit at the value.
	/// </summary>
	public class Renderer3D : BaseRenderer3D, IView3DRenderer
	{
		private static readonly DataTemplate DefaultSymbol = CreateDefaultSymbol();

		public Renderer3D()
		{
			this.Symbol = DefaultSymbol;
		}

		private static DataTemplate CreateDefaultSymbol()
		{
			DataTemplate template = new DataTemplate();
			template.VisualTree = new FrameworkElementFactory(typeof(Bar3D));
			template.Seal();
			return template;
		}

		Rect3D IView3DRenderer.Measure(Size sz)
		{
			this.AnalyzeData(this.IsStacked);
			DataInfo info = _dataInfo;
			if (info.nser == 0 || info.npts == 0)
				return new Rect3D(0, 0, 0, 1, 1, 1);

			double min = Math.Min(0, double.IsNaN(info.Min) ? 0 : info.Min);
			double max = Math.Max(0, double.IsNaN(info.Max) ? 0 : info.Max);
			if (max == min)
				max = min + 1;

			int rows = this.IsStacked ? 1 : info.nser;
			return new Rect3D(-0.5, -0.5, min, info.npts, rows, max - min);
		}

		Size3D IView3DRenderer.GetRatio()
		{
			int rows = this.IsStacked ? 1 : Math.Max(1, _dataInfo.nser);
			int columns = Math.Max(1, _dataInfo.npts);
			return new Size3D(1, Math.Min(1, (double)rows / columns), 0.7);
		}

		IChartViewportSettings IView3DRenderer.GetViewportSettings()
		{
			return new Settings();
		}

		FrameworkElement3D[] IView3DRenderer.Generate(double dz)
		{
			this.Labels.Clear();
			ICoordConverter cc = this.CoordConverter;
			if (cc == null || _dataInfo.nser == 0)
				return null;

			List<FrameworkElement3D> elements = new List<FrameworkElement3D>();
			double half = 0.5 * this.SizeX;
			double[] stack = new double[_dataInfo.npts];

			for (int s = 0; s < _dataInfo.nser; s++)
			{
				IDataSeriesInfo info = this.Series[s];
				DataSeries ds = info as DataSeries;
				double[,] values = info.GetValues();
				int n = values != null ? values.GetLength(1) : 0;
				double row = this.IsStacked ? 0 : s;

				for (int i = 0; i < n; i++)
				{
					double v = values[0, i];
					if (double.IsNaN(v))
						continue;

					double baseValue = this.IsStacked ? stack[i] : 0;
					double top = baseValue + v;
					if (this.IsStacked)
						stack[i] = top;

					FrameworkElement3D element = this.CreateElement(ds);
					if (element == null)
						continue;

					bool fromOrigin = element is ISupportOrigin;
					double z0 = cc.ConvertZ(fromOrigin ? Math.Min(baseValue, top) : top) + dz;
					double z1 = cc.ConvertZ(fromOrigin ? Math.Max(baseValue, top) : top) + dz;
					double x0 = cc.ConvertX(i - half), x1 = cc.ConvertX(i + half);
					double y0 = cc.ConvertY(row - half), y1 = cc.ConvertY(row + half);
					if (this.Inverted)
					{
						double t0 = x0, t1 = x1;
						x0 = Math.Min(y0, y1); x1 = Math.Max(y0, y1);
						y0 = t0; y1 = t1;
					}

					Rect3D bounds = new Rect3D(Math.Min(x0, x1), Math.Min(y0, y1), Math.Min(z0, z1),
						Math.Abs(x1 - x0), Math.Abs(y1 - y0), Math.Abs(z1 - z0));

					RenderContext rc = new RenderContext();
					rc.Renderer = this;
					rc.Bounds = bounds;
					rc.ViewBounds = cc.ViewBounds;
					rc.Current = new Point3D(bounds.X + 0.5 * bounds.SizeX, bounds.Y + 0.5 * bounds.SizeY, cc.ConvertZ(top) + dz);
					((IPlotElement)element).Render(rc);

					element.SetShape(this.StyleGen.GetStyle(this.ColorScheme == ColorScheme.Point ? i : s));
					element.DataSeries = info;
					element.DataIndex = i;
					if (ds != null)
					{
						DataPoint dp = ds.CreateDataPoint(s, i);
						element.DataPoint = dp;
						if (ds.PointLabelTemplate != null)
						{
							FrameworkElement label = ds.PointLabelTemplate.LoadContent() as FrameworkElement;
							if (label != null)
							{
								label.DataContext = dp;
								this.Labels[label] = new Point3D(rc.Current.X, rc.Current.Y, bounds.Z + bounds.SizeZ);
							}
						}

						if (ds.Visibility != Visibility.Visible)
							continue;
						this.AttachTooltip(ds, element);
					}
					elements.Add(element);
				}
			}
			return elements.ToArray();
		}

		private FrameworkElement3D CreateElement(DataSeries ds)
		{
			DataTemplate template = this.Symbol as DataTemplate;
			FrameworkElement3D element = template != null ? template.LoadContent() as FrameworkElement3D : null;

			// A symbol this renderer can't draw gives way to the default bar.
			if (element != null && !element.IsCompatibleInternal(this))
				element = DefaultSymbol.LoadContent() as FrameworkElement3D;

			if (element != null && ds != null && ds.SymbolStyle != null)
				element.Style = ds.SymbolStyle;
			return element;
		}

		/// <summary>The value axis (Z) starts at the lowest value or 0, whichever is lower.</summary>
		internal override void AdjustAxisInternal(IAxis ax, double delta)
		{
			AxisPlane plane = ax as AxisPlane;
			if (plane == null || plane.AxisType != AxisType.Z || double.IsNaN(_dataInfo.Min))
				return;

			if (plane.Min > 0)
				plane.Min = 0;
		}

		private sealed class Settings : IChartViewportSettings
		{
			public bool ShowPlanes
			{
				get { return true; }
			}

			public Camera Camera
			{
				get
				{
					return new PerspectiveCamera(new Point3D(-10, 10, 10), new Vector3D(5, -5, -5), new Vector3D(0, 1, 0), 45);
				}
			}
		}
	}

	/// <summary>
	/// Draws series in a plane: each series as the plot element the chart type asks for (a line,
	/// an area or their steps), through the points converted to the plot's coordinates. X is the
	/// point's index, or its X value for an XY series.
	/// </summary>
	public class Renderer2D : BaseRenderer
	{
		internal override AxisView AxisView
		{
			get { return AxisView.Cartseian; }
		}

		/// <summary>Draws the chart's series onto the plot area; the series panels are added to it.</summary>
		internal void Render(Canvas plot, Rect bounds, ChartType chartType, Rect window)
		{
			this.AnalyzeData(this.IsStacked);
			DataInfo info = _dataInfo;
			plot.Children.Clear();
			if (info.nser == 0 || info.npts == 0 || bounds.IsEmpty || bounds.Width <= 0 || bounds.Height <= 0)
				return;

			double xMin = double.NaN, xMax = double.NaN;
			List<double[,]> all = new List<double[,]>();
			foreach (IDataSeriesInfo s in this.Series)
			{
				double[,] values = s.GetValues();
				all.Add(values);
				int n = values != null ? values.GetLength(1) : 0;
				for (int i = 0; i < n; i++)
				{
					double x = values.GetLength(0) > 1 ? values[1, i] : i;
					if (double.IsNaN(xMin) || x < xMin) xMin = x;
					if (double.IsNaN(xMax) || x > xMax) xMax = x;
				}
			}

			double yMin = Math.Min(0, info.Min), yMax = Math.Max(0, info.Max);
			if (double.IsNaN(yMin)) yMin = 0;
			if (double.IsNaN(yMax) || yMax == yMin) yMax = yMin + 1;
			if (double.IsNaN(xMin)) xMin = 0;
			if (double.IsNaN(xMax) || xMax == xMin) xMax = xMin + 1;

			// The window is the share of the whole range that shows, from zooming and scrolling.
			double xRange = xMax - xMin, yRange = yMax - yMin;
			xMin += window.X * xRange;
			xMax = xMin + window.Width * xRange;
			yMin += window.Y * yRange;
			yMax = yMin + window.Height * yRange;

			bool inverted = this.Inverted;
			Func<double, double> toX = v => inverted
				? bounds.Left + (v - yMin) / (yMax - yMin) * bounds.Width
				: bounds.Left + (v - xMin) / (xMax - xMin) * bounds.Width;
			Func<double, double> toY = v => inverted
				? bounds.Bottom - (v - xMin) / (xMax - xMin) * bounds.Height
				: bounds.Bottom - (v - yMin) / (yMax - yMin) * bounds.Height;

			double[] previous = null;
			for (int s = 0; s < this.Series.Count; s++)
			{
				double[,] values = all[s];
				int n = values != null ? values.GetLength(1) : 0;
				Point[] points = new Point[n];
				double[] stacked = new double[n];
				for (int i = 0; i < n; i++)
				{
					double x = values.GetLength(0) > 1 ? values[1, i] : i;
					double y = values[0, i];
					if (this.IsStacked && previous != null && i < previous.Length && !double.IsNaN(y))
						y += previous[i];
					stacked[i] = y;
					points[i] = inverted ? new Point(toX(y), toY(x)) : new Point(toX(x), toY(y));
				}

				PlotElement element = CreateElement(chartType);
				ShapeStyle style = this.StyleGen.GetStyle(s);
				style.Apply(element);
				if (element is Area)
					element.Stroke = null;

				RenderContext rc = new RenderContext(this, bounds);
				rc.Points = points;
				rc.PreviousValues = this.IsStacked ? previous : null;
				rc.XConverter = toX;
				rc.YConverter = toY;
				((IPlotElement)element).Render(rc);

				DataSeries ds = this.Series[s] as DataSeries;
				if (ds != null)
				{
					ds.Children.Clear();
					ds.Children.Add(element);
					Panel parent = ds.Parent as Panel;
					if (parent != null)
						parent.Children.Remove(ds);
					plot.Children.Add(ds);
				}
				previous = stacked;
			}
		}

		private static PlotElement CreateElement(ChartType chartType)
		{
			switch (chartType)
			{
				case ChartType.Area:
					return new Area();
				case ChartType.Step:
					return new StepLines();
				case ChartType.StepArea:
					return new StepArea();
				default:
					return new Lines();
			}
		}
	}
}
