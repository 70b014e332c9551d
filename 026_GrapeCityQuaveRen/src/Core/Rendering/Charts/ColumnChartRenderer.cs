/*
 * Turns series values into chart shapes for stacked and trend-column charts. StackedChartRenderer
 * copies the visible series into a series-by-point matrix and can rescale each point's stack
 * against the Y axis. It then hands the matrix to a subclass through RenderStackedValues and draws
 * markers afterwards. ColumnChartRenderer walks one series and turns each step between consecutive
 * values into a rising or falling box sized by PointWidth. It sorts and draws those boxes, then
 * moves the device plane forward. Column3DChartRenderer reuses that walk, but its boxes draw as
 * solids whose depth equals their width.
 */
using System;
using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Base for renderers that draw all visible series stacked per point; subclasses implement only
	/// RenderStackedValues and receive the prepared matrix.
	/// </summary>
	internal abstract class StackedChartRenderer : IndexedSeriesChart
	{
		private bool isStacked100Pct;

		/// <summary>
		/// Receives a matrix indexed [visible series, offset from startPoint]. Empty or missing
		/// points are already zeroed, and in 100% mode the values are already scaled.
		/// </summary>
		protected abstract void RenderStackedValues(ProjectedDeviceBase device, double[,] data);

		public bool IsStacked100Pct
		{
			get
			{
				return isStacked100Pct;
			}
			set
			{
				isStacked100Pct = value;
			}
		}

		protected override void DrawSeries(ProjectedDeviceBase device, ChartLayer2 chartLayer)
		{
			ValueAxisScale axisY = chartLayer.AxisY as ValueAxisScale;
			double axisMax = axisY.Max;
			double axisMin = axisY.Min;
			// Rejects an empty or inverted Y range before any data is read.
			if (axisMax <= axisMin)
			{
				throw new InvalidOperationException("Stacked chart requires AxisY.Min to be less than AxisY.Max");
			}
			double[,] values = new double[visibleSeriesCount, pointCount];
			int seriesCount = visibleSeriesCount;
			int count = pointCount;
			SetPointRange(seriesCount, count);
			int seriesIndex = 0;
			// seriesIndex advances only for visible views, so the matrix rows follow the order of
			// the visible series with no gaps.
			foreach (SeriesView2 seriesView in chartLayer.SeriesViews)
			{
				if (!seriesView.Visible)
				{
					continue;
				}
				// A series shorter than the window contributes what it has, and the while loop
				// below pads the rest of its row with zeros.
				int available = Math.Min(seriesView.Series.Count - this.startPoint, pointCount);
				int pointNo;
				for (pointNo = 0; pointNo < available; pointNo++)
				{
					int dataIndex = this.startPoint + pointNo;
					double value = seriesView.Series[dataIndex];
					// Empty points are stacked as 0, so they take no height but keep their slot.
					if (seriesView.Series.IsEmpty(dataIndex))
					{
						value = 0.0;
					}
					values[seriesIndex, pointNo] = value;
				}
				while (pointNo < pointCount)
				{
					values[seriesIndex, pointNo++] = 0.0;
				}
				seriesIndex++;
			}
			if (IsStacked100Pct)
			{
				// Both totals start at 0, so minTotal ends at 0 or below and maxTotal at 0 or
				// above.
				double minTotal = 0.0;
				double maxTotal = 0.0;
				for (int i = 0; i < pointCount; i++)
				{
					CalcPointMinMax(chartLayer, i + this.startPoint, out var pointMin, out var pointMax);
					minTotal = Math.Min(minTotal, pointMin);
					maxTotal = Math.Max(maxTotal, pointMax);
				}
				// limit is the larger axis extent on a side that holds data. With totals on both
				// sides and an axis of -50..100, it is 100.
				double limit = 0.0;
				if (minTotal < 0.0 && axisY.Min < 0.0)
				{
					limit = Math.Max(limit, -axisY.Min);
				}
				if (maxTotal > 0.0 && axisY.Max > 0.0)
				{
					limit = Math.Max(limit, axisY.Max);
				}
				for (int point = 0; point < pointCount; point++)
				{
					// A limit that is not above 0 means no side of the axis can hold the data, so
					// no point is scaled at all.
					if (!(limit > 0.0))
					{
						break;
					}
					double negativeSum = 0.0;
					double positiveSum = 0.0;
					// Zero values fall into negativeSum but add nothing to it.
					for (int row = visibleSeriesCount; --row >= 0; )
					{
						if (values[row, point] > 0.0)
						{
							positiveSum += values[row, point];
						}
						else
						{
							negativeSum += values[row, point];
						}
					}
					// A point whose values are all zero is left as it is.
					if (negativeSum != 0.0 || positiveSum != 0.0)
					{
						// double.MaxValue acts as a sentinel for "no axis bound applied". For
						// example, a positive sum of 40 against AxisY.Max 100 gives 2.5.
						double scale = double.MaxValue;
						if (negativeSum < 0.0 && axisY.Min < 0.0)
						{
							scale = Math.Min(scale, axisY.Min / negativeSum);
						}
						if (positiveSum > 0.0 && axisY.Max > 0.0)
						{
							scale = Math.Min(scale, axisY.Max / positiveSum);
						}
						// If no bound applied, the sums sit only on sides the axis does not reach,
						// so the stack collapses to 0.
						if (scale == double.MaxValue)
						{
							scale = 0.0;
						}
						// Capping by limit over the whole span keeps the positive and negative
						// parts together within limit. For one point holding 30, 10 and -10 on an
						// axis of -100..100: limit is 100 and the bounds give min(10, 2.5) = 2.5.
						// The span cap gives 100/50 = 2, so the cells become 60, 20 and -20.
						scale = Math.Min(scale, limit / (positiveSum - negativeSum));
						for (int row = visibleSeriesCount; --row >= 0; )
						{
							ref double cell = ref values[row, point];
							cell *= scale;
						}
					}
				}
			}
			RenderStackedValues(device, values);
			DrawMarkers(device, chartLayer);
		}

		/// <summary>
		/// Adds the positive values at pointIndex into max and the zero or negative ones into min,
		/// over the renderer's filtered series. Series too short for pointIndex and empty points
		/// are skipped. pointIndex is an absolute data index, unlike the matrix offsets in
		/// DrawSeries.
		/// </summary>
		public static void CalcPointMinMax(ChartLayer2 layer, int pointIndex, out double min, out double max)
		{
			min = (max = 0.0);
			foreach (SeriesView2 seriesView in layer.Renderer.GetFilteredSeriesColl())
			{
				int count = seriesView.Series.Count;
				if (count <= pointIndex)
				{
					continue;
				}
				if (!seriesView.Series.IsEmpty(pointIndex))
				{
					double value = seriesView.Series[pointIndex];
					if (value > 0.0)
					{
						max += value;
					}
					else
					{
						min += value;
					}
				}
			}
		}
	}
	/// <summary>
	/// Draws one series as boxes between consecutive values, coloured by whether the value rose or
	/// fell.
	/// </summary>
	internal class ColumnChartRenderer : ShapeSeriesBase, BarDataRenderer
	{
		/// <summary>
		/// Fraction of each category slot that a box occupies; PointWidth keeps it within 0..1.
		/// </summary>
		private float pointWidth = 0.9f;

		protected ColumnChartRenderer(bool sortShapes)
			: base(sortShapes)
		{
		}

		public ColumnChartRenderer()
			: this(sortShapes: false)
		{
		}

		/// <summary>
		/// An empty array, so this renderer adds no legend entries.
		/// </summary>
		public override LegendItem4[] CreateLegendItems(SeriesView2 seriesView)
		{
			return new LegendItem4[0];
		}

		protected override void DrawSeries(ProjectedDeviceBase device, SeriesView2 seriesView, int seriesNo)
		{
			SeriesDataAdapter series = seriesView.Series;
			SeriesValues values = series;
			// An optional companion series at the DataPointIndex slot supplies each box's item
			// index; without it, the value index is used.
			int categoryIndex = SeriesIndex(GrapeCity.QuaveRen.Rendering.Components.Chart.Draw.SeriesIndexes.DataPointIndex);
			SeriesDataAdapter categorySeries = null;
			if (seriesView.SeriesSet.Count > categoryIndex)
			{
				categorySeries = seriesView.SeriesSet[categoryIndex];
			}
			SeriesValues categories = categorySeries;
			ArrayList shapes = new ArrayList();
			// The first value only seeds low and high. Boxes start at index 1, so n values yield
			// n-1 boxes.
			float low = (float)values[0];
			float high = (float)values[0];
			for (int i = 1; i < values.Count; i++)
			{
				double rawValue = (double)values[i];
				float value = (float)rawValue;
				ShapeSeriesBase.Direction direction;
				// A rise spans from the previous high to the new value, so 5 then 8 gives a box
				// from 5 to 8. Otherwise the previous low becomes the top and the new value the
				// bottom.
				if (value > high)
				{
					direction = ShapeSeriesBase.Direction.Uptrend;
					low = high;
					high = value;
				}
				else
				{
					direction = ShapeSeriesBase.Direction.Downtrend;
					high = low;
					low = value;
				}
				int pointNo = this.startPoint + i;
				Layer.AxisX.GetPointBounds(pointNo, out var left, out var right);
				// Centres the box in its slot: a slot from 10 to 20 with PointWidth 0.9 gives x =
				// 10.5 and width 9.
				float x = left + (right - left) * (1f - pointWidth) / 2f;
				float width = (right - left) * pointWidth;
				float y = (float)Layer.AxisY.ToWorldFromValue(low);
				float height = (float)Layer.AxisY.ToWorldFromValue(high) - y;
				RectangleF bounds = new RectangleF(x, y, width, height);
				// The category value is truncated to int to serve as the shape's item index.
				int itemIndex = ((categories == null) ? i : ((int)categories[i]));
				ChartShape shape = CreateItemShape(bounds, direction, seriesView, itemIndex);
				// A null shape is skipped, but its marker is still placed.
				if (shape != null)
				{
					shapes.Add(shape);
				}
				PointF center = new PointF(x + width / 2f, y + height / 2f);
				PlaceMarker(seriesNo, i, center);
			}
			// Drawing waits until every shape is built, so SortShapes can reorder them first.
			SortShapes(shapes, device);
			foreach (object item in shapes)
			{
				((ChartShape)item).Draw(device);
			}
			// Moves the plane along its normal by half the first slot's box width, the same
			// half-depth that Column3DShape uses as OffsetZ.
			Layer.AxisX.GetPointBounds(this.startPoint, out var firstLeft, out var firstRight);
			float depth = (firstRight - firstLeft) * pointWidth;
			Vector3d origin = device.PlaneOrigin + device.PlaneNormal * depth / 2f;
			device.SetPlane(origin, device.PlaneAxisX, device.PlaneAxisY);
		}

		/// <summary>
		/// Takes the fill from the style's upswing or downswing backdrop, falling back to blue or
		/// coral, and fits it to the box. It returns a flat rectangle carrying the line style,
		/// mouse handler and item index; sv.Style is cast to ChartStyle.
		/// </summary>
		protected virtual ChartShape CreateItemShape(RectangleF bounds, ShapeSeriesBase.Direction direction, SeriesView2 sv, int itemIndex)
		{
			ChartStyle style = sv.Style as ChartStyle;
			Backdrop2 backdrop = new Backdrop2();
			switch (direction)
			{
			case ShapeSeriesBase.Direction.Uptrend:
			{
				BackdropElement boxUpswingBackdrop = style.BoxUpswingBackdrop;
				if (boxUpswingBackdrop != null)
				{
					backdrop.CopyFrom(boxUpswingBackdrop.GraphicsBackdrop);
				}
				else
				{
					backdrop.Color = Color.Blue;
				}
				break;
			}
			case ShapeSeriesBase.Direction.Downtrend:
			{
				BackdropElement boxDownswingBackdrop = style.BoxDownswingBackdrop;
				if (boxDownswingBackdrop != null)
				{
					backdrop.CopyFrom(boxDownswingBackdrop.GraphicsBackdrop);
				}
				else
				{
					backdrop.Color = Color.Coral;
				}
				break;
			}
			}
			backdrop.FitToRectangle(bounds);
			return new RectangleShape2(style.Line, backdrop, bounds)
			{
				MouseHandler = sv.ControlMouseHandler,
				ItemIndex = itemIndex
			};
		}

		public float PointWidth
		{
			get
			{
				return pointWidth;
			}
			set
			{
				// Clamps the value, so 1.3 becomes 1 and -0.2 becomes 0.
				pointWidth = Math.Min(Math.Max(0f, value), 1f);
			}
		}
	}
	internal sealed class Column3DChartRenderer : ColumnChartRenderer
	{
		/// <summary>
		/// A column drawn as a 3D box; Center is fixed at construction from the 2D bounds.
		/// </summary>
		private sealed class Column3DShape : ChartShape, ShapeSeriesBase.IShapeCenter
		{
			private RectangleF bounds;

			private PointF center;

			private StrokeStyle lineStyle;

			private Backdrop2 fillStyle;

			public Backdrop2 FillStyle
			{
				get
				{
					return fillStyle;
				}
				set
				{
					fillStyle = value;
				}
			}

			public StrokeStyle LineStyle
			{
				get
				{
					return lineStyle;
				}
				set
				{
					lineStyle = value;
				}
			}

			public PointF Center => center;

			public Column3DShape(RectangleF bounds, int itemIndex, SeriesView2 sv)
				: base(itemIndex, sv.ControlMouseHandler)
			{
				this.bounds = bounds;
				center = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height / 2f);
			}

			/// <summary>
			/// Depth and OffsetZ both come from the width, so a column 9 wide is 9 deep and shifted
			/// 4.5 along Z.
			/// </summary>
			protected override void RenderTo(ProjectedDeviceBase device)
			{
				Box3D box = new Box3D(lineStyle, fillStyle, bounds)
				{
					Depth = bounds.Width
				};
				box.OffsetZ = bounds.Width / 2f;
				device.Draw(box);
			}
		}

		public Column3DChartRenderer()
			: base(sortShapes: true)
		{
		}

		/// <summary>
		/// Same backdrop choice as the base, but it returns a Column3DShape, so the column renders
		/// as a solid.
		/// </summary>
		protected override ChartShape CreateItemShape(RectangleF bounds, ShapeSeriesBase.Direction direction, SeriesView2 sv, int itemIndex)
		{
			ChartStyle style = sv.Style as ChartStyle;
			Backdrop2 backdrop = new Backdrop2();
			switch (direction)
			{
			case ShapeSeriesBase.Direction.Uptrend:
			{
				BackdropElement boxUpswingBackdrop = style.BoxUpswingBackdrop;
				if (boxUpswingBackdrop != null)
				{
					// As in the base renderer, the style's backdrop is copied, so each box keeps
					// its own fitted bounds.
					backdrop.CopyFrom(boxUpswingBackdrop.GraphicsBackdrop);
				}
				else
				{
					backdrop.Color = Color.Blue;
				}
				break;
			}
			case ShapeSeriesBase.Direction.Downtrend:
			{
				BackdropElement boxDownswingBackdrop = style.BoxDownswingBackdrop;
				if (boxDownswingBackdrop != null)
				{
					backdrop.CopyFrom(boxDownswingBackdrop.GraphicsBackdrop);
				}
				else
				{
					backdrop.Color = Color.Coral;
				}
				break;
			}
			}
			backdrop.FitToRectangle(bounds);
			return new Column3DShape(bounds, itemIndex, sv)
			{
				FillStyle = backdrop,
				LineStyle = style.Line
			};
		}
	}
}
