using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows.Media;
using System.IO;
using System.Windows.Markup;
using C1.Util.Licensing;
using System.Reflection;

namespace C1.WPF.SpreadSheet.DorviRo3D
{
	/// <summary>
	/// Represents 3D chart.
	/// Use DorviRo3D to visualize data in the form Z = f(X, Y).
	/// </summary>
	[LicenseProvider()]
	[ContentProperty("Children")]
	public class DorviRo3D : Control
	{
		/// <summary>
		/// Identifies the <see cref="Elevation"/> dependency property which specifies the vertical position (angle above the X-Y plane) of the point from which the user is assumed to be viewing the chart.
		/// </summary>
		public static readonly DependencyProperty ElevationProperty =
			DependencyProperty.Register("Elevation", typeof(double), typeof(DorviRo3D),
				new PropertyMetadata(150.0, new PropertyChangedCallback(OnRotationChanged)));

		/// <summary>
		/// Identifies the <see cref="Azimuth"/> dependency property which specifies the horizontal position (angle above the Y-Z plane) of the point from which the user is assumed to be viewing the chart.
		/// </summary>
		public static readonly DependencyProperty AzimuthProperty =
			DependencyProperty.Register("Azimuth", typeof(double), typeof(DorviRo3D),
				new PropertyMetadata(30.0, new PropertyChangedCallback(OnRotationChanged)));

		/// <summary>
		/// Identifies the <see cref="AxisX"/> dependency property which specifies X axis of the chart.
		/// </summary>
		public static readonly DependencyProperty AxisXProperty =
			DependencyProperty.Register("AxisX", typeof(Axis3D), typeof(DorviRo3D),
				new PropertyMetadata(new PropertyChangedCallback(OnAxisXChanged)));

		/// <summary>
		/// Identifies the <see cref="AxisY"/> dependency property which specifies Y axis of the chart.
		/// </summary>
		public static readonly DependencyProperty AxisYProperty =
			DependencyProperty.Register("AxisY", typeof(Axis3D), typeof(DorviRo3D),
				new PropertyMetadata(new PropertyChangedCallback(OnAxisYChanged)));

		/// <summary>
		/// Identifies the <see cref="AxisZ"/> dependency property which specifies Z axis of the chart.
		/// </summary>
		public static readonly DependencyProperty AxisZProperty =
			DependencyProperty.Register("AxisZ", typeof(Axis3D), typeof(DorviRo3D),
				new PropertyMetadata(new PropertyChangedCallback(OnAxisZChanged)));

		/// <summary>
		/// Identifies the <see cref="ColorPalette"/> dependency property which specifies the color palette of the chart.
		/// </summary>
		public static readonly DependencyProperty ColorPaletteProperty =
			DependencyProperty.Register("ColorPalette", typeof(IList<Color>), typeof(DorviRo3D),
				new PropertyMetadata(null, new PropertyChangedCallback(OnChartTypeChanged)));

		/// <summary>
		/// Identifies the <see cref="ChartType"/> dependency property which specifies the type of the chart.
		/// </summary>
		public static readonly DependencyProperty ChartTypeProperty =
			DependencyProperty.Register("ChartType", typeof(Chart3DType), typeof(DorviRo3D),
				new PropertyMetadata(Chart3DType.Surface, new PropertyChangedCallback(OnChartTypeChanged)));

		/// <summary>
		/// Identifies the <see cref="SurfaceMeshAppearance"/> dependency property which specifies to use X&amp;Y, only Y or only X contours for surface charts.
		/// </summary>
		public static readonly DependencyProperty SurfaceMeshAppearanceProperty =
			DependencyProperty.Register("SurfaceMeshAppearance", typeof(SurfaceMeshAppearance), typeof(DorviRo3D),
				new PropertyMetadata(SurfaceMeshAppearance.XY, new PropertyChangedCallback(OnChartTypeChanged)));

