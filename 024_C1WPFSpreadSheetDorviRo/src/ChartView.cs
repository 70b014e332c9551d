using System;
using System.Windows;
using System.Windows.Media;

namespace C1.WPF.SpreadSheet.DorviRo
{
	/// <summary>The kind of chart, which chooses the renderer and the elements series are drawn with.</summary>
	public enum ChartType
	{
		Line,
		Area,
		Step,
		StepArea,
		XYPlot,
		Bar3D,
		Pie3D,
	}

	/// <summary>
	/// The view of a chart: its renderer, its axes and the background of its plot. A 3D view also
	/// sets which of its lights turn with the camera.
	/// </summary>
	public class ChartView : DependencyObject
	{
		public static readonly DependencyProperty PlotBackgroundProperty = DependencyProperty.Register(
			"PlotBackground", typeof(Brush), typeof(ChartView), new PropertyMetadata(Brushes.White, OnChanged));

		public static readonly DependencyProperty AttachedToCameraProperty = DependencyProperty.RegisterAttached(
			"AttachedToCamera", typeof(bool), typeof(ChartView), new PropertyMetadata(false));

		private IRenderer _renderer;

		public ChartView()
		{
			this.AxisX = new Axis();
			this.AxisY = new Axis();
			this.AxisZ = new Axis();
		}

		/// <summary>The background of the plot area, and of a 3D view's walls.</summary>
		public Brush PlotBackground
		{
			get { return (Brush)GetValue(PlotBackgroundProperty); }
			set { SetValue(PlotBackgroundProperty, value); }
		}

		/// <summary>The renderer that draws the data.</summary>
		public IRenderer Renderer
		{
			get { return _renderer; }
			set
			{
				_renderer = value;
				BaseRenderer renderer = value as BaseRenderer;
				if (renderer != null)
					renderer.Chart = this.Chart;
				OnChanged(this, default(DependencyPropertyChangedEventArgs));
			}
		}

		public Axis AxisX { get; private set; }

		public Axis AxisY { get; private set; }

		public Axis AxisZ { get; private set; }

		/// <summary>The chart the view belongs to.</summary>
		public DorviRo Chart { get; internal set; }

		/// <summary>Whether the light turns with the camera, so the lit side stays toward the viewer.</summary>
		public static bool GetAttachedToCamera(DependencyObject light)
		{
			return (bool)light.GetValue(AttachedToCameraProperty);
		}

		public static void SetAttachedToCamera(DependencyObject light, bool value)
		{
			light.SetValue(AttachedToCameraProperty, value);
		}

		private static void OnChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			ChartView view = (ChartView)obj;
			if (view.Chart != null)
				view.Chart.OnDataChanged();
		}
	}

	/// <summary>
	/// An axis of the chart: its limits (NaN takes them from the data), the format of its labels
	/// and its grid lines.
	/// </summary>
	public class Axis : DependencyObject
	{
		public static readonly DependencyProperty MinProperty = DependencyProperty.Register(
			"Min", typeof(double), typeof(Axis), new PropertyMetadata(double.NaN));

		public static readonly DependencyProperty MaxProperty = DependencyProperty.Register(
			"Max", typeof(double), typeof(Axis), new PropertyMetadata(double.NaN));

		public static readonly DependencyProperty AnnoFormatProperty = DependencyProperty.Register(
			"AnnoFormat", typeof(string), typeof(Axis), new PropertyMetadata("G4"));

		public static readonly DependencyProperty ForegroundProperty = DependencyProperty.Register(
			"Foreground", typeof(Brush), typeof(Axis), new PropertyMetadata(Brushes.Black));

		public static readonly DependencyProperty VisibilityProperty = DependencyProperty.Register(
			"Visibility", typeof(Visibility), typeof(Axis), new PropertyMetadata(Visibility.Visible));

		public static readonly DependencyProperty MajorGridStrokeProperty = DependencyProperty.Register(
			"MajorGridStroke", typeof(Brush), typeof(Axis), new PropertyMetadata(Brushes.Gray));

		public static readonly DependencyProperty MajorGridStrokeThicknessProperty = DependencyProperty.Register(
			"MajorGridStrokeThickness", typeof(double), typeof(Axis), new PropertyMetadata(1.0));

		public static readonly DependencyProperty MajorGridStrokeDashesProperty = DependencyProperty.Register(
			"MajorGridStrokeDashes", typeof(DoubleCollection), typeof(Axis), new PropertyMetadata(null));

		public double Min
		{
			get { return (double)GetValue(MinProperty); }
			set { SetValue(MinProperty, value); }
		}

		public double Max
		{
			get { return (double)GetValue(MaxProperty); }
			set { SetValue(MaxProperty, value); }
		}

		/// <summary>The format of the value labels, as for double.ToString.</summary>
		public string AnnoFormat
		{
			get { return (string)GetValue(AnnoFormatProperty); }
			set { SetValue(AnnoFormatProperty, value); }
		}

		public Brush Foreground
		{
			get { return (Brush)GetValue(ForegroundProperty); }
			set { SetValue(ForegroundProperty, value); }
		}

		public Visibility Visibility
		{
			get { return (Visibility)GetValue(VisibilityProperty); }
			set { SetValue(VisibilityProperty, value); }
		}

		public Brush MajorGridStroke
		{
			get { return (Brush)GetValue(MajorGridStrokeProperty); }
			set { SetValue(MajorGridStrokeProperty, value); }
		}

		public double MajorGridStrokeThickness
		{
			get { return (double)GetValue(MajorGridStrokeThicknessProperty); }
			set { SetValue(MajorGridStrokeThicknessProperty, value); }
		}

		public DoubleCollection MajorGridStrokeDashes
		{
			get { return (DoubleCollection)GetValue(MajorGridStrokeDashesProperty); }
			set { SetValue(MajorGridStrokeDashesProperty, value); }
		}

		/// <summary>Raised when a value label is made; it may replace or cancel the label.</summary>
		public event AnnoCreatedEventHandler AnnoCreated;

		internal bool RaiseAnnoCreated(AnnoCreatedEventArgs args)
		{
			if (this.AnnoCreated != null)
				this.AnnoCreated(this, args);
			return !args.Cancel;
		}
	}
}
