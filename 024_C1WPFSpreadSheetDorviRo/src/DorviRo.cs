using System;
using System.Collections;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using C1.Util.Licensing;

namespace C1.WPF.SpreadSheet.DorviRo
{
	/// <summary>
	/// The chart control. Its data are the series of <see cref="Data"/>, made by hand or from
	/// <see cref="ItemsSource"/>; its <see cref="ChartType"/> chooses the renderer of its
	/// <see cref="View"/>. Plane charts are drawn on a canvas; 3D charts in a 3D view that the
	/// mouse can turn when the chart's actions include a <see cref="Rotate3DAction"/>.
	/// </summary>
	[LicenseProvider()]
	public class DorviRo : ContentControl
	{
		public static readonly DependencyProperty ChartTypeProperty = DependencyProperty.Register(
			"ChartType", typeof(ChartType), typeof(DorviRo), new PropertyMetadata(ChartType.Line, OnChartTypeChanged));

		public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
			"ItemsSource", typeof(IEnumerable), typeof(DorviRo), new PropertyMetadata(null, OnItemsSourceChanged));

		private readonly ChartData _data;
		private readonly ChartView _view;
		private readonly ActionCollection _actions;
		private readonly Canvas _plot = new Canvas { ClipToBounds = true };
		private ChartViewport _viewport;
		private Rect _window = new Rect(0, 0, 1, 1);
		private double _scale3D = 1;
		private Vector3D _offset3D;
		private bool _plotDirty = true;
		private Size _plotSize;

		/// <summary>True while the 3D view is rebuilt; changes then made do not start another rebuild.</summary>
		internal bool rebuilding;

		/// <summary>Set where the next drawing must rebuild the 3D view even if nothing seems changed.</summary>
		internal bool forceRebuild;

		public DorviRo()
		{
			_data = new ChartData { Chart = this };
			_view = new ChartView { Chart = this };
			_actions = new ActionCollection(this);
			this.Bindings = new ChartBindings();
			this.ApplyChartType();

			lock (typeof(DorviRo))
			{
				ProviderInfoWPF.Validate(typeof(DorviRo), this, true);
			}
		}

		/// <summary>The series of the chart.</summary>
		public ChartData Data
		{
			get { return _data; }
		}

		/// <summary>The view: renderer, axes and plot background.</summary>
		public ChartView View
		{
			get { return _view; }
		}

		/// <summary>What the mouse can do to the chart.</summary>
		public ActionCollection Actions
		{
			get { return _actions; }
		}

		/// <summary>How series are made from the items of <see cref="ItemsSource"/>.</summary>
		public ChartBindings Bindings { get; set; }

		/// <summary>
		/// Whether series are made from <see cref="ItemsSource"/>: true always, false never,
		/// null only while the chart has no series of its own.
		/// </summary>
		public bool? AutoGenerateSeries { get; set; }

		public ChartType ChartType
		{
			get { return (ChartType)GetValue(ChartTypeProperty); }
			set { SetValue(ChartTypeProperty, value); }
		}

		/// <summary>The items series are made from.</summary>
		public IEnumerable ItemsSource
		{
			get { return (IEnumerable)GetValue(ItemsSourceProperty); }
			set { SetValue(ItemsSourceProperty, value); }
		}

		/// <summary>Whether the chart is drawn in a 3D view.</summary>
		internal bool Is3D
		{
			get { return _view.Renderer is IView3DRenderer; }
		}