		/// <summary>
		/// Identifies the <see cref="ContourLevelsCount"/> dependency property which specifies number of countour levels for surface and contour charts.
		/// </summary>
		public static readonly DependencyProperty ContourLevelsCountProperty =
			DependencyProperty.Register("ContourLevelsCount", typeof(int), typeof(DorviRo3D),
				new PropertyMetadata(10, new PropertyChangedCallback(OnContourLevelsCountChanged)));

		/// <summary>
		/// Identifies the <see cref="XScale"/> dependency property which specifies X scaling.
		/// </summary>
		public static readonly DependencyProperty XScaleProperty =
			DependencyProperty.Register("XScale", typeof(double), typeof(DorviRo3D),
				new PropertyMetadata(1.0, new PropertyChangedCallback(OnRotationChanged)));

		/// <summary>
		/// Identifies the <see cref="YScale"/> dependency property which specifies Y scaling.
		/// </summary>
		public static readonly DependencyProperty YScaleProperty =
			DependencyProperty.Register("YScale", typeof(double), typeof(DorviRo3D),
				new PropertyMetadata(1.0, new PropertyChangedCallback(OnRotationChanged)));

		/// <summary>
		/// Identifies the <see cref="Legend"/> dependency property which specifies legend of the chart.
		/// </summary>
		public static readonly DependencyProperty LegendProperty =
			DependencyProperty.Register("Legend", typeof(DorviRo3DLegend), typeof(DorviRo3D),
				new PropertyMetadata(null, new PropertyChangedCallback(OnLegendChanged)));

		/// <summary>
		/// Identifies the <see cref="PlotFill"/> dependency property which specifies background brush of plot area of the chart.
		/// </summary>
		public static readonly DependencyProperty PlotFillProperty =
			DependencyProperty.Register("PlotFill", typeof(Brush), typeof(DorviRo3D),
				new PropertyMetadata(null, new PropertyChangedCallback(OnChartTypeChanged)));

		/// <summary>
		/// Identifies the <see cref="CeilAppearance"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty CeilAppearanceProperty =
			DependencyProperty.Register("CeilAppearance", typeof(PlaneAppearance), typeof(DorviRo3D),
				new PropertyMetadata(PlaneAppearance.None, new PropertyChangedCallback(OnChartTypeChanged)));

		/// <summary>
		/// Identifies the <see cref="FloorAppearance"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty FloorAppearanceProperty =
			DependencyProperty.Register("FloorAppearance", typeof(PlaneAppearance), typeof(DorviRo3D),
				new PropertyMetadata(PlaneAppearance.None, new PropertyChangedCallback(OnChartTypeChanged)));

		private View3D _view3D;

		private Chart3DView _view;

		private ContentControl legendContainer;

		ObservableCollection<GridDataSeries> _children;

		/// <summary>
		/// Creates new instance of DorviRo3D.
		/// </summary>
		public DorviRo3D()
		{
			this.DefaultStyleKey = typeof(DorviRo3D);
			_view3D = new View3D();
			_view3D.Elevation = Elevation;
			_view3D.Azimuth = Azimuth;
			// View3D raises Render when it needs a redraw; the chart then rebuilds the whole
			// scene.
			_view3D.Render += (s, e) => this.Render();
			_children = new ObservableCollection<GridDataSeries>();
			_children.CollectionChanged += new NotifyCollectionChangedEventHandler(_children_CollectionChanged);
			// Setting the axes here runs their change callbacks, which hook Changed, bind each
			// axis to _view3D and set its AxisType. Render returns early at this point because
			// there is no canvas yet.
			AxisX = new Axis3D();
			AxisY = new Axis3D();
			AxisZ = new Axis3D();
			ColorPalette = new Color[] { Colors.Blue, Colors.Red };

			// Licence validation is skipped only when the calling assembly name and public key
			// token match the values checked below. Any exception while reading the caller keeps
			// validation on.
			bool validate = true;
			try
			{
				var asm = Assembly.GetCallingAssembly();
				var asmName = asm.FullName;
				if (asmName.ToLower().StartsWith("grapecity.wpf.spreadsheet.ui") && asmName.EndsWith("PublicKeyToken=3ef656c0a61aba3a"))
					validate = false;
			}
			catch
			{
			}
			if (validate)
			{
				// Validation runs under a lock on the type, so controls created concurrently
				// validate one at a time.
				lock (typeof(DorviRo3D))
				{
					ProviderInfoWPF.Validate(typeof(DorviRo3D), this, true);
				}
			}
		}

