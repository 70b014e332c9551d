/*
 * Draws two kinds of chart from series data: columns of stacked X marks or ellipses sized by a box
 * value, and funnel-like stacks of trapezoids or 3D pyramids and cones. ChartSeriesBase2 keeps the
 * attached layer, filters visible series views, stores marker positions and builds legend items.
 * ShapeSeriesBase takes the first view from GetFilteredSeriesColl, hands it to an abstract
 * per-series DrawSeries, then draws the markers that step placed. StackedBarRenderer lays out rows
 * top to bottom in value units and passes each row's rectangle and narrowing factor to a figure
 * factory, which ShapeBarRenderer overrides to build 3D shapes. Figures are collected, sorted
 * farthest-from-observer first where sorting is on, drawn in that order, and labels are drawn
 * after them.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Draw;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Draws one column per data point from a high set and a low set, filling the column with
	/// figureNum marks: X marks for an uptrend column and ellipses for a downtrend column.
	/// </summary>
	internal class OpenCloseRenderer : ShapeSeriesBase
	{
		private const float FigureSpacing = 0.1f;

		/// <summary>
		/// Passing false turns shape sorting off, so the figures are drawn in point order.
		/// </summary>
		public OpenCloseRenderer()
			: base(false)
		{
		}

		/// <summary>
		/// Set layout: slot 0 and slot 1 hold the two values, and slot 2 is an optional set of item
		/// indexes reported back through ItemIndex.
		/// </summary>
		public override int SeriesIndex(SeriesIndexes idx)
		{
			int result = -1;
			switch (idx)
			{
			case SeriesIndexes.Count:
				result = 2;
				break;
			case SeriesIndexes.Value:
			case SeriesIndexes.YValue:
				result = 0;
				break;
			case SeriesIndexes.DataPointIndex:
				result = 2;
				break;
			}
			return result;
		}

		/// <summary>
		/// Value and YValue map to both value slots, unlike the one-slot default from SeriesIndex.
		/// </summary>
		public override int[] SeriesIndexA(SeriesIndexes idx)
		{
			if (idx == SeriesIndexes.Value || idx == SeriesIndexes.YValue)
			{
				return new int[2]
				{
					0,
					1
				};
			}
			return base.SeriesIndexA(idx);
		}

		protected override void DrawSeries(ProjectedDeviceBase device, SeriesView2 seriesView, int seriesNo)
		{
			SeriesDataAdapter high = seriesView.SeriesSet[0];
			SeriesDataAdapter low = seriesView.SeriesSet[1];
			int pointIndexSet = SeriesIndex(SeriesIndexes.DataPointIndex);
			// When the view has no third set, seriesInd is null and each figure's item index falls
			// back to the loop position j.
			SeriesValues seriesInd = (seriesView.SeriesSet.Count > pointIndexSet) ? seriesView.SeriesSet[pointIndexSet] : null;
			float boxSize = (seriesView.Style as IRenkoStyle).BoxSize;
			System.Collections.ArrayList figures = new System.Collections.ArrayList();
			bool dirUp = true;
			for (int j = 0; j < high.Count; j++)
			{
				Layer.AxisX.GetPointBounds(this.startPoint + j, out var xFrom, out var xTo);
				double lowValue = low[j];
				double highValue = high[j];
				// Only the first point is normalised: if its low exceeds its high the two are
				// swapped and the first column becomes a downtrend. Later points keep their values
				// as given.
				if (j == 0)
				{
					if (lowValue > highValue)
					{
						double temp = highValue;
						highValue = lowValue;
						lowValue = temp;
						dirUp = false;
					}
				}
				// The rectangle starts at the low value's world Y, and its height is the signed
				// distance to the high value's world Y.
				float yTop = Layer.AxisY.ToWorldFromValue(lowValue);
				float fig_height = Layer.AxisY.ToWorldFromValue(highValue) - yTop;
				RectangleF bounds = new RectangleF(xFrom, yTop, xTo - xFrom, fig_height);
				// The mark count is the value range in boxes, rounded: high 20, low 10, BoxSize
				// 2.5 gives 4. A range that rounds to 0 gives a figure whose loop draws nothing.
				int figureNum = Convert.ToInt32(Math.Round((highValue - lowValue) / (double)boxSize));
				ChartShape figure = CreateFigure(bounds, dirUp ? Direction.Uptrend : Direction.Downtrend, figureNum, seriesView);
				if (figure != null)
				{
					int itemIndex = (seriesInd != null) ? ((int)seriesInd[j]) : j;
					figure.MouseHandler = seriesView.ControlMouseHandler;
					figure.ItemIndex = itemIndex;
					figures.Add(figure);
				}
				// Directions alternate column by column from the first column's direction,
				// whatever the values of later points.
				dirUp = !dirUp;
				// The marker goes at the middle of the column rectangle and is stored by point
				// number for DrawMarkers, which runs after this method.
				PointF pos = new PointF((xFrom + xTo) / 2f, yTop + fig_height / 2f);
				PlaceMarker(seriesNo, j, pos);
			}
			// With sorting off in the constructor, this leaves the list in point order.
			SortShapes(figures, device);
			foreach (ChartShape item in figures)
			{
				item.Draw(device);
			}
		}

		protected ChartShape CreateFigure(RectangleF bounds, Direction direction, int figureNum, SeriesView2 sv)
		{
			IRenkoStyle renkoStyle = sv.Style as IRenkoStyle;
			// Picks the style's uptrend or downtrend line. When that is null, a blue stroke is
			// used for uptrend and a coral stroke for downtrend.
			StrokeStyle lineStyle = (direction != Direction.Downtrend) ? renkoStyle.UptrendLine : renkoStyle.DowntrendLine;
			if (lineStyle == null)
			{
				lineStyle = new StrokeStyle((direction != Direction.Downtrend) ? Color.Blue : Color.Coral);
			}
			return new OpenCloseFigure(lineStyle, bounds, direction, figureNum);
		}

		/// <summary>
		/// Holds one column's rectangle, stroke, direction and mark count, and draws the marks
		/// stacked inside the rectangle.
		/// </summary>
		private class OpenCloseFigure : ChartShape
		{
			private const float FigureMargin = 0.05f;

			private StrokeStyle lineStyle;

			private RectangleF bounds;

			private Direction direction;

			private int figureNum;

			public OpenCloseFigure(StrokeStyle lineStyle, RectangleF bounds, Direction dir, int figureNum)
			{
				this.lineStyle = lineStyle;
				this.bounds = bounds;
				direction = dir;
				this.figureNum = figureNum;
			}

			protected override void RenderTo(ProjectedDeviceBase device)
			{
				float xFrom = bounds.X;
				float yFrom = bounds.Y;
				float width = bounds.Width;
				// Each mark gets an equal slot of the height and fills 90% of it. FigureMargin
				// shifts it 5% down from the slot top, leaving 5% above and below: height 100 with
				// 4 marks gives 25-unit slots and 22.5-unit marks, the second starting at Y +
				// 26.25.
				float height = bounds.Height / (float)figureNum;
				height *= 0.9f;
				for (int i = 0; i < figureNum; i++)
				{
					float y = yFrom + ((float)i + FigureMargin) * bounds.Height / (float)figureNum;
					// Any direction other than Uptrend draws an ellipse filling the mark's box;
					// Uptrend draws two crossing diagonals.
					if (direction != Direction.Uptrend)
					{
						device.StrokeEllipse(lineStyle, new PointF(xFrom + width / 2f, y + height / 2f), width / 2f, height / 2f);
						continue;
					}
					PointF[] points = new PointF[2]
					{
						new PointF(xFrom, y),
						new PointF(xFrom + width, y + height)
					};
					PointF[] points2 = new PointF[2]
					{
						new PointF(xFrom + width, y),
						new PointF(xFrom, y + height)
					};
					device.StrokePolylineCentered(lineStyle, points, false, false);
					device.StrokePolylineCentered(lineStyle, points2, false, false);
				}
			}
		}
	}

	internal abstract class ShapeSeriesBase : IndexedSeriesChart
	{
		/// <summary>
		/// Set once by the derived constructor; decides whether SortShapes reorders figures.
		/// </summary>
		private readonly bool performShapeSort;

		internal enum Direction
		{
			Uptrend = 1,
			Downtrend = 2
		}

		/// <summary>
		/// Orders shapes by their X distance from the device's observer point, farthest first, so
		/// nearer shapes are painted over farther ones. Every item must implement IShapeCenter or
		/// the cast throws.
		/// </summary>
		internal sealed class ObserverXComparer : System.Collections.IComparer
		{
			private Vector3d observerPoint;

			public ObserverXComparer(ProjectedDeviceBase device)
			{
				observerPoint = device.GetObserverPoint();
			}

			public int Compare(object x, object y)
			{
				if (x == y)
				{
					return 0;
				}
				IShapeCenter shape = (IShapeCenter)x;
				IShapeCenter shape2 = (IShapeCenter)y;
				double distance = Math.Abs(observerPoint.X - shape.Center.X);
				double distance2 = Math.Abs(observerPoint.X - shape2.Center.X);
				// If x is farther, distance exceeds distance2 and the negative result puts x
				// first.
				return Math.Sign(distance2 - distance);
			}
		}

		internal interface IShapeCenter
		{
			PointF Center
			{
				get;
			}
		}

		protected ShapeSeriesBase(bool performShapeSort)
		{
			this.performShapeSort = performShapeSort;
		}

		/// <summary>
		/// Draws only the first series view that GetFilteredSeriesColl returns; any others are
		/// ignored.
		/// </summary>
		protected sealed override void DrawSeries(ProjectedDeviceBase device, ChartLayer2 chartLayer)
		{
			SeriesView2 seriesView = null;
			foreach (SeriesView2 filteredSeries in GetFilteredSeriesColl())
			{
				seriesView = filteredSeries;
				break;
			}
			// A view needs at least two series, matching the two value slots that the derived
			// renderers read.
			if (seriesView != null && seriesView.Series.Count >= 2)
			{
				SetPointRange(visibleSeriesCount, pointCount);
				// Markers are placed while the series is drawn, so DrawMarkers must run after this
				// call.
				DrawSeries(device, seriesView, 0);
				DrawMarkers(device, chartLayer);
			}
		}

		/// <summary>
		/// Default one-slot layout: values in slot 0 and item indexes in slot 1. OpenCloseRenderer
		/// overrides it.
		/// </summary>
		public override int SeriesIndex(SeriesIndexes idx)
		{
			int result = -1;
			switch (idx)
			{
			case SeriesIndexes.Count:
				result = 1;
				break;
			case SeriesIndexes.Value:
			case SeriesIndexes.YValue:
				result = 0;
				break;
			case SeriesIndexes.DataPointIndex:
				result = 1;
				break;
			}
			return result;
		}

		protected void SortShapes(System.Collections.ArrayList shapes, ProjectedDeviceBase device)
		{
			if (performShapeSort)
			{
				shapes.Sort(new ObserverXComparer(device));
			}
		}

		protected abstract void DrawSeries(ProjectedDeviceBase device, SeriesView2 seriesView, int seriesNo);
	}

	internal class StackedBarRenderer : BarSeriesBase
	{
		/// <summary>
		/// Lays out the positive values as rows from center.Y downward in value units, narrowing
		/// each row by the share of total still left below it.
		/// </summary>
		protected override void DrawSeries(ProjectedDeviceBase device, ChartLayer2 chartLayer, System.Drawing.PointF center, float layerWidth, float layerHeight, SeriesView2 sv)
		{
			System.Collections.Generic.IList<double> source = GetPositiveValues(sv, out double total);
			// Nothing is drawn without values, with a non-positive total, or when there is neither
			// a series style nor per-point styles.
			if (source.Count > 0 && !(total <= 0.0) && (sv.Style != null || sv.Point.HasPerPointStyles))
			{
				FunnelSeriesStyle nullableStyle = sv.Style as FunnelSeriesStyle;
				float gapPct = BarSeriesBase.GetPointGapPct(source.Count, nullableStyle);
				System.Collections.ArrayList shapes = new System.Collections.ArrayList(source.Count);
				System.Collections.ArrayList labelShapes = new System.Collections.ArrayList();
				// Width is one unit, mapped to layerWidth. Height is the total, mapped to
				// layerHeight, so offset and bar heights stay in value units.
				float widthUnits = 1f;
				float heightUnits = (float)total;
				float unitWidth = layerWidth / widthUnits;
				float unitHeight = layerHeight / heightUnits;
				float offset = 0f;
				for (int i = 0; i < source.Count; i++)
				{
					double value = source[i];
					// Empty or non-positive points are skipped and add neither height nor gap.
					if (!sv.Series.IsEmpty(i) && !(value <= 0.0))
					{
						// Each row is shrunk so that the gaps fit. With total 100, values 60 and
						// 40, and gapPct 0.05, the rows are 57 and 38 high, and each gap is 100 ×
						// 0.05 = 5.
						float barHeight = (float)value * (1f - ((float)source.Count - 1f) * gapPct);
						// The top width is the share of the total not yet used: the first row is
						// 1, and the second is (100 − 62) / 100 = 0.38.
						float barWidth = (heightUnits - offset) * widthUnits / heightUnits;
						float rest = heightUnits - offset - barHeight;
						// The bottom width as a fraction of the top width. It is the part left
						// after this row: 43 / 100 = 0.43 for the first row, and 0 for the last.
						float topFactor = Math.Max(0f, rest / (heightUnits - offset));
						// The row is centred on center.X; its X is center.X − layerWidth/2 plus
						// half the unused width.
						RectangleF bounds = new RectangleF(center.X + unitWidth * (widthUnits - barWidth) / 2f - layerWidth / 2f, center.Y + unitHeight * offset, unitWidth * barWidth, unitHeight * barHeight);
						ChartShape figure = CreateBarFigure(bounds, topFactor, i, sv);
						shapes.Add(figure);
						if (sv.Marker != null && sv.Marker.Label != null && sv.Marker.Label.Format.Length > 0)
						{
							labelShapes.AddRange(CreateLabelShapes(center, bounds, topFactor, layerWidth, sv, nullableStyle, i, chartLayer));
						}
						// Advances past the row and one gap; a gap follows the last row as well.
						offset += barHeight + (float)total * gapPct;
					}
				}
				SortShapes(shapes, device);
				foreach (ChartShape item in shapes)
				{
					item.Draw(device);
				}
				// Labels and callouts are drawn after all figures so that they sit on top.
				if (labelShapes.Count > 0)
				{
					device.Draw(labelShapes);
				}
			}
		}

		/// <summary>
		/// Builds a row's label text and, for outside labels, a callout line from the row's side to
		/// the layer edge. It returns the shapes in drawing order.
		/// </summary>
		protected System.Collections.ArrayList CreateLabelShapes(System.Drawing.PointF center, System.Drawing.RectangleF bounds, float topFactor, float layerWidth, SeriesView2 sv, FunnelSeriesStyle pointStyle, int pointIndex, ChartLayer2 layer)
		{
			System.Collections.ArrayList shapes = new System.Collections.ArrayList();
			// A marker set on the point wins over the series marker.
			LegendMarker marker = sv.Point[pointIndex].Marker;
			if (marker == null)
			{
				marker = sv.Marker;
			}
			TextAnchor anchor;
			PointF pointF;
			// Outside labels read OutsideLabels from the style passed in; the caller passes the
			// series style cast to FunnelSeriesStyle, which is null when only per-point styles
			// exist, and the labels are then placed inside the segment.
			if (pointStyle != null && pointStyle.OutsideLabels)
			{
				PointF[] array = new PointF[2];
				if (pointStyle.OutsideLabelsPlacement == LabelsPlacement.Right)
				{
					// The start point is the midpoint of the row's sloped right edge, (x+w +
					// x+w(1+topFactor)/2)/2, plus a 3-unit gap. The line ends at the layer's right
					// edge, where the text is left-anchored.
					array[0] = new PointF(bounds.X + bounds.Width * (3f + topFactor) / 4f + 3f, bounds.Y + bounds.Height / 2f);
					array[1] = new PointF(center.X + layerWidth / 2f, array[0].Y);
					anchor = TextAnchor.MiddleLeft;
					pointF = array[1];
				}
				else
				{
					// Mirrors the right case on the sloped left edge, with a 3-unit gap, ending at
					// the layer's left edge with right-anchored text.
					array[1] = new PointF(bounds.X + bounds.Width * (1f - topFactor) / 4f - 3f, bounds.Y + bounds.Height / 2f);
					array[0] = new PointF(center.X - layerWidth / 2f, array[1].Y);
					anchor = TextAnchor.MiddleRight;
					pointF = array[0];
				}
				PolygonShape2 calloutShape = new PolygonShape2(array);
				// With no CalloutLine the callout uses the label font colour.
				calloutShape.LineStyle = ((pointStyle.CalloutLine != null) ? pointStyle.CalloutLine : new StrokeStyle(marker.Label.Font.Color));
				shapes.Add(calloutShape);
			}
			else
			{
				// Inside labels sit at the layer's centre X and the row's mid-height.
				pointF = new PointF(center.X, bounds.Y + bounds.Height / 2f);
				anchor = TextAnchor.Center;
			}
			TextStyle2 textStyle = new TextStyle2();
			textStyle.Anchor = anchor;
			textStyle.Color = marker.Label.Font.Color;
			textStyle.Font = marker.Label.Font.SysFont;
			textStyle.Angle = marker.Label.Font.Angle;
			textStyle.ExternalBounds = LabelSize;
			string labelText = layer.GetLabelText(sv, pointIndex, marker.Label.Format);
			TextShape textShape = new TextShape(textStyle, pointF, labelText);
			textShape.BoundFillStyle = marker.Label.Backdrop.GraphicsBackdrop;
			textShape.BoundLineStyle = marker.Label.BorderLine;
			shapes.Add(textShape);
			return shapes;
		}

		/// <summary>
		/// Factory for one row's figure, with fill and border from the point's styles;
		/// ShapeBarRenderer overrides it.
		/// </summary>
		protected virtual ChartShape CreateBarFigure(RectangleF bounds, float topFactor, int itemIndex, SeriesView2 sv)
		{
			return new BarFigure(bounds, topFactor, itemIndex, sv.ControlMouseHandler)
			{
				FillStyle = sv.GetPointFillStyle(itemIndex, bounds, false),
				LineStyle = sv.GetPointBorderStyle(itemIndex)
			};
		}

		/// <summary>
		/// No sorting by default, so rows draw top to bottom.
		/// </summary>
		protected virtual void SortShapes(System.Collections.ArrayList shapes, ProjectedDeviceBase device)
		{
		}

		public StackedBarRenderer()
		{
		}

		private class BarFigure : ChartShape
		{
			private RectangleF bounds;

			private float topFactor;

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

			public BarFigure(RectangleF bounds, float topFactor, int itemIndex, MouseHandler mouseHandler)
				: base(itemIndex, mouseHandler)
			{
				this.bounds = bounds;
				this.topFactor = topFactor;
			}

			protected override void RenderTo(ProjectedDeviceBase device)
			{
				float x = bounds.X;
				float y = bounds.Y;
				float width = bounds.Width;
				float height = bounds.Height;
				// A trapezoid: the full width along the top edge, and the bottom edge narrowed to
				// width × topFactor around the same centre.
				PointF[] points = new PointF[4]
				{
					new PointF(x, y),
					new PointF(x + width * (1f - topFactor) / 2f, y + height),
					new PointF(x + width * (1f + topFactor) / 2f, y + height),
					new PointF(x + width, y)
				};
				// The fill is skipped when there is no fill style or it has no fill; the outline
				// is still stroked when a line style is set.
				if (FillStyle != null && !FillStyle.HasNoFill)
				{
					device.FillPolygonStyled(FillStyle, points);
				}
				if (LineStyle != null)
				{
					device.StrokePolyline(LineStyle, points, true);
				}
			}
		}
	}

	/// <summary>
	/// Draws each funnel row as a 3D pyramid or cone in place of a flat trapezoid.
	/// </summary>
	internal class ShapeBarRenderer : StackedBarRenderer
	{
		protected override ChartShape CreateBarFigure(RectangleF bounds, float topFactor, int itemIndex, SeriesView2 sv)
		{
			return new ShapeBarFigure(bounds, topFactor, itemIndex, sv)
			{
				FillStyle = sv.GetPointFillStyle(itemIndex, bounds, false),
				LineStyle = sv.GetPointBorderStyle(itemIndex)
			};
		}

		protected override void SortShapes(System.Collections.ArrayList shapes, ProjectedDeviceBase device)
		{
			// Sorts rows by Y distance from the observer, farthest first, so nearer solids cover
			// farther ones.
			shapes.Sort(new ShapeBarFigure.ObserverYComparer(device));
		}

		private class ShapeBarFigure : ChartShape
		{
			private RectangleF bounds;

			private float topFactor;

			private PointF center;

			private Backdrop2 fillStyle;

			private StrokeStyle lineStyle;

			private float rotationAngle;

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

			private BaseStyle baseStyle = BaseStyle.SquareBase;

			/// <summary>
			/// Base style and rotation come from a FunnelSeriesStyle. Any other style keeps the
			/// square base and zero rotation.
			/// </summary>
			public ShapeBarFigure(RectangleF bounds, float topFactor, int itemIndex, SeriesView2 sv)
				: base(itemIndex, sv.ControlMouseHandler)
			{
				this.bounds = bounds;
				this.topFactor = topFactor;
				center = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height / 2f);
				FunnelSeriesStyle funnelStyle = sv.Style as FunnelSeriesStyle;
				if (funnelStyle != null)
				{
					baseStyle = funnelStyle.BaseStyle;
					rotationAngle = funnelStyle.RotationAngle;
				}
			}

			protected override void RenderTo(ProjectedDeviceBase device)
			{
				// A square base gives a four-sided pyramid with rotation; any other base gives a
				// cone, which ignores rotationAngle. Both use topFactor as the top-to-bottom
				// radius ratio.
				ChartShape shape = (baseStyle != BaseStyle.SquareBase) ? (ChartShape)new Cone3D2(LineStyle, FillStyle, bounds)
				{
					TopRadiusFactor = topFactor,
					Depth = 1f
				} : new PyramidShape(LineStyle, FillStyle, bounds)
				{
					TopRadiusFactor = topFactor,
					RotationAngle = rotationAngle,
					VertexCount = 4,
					Depth = 1f
				};
				device.Draw(shape);
			}

			internal sealed class ObserverYComparer : System.Collections.IComparer
			{
				private Vector3d observerPoint;

				public ObserverYComparer(ProjectedDeviceBase device)
				{
					observerPoint = device.GetObserverPoint();
				}

				public int Compare(object x, object y)
				{
					if (x == y)
					{
						return 0;
					}
					ShapeBarFigure figure = (ShapeBarFigure)x;
					ShapeBarFigure figure2 = (ShapeBarFigure)y;
					double distance = Math.Abs(observerPoint.Y - figure.Center.Y);
					double distance2 = Math.Abs(observerPoint.Y - figure2.Center.Y);
					// Same rule as ObserverXComparer but on Y, and it casts directly to
					// ShapeBarFigure.
					return Math.Sign(distance2 - distance);
				}
			}
		}
	}

	/// <summary>
	/// Shared base for series renderers. AttachLayer must be called before Layer, markers or
	/// filtering are used, since those read chartLayer.
	/// </summary>
	internal abstract class ChartSeriesBase2
	{
		private ChartLayer2 chartLayer;

		public ChartLayer2 Layer => chartLayer;

		public virtual bool IsAxisRanged => true;

		public virtual bool ClippingRequired => false;

		public abstract void Draw(ProjectedDeviceBase device);

		public abstract int SeriesIndex(SeriesIndexes idx);

		public virtual void Prepare(ChartPlane device)
		{
		}

		/// <summary>
		/// Returns the layer's visible series views in their original order.
		/// </summary>
		public virtual System.Collections.IEnumerable GetFilteredSeriesColl()
		{
			System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
			foreach (SeriesView2 seriesView in chartLayer.SeriesViews)
			{
				if (seriesView.Visible)
				{
					arrayList.Add(seriesView);
				}
			}
			return arrayList;
		}

		public virtual LegendItem4[] CreateLegendItems(SeriesView2 seriesView)
		{
			return null;
		}

		/// <summary>
		/// Wraps SeriesIndex in a one-element array, or returns null when the index is negative
		/// (not handled).
		/// </summary>
		public virtual int[] SeriesIndexA(SeriesIndexes idx)
		{
			int index = SeriesIndex(idx);
			if (index >= 0)
			{
				return new int[1]
				{
					index
				};
			}
			return null;
		}

		internal void AttachLayer(ChartLayer2 layer)
		{
			chartLayer = layer;
		}

		protected void SetPointRange(int i, int i2)
		{
		}

		/// <summary>
		/// Stores the position in the layer's marker data by series and point; DrawMarkers later
		/// draws all stored markers.
		/// </summary>
		protected void PlaceMarker(int seriesNo, int pointNo, PointF pos)
		{
			Layer.MarkerData.PutPosition(seriesNo, pointNo, pos);
		}

		protected void DrawMarkers(ProjectedDeviceBase device, ChartLayer2 chartLayer)
		{
			Layer.MarkerData.DrawMarkers(device);
		}

		protected LegendItem4[] CreateSeriesLegendItems(SeriesView2 seriesView, StdLegendMarkers legendMarkerShape)
		{
			System.Collections.ArrayList legendItems = new System.Collections.ArrayList();
			System.Collections.Hashtable hashtable = ChartLegendItem.CollectLegendItems(seriesView);
			if (hashtable.Count > 0)
			{
				int[] keys = new int[hashtable.Count];
				hashtable.Keys.CopyTo(keys, 0);
				// Hashtable order is not fixed, so the keys are sorted to keep legend items in
				// ascending key order.
				Array.Sort(keys);
				foreach (int key in keys)
				{
					SeriesPointStyle pointStyle = hashtable[key] as SeriesPointStyle;
					string text = ChartLegendItem.GetLegendText(seriesView, pointStyle.SeriesStyle as ShapeSeriesStyle, key);
					// Entries with empty legend text are dropped, so the result can be empty even
					// when styles were collected.
					if (text.Length != 0)
					{
						ChartLegendItem legendItem = new ChartLegendItem(legendMarkerShape, pointStyle.SeriesStyle as ShapeSeriesStyle, text, pointStyle.Marker);
						legendItems.Add(legendItem);
					}
				}
			}
			else
			{
				// With no per-point styles collected, the whole series gets one legend item with
				// its own legend text.
				ChartLegendItem seriesItem = new ChartLegendItem(legendMarkerShape, seriesView, seriesView.LegendText);
				legendItems.Add(seriesItem);
			}
			return legendItems.ToArray(typeof(LegendItem4)) as LegendItem4[];
		}

		/// <summary>
		/// Delegates to the data provider; overrides can widen or change the range used for the
		/// axis.
		/// </summary>
		public virtual void CalcMinMaxValue(SeriesDataAdapter dataProvider, out double minValue, out double maxValue)
		{
			dataProvider.GetMinMax(out minValue, out maxValue);
		}
	}
}
