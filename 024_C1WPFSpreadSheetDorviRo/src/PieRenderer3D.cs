/*
 * Draws each data series as a 3D pie in a 3D chart view. Measure analyses the data and picks the
 * grid of rows and columns that makes the pies largest for the given size. GetRatio and Generate
 * then read that grid from _nrows and _ncols. Generate walks the series in grid order and turns
 * each nonzero value into a slice whose PieInfo travels through a PieRenderContext into an element
 * built from the symbol template. It also records a series label at the union of the slice bounds,
 * and the viewport settings supply a fixed perspective camera with planes hidden.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Collections.Generic;
using System.Windows.Threading;

namespace C1.WPF.SpreadSheet.DorviRo
{
	/// <summary>
	/// Represents a chart series renderer, drawing simple pie.
	/// </summary>
	public class PieRenderer3D : BasePieRenderer, IView3DRenderer
	{
		#region ** Shape implementation

		/// <summary>
		/// Default symbol template producing a Pie3D; built and sealed once in the static
		/// constructor and shared by every instance.
		/// </summary>
		private static System.Windows.DataTemplate DefSymbol;

		static PieRenderer3D()
		{
            DataTemplate defSymbol = new DataTemplate();
            FrameworkElementFactory fef = new FrameworkElementFactory(typeof(Pie3D));
            defSymbol.VisualTree = fef;
            defSymbol.Seal();
            DefSymbol = defSymbol;
		}

		#endregion

		#region ** constructor

		/// <summary>
		/// Initializes a new instance of the PieRenderer3D class.
		/// </summary>
		public PieRenderer3D()
		{
			this.Symbol = DefSymbol;
		}

		#endregion

		#region ** properties

		/// <summary>
		/// Identifies the <see cref="Height"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty HeightProperty =
			DependencyProperty.Register("Height", typeof(double), typeof(PieRenderer3D), new PropertyMetadata(0.5));

		/// <summary>
		/// Gets or sets the relative height of pies.
		/// </summary>
		public double Height
		{
			get { return (double)GetValue(HeightProperty); }
			set { SetValue(HeightProperty, value); }
		}
		#endregion

		//-----------------------------------
		#region ** fields

		int _nrows = 0;
		int _ncols = 0;
		/// <summary>
		/// Series label elements keyed by the combined 3D bounds of their pie's slices; Generate
		/// clears and refills it on each call.
		/// </summary>
		Dictionary<UIElement, System.Windows.Media.Media3D.Rect3D> _lbls;

		internal Dictionary<UIElement, System.Windows.Media.Media3D.Rect3D> Labels
		{
			get
			{
				if (_lbls == null)
					_lbls = new Dictionary<UIElement, System.Windows.Media.Media3D.Rect3D>();
				return _lbls;
			}
		}

		#endregion

		#region ** IView3DRenderer Members

		/// <summary>
		/// Tries each column count i from 1 to nPies with j rows, where the cell is the smaller of
		/// width/i and height/j, and keeps the largest cell, ties keeping fewer columns. Example: 3
		/// pies in 300x100 give cells 33.3 (1x3), 50 (2x2) and 100 (3x1), so 3 columns and 1 row.
		/// It returns false for no pies or a non-positive size, leaving nPies columns in one row.
		/// </summary>
		private bool PerformLayout(int nPies, System.Windows.Size sz)
		{
			_ncols = nPies;
			_nrows = 1;

			if (nPies < 1)
				return false;

            if (sz.Height <= 0 || sz.Width <= 0)
				return false;

			double d = 0;
			for (int i = 1; i <= nPies; i++)
			{
				// Integer ceiling of nPies / i, so every pie gets a cell.
				int j = (nPies + (i - 1)) / i;
				double size = sz.Width / i;
				double size1 = sz.Height / j;

				if (size1 < size)
					size = size1;

				if (size > d)
				{
					d = size;
					_ncols = i;
					_nrows = j;
				}
			}

			return true;
		}

		System.Windows.Media.Media3D.Rect3D IView3DRenderer.Measure(System.Windows.Size sz)
		{
			Rect3D rect = new Rect3D();

			AnalyzeData(false);

			// Reset so that a failed layout reports an empty grid.
			_nrows = 0;
			_ncols = 0;

			int nser = _dataInfo.nser;
			int npts = _dataInfo.npts;

			rect.Z = -0.5;
			rect.SizeZ = 0.5;

			if (nser > 0 && npts > 0)
			{
				if (PerformLayout(nser, sz))
				{
					// The grid is centred on the origin with one unit per pie cell; depth spans
					// -0.5 to 0.
					rect.X = -0.5 * _ncols;
					rect.SizeX = _ncols;

					rect.Y = -0.5 * _nrows;
					rect.SizeY = _nrows;
				}
			}

			return rect;
		}

		System.Windows.Media.Media3D.Size3D IView3DRenderer.GetRatio()
		{
			AnalyzeData(false);

			int nser = _dataInfo.nser;
			int npts = _dataInfo.npts;

			if (nser > 0 && npts > 0)
			{
				// Half the grid dimensions, using the grid left by the latest Measure.
				return new System.Windows.Media.Media3D.Size3D(0.5 * _ncols, 0.5 * _nrows, 0.5);
			}
			else
				return new System.Windows.Media.Media3D.Size3D(1, 1, 1);
		}

		private FrameworkElement3D CreateObjectFromTemplate(System.Windows.DataTemplate templ, System.Windows.Style style, RenderContext rc)
		{
			if (templ == null)
				return null;

			// If the template content is not a 3D element, the renderer's Symbol template is tried
			// once instead.
			FrameworkElement3D el = templ.LoadContent() as FrameworkElement3D;
			if (el == null)
			{
				// try once more from styler
				templ = Symbol as System.Windows.DataTemplate;
				if (templ != null)
					el = templ.LoadContent() as FrameworkElement3D;
			}

			if (el != null)
			{
              if (style != null)
					el.Style = style;
                  ((IPlotElement)el).Render(rc);
			}
			return el;
		}

		FrameworkElement3D[] IView3DRenderer.Generate(double dz)
		{
			Labels.Clear();
			int nser = _dataInfo.nser;
			int npts = _dataInfo.npts;

			if (nser == 0 || npts == 0)
				return null;

			List<FrameworkElement3D> res = new List<FrameworkElement3D>();

			int row = 0;
			int col = 0;
			// Relative height is clamped to the range 0 to 1.
			double h = this.Height;
			if (h < 0)
				h = 0;
			else if (h > 1)
				h = 1;

			double r = 0.5 * this.Radius;
			double o = this.Offset;
			double sstart = 0;
			SweepDirection dir = SweepDirection.Clockwise;
			DorviRo c1 = this.Chart;
			if (c1 != null)
			{
				sstart = PieOptions.GetStartingAngle(c1);
				dir = PieOptions.GetDirection(c1);
			}
			for (int iser = 0; iser < nser; iser++)
			{
				System.Windows.Media.Media3D.Point3D pos = new System.Windows.Media.Media3D.Point3D(col - 0.5 * _ncols + 0.5, row - 0.5 * _nrows + 0.5, dz);
				IDataSeriesInfo si = this.Series[iser];
				DataSeries ds = si as DataSeries;
				double sum = _dataInfo.SumsAbs[iser];
				double[,] vals = si.GetValues();

				// Slice angles are in degrees and begin at the negated starting angle.
				double a = -sstart;

				// A positive Offset shrinks the radius by that fraction and halves the
				// displacement, e.g. Radius 1 and Offset 0.2 give r = 0.4 and o = 0.1.
				if (o > 0)
				{
					// reduce radius if offset is set
					r = 0.5 * this.Radius * (1 - o);
					o = Offset * 0.5;
				}

				int nval = vals != null ? vals.GetLength(1) : 0;

				Rect3D rect = Rect3D.Empty;

				for (int i = 0; i < nval; i++)
				{
					double v = vals[0, i];
					// NaN and zero values make no slice and do not advance the angle.
					if (double.IsNaN(v) || v == 0)
						continue;

					ShapeStyle ss = StyleGen.GetStyle(i);

					// The sweep is the value's share of the series' absolute sum, e.g. 25 of 100
					// gives 90 degrees, which becomes -90 for clockwise direction.
					double sweep = Math.Abs(v) / sum * 360;
					if (sweep == 0)
						continue;

					if (dir == SweepDirection.Clockwise)
						sweep = -sweep;

					System.Windows.Media.Media3D.Point3D center = pos;
					if (o > 0)
					{
						// The slice centre moves by o along the bisector of its sweep; the
						// constant converts degrees to radians.
						center.X += o * Math.Cos(0.017453292519943295 * (a + 0.5 * sweep));
						center.Y += o * Math.Sin(0.017453292519943295 * (a + 0.5 * sweep));
					}

					PieRenderContext rc = new PieRenderContext();
					rc.PieInfo = new PieInfo(new Point(center.X, center.Y), r, r, InnerRadius, a, sweep, h, 0);

					// symbol - restore default one, probably calculated by styler
					FrameworkElement3D fe3d = CreateObjectFromTemplate(Symbol as System.Windows.DataTemplate, ds.SymbolStyle, rc);
					if (fe3d != null)
					{
            // Collects the bounds of every slice so the series label can be placed over the whole
            // pie.
            rect.Union(fe3d.Model.Bounds);
						fe3d.SetShape(ss);
						fe3d.DataSeries = si;
						fe3d.DataIndex = i;
						DataPoint dp = ds.CreateDataPoint(iser, i);
						fe3d.DataPoint = dp;
						if (ds.PointLabelTemplate != null)
						{
							Visual vs = ds.PointLabelTemplate.LoadContent() as Visual;
							((FrameworkElement)vs).DataContext = dp;
							fe3d.Label = vs;
							fe3d.Name = ds.GetElementName(iser, i);
						}


						// Elements of series that are not Visible are built but not returned.
						if (ds.Visibility == System.Windows.Visibility.Visible)
						{
							AttachTooltip(ds, fe3d);
							res.Add(fe3d);
						}
					}
					// The angle advances even when no element was created, so the following slices
					// keep their places.
					a += sweep;
				}

				// Pies fill the grid row by row.
				col++;
				if (col >= _ncols)
				{
					col = 0;
					row++;
				}

				// A label template set on the chart is used when it yields a UIElement; otherwise
				// a TextBlock with the series label and the control's font is used.
				if (!string.IsNullOrEmpty(ds.Label))
				{
					DataTemplate ltr = null;
					if (this.Chart != null)
						ltr = PieOptions.GetSeriesLabelTemplate(this.Chart);
					UIElement lbl = null;
					if (ltr != null)
					{
						lbl = ltr.LoadContent() as UIElement;
						FrameworkElement fe = lbl as FrameworkElement;
						if (fe != null)
							fe.DataContext = ds;
					}
					if (lbl == null)
					{
						TextBlock tb = new TextBlock();
						tb.Text = ds.Label;
						IRenderer iren = this;
						Control ctl = iren.Visual as Control;
						if (ctl != null)
						{
							tb.FontFamily = ctl.FontFamily;
							tb.FontSize = ctl.FontSize;
							tb.FontStretch = ctl.FontStretch;
							tb.FontStyle = ctl.FontStyle;
							tb.FontWeight = ctl.FontWeight;
						}
						lbl = tb;
					}
					Labels.Add(lbl, rect);
				}
			}
			return res.ToArray();
		}
		#endregion


		internal override void AdjustAxisInternal(IAxis ax, double delta)
		{
		}

		#region private helping classes

		IChartViewportSettings IView3DRenderer.GetViewportSettings()
		{
			return new PieViewPort();
		}

		class PieViewPort : IChartViewportSettings
		{
			#region IChartViewportSettings Members

			public bool ShowPlanes
			{
				get { return false; }
			}

			public System.Windows.Media.Media3D.Camera Camera
			{
				get 
				{
                    // A new camera is built on each read, placed at (0,-5,5) and aimed at the
                    // origin.
                    var cam = new PerspectiveCamera();
                    cam.Position = new Point3D(0, -5, 5);
					cam.LookDirection = new Point3D(0, 0, 0) - cam.Position;
					cam.FieldOfView = 45;
					return cam;
				}
			}
			#endregion
		}

		#endregion
	}
}