		private static void OnChartTypeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			((DorviRo)obj).ApplyChartType();
		}

		private static void OnItemsSourceChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			DorviRo chart = (DorviRo)obj;
			IEnumerable items = args.NewValue as IEnumerable;
			if (items != null)
				DataBindingHelper.AutoCreateSeries(chart, items);
			chart.OnDataChanged();
		}

		private void ApplyChartType()
		{
			switch (this.ChartType)
			{
				case ChartType.Bar3D:
					_view.Renderer = new Renderer3D();
					break;
				case ChartType.Pie3D:
					_view.Renderer = new PieRenderer3D();
					break;
				default:
					_view.Renderer = new Renderer2D();
					break;
			}

			if (this.Is3D)
			{
				if (_viewport == null)
					_viewport = new ChartViewport(_view);
				this.Content = _viewport.Canvas;
			}
			else
				this.Content = _plot;

			this.forceRebuild = true;
			this.OnDataChanged();
		}

		/// <summary>Draws the chart again after its data or view changed.</summary>
		internal void OnDataChanged()
		{
			if (this.rebuilding)
				return;

			if (this.Is3D && _viewport != null)
			{
				_viewport.Rebuild();
				this.forceRebuild = false;
			}
			else
			{
				_plotDirty = true;
				this.InvalidateArrange();
			}
		}

		protected override Size ArrangeOverride(Size arrangeBounds)
		{
			Size size = base.ArrangeOverride(arrangeBounds);

			// The plot is drawn again only when something changed, since drawing it changes the
			// plot's children and so asks for another layout.
			if (!this.Is3D && (_plotDirty || size != _plotSize))
			{
				_plotDirty = false;
				_plotSize = size;
				this.RenderPlot(size);
			}
			return size;
		}

		private void RenderPlot(Size size)
		{
			Renderer2D renderer = _view.Renderer as Renderer2D;
			if (renderer == null)
				return;

			_plot.Background = _view.PlotBackground;
			renderer.Render(_plot, new Rect(0, 0, size.Width, size.Height), this.ChartType, _window);
		}

		/// <summary>Shows only the part of the plot inside the rectangle (in the chart's coordinates).</summary>
		internal void ZoomTo(Rect rect)
		{
			double w = this.ActualWidth, h = this.ActualHeight;
			if (w <= 0 || h <= 0)
				return;

			Rect window = _window;
			_window = new Rect(
				window.X + rect.X / w * window.Width,
				window.Y + (1 - rect.Bottom / h) * window.Height,
				rect.Width / w * window.Width,
				rect.Height / h * window.Height);
			this.OnDataChanged();
		}

		/// <summary>Scales the view by the factor: a plane chart's visible range, a 3D chart's size.</summary>
		internal void ScaleView(double factor, MouseWheelDirection direction)
		{
			if (this.Is3D)
			{
				_scale3D /= factor;
				this.Apply3DTransform();
				return;
			}

			Rect window = _window;
			double cx = window.X + window.Width / 2, cy = window.Y + window.Height / 2;
			double width = direction == MouseWheelDirection.Y ? window.Width : window.Width * factor;
			double height = direction == MouseWheelDirection.X ? window.Height : window.Height * factor;
			_window = new Rect(cx - width / 2, cy - height / 2, width, height);
			this.OnDataChanged();
		}

		/// <summary>Moves the view by the amount, as a share of what is visible.</summary>
		internal void TranslateView(double amount, MouseWheelDirection direction)
		{
			if (this.Is3D)
			{
				if (direction != MouseWheelDirection.Y)
					_offset3D.X += amount;
				if (direction != MouseWheelDirection.X)
					_offset3D.Y += amount;
				this.Apply3DTransform();
				return;
			}

			Rect window = _window;
			double dx = direction == MouseWheelDirection.Y ? 0 : amount * window.Width;
			double dy = direction == MouseWheelDirection.X ? 0 : amount * window.Height;
			_window = new Rect(window.X + dx, window.Y + dy, window.Width, window.Height);
			this.OnDataChanged();
		}

		private void Apply3DTransform()
		{
			if (_viewport == null)
				return;

			Transform3DGroup transform = new Transform3DGroup();
			transform.Children.Add(new ScaleTransform3D(_scale3D, _scale3D, _scale3D));
			transform.Children.Add(new TranslateTransform3D(_offset3D));
			_viewport.Transform = transform;
		}
	}
}
