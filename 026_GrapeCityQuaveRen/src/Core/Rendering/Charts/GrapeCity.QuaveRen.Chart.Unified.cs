using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Draw;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using System;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	// Stripe (column, bar) plot base class.
	internal class DefaultChartDataRenderer : BarChartBase
	{
		public DefaultChartDataRenderer()
		{
		}

		public DefaultChartDataRenderer(float barGapPct)
			: base(barGapPct)
		{
		}

		public override bool ClippingRequired
		{
			get
			{
				return true;
			}
		}

		protected override void DrawBarShape(SeriesView2 sv, int seriesNo, int pointIndex, out ChartShape shape, out PointF markerPointOut)
		{
			var seriesStyle = sv.Point[pointIndex].SeriesStyle as ShapeSeriesStyle;
			if (seriesStyle != null)
			{
				RectangleF rcBar = RectangleF.Empty;
				PointF markerPoint = PointF.Empty;
				// The result is used only to decide on a border; the fill is still drawn for bars
				// flagged not visible.
				var visible = ComputeBarBounds(sv, seriesNo, pointIndex, ref rcBar, ref markerPoint);

				var borderLine = visible && seriesStyle != null && !GeometryUtils.LineIsNullOrInvisible(seriesStyle.BorderLine) ? seriesStyle.BorderLine : null;

				Backdrop2 bsd = null;
				// Backdrop is fitted only for positive height, so a zero-height bar never gets a
				// degenerate gradient rectangle.
				if (seriesStyle != null && seriesStyle.Backdrop != null && rcBar.Height > 0)
				{
					bsd = seriesStyle.Backdrop.GraphicsBackdrop;
					bsd.IsLocked = true;
					bsd.FitToRectangle(rcBar);
				}
				if (bsd != null || borderLine != null)
				{
					shape = new RectangleShape2(borderLine, bsd, rcBar);
					markerPointOut = markerPoint;
					return;
				}
				shape = null;
				markerPointOut = PointF.Empty;
			}
			else
			{
				shape = null;
				markerPointOut = PointF.Empty;
			}
		}
	}

	// Stripe (column, bar) plot drawn with 3D shapes.
	internal sealed class DefaultChart3DDataRenderer : BarChartBase
	{
		public DefaultChart3DDataRenderer()
		{
		}

		public DefaultChart3DDataRenderer(float barGapPct)
			: base(barGapPct)
		{
		}

		// plane is XOY
		protected override void DrawBarShape(SeriesView2 sv, int seriesNo, int pointIndex, out ChartShape shape, out PointF markerPointOut)
		{
			var seriesStyle = sv.Point[pointIndex].SeriesStyle as ShapeSeriesStyle;
			if (seriesStyle != null)
			{
				RectangleF rcBar = RectangleF.Empty;
				PointF markerPoint = PointF.Empty;
				var visible = ComputeBarBounds(sv, seriesNo, pointIndex, ref rcBar, ref markerPoint);

				var borderLine = visible && seriesStyle != null && !GeometryUtils.LineIsNullOrInvisible(seriesStyle.BorderLine) ? seriesStyle.BorderLine : null;

				Backdrop2 backdrop = null;
				if (seriesStyle != null && seriesStyle.Backdrop != null && rcBar.Height > 0)
				{
					backdrop = seriesStyle.Backdrop.GraphicsBackdrop;
					backdrop.IsLocked = true;
				}
				// With nothing to draw, or no room across the bar, the marker slot is still filled
				// with an empty point so marker order stays aligned.
				if (backdrop == null && borderLine == null || barUnitWidth < float.Epsilon)
				{
					PlaceMarker(seriesNo, pointIndex - firstPointIndex, PointF.Empty); // In case series are not displayed markers can be overlapped.
					shape = null;
					markerPointOut = PointF.Empty;
					return;
				}

				var series = seriesStyle as BarSeriesStyle;
				// Bar is a standard shape,
				if (IsSimpleBar(series))
				{
					float depthPct = 100;
					if (series != null)
						depthPct = series.DepthPct;
					var pshape = new Box3D(borderLine, backdrop, rcBar);
					// Depth follows the already gap-reduced width; for example width 30 at
					// DepthPct 50 gives depth 15, offset 7.5 to centre it.
					pshape.Depth = rcBar.Width * depthPct / 100.0f; // BarWidth will be already diminished by BarGap; depth is only percent of width.
					pshape.OffsetZ = pshape.Depth / 2.0f; // shape centered on bar width center
					shape = pshape;
					// Get marker place.
					markerPointOut = markerPoint;
					return;
				}

				// Pyramid and Custom use the polygon shape; Cone and any other non-bar type use
				// the cone shape.
				switch (series.BarType)
				{
					case BarStyle.Pyramid:
					case BarStyle.Custom:
						shape = CreatePyramidShape(series, rcBar, backdrop, borderLine);
						break;
					default:
						shape = CreateConeShape(series, rcBar, backdrop, borderLine);
						break;
				}
				// Get marker place.
				markerPointOut = markerPoint;
			}
			else
			{
				PlaceMarker(seriesNo, pointIndex - firstPointIndex, PointF.Empty);
				shape = null;
				markerPointOut = PointF.Empty;
			}
		}

		// Pyramid draw.
		private ChartShape CreatePyramidShape(BarSeriesStyle seriesStyle, RectangleF rcBar, Backdrop2 backdrop, StrokeStyle line)
		{
			var pshape = new PyramidShape(line, backdrop, rcBar);
			int vertices;
			float angle;
			if (seriesStyle.BarType == BarStyle.Custom)
			{
				vertices = seriesStyle.VertexNumber;
				angle = seriesStyle.RotationAngle;
			}
			else
			{
				// Stock pyramids are four-sided and turned 45 degrees so a face points at the
				// viewer.
				vertices = 4;
				angle = 45;
			}

			pshape.TopRadiusFactor = GetTopRadiusFactor(seriesStyle);
			pshape.Depth = seriesStyle.DepthPct / 100.0f;
			pshape.VertexCount = vertices;
			// Degrees to radians: 45 gives about 0.785.
			pshape.RotationAngle = (float)Math.PI * angle / 180;
			return pshape;
		}

		// Cone draw.
		private ChartShape CreateConeShape(BarSeriesStyle seriesStyle, RectangleF rcBar, Backdrop2 backdrop, StrokeStyle line)
		{
			var pshape = new Cone3D2(line, backdrop, rcBar);
			pshape.TopRadiusFactor = GetTopRadiusFactor(seriesStyle);
			pshape.Depth = seriesStyle.DepthPct / 100.0f;
			return pshape;
		}

		private static float GetTopRadiusFactor(BarSeriesStyle seriesStyle)
		{
			// Top radius as a fraction of base: 0 makes a point, 1 a straight prism; BarTopPer 25
			// gives 0.25.
			switch (seriesStyle.BarType)
			{
				case BarStyle.Pyramid:
					return 0;
				case BarStyle.Cone:
				case BarStyle.Custom:
					return seriesStyle.BarTopPer/100.0f;
				default:
					return 1;
			}
		}

		// We consider that simple bars to be Bar or null.
		private static bool IsSimpleBar(BarSeriesStyle seriesStyle)
		{
			return seriesStyle == null || seriesStyle.BarType == BarStyle.Bar;
		}
	}

	// Base plot class for bar and span.
	internal abstract class BarChartBase : ChartSeriesBase2, BarDataRenderer
	{
		// The index of the first visible point.
		protected int firstPointIndex;
		// The number of points.
		protected int pointCount;
		// The number of series.
		protected int visibleSeriesCount;
		// Width in units across which column will be drawn in units.
		protected float barUnitWidth;
		// Distance between origin and column in units.
		protected float barOffset;
		// Specifies the width of the series points.
		private float pointWidth;
		// Unit back from cell center for start origin drawing.
		protected float cellOffset;
		// Number of the first series drawn by this plot.
		private int initSeriesNo;
		// Additional series counted in the bar width, pushed for non-bar plots.
		private int additionalSeriesCount;

		protected abstract void DrawBarShape(SeriesView2 sv, int seriesNo, int pointIndex, out ChartShape shape, out PointF markerPoint);

		public int InitSeriesNo
		{
			get
			{
				return initSeriesNo;
			}
			set
			{
				initSeriesNo = value;
			}
		}

		public int AdditionalSeriesCount
		{
			get
			{
				return additionalSeriesCount;
			}
			set
			{
				additionalSeriesCount = value;
			}
		}

		protected BarChartBase()
			: this(0.55f)
		{
		}

		/// <summary>
		/// NaN means no hole value is set; getHoleValue then falls back to the Y axis minimum.
		/// </summary>
		public double HoleValue=double.NaN;
		protected BarChartBase(float pointWidth)
		{
			this.pointWidth = pointWidth;
		}

		// Draws the bar series.
		public override void Draw(ProjectedDeviceBase device)
		{
			CalculateLayout(device);
			// CalculateLayout may return early without resetting pointCount, so an empty layer can
			// leave an earlier count in place.
			if (pointCount == 0 || visibleSeriesCount == 0)
				return;

			// Get shapes and their markers.
			var shapeInfos = new List<ShapeItem>();
			// Draw the shapes and markers.
			var svs = (from sv in GetFilteredSeriesColl().Cast<SeriesView2>()
					   where sv.Series != null
					   where sv.Series.Count > 0
					   select sv);
			int seriesCount = this.InitSeriesNo; // Series numbering starts at InitSeriesNo.
			foreach (var sv in svs)
			{
				// Create up to vnnb number of bars.
				int vnnb = Math.Min(sv.Series.Count - firstPointIndex, pointCount);
				for (int j = 0; j < vnnb; j++)
				{
					int pnt = j + firstPointIndex;
					if (!sv.Series.IsNull(pnt))
					{
						// Get shape.
						ChartShape shape;
						PointF markerPoint;
						DrawBarShape(sv, seriesCount, pnt, out shape, out markerPoint);

						// Save markers for future placement.
						PlaceMarker(seriesCount - this.InitSeriesNo, j, markerPoint); // We should write markers in the correct order.

						// Shape can be null because of low value.
						if (shape != null)
							shapeInfos.Add(new ShapeItem(shape, sv, pnt, markerPoint));
					}
				}
				// The number advances only for series that passed the filter, so empty series do
				// not take a bar slot.
				seriesCount++;
			}
			// Sort shapes horizontally.
			var swapXY = Layer.AxisX.AxisDirection == AxisDirection.Y;
			shapeInfos.Sort(new ShapeItem.Comparer(device.GetObserverPoint(), swapXY));
			// Perform actual drawing.
			foreach (var info in shapeInfos)
			{
				using (new DrawingScope(info.SeriesView.ControlMouseHandler, device, info.ItemIndex))
				{
					device.Draw(info.Shape);
				}
			}
			// Markers are drawn after all shapes so no bar covers them.
			DrawMarkers(device, Layer);
		}

		#region Legend.

		// Creates legend items - shape marker. description text is a name of the series - shape points were generated from.
		public override LegendItem4[] CreateLegendItems(SeriesView2 seriesView)
		{
			return CreateSeriesLegendItems(seriesView, GrapeCity.QuaveRen.Rendering.Components.Chart.Items.StdLegendMarkers.Bar);
		}

		#endregion

		// Gets the series index for the specified value kind.
		// -1 if can not.
		public override int SeriesIndex(SeriesIndexes idx)
		{
			var seriesNo = -1;
			switch (idx)
			{
				case SeriesIndexes.Count:
					seriesNo = 1;
					break;
				case SeriesIndexes.Value:
				case SeriesIndexes.YValue: // 2D.
					seriesNo = 0;
					break;
			}
			return seriesNo;
		}

		protected virtual void CalculateLayout(ProjectedDeviceBase device)
		{
			int firstPtr = 0;
			int vg = 0;

			// Count visible series.
			visibleSeriesCount = 0;
			foreach (SeriesView2 sv in Layer.SeriesViews)
				if (sv.Visible)
				{
					++visibleSeriesCount;
					vg = Math.Max(vg, sv.Series.Count);
				}
			if (visibleSeriesCount == 0)
				return; // Non shaped plot.

			// Narrows the range to the points visible on the X axis; vg comes in as the longest
			// visible series length.
			IndexedSeriesChart.GetVisiblePointRange(ref firstPtr, ref vg, Layer.AxisX);
			if (vg <= 0)
				return;
			firstPointIndex = firstPtr;
			pointCount = vg;

			// Width in logical units across which column will be drawn.
			float cellWidth = Layer.AxisX.CellWidth;
			// Each cell's PointWidth share is split among the series; for example cell 100,
			// PointWidth 0.55 and 2 series give 27.5 per bar.
			barUnitWidth = cellWidth * PointWidth / (visibleSeriesCount + AdditionalSeriesCount);
			// Unit back from cell center for start width drawing.
			cellOffset = cellWidth * (1.0f - PointWidth) / 2.0f;
		}

		public int SeriesCount
		{
			get { return Layer.SeriesViews.Cast<SeriesView2>().Count(sv => sv.Visible); }
		}

		public static double getHoleValue(double propHoleValue, ChartAxis2 axisX, ChartAxis2 axisY)
		{
			if (Double.IsNaN (propHoleValue))
				return axisY.Min;
			else
				return propHoleValue;
		}

		protected virtual bool ComputeBarBounds(SeriesView2 sv, int seriesNo, int pointIndex, ref RectangleF rcBar, ref PointF markerPoint)
		{
			SeriesDataAdapter series = sv.Series;
			// The bar runs from the axis hole value to the point value; they are swapped so the
			// rectangle height is never negative.
			float ytValue0 = this.Layer.AxisY.ToWorldFromValue (this.Layer.AxisY.HoleValue);
		    float ytValue1 = this.Layer.AxisY.ToWorldFromValue (series[pointIndex]);

		    bool dwn = ytValue0 > ytValue1;
		    if   (dwn)
		    {
		      float tmp = ytValue0;
		      ytValue0 = ytValue1;
		      ytValue1 = tmp;
		    }

			float x1, x2;
		    this.Layer.AxisX.GetPointBounds(pointIndex, out x1, out x2);
		    // Bars of one category sit side by side, shifted by series number times bar width.
		    rcBar = new RectangleF(x1 + this.barUnitWidth * seriesNo + this.cellOffset, ytValue0, this.barUnitWidth, ytValue1 - ytValue0);

			// Correct width for case views beyond the last rectangle.
			var dx = this.Layer.AxisX.WorldX1 - rcBar.Left;
			// Trims the bar at both ends of the axis so it never spans outside the plot area.
			if (dx > 0)
			{
				rcBar.X += dx;
				rcBar.Width = Math.Max(0, rcBar.Width - dx);
			}
			dx = rcBar.Right - this.Layer.AxisX.WorldX2;
			if (dx > 0)
				rcBar.Width = Math.Max(0, rcBar.Width - dx);

			// Find middle top point for inner side.
			markerPoint = new PointF(rcBar.X + rcBar.Width / 2, dwn ? rcBar.Top : rcBar.Bottom);
			// Shape can be null because of low value.
			return !(Math.Abs(rcBar.Height) < 80 || this.barUnitWidth < 80);
		}

		#region Properties.
		// Width of the series points, limited to 0...20.
		public float PointWidth
		{
			get
			{
				return pointWidth;
			}
			set
			{
				// Clamped to 0..20; values above 1 make bar groups wider than their cell.
				pointWidth = Math.Min(Math.Max(0, value), 20);
			}
		}
		#endregion
	}

	// Shape to be drawn for a series point.
	internal struct ShapeItem
	{
		public readonly ChartShape Shape;
		public readonly SeriesView2 SeriesView;
		public readonly int ItemIndex;
		public readonly PointF Center;

		public ShapeItem(ChartShape shape, SeriesView2 seriesView, int itemIndex, PointF center)
		{
			Shape = shape;
			SeriesView = seriesView;
			ItemIndex = itemIndex;
			Center = center;
		}

		// Implements objects comparing for sorting shapes to be drawn from 3D view point.
		public class Comparer : IComparer<ShapeItem>
		{
			private readonly Vector3d centerPoint;

			public Comparer(Vector3d observerPosition, bool swapXY)
			{
				this.centerPoint = observerPosition;
				if (swapXY)
				{
					var tmp = this.centerPoint.X;
					this.centerPoint.X = this.centerPoint.Y;
					this.centerPoint.Y = tmp;
				}
			}

			public int Compare(ShapeItem shape1, ShapeItem shape2)
			{
				// The same shape instance, or both null, compare equal.
				if (ReferenceEquals(shape1.Shape, shape2.Shape))
					return 0;
				if (shape1.Shape == null)
					return -1;
				if (shape2.Shape == null)
					return 1;
				// Farther from the observer sorts first, so nearer shapes paint over it; X
				// distance first, then Y.
				int res = Math.Abs(shape2.Center.X - this.centerPoint.X).CompareTo(Math.Abs(shape1.Center.X - this.centerPoint.X));
				if (res == 0)
					res = Math.Abs(shape2.Center.Y - this.centerPoint.Y).CompareTo(Math.Abs(shape1.Center.Y - this.centerPoint.Y));
				return res;
			}
		}
	}
}