		/// <summary>
		/// Keeps View3D.Elements in step with Children. Series no longer in Children are detached
		/// (their _chart is cleared) and removed. Every current child is attached and added once,
		/// without duplicating entries. Other IElement3D kinds in Elements are left untouched.
		/// </summary>
		private void _children_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			List<IElement3D> needRemove = new List<IElement3D>();
			foreach (IElement3D element3D in Elements)
			{
				if (element3D is GridDataSeries)
				{
					GridDataSeries ge = (GridDataSeries)element3D;
					if (!Children.Contains(ge))
					{
						ge._chart = null;
						needRemove.Add(element3D);
					}
				}
			}
			foreach (IElement3D element3D in needRemove)
			{
				Elements.Remove(element3D);
			}
			foreach (GridDataSeries ge in Children)
			{
				ge._chart = this;
				if (!Elements.Contains(ge))
					Elements.Add(ge);
			}
			Render();
			if (Legend != null)//refresh legend
				Legend.InvalidateMeasure();
		}

		/// <summary>
		/// Builds the visual tree for the <see cref="T:C1.WPF.SpreadSheet.DorviRo3D.DorviRo3D"/> control 
		/// when a new template is applied.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			_view = GetTemplateChild("view") as Chart3DView;
			if (_view != null)
			{
				// A canvas the view already had before the handler below was attached is passed
				// to _view3D here.
				_view3D.Canvas = _view.Canvas;
				// From now on, each new canvas in the view is handed to View3D, which Render
				// needs.
				_view.CanvasChanged += (s, e) => _view3D.Canvas = _view.Canvas;
			}

