using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace C1.WPF.SpreadSheet.DorviRo
{
	/// <summary>Draws the chart's data.</summary>
	public interface IRenderer
	{
		/// <summary>The chart the renderer draws in.</summary>
		Visual Visual { get; }
	}

	/// <summary>A renderer that sets the limits of the axes it draws against.</summary>
	public interface IAxisController
	{
		void AdjustAxis(IAxis ax, double delta);
	}

	/// <summary>A renderer that draws in a 3D view.</summary>
	public interface IView3DRenderer
	{
		/// <summary>The box the data takes, in data units, for the view of the size.</summary>
		Rect3D Measure(Size sz);

		/// <summary>The half-lengths of the view's box along X, Y and Z.</summary>
		Size3D GetRatio();

		/// <summary>The 3D elements of the data; dz shifts them in Z.</summary>
		FrameworkElement3D[] Generate(double dz);

		IChartViewportSettings GetViewportSettings();

		/// <summary>Converts data values to view coordinates; set by the view before Generate.</summary>
		ICoordConverter CoordConverter { get; set; }
	}

	/// <summary>How a renderer wants the 3D view: whether it shows the walls, and its camera.</summary>
	public interface IChartViewportSettings
	{
		bool ShowPlanes { get; }

		Camera Camera { get; }
	}

	/// <summary>Converts data values to coordinates of a view.</summary>
	public interface ICoordConverter
	{
		double ConvertX(double x);

		double ConvertY(double y);

		double ConvertZ(double z);

		Point ConvertPoint(Point pt);

		Rect3D DataBounds { get; }

		Rect DataBounds2D { get; }

		Rect3D ViewBounds { get; }
	}

	/// <summary>What the renderer gives each colour to: each series, or each point.</summary>
	public enum ColorScheme
	{
		Series,
		Point,
	}

	/// <summary>
	/// The base of the renderers: it reads the series of its chart, sums them up and gives each
	/// series or point its colour. Options of a renderer are dependency properties named in
	/// <see cref="OptionsBag"/>.
	/// </summary>
	public abstract class BaseRenderer : DependencyObject, IRenderer, IAxisController
	{
		public static readonly DependencyProperty ColorSchemeProperty = DependencyProperty.Register(
			"ColorScheme", typeof(ColorScheme), typeof(BaseRenderer), new PropertyMetadata(ColorScheme.Series));

		public static readonly DependencyProperty StackedProperty = DependencyProperty.Register(
			"Stacked", typeof(bool), typeof(BaseRenderer), new PropertyMetadata(false));

		public static readonly DependencyProperty Stacked100Property = DependencyProperty.Register(
			"Stacked100", typeof(bool), typeof(BaseRenderer), new PropertyMetadata(false));

		public static readonly DependencyProperty InvertedProperty = DependencyProperty.Register(
			"Inverted", typeof(bool), typeof(BaseRenderer), new PropertyMetadata(false));

		private readonly Dictionary<string, DependencyProperty> _optionsBag = new Dictionary<string, DependencyProperty>();
		private readonly StyleGenerator _styleGen;
		private List<IDataSeriesInfo> _series = new List<IDataSeriesInfo>();

		/// <summary>What <see cref="AnalyzeData"/> found in the series.</summary>
		internal DataInfo _dataInfo = new DataInfo();

		protected BaseRenderer()
		{
			_styleGen = new StyleGenerator(this);
			this.SizeX = 0.7;
			this.InitOptions();
		}

		/// <summary>Colours by series or by point.</summary>
		public ColorScheme ColorScheme
		{
			get { return (ColorScheme)GetValue(ColorSchemeProperty); }
			set { SetValue(ColorSchemeProperty, value); }
		}

		/// <summary>Whether each series stands on the ones before it.</summary>
		public bool IsStacked
		{
			get { return (bool)GetValue(StackedProperty); }
			set { SetValue(StackedProperty, value); }
		}

		/// <summary>Whether stacked series are drawn as shares of their sum.</summary>
		public bool IsStacked100
		{
			get { return (bool)GetValue(Stacked100Property); }
			set { SetValue(Stacked100Property, value); }
		}

		/// <summary>Whether the value axis runs across instead of up.</summary>
		public bool Inverted
		{
			get { return (bool)GetValue(InvertedProperty); }
			set { SetValue(InvertedProperty, value); }
		}

		/// <summary>The width of a bar or point symbol, in data units of the point axis.</summary>
		public double SizeX { get; set; }

		/// <summary>The template of the element each point is drawn with.</summary>
		public object Symbol { get; set; }

		/// <summary>Converts data values to view coordinates; a 3D view sets it before generating the elements.</summary>
		public ICoordConverter CoordConverter { get; set; }

		/// <summary>The options of the renderer, by name.</summary>
		protected Dictionary<string, DependencyProperty> OptionsBag
		{
			get { return _optionsBag; }
		}

		/// <summary>The axes the renderer draws against; none, as for a pie.</summary>
		internal virtual AxisView AxisView
		{
			get { return AxisView.None; }
		}

		/// <summary>The chart the renderer draws in; set by the chart.</summary>
		internal DorviRo Chart { get; set; }

		/// <summary>The series being drawn, as <see cref="AnalyzeData"/> last read them from the chart.</summary>
		internal IList<IDataSeriesInfo> Series
		{
			get { return _series; }
		}

		internal StyleGenerator StyleGen
		{
			get { return _styleGen; }
		}

		Visual IRenderer.Visual
		{
			get { return this.Chart; }
		}

		/// <summary>Names the renderer's options in <see cref="OptionsBag"/>.</summary>
		protected virtual void InitOptions()
		{
			this.OptionsBag.Add("Stacked", StackedProperty);
		}

		/// <summary>
		/// Reads the series of the chart: their number, the number of points of the longest, the
		/// sum of each series' magnitudes and the lowest and highest value (of the stacked sums
		/// where stacked is true).
		/// </summary>
		internal void AnalyzeData(bool stacked)
		{
			_series = new List<IDataSeriesInfo>();
			if (this.Chart != null && this.Chart.Data != null)
			{
				foreach (DataSeries ds in this.Chart.Data.Children)
					_series.Add(ds);
			}

			DataInfo info = new DataInfo();
			info.nser = _series.Count;
			info.SumsAbs = new double[info.nser];
			info.Min = double.NaN;
			info.Max = double.NaN;
			double[] stack = null;

			for (int s = 0; s < info.nser; s++)
			{
				double[,] values = _series[s].GetValues();
				int n = values != null ? values.GetLength(1) : 0;
				info.npts = Math.Max(info.npts, n);
				if (stack == null || stack.Length < n)
					Array.Resize(ref stack, n);

				for (int i = 0; i < n; i++)
				{
					double v = values[0, i];
					if (double.IsNaN(v))
						continue;

					info.SumsAbs[s] += Math.Abs(v);
					if (stacked)
					{
						stack[i] += v;
						v = stack[i];
					}
					if (double.IsNaN(info.Min) || v < info.Min)
						info.Min = v;
					if (double.IsNaN(info.Max) || v > info.Max)
						info.Max = v;
				}
			}
			_dataInfo = info;
		}

		/// <summary>Gives the element the series' tooltip: the series' name and the point's value.</summary>
		internal void AttachTooltip(DataSeries ds, FrameworkElement element)
		{
			PlotElement plotElement = element as PlotElement;
			DataPoint point = plotElement != null ? plotElement.DataPoint : null;
			if (point == null)
				return;

			string value = point.Value.ToString("G", CultureInfo.CurrentCulture);
			element.ToolTip = string.IsNullOrEmpty(ds.Label) ? value : ds.Label + ": " + value;
		}

		/// <summary>Sets the limits of the axis; the base renderer leaves the view's limits.</summary>
		internal virtual void AdjustAxisInternal(IAxis ax, double delta)
		{
		}

		void IAxisController.AdjustAxis(IAxis ax, double delta)
		{
			this.AdjustAxisInternal(ax, delta);
		}

		/// <summary>What a renderer found in its series.</summary>
		internal sealed class DataInfo
		{
			internal int nser;
			internal int npts;
			internal double[] SumsAbs = new double[0];
			internal double Min = double.NaN;
			internal double Max = double.NaN;
		}
	}

	/// <summary>
	/// Gives each series, or each point where the renderer colours by point, a colour of the
	/// palette in turn.
	/// </summary>
	internal sealed class StyleGenerator
	{
		private static readonly Color[] Palette =
		{
			Color.FromRgb(0x4F, 0x81, 0xBD), Color.FromRgb(0xC0, 0x50, 0x4D), Color.FromRgb(0x9B, 0xBB, 0x59),
			Color.FromRgb(0x80, 0x64, 0xA2), Color.FromRgb(0x4B, 0xAC, 0xC6), Color.FromRgb(0xF7, 0x96, 0x46),
		};

		private readonly BaseRenderer _renderer;

		internal StyleGenerator(BaseRenderer renderer)
		{
			_renderer = renderer;
		}

		internal ShapeStyle GetStyle(int index)
		{
			Color color = Palette[((index % Palette.Length) + Palette.Length) % Palette.Length];
			Color dark = Color.FromRgb((byte)(color.R * 3 / 4), (byte)(color.G * 3 / 4), (byte)(color.B * 3 / 4));
			return new ShapeStyle { Fill = new SolidColorBrush(color), Stroke = new SolidColorBrush(dark), StrokeThickness = 1 };
		}
	}

	/// <summary>Options of pie charts, set on the chart.</summary>
	public static class PieOptions
	{
		public static readonly DependencyProperty StartingAngleProperty = DependencyProperty.RegisterAttached(
			"StartingAngle", typeof(double), typeof(PieOptions), new PropertyMetadata(0.0));

		public static readonly DependencyProperty DirectionProperty = DependencyProperty.RegisterAttached(
			"Direction", typeof(SweepDirection), typeof(PieOptions), new PropertyMetadata(SweepDirection.Clockwise));

		public static readonly DependencyProperty SeriesLabelTemplateProperty = DependencyProperty.RegisterAttached(
			"SeriesLabelTemplate", typeof(DataTemplate), typeof(PieOptions), new PropertyMetadata(null));

		/// <summary>The angle in degrees the first slice starts at.</summary>
		public static double GetStartingAngle(DependencyObject chart)
		{
			return (double)chart.GetValue(StartingAngleProperty);
		}

		public static void SetStartingAngle(DependencyObject chart, double value)
		{
			chart.SetValue(StartingAngleProperty, value);
		}

		/// <summary>The way slices follow each other round the pie.</summary>
		public static SweepDirection GetDirection(DependencyObject chart)
		{
			return (SweepDirection)chart.GetValue(DirectionProperty);
		}

		public static void SetDirection(DependencyObject chart, SweepDirection value)
		{
			chart.SetValue(DirectionProperty, value);
		}

		/// <summary>The template of the label shown with each pie; its data context is the series.</summary>
		public static DataTemplate GetSeriesLabelTemplate(DependencyObject chart)
		{
			return (DataTemplate)chart.GetValue(SeriesLabelTemplateProperty);
		}

		public static void SetSeriesLabelTemplate(DependencyObject chart, DataTemplate value)
		{
			chart.SetValue(SeriesLabelTemplateProperty, value);
		}
	}
}
