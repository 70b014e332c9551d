/*
 * Holds a grid of heights (ZData) with optional per-point contour values and turns it into
 * triangles for a 3D surface chart. Changing ZData, ContourData, Start or Step recomputes the
 * cached data limits exposed through DataMin and DataMax. When the view renders the series,
 * Tesselate splits each grid cell into two Triangle3D elements and ranks them for depth from the
 * view's far-corner index; the internal collection holding them does the rendering. RenderFloor
 * and RenderCeil instead tessellate into a fresh list and flatten the triangles onto the bottom or
 * top Z plane.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel;

namespace C1.WPF.SpreadSheet.DorviRo3D
{
	/// <summary>
	/// Grid rows (dimension 0) run along X from Start.X in steps of Step.X; columns (dimension 1)
	/// run along Y from Start.Y in steps of Step.Y.
	/// </summary>
	public class GridDataSeries : DependencyObject, IElement3D
	{
		#region Fields (14) 

		public static readonly DependencyProperty BackFillProperty = DependencyProperty.Register("BackFill", typeof(Brush), typeof(GridDataSeries), new PropertyMetadata(null));
		public static readonly DependencyProperty BackStrokeProperty = DependencyProperty.Register("BackStroke", typeof(Brush), typeof(GridDataSeries), new PropertyMetadata(null));
		public static readonly DependencyProperty ContourDataProperty = DependencyProperty.Register("ContourData", typeof(double[,]), typeof(GridDataSeries), new PropertyMetadata(null, OnContourDataChanged));
		public static readonly DependencyProperty FillProperty = DependencyProperty.Register("Fill", typeof(Brush), typeof(GridDataSeries), new PropertyMetadata(null));
		public static readonly DependencyProperty StepProperty = DependencyProperty.Register("Step", typeof(Point), typeof(GridDataSeries), new PropertyMetadata(new Point(1, 1), OnStepChanged));
		public static readonly DependencyProperty StrokeProperty = DependencyProperty.Register("Stroke", typeof(Brush), typeof(GridDataSeries), new PropertyMetadata(null));
		public static readonly DependencyProperty StartProperty = DependencyProperty.Register("Start", typeof(Point), typeof(GridDataSeries), new PropertyMetadata(new Point(), OnStartChanged));
		/// <summary>
		/// Identifies the <see cref="ZData"/> dependency property
		/// </summary>
		public static readonly DependencyProperty ZDataProperty = DependencyProperty.Register("ZData", typeof(double[,]), typeof(GridDataSeries), new PropertyMetadata(null, OnZDataChanged));
		/// <summary>
		/// Triangles from the most recent Render call, cleared and refilled on each call.
		/// </summary>
		private Element3DCollection _elements = new Element3DCollection();
		/// <summary>
		/// Refreshed from the view's render options each time Tesselate runs with non-null ZData.
		/// </summary>
		internal double[] _contourLevels = null;
		internal IValueToBrush _valueConverter = null;
		internal Chart3DType _charttype = Chart3DType.Surface;
		internal SurfaceMeshAppearance _mesh = SurfaceMeshAppearance.XY;
		internal DorviRo3D _chart = null;

		/// <summary>
		/// Cached data bounds: X and Y come from Start, Step and the ZData size, Z from the finite
		/// ZData values, and the fourth component from the contour values.
		/// </summary>
		private Point4D _min;
		private Point4D _max;
		#endregion Fields 

		#region Constructors (1) 

		/// <summary>
		/// The default brushes are frozen, so they are read-only from here on.
		/// </summary>
		public GridDataSeries()
		{
			Fill = new SolidColorBrush(Color.FromArgb(255, 250, 250, 250));
			Fill.Freeze();

			BackFill = new SolidColorBrush(Color.FromArgb(255, 180, 180, 180));
			BackFill.Freeze();

			Stroke = Brushes.LightGray;
			BackStroke = Brushes.DarkGray;
		}

		#endregion Constructors 

		#region Properties (14)

		[TypeConverter(typeof(Array2DConverter))]
		public double[,] ZData
		{
			get { return (double[,])GetValue(ZDataProperty); }
			set { SetValue(ZDataProperty, value); }
		}
		/// <summary>
		/// The Z update ends by recomputing the contour limits, because contour data falls back to
		/// ZData.
		/// </summary>
		static void OnZDataChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			GridDataSeries series = (GridDataSeries)obj;
			series.UpdateXLimits();
			series.UpdateYLimits();
			series.UpdateZLimits();
		}

		public double[,] ContourData
		{
			get { return (double[,])GetValue(ContourDataProperty); }
			set { SetValue(ContourDataProperty, value); }
		}
		/// <summary>
		/// Only the contour bounds depend on ContourData.
		/// </summary>
		static void OnContourDataChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			GridDataSeries series = (GridDataSeries)obj;
			series.UpdateContourLimits();
		}

		public Point Start
		{
			get { return (Point)GetValue(StartProperty); }
			set { SetValue(StartProperty, value); }
		}
		/// <summary>
		/// Start and Step only move the X and Y limits.
		/// </summary>
		static void OnStartChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			GridDataSeries series = (GridDataSeries)obj;
			series.UpdateXLimits();
			series.UpdateYLimits();
		}

		public Point Step
		{
			get { return (Point)GetValue(StepProperty); }
			set { SetValue(StepProperty, value); }
		}
		static void OnStepChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			GridDataSeries series = (GridDataSeries)obj;
			series.UpdateXLimits();
			series.UpdateYLimits();
		}
		/// <summary>
		/// Gets or sets the <see cref="Brush"/> that specifies how the series is painted.
		/// </summary>
		public Brush Fill
		{
			get { return (Brush)GetValue(FillProperty); }
			set { SetValue(FillProperty, value); }
		}
		/// <summary>
		/// Gets or sets the <see cref="Brush"/> that specifies how the backside of the series is painted.
		/// </summary>
		public Brush BackFill
		{
			get { return (Brush)GetValue(BackFillProperty); }
			set { SetValue(BackFillProperty, value); }
		}
		/// <summary>
		/// Gets or sets the <see cref="Brush"/> that specifies how the entities in the series are outlined.
		/// </summary>
		public Brush Stroke
		{
			get { return (Brush)GetValue(StrokeProperty); }
			set { SetValue(StrokeProperty, value); }
		}
		/// <summary>
		/// Gets or sets the <see cref="Brush"/> that specifies how the entities in the backside series are outlined.
		/// </summary>
		public Brush BackStroke
		{
			get { return (Brush)GetValue(BackStrokeProperty); }
			set { SetValue(BackStrokeProperty, value); }
		}
		#endregion Properties 

		#region Internal zdata property for markup (1) 

		/// <summary>
		/// Text form of ZData, round-tripped through Array2DConverter; text that parses to no
		/// values sets ZData to null.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public string ZDataString
		{
			get { return Array2DConverter.ToString(ZData); }
			set { ZData = Array2DConverter.ToArray(value); }
		}
		#endregion 


		#region Methods (9) 

		// Private Methods (5) 

        private void Tesselate(IView3D view, IList<IElement3D> elements)
        {
			// With no target list, the internal collection is emptied and refilled, which is the
			// path Render uses. RenderFloor and RenderCeil pass their own list, so _elements is
			// left untouched. Nothing is added when ZData is null, and a grid with only one row or
			// one column has no cells.
			if (elements == null)
			{
				_elements.Children.Clear(); 
				elements = _elements.Children;
			}
			if (ZData != null)
            {
                // Has the same shape as ZData, because GetContourData returns ZData whenever the
                // shapes differ.
                double[,] contourData = GetContourData();
                this._valueConverter = view.RenderOptions["ColorValues"] as ColorValues;
				this._contourLevels = view.RenderOptions["ContourLevels"] as double[];
                this._charttype = (Chart3DType)view.RenderOptions["ChartType"];
				this._mesh = (SurfaceMeshAppearance)view.RenderOptions["SurfaceMeshAppearance"];
				int farIndex = view.FarIndex;
				int farIndex2 = view.FarIndex2;

                int numRows = ZData.GetLength(0);
                int numCols = ZData.GetLength(1);

                // Cell (i, j) spans grid points (i, j), (i+1, j), (i+1, j+1) and (i, j+1), which
                // are corners z1 to z4 in that order.
                for (int i = 0; i < numRows - 1; i++)
				{
					for (int j = 0; j < numCols - 1; j++)
					{
						double zx = 0;
						// Gives each cell a distinct rank, which becomes its triangles' ZIndex;
						// the far-corner index picks the direction in which ranks grow along rows
						// and columns. With 3 rows and 4 columns, cell (0, 0) gets 2*4+4-0-1 = 11
						// for farIndex 0 or 1, and 0 for farIndex 6 or 7. Any other farIndex
						// leaves every rank at 0.
						switch (farIndex)
						{
							case 0:
							case 1:
								zx = (numRows - i - 1) * numCols + numCols - j - 1;
								break;
							case 2:
							case 3:
								zx = (numRows - i - 1) * numCols + j;
								break;
							case 4:
							case 5:
								zx = i * numCols + numCols - j - 1;
								break;
							case 6:
							case 7:
								zx = i * numCols + j;
								break;
						}

						// Both triangles start with the cell's rank; the switch below adds 0.01 to
						// one of them, ordering the pair within the cell without reaching the next
						// cell's rank.
						double zTriangle1 = zx;
						double zTriangle2 = zx;

						// Cell corners in chart units; with Start (0, 0) and Step (2, 1), cell (1,
						// 3) spans x 2 to 4 and y 3 to 4.
						double x1 = Start.X + i * Step.X;
						double x2 = x1 + Step.X;
						double y1 = Start.Y + j * Step.Y;
						double y2 = y1 + Step.Y;

						double z1 = ZData[i, j];
						double z2 = ZData[i + 1, j];
						double z3 = ZData[i + 1, j + 1];
						double z4 = ZData[i, j + 1];

						double c1 = contourData[i, j];
						double c2 = contourData[i + 1, j];
						double c3 = contourData[i + 1, j + 1];
						double c4 = contourData[i, j + 1];

						// Mean contour value of the four corners, passed to both triangles as
						// ZCommon.
						double common = 0.25 * (c1 + c2 + c3 + c4);

						Brush fill = null, backfill = null;

						// Only the Surface and SurfaceContour chart types get the series fills;
						// other types leave the fills null but still set the strokes.
						if (_charttype == Chart3DType.Surface || _charttype == Chart3DType.SurfaceContour)
						{
							fill = Fill;
							backfill = BackFill;
						}

						// Splits the cell along the diagonal whose two ends differ less in height:
						// corners 1-3 here and corners 2-4 in the else branch. On a tie, the 1-3
						// diagonal is used.
						if (Math.Abs(z1 - z3) <= Math.Abs(z2 - z4))
						{
							// FV == FL || FS == FI4 
							switch (farIndex)
							{
								// Which triangle is raised depends on farIndex and, for farIndex
								// 0, 1, 6 and 7, also on farIndex2; any other farIndex2 leaves
								// both triangles at the same rank and only writes a debug message.
								case 0:
								case 6:
									if (farIndex2 == 4)
										zTriangle1 += .01;
									else if (farIndex2 == 2)
										zTriangle2 += .01;
									else
										System.Diagnostics.Debug.WriteLine("Wrong position");
									break;
								case 1:
								case 7:
									if (farIndex2 == 5)
										zTriangle1 += .01;
									else if (farIndex2 == 3)
										zTriangle2 += .01;
									else
										System.Diagnostics.Debug.WriteLine("Wrong position");
									break;
								case 2:
									zTriangle2 += .01;
									break;
								case 4:
									zTriangle1 += .01;
									break;
								case 3:
									zTriangle2 += .01;
									break;
								case 5:
									zTriangle1 += .01;
									break;
							}

							// triangle1 1 2 3
							if (IsValidNumber(z1) && IsValidNumber(z2) && IsValidNumber(z3))
							{
								// A triangle with a NaN or infinite corner height is skipped,
								// leaving a hole in the surface. Each Point4D carries x, y, height
								// and contour value.
								elements.Add(new Triangle3D()
								{
									Point1 = new Point4D(x1, y1, z1, c1),
									Point2 = new Point4D(x2, y1, z2, c2),
									Point3 = new Point4D(x2, y2, z3, c3),

									// colors
									Fill = fill,
									BackFill = backfill,
									Stroke = this.Stroke,
									BackStroke = this.BackStroke,

									// depth
									ZIndex = zTriangle1,
									ZCommon = common,

									// this series
									DataSeries = this
								});
							}

							// triangle2 3 4 1
							if (IsValidNumber(z3) && IsValidNumber(z4) && IsValidNumber(z1))
							{
								elements.Add(new Triangle3D()
								{
									Point1 = new Point4D(x2, y2, z3, c3),
									Point2 = new Point4D(x1, y2, z4, c4),
									Point3 = new Point4D(x1, y1, z1, c1),

									// colors
									Fill = fill,
									BackFill = backfill,
									Stroke = this.Stroke,
									BackStroke = this.BackStroke,

									// depth
									ZIndex = zTriangle2,
									ZCommon = common,

									// this series
									DataSeries = this
								});
							}
						}
						else
						{
							// FV == FJ || FS == FI2 
							switch (farIndex)
							{
								// Same tie-break for the 2-4 split, with the farIndex2 check
								// applied to farIndex 2 to 5 instead.
								case 2:
								case 4:
									if (farIndex2 == 0)
										zTriangle1 += .01;
									else if (farIndex2 == 6)
										zTriangle2 += .01;
									else
										System.Diagnostics.Debug.WriteLine("Wrong position");
									break;
								case 3:
								case 5:
									if (farIndex2 == 1)
										zTriangle1 += .01;
									else if (farIndex2 == 7)
										zTriangle2 += .01;
									else
										System.Diagnostics.Debug.WriteLine("Wrong position");
									break;
								case 0:
									zTriangle1 += .01;
									break;
								case 6:
									zTriangle2 += .01;
									break;
								case 1:
									zTriangle1 += .01;
									break;
								case 7:
									zTriangle2 += .01;
									break;
							}

							// triangle1 4 1 2
							if (IsValidNumber(z4) && IsValidNumber(z1) && IsValidNumber(z2))
							{
								elements.Add(new Triangle3D()
								{
									Point1 = new Point4D(x1, y2, z4, c4),
									Point2 = new Point4D(x1, y1, z1, c1),
									Point3 = new Point4D(x2, y1, z2, c2),

									// colors
									Fill = fill,
									BackFill = backfill,
									Stroke = this.Stroke,
									BackStroke = this.BackStroke,

									// depth
									ZIndex = zTriangle1,
									ZCommon = common,

									// this series
									DataSeries = this
								});
							}
							// triangle2 2 3 4
							if (IsValidNumber(z2) && IsValidNumber(z3) && IsValidNumber(z4))
							{
								elements.Add(new Triangle3D()
								{
									Point1 = new Point4D(x2, y1, z2, c2),
									Point2 = new Point4D(x2, y2, z3, c3),
									Point3 = new Point4D(x1, y2, z4, c4),

									// colors
									Fill = fill,
									BackFill = backfill,
									Stroke = this.Stroke,
									BackStroke = this.BackStroke,

									// depth
									ZIndex = zTriangle2,
									ZCommon = common,

									// this series
									DataSeries = this
								});
							}
						}
					}
                }
            }            
        }

        #region IElement3D Members (1) 

        /// <summary>
        /// Tessellates afresh on every render, then lets the internal collection produce the
        /// projections.
        /// </summary>
        IList<Element3DProjection> IElement3D.Render(IView3D view)
        {
			Tesselate(view, null);
			return ((IElement3D)_elements).Render(view);
		}

		#endregion 


        /// <summary>
        /// Tessellates into a private list, then flattens each triangle onto the view's lowest Z
        /// and removes its fills and strokes, so only the contour or zone drawing chosen by
        /// appearance shows. Zone maps to SurfaceZone, ZoneContour maps to SurfaceZoneContour, and
        /// any other appearance maps to SurfaceContour.
        /// </summary>
        internal void RenderFloor(IView3D view, UIElementCollection children, PlaneAppearance appearance)
        {
			List<IElement3D> triangles = new List<IElement3D>();

			Tesselate(view, triangles);

            int farIndex = view.FarIndex;
            // For odd far indices the floor elements are inserted at the front of children, behind
            // what is already there; otherwise they are appended on top. Inserting at 0 also
            // reverses their own order.
            bool zplaneOnBottom = farIndex % 2 == 1;
            Chart3DType type = Chart3DType.SurfaceContour;
            if (appearance == PlaneAppearance.Zone)
                type = Chart3DType.SurfaceZone;
            else if (appearance == PlaneAppearance.ZoneContour)
                type = Chart3DType.SurfaceZoneContour;
			int count = triangles.Count;
			for (int i=0; i<count;i++)
			{
				// The cast holds because Tesselate only adds Triangle3D elements.
				Triangle3D triangle = (Triangle3D)triangles[i];
                triangle.ZPlane = view.Min.Z;
                triangle.Fill = triangle.BackFill = null;
				triangle.Stroke = triangle.BackStroke = null;

				IList<Element3DProjection> projections = triangle.Render(view, type);
				foreach (Element3DProjection projection in projections)
				{
					if (zplaneOnBottom)
						children.Insert(0, projection.RenderElement());
					else
						children.Add(projection.RenderElement());
				}
			}
        }

		/// <summary>
		/// Mirrors RenderFloor at the view's highest Z, with the parity test reversed so the
		/// ceiling goes behind for even far indices.
		/// </summary>
		internal void RenderCeil(IView3D view, UIElementCollection children, PlaneAppearance appearance)
		{
			List<IElement3D> triangles = new List<IElement3D>();

			Tesselate(view, triangles);

            int farIndex = view.FarIndex;
            bool zplaneOnBottom = farIndex % 2 == 0;

            int count = triangles.Count;
            Chart3DType type = Chart3DType.SurfaceContour;
            if (appearance == PlaneAppearance.Zone)
                type = Chart3DType.SurfaceZone;
            else if (appearance == PlaneAppearance.ZoneContour)
                type = Chart3DType.SurfaceZoneContour;
			for (int i = 0; i < count; i++)
			{
				Triangle3D triangle = (Triangle3D)triangles[i];
                triangle.ZPlane = view.Max.Z;
                triangle.Fill = triangle.BackFill = null;
				triangle.Stroke = triangle.BackStroke = null;

				IList<Element3DProjection> projections = triangle.Render(view,type);
				foreach (Element3DProjection projection in projections)
				{
					if (zplaneOnBottom)
						children.Insert(0, projection.RenderElement());
					else
						children.Add(projection.RenderElement());
				}
			}
		}

		private bool IsValidNumber(double value)
		{
			return !double.IsNaN(value) && !double.IsInfinity(value);
		}
		/// <summary>
		/// The Z limits fall back to 0 and 1 when ZData is null or holds no finite value.
		/// </summary>
		private void UpdateZLimits()
		{
			_min.Z = 0;
			_max.Z = 1;

            // The float extremes act as "nothing found" markers; only finite values are compared
            // against them.
            double min = float.MaxValue;
            double max = float.MinValue;

			if (ZData != null)
			{
				for (int i = 0; i < ZData.GetLength(0); i++)
					for (int j = 0; j < ZData.GetLength(1); j++)
                    {
                        double value = ZData[i, j];
                        if (IsValidNumber(value))
                        {
                            if (value < min)
                                min = ZData[i, j];
                            if (value > max)
                                max = ZData[i, j];
                        }
                    }
			}

            if (min != float.MaxValue)
                _min.Z = min;
            if (max != float.MinValue)
                _max.Z = max;
			
			UpdateContourLimits();
		}
		/// <summary>
		/// X spans dimension 0 of ZData: Start.X = 2, Step.X = 0.5 and 5 rows give X from 2 to 4.
		/// With no data, both ends equal Start.X.
		/// </summary>
		private void UpdateXLimits()
		{
			_min.X = _max.X = Start.X;

			if (ZData != null)
			{
				int numCols = ZData.GetLength(0);
				_max.X += (numCols - 1) * Step.X;
			}
		}
		/// <summary>
		/// Y spans dimension 1 of ZData in the same way, using Start.Y and Step.Y.
		/// </summary>
		private void UpdateYLimits()
		{
			_min.Y = _max.Y = Start.Y;

			if (ZData != null)
			{
				int numRows = ZData.GetLength(1);
				_max.Y += (numRows - 1) * Step.Y;
			}
		}

		/// <summary>
		/// Unlike the Z limits, the contour bounds keep their previous values when no finite
		/// contour value is found.
		/// </summary>
		private void UpdateContourLimits()
		{
            double min = float.MaxValue;
            double max = float.MinValue;

			double[,] contourData = GetContourData();

			if (contourData != null)
			{
				for (int i = 0; i < contourData.GetLength(0); i++)
					for (int j = 0; j < contourData.GetLength(1); j++)
                    {
                        double value = contourData[i, j];
                        if (IsValidNumber(value))
                        {
                            if (value < min)
                                min = contourData[i, j];
                            if (value > max)
                                max = contourData[i, j];
                        }
                    }
			}

            if (min != float.MaxValue)
                _min._c = min;
            if (max != float.MinValue)
                _max._c = max;
		}
		#region Internal Methods (2)

		#region Internal Properties (2)

		internal Point4D DataMin { get { return _min; } }
		internal Point4D DataMax { get { return _max; } }

		#endregion Internal Properties

		/// <summary>
		/// Uses ContourData only when it exactly matches ZData's shape; otherwise returns ZData,
		/// which may be null.
		/// </summary>
		internal double[,] GetContourData()
		{
			if (ContourData != null)
			{
				if (ZData != null)
					if (ContourData.GetLength(0) == ZData.GetLength(0) && ContourData.GetLength(1) == ZData.GetLength(1))
						return ContourData;
			}
			return ZData;
		}

		#endregion Internal Methods 

		#endregion Methods 
	}
}