			legendContainer = GetTemplateChild("legendContainer") as ContentControl;
			if (legendContainer != null)
			{
				UpdateLegendPosition();
			}
		}

		/// <summary>
		/// Places the legend in the template's 3x3 grid: column 0 or 2 for left and right in the
		/// middle row, and row 0 or 2 for top and bottom in the middle column. None clears the
		/// container. Nothing happens until both the legend and the container exist.
		/// </summary>
		internal void UpdateLegendPosition()
		{
			if (Legend != null && legendContainer != null)
			{
				switch (Legend.Position)
				{
					case LegendPosition.Left:
						Grid.SetColumn(legendContainer, 0);
						Grid.SetRow(legendContainer, 1);
						legendContainer.Content = Legend;
						break;
					case LegendPosition.Right:
						Grid.SetColumn(legendContainer, 2);
						Grid.SetRow(legendContainer, 1);
						legendContainer.Content = Legend;
						break;
					case LegendPosition.Top:
						Grid.SetColumn(legendContainer, 1);
						Grid.SetRow(legendContainer, 0);
						legendContainer.Content = Legend;
						break;
					case LegendPosition.Bottom:
						Grid.SetColumn(legendContainer, 1);
						Grid.SetRow(legendContainer, 2);
						legendContainer.Content = Legend;
						break;
					case LegendPosition.None:
						legendContainer.Content = null;
						break;
				}
			}
		}

		internal Chart3DView View
		{
			get
			{
				return _view;
			}
		}

		internal View3D View3D
		{
			get
			{
				return _view3D;
			}
		}

		/// <summary>
		/// A number representing the vertical position (angle above the X-Y plane) of the point from which the user is assumed to be viewing the chart.
		/// </summary>
		public double Elevation
		{
			get { return (double)GetValue(ElevationProperty); }
			set { SetValue(ElevationProperty, value); }
		}

		/// <summary>
		/// A number representing the horizontal position (angle above the Y-Z plane) of the point from which the user is assumed to be viewing the chart.
		/// </summary>
		public double Azimuth
		{
			get { return (double)GetValue(AzimuthProperty); }
			set { SetValue(AzimuthProperty, value); }
		}

        /// <summary>
        /// Shared by Elevation, Azimuth, XScale and YScale: all four are copied to View3D together,
        /// whichever one changed.
        /// </summary>
        private static void OnRotationChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
            var chart = obj as DorviRo3D;
			chart._view3D.Elevation = chart.Elevation;
			chart._view3D.Azimuth = chart.Azimuth;
			chart._view3D.XScale = chart.XScale;
			chart._view3D.YScale = chart.YScale;
			chart.Render();
		}
		/// <summary>
		/// Gets or sets the X axis.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public Axis3D AxisX
		{
			get { return (Axis3D)GetValue(AxisXProperty); }
			set { SetValue(AxisXProperty, value); }
		}

        /// <summary>
        /// Unhooks the old axis and detaches it from the view before binding the new one, so a
        /// replaced axis no longer triggers renders. The new axis is forced to the X role. The Y
        /// and Z handlers below follow the same pattern.
        /// </summary>
        private static void OnAxisXChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
            var chart = (DorviRo3D)obj;
            Axis3D oldAxis = args.OldValue as Axis3D;
			if (oldAxis != null)
            {
                oldAxis.Changed -= chart.ax_Changed;
				oldAxis.View = null;
            }
            Axis3D newAxis = args.NewValue as Axis3D;
			if (newAxis != null)
			{ 
                newAxis.Changed += chart.ax_Changed;
				newAxis.View = chart._view3D;
				newAxis.AxisType = AxisType.X;
			}
			chart.Render();
		}

		private void ax_Changed(object sender, System.EventArgs e)
		{
			Render();
		}

		/// <summary>
		/// Gets or sets the Y axis.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public Axis3D AxisY
		{
			get { return (Axis3D)GetValue(AxisYProperty); }
			set { SetValue(AxisYProperty, value); }
		}

        private static void OnAxisYChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			var chart = (DorviRo3D)obj;
			Axis3D oldAxis = args.OldValue as Axis3D;
			if (oldAxis != null)
			{
				oldAxis.Changed -= chart.ax_Changed;
				oldAxis.View = null;
			}
			Axis3D newAxis = args.NewValue as Axis3D;
			if (newAxis != null)
			{
				newAxis.Changed += chart.ax_Changed;
				newAxis.View = chart._view3D;
				newAxis.AxisType = AxisType.Y;
			}
			chart.Render();
		}


		/// <summary>
		/// Gets or sets the Z axis.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public Axis3D AxisZ
		{
			get { return (Axis3D)GetValue(AxisZProperty); }
			set { SetValue(AxisZProperty, value); }
		}

        private static void OnAxisZChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			var chart = (DorviRo3D)obj;
			Axis3D oldAxis = args.OldValue as Axis3D;
			if (oldAxis != null)
			{
				oldAxis.Changed -= chart.ax_Changed;
				oldAxis.View = null;
			}
			Axis3D newAxis = args.NewValue as Axis3D;
			if (newAxis != null)
			{
				newAxis.Changed += chart.ax_Changed;
				newAxis.View = chart._view3D;
				newAxis.AxisType = AxisType.Z;
			}
			chart.Render();
		}

		/// <summary>
		/// Gets or sets surface color palette.
		/// </summary>
		public IList<Color> ColorPalette
		{
			get { return (IList<Color>)GetValue(ColorPaletteProperty); }
			set { SetValue(ColorPaletteProperty, value); }
		}

		/// <summary>
		/// Gets or sets the type of chart.
		/// </summary>
		public Chart3DType ChartType
		{
			get { return (Chart3DType)GetValue(ChartTypeProperty); }
			set { SetValue(ChartTypeProperty, value); }
		}

        /// <summary>
        /// Shared by every appearance property that only needs a full redraw: palette, type, mesh,
        /// plot fill and the floor and ceiling planes.
        /// </summary>
        private static void OnChartTypeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			var chart = obj as DorviRo3D;
			chart.Render();
		}

		/// <summary>
		/// Gets or sets <see cref="SurfaceMeshAppearance"/> for surface charts.
		/// </summary>
		public SurfaceMeshAppearance SurfaceMeshAppearance
		{
			get { return (SurfaceMeshAppearance)GetValue(SurfaceMeshAppearanceProperty); }
			set { SetValue(SurfaceMeshAppearanceProperty, value); }
		}

		/// <summary>
		/// Gets or sets number of countour levels for surface and contour charts.
		/// </summary>
		public int ContourLevelsCount
		{
			get { return (int)GetValue(ContourLevelsCountProperty); }
			set { SetValue(ContourLevelsCountProperty, value); }
		}

        private static void OnContourLevelsCountChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			var chart = obj as DorviRo3D;
			chart.Render();
		}

		/// <summary>
		/// Gets or sets X scaling.
		/// </summary>
		public double XScale
		{
			get { return (double)GetValue(XScaleProperty); }
			set { SetValue(XScaleProperty, value); }
		}

		/// <summary>
		/// Gets or sets Y scaling.
		/// </summary>
		public double YScale
		{
			get { return (double)GetValue(YScaleProperty); }
			set { SetValue(YScaleProperty, value); }
		}

		/// <summary>
		/// Gets or sets <see cref="DorviRo3DLegend"/> of the chart.
		/// </summary>
		public DorviRo3DLegend Legend
		{
			get { return (DorviRo3DLegend)GetValue(LegendProperty); }
			set { SetValue(LegendProperty, value); }
		}

		/// <summary>
		/// Gets or sets the background brush of chart's plot area.
		/// </summary>
		public Brush PlotFill
		{
			get { return (Brush)GetValue(PlotFillProperty); }
			set { SetValue(PlotFillProperty, value); }
		}

        /// <summary>
        /// The container may not exist yet, before the template is applied. OnApplyTemplate then
        /// places the legend through UpdateLegendPosition.
        /// </summary>
        private static void OnLegendChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
            DorviRo3D chart = (DorviRo3D)obj;
            DorviRo3DLegend oldLegend = args.OldValue as DorviRo3DLegend;
			if (oldLegend != null)
            {
                oldLegend.Chart = null;
                if (chart.legendContainer != null)
                    chart.legendContainer.Content = null;
            }
            DorviRo3DLegend newLegend = args.NewValue as DorviRo3DLegend;
			if (newLegend != null)
            {
                newLegend.Chart = chart;
                if (chart.legendContainer != null)
                    chart.UpdateLegendPosition();
            }
		}

		/// <summary>
		/// Gets or sets <see cref="PlaneAppearance"/> for ceil of a ChartArea3D. 
		/// </summary>
		public PlaneAppearance CeilAppearance
		{
			get { return (PlaneAppearance)GetValue(CeilAppearanceProperty); }
			set { SetValue(CeilAppearanceProperty, value); }
		}

		/// <summary>
		/// Gets or sets <see cref="PlaneAppearance"/> for floor of a ChartArea3D. 
		/// </summary>
		public PlaneAppearance FloorAppearance
		{
			get { return (PlaneAppearance)GetValue(FloorAppearanceProperty); }
			set { SetValue(FloorAppearanceProperty, value); }
		}

		/// <summary>
		/// Call this function to refresh chart.
		/// </summary>
		internal void Render()
		{
			// Rendering needs the canvas that the template supplies, so calls made before
			// OnApplyTemplate, or with a template that has no "canvas" part, do nothing. Property
			// changes made earlier are picked up by the first render after the canvas is set.
			if (_view3D.Canvas == null)
				return;
			DateTime t0 = DateTime.Now;
			Matrix3DHelper.Counter = 0;

			//determine min & max
			Point4D min = new Point4D();
			Point4D max = new Point4D();
			// The bounds are the union of all series bounds, seeded from the first series. With no
			// children, min and max stay at the default Point4D, and the equal-value guards below
			// then widen each range to 0..1.
			for (int i = 0; i < Children.Count; i++)
			{
				GridDataSeries c = Children[i];
				if (i == 0)
				{
					min = c.DataMin;
					max = c.DataMax;
				}
				else
				{
					if (min.X > c.DataMin.X) min.X = c.DataMin.X;
					if (min.Y > c.DataMin.Y) min.Y = c.DataMin.Y;
					if (min.Z > c.DataMin.Z) min.Z = c.DataMin.Z;
					if (min.C > c.DataMin.C) min.C = c.DataMin.C;
					if (max.X < c.DataMax.X) max.X = c.DataMax.X;
					if (max.Y < c.DataMax.Y) max.Y = c.DataMax.Y;
					if (max.Z < c.DataMax.Z) max.Z = c.DataMax.Z;
					if (max.C < c.DataMax.C) max.C = c.DataMax.C;
				}
			}
			// Explicit AxisZ limits replace the data range for Z only. NaN means "use the data".
			// X, Y and C always come from the series.
			if (AxisZ != null)
			{
				if (!double.IsNaN(AxisZ.Min))
					min.Z = AxisZ.Min;
				if (!double.IsNaN(AxisZ.Max))
					max.Z = AxisZ.Max;
			}

			// A zero-width range would make the scaling divide by zero. If every series has X from
			// 3 to 3, the range becomes 3 to 4.
			if (min.X == max.X) max.X += 1;
			if (min.Y == max.Y) max.Y += 1;
			if (min.Z == max.Z) max.Z += 1;
			if (min.C == max.C) max.C += 1;

			_view3D.Min = min;
			_view3D.Max = max;

			//render charts
			_view3D.RenderOptions["ColorValues"] = GetColorValues(min.C, max.C);
			_view3D.RenderOptions["ChartType"] = ChartType;
			_view3D.RenderOptions["ContourLevels"] = GetContourLevels(min.C, max.C);
			_view3D.RenderOptions["SurfaceMeshAppearance"] = SurfaceMeshAppearance;
			_view3D.AxisMargin = GetAxisMargin();
			_view3D.RenderElements();
			// _view is not null-checked here. Render relies on the view's canvas having set
			// _view3D.Canvas, which only happens when _view exists.
			_view.InvalidateVisual();

			//render axis
			if (AxisX != null)
				AxisX.Render(this, _view3D.GetAxisXPlaceFar(), _view3D.Canvas.Children, false);
			if (AxisY != null)
				AxisY.Render(this, _view3D.GetAxisYPlaceFar(), _view3D.Canvas.Children, false);
			if (AxisZ != null)
				AxisZ.Render(this, _view3D.GetAxisZPlaceFar(), _view3D.Canvas.Children, false);

			//render floor and ceiling
			if (FloorAppearance != PlaneAppearance.None)
			{
				foreach (GridDataSeries c in Children)
					c.RenderFloor(_view3D, _view3D.Canvas.Children, FloorAppearance);
			}
			if (CeilAppearance != PlaneAppearance.None)
			{
				foreach (GridDataSeries c in Children)
					c.RenderCeil(_view3D, _view3D.Canvas.Children, CeilAppearance);
			}
			// Plot-fill polygons are inserted at index 0, so they end up behind everything drawn
			// in this pass.
			RenderFarPlanes();

			//render axis again (to draw over 3D objects)
			if (AxisX != null)
			{
				AxisPlace[] places = _view3D.GetAxisXPlace();
				foreach (AxisPlace place in places)
					AxisX.Render(this, place, _view3D.Canvas.Children, true);
			}
			if (AxisY != null)
			{
				AxisPlace[] places = _view3D.GetAxisYPlace();
				foreach (AxisPlace place in places)
					AxisY.Render(this, place, _view3D.Canvas.Children, true);
			}
			if (AxisZ != null)
			{
				AxisPlace[] places = _view3D.GetAxisZPlace();
				foreach (AxisPlace place in places)
					AxisZ.Render(this, place, _view3D.Canvas.Children, true);
			}
			if (Legend != null)
				Legend.InvalidateMeasure();

			// The timing and object count go to debug output only. This line uses _view rather
			// than _view3D and so needs the template's view part.
			System.Diagnostics.Debug.WriteLine(string.Format("Render time:{0}, Number of objects: {1} ", DateTime.Now - t0, _view.Canvas.Children.Count));
		}

		void RenderFarPlanes()
		{
			Plane[] planes = _view3D.GetFarPlanes();
			//render plot fill
			if (PlotFill != null)
			{
				foreach (Plane pln in planes)
				{
					var polygon = new System.Windows.Shapes.Polygon() { Fill = PlotFill };
					Point[] pts = pln.Points2D;
					foreach (Point p in pts)
						polygon.Points.Add(p);
					_view3D.Canvas.Children.Insert(0, polygon);
				}
			}
		}

		/// <summary>
		/// Gets or sets chart children as <see cref="GridDataSeries"/>.
		/// </summary>
		public ObservableCollection<GridDataSeries> Children
		{
			get
			{
				return _children;
			}
		}

		internal List<IElement3D> Elements
		{
			get
			{
				return _view3D.Elements;
			}
		}

		/// <summary>
		/// Spreads the palette evenly over [zmin, zmax], then resamples it at each contour level.
		/// With palette {Blue, Red} and range 0..10, Blue sits at 0 and Red at 10, and each level
		/// gets the interpolated colour. Returns null when the palette has fewer than two colours.
		/// </summary>
		internal ColorValues GetColorValues(double zmin, double zmax)
		{
			int n = ColorPalette != null ? ColorPalette.Count : 0;
			if (n > 1)
			{
				ColorValues src = new ColorValues();
				double d = (zmax - zmin) / (n - 1);
				for (int i = 0; i < n; i++)
				{
					src.Add(new ColorValue()
					{
						Color = ColorPalette[i],
						Value = zmin + i * d
					});
				}
				double[] ln = GetContourLevels(zmin, zmax);
				ColorValues dest = new ColorValues();
				foreach (double lvl in ln)
				{
					dest.Add(new ColorValue()
					{
						Color = src.ValueToColor(lvl),
						Value = lvl
					});
				}
				return dest;
			}
			else
				return null;
		}

		/// <summary>
		/// ContourLevelsCount values below 2 are raised to 2. The last level is set to zmax
		/// exactly, so floating-point steps cannot leave it short. For 0..10 with 5 levels the
		/// result is 0, 2.5, 5, 7.5, 10.
		/// </summary>
		double[] GetContourLevels(double zmin, double zmax)
		{
			int n = ContourLevelsCount;
			if (n < 2) n = 2;
			double[] rs = new double[n];
			double d = (zmax - zmin) / (n - 1);
			for (int i = 0; i < n - 1; i++)
			{
				rs[i] = zmin + i * d;
			}
			rs[n - 1] = zmax;
			return rs;
		}

		/// <summary>
		/// The margin is 10% more than the largest axis size, so labels of the widest axis fit. For
		/// sizes 20, 35 and 0 it is 38.5.
		/// </summary>
		double GetAxisMargin()
		{
			double m = 0;
			foreach (Axis3D a in new Axis3D[] { AxisX, AxisY, AxisZ })
			{
				if (a != null)
					m = Math.Max(m, a.GetSize());
			}
			return 1.1 * m;
		}

		/// <summary>
		/// Displays the C1 "about" dialog.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public void ShowAboutBox()
		{
			ProviderInfo.ShowAboutBox(this);
		}

		/// <summary>
		/// Save chart image to the stream.
		/// </summary>
		/// <param name="stream">Stream to save image.</param>
		/// <param name="imageFormat">Format of image.</param>
		public void SaveImage(Stream stream, ImageFormat imageFormat)
		{
			// 96 DPI yields one pixel per device-independent unit.
			SaveImage(stream, imageFormat, 96, 96);
		}

		/// <summary>
		/// Save chart image to the stream.
		/// </summary>
		/// <param name="stream">Stream to save image.</param>
		/// <param name="imageFormat">Format of image.</param>
		/// <param name="dpiX">The horizontal DPI of the created image.</param>
		/// <param name="dpiY">The vertical DPI of the created image.</param>
		public void SaveImage(Stream stream, ImageFormat imageFormat, double dpiX, double dpiY)
		{
			System.Windows.Media.Imaging.BitmapEncoder encoder = null;
			switch (imageFormat)
			{
				case ImageFormat.Bmp:
					encoder = new System.Windows.Media.Imaging.BmpBitmapEncoder();
					break;
				case ImageFormat.Gif:
					encoder = new System.Windows.Media.Imaging.GifBitmapEncoder();
					break;
				case ImageFormat.Jpeg:
					encoder = new System.Windows.Media.Imaging.JpegBitmapEncoder();
					break;
				case ImageFormat.Png:
					encoder = new System.Windows.Media.Imaging.PngBitmapEncoder();
					break;
				case ImageFormat.Tiff:
					encoder = new System.Windows.Media.Imaging.TiffBitmapEncoder();
					break;
				case ImageFormat.Wmp:
					encoder = new System.Windows.Media.Imaging.WmpBitmapEncoder();
					break;
			}
			// An ImageFormat value not listed above leaves encoder null, and the overload below
			// throws ArgumentNullException.
			SaveImage(stream, encoder, dpiX, dpiY);
		}

		/// <summary>
		/// Save chart image to the stream.
		/// </summary>
		/// <param name="stream">Stream to save image.</param>
		/// <param name="encoder">Image encoder.</param>
		/// <param name="dpiX">The horizontal DPI of the created image.</param>
		/// <param name="dpiY">The vertical DPI of the created image.</param>
		public void SaveImage(Stream stream, System.Windows.Media.Imaging.BitmapEncoder encoder, double dpiX, double dpiY)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");
			if (encoder == null)
				throw new ArgumentNullException("encoder");
			System.Windows.Media.Imaging.BitmapSource source = RenderVisual(this, dpiX, dpiY);
			encoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(source));
			// The encoder gets one frame per call. Reusing an encoder across calls is left to the
			// WPF encoder's rules.
			encoder.Save(stream);
		}

		#region private static functions
		private static System.Windows.Media.Imaging.BitmapSource RenderVisual(FrameworkElement target, double dpiX, double dpiY)
		{
			if (target == null)
			{
				return null;
			}
			// Descendant bounds are used first. If they are empty, the code falls back to the
			// explicit Width and Height, then to the actual size. If all are zero, a zero-sized
			// bitmap is requested.
			var bounds = VisualTreeHelper.GetDescendantBounds(target);
			if (bounds.IsEmpty)
			{
				if (target.Width > 0.0 && target.Height > 0.0)
					bounds = new Rect(0.0, 0.0, target.Width, target.Height);
				else if (target.ActualWidth > 0.0 && target.ActualHeight > 0.0)
					bounds = new Rect(0.0, 0.0, target.ActualWidth, target.ActualHeight);
			}

			// Pixel size scales with DPI. A 400x300 chart at 192 DPI gives 800x600 pixels. The
			// fractional part is truncated.
			var bitmap = new System.Windows.Media.Imaging.RenderTargetBitmap((int)(bounds.Width * dpiX / 96.0),
				(int)(bounds.Height * dpiY / 96.0),
				dpiX, dpiY, System.Windows.Media.PixelFormats.Pbgra32);
			var drawingVisual = new System.Windows.Media.DrawingVisual();

			using (var context = drawingVisual.RenderOpen())
			{
				// Drawing through a VisualBrush at the origin renders the control without its
				// offset within the parent.
				var visualBrush = new System.Windows.Media.VisualBrush(target);
				context.DrawRectangle(visualBrush, null, new Rect(new Point(), bounds.Size));
			}
			bitmap.Render(drawingVisual);
			return bitmap;
		}
		#endregion private static functions
	}
}
