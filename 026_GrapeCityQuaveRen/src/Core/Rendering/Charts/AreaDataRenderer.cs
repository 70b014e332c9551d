/*
 * Draws stacked area series. Each visible series adds its row of data to running per-point totals,
 * and its area is the polygon between the previous top edge and the new one; for the first visible
 * series the previous edge is the zero line. Points sit at the horizontal centers of the category
 * slots, and a marker is placed at each new top point. Each area can get a backdrop fill fitted to
 * its bounds and an outline stroke, and its legend item uses the area marker.
 */
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class AreaDataRenderer : StackedChartRenderer
	{
		protected override void RenderStackedValues(ProjectedDeviceBase device, double[,] data)
		{
			CategoryAxis2 categoryAxis = Layer.AxisX as CategoryAxis2;
			ValueAxisScale valueAxis = Layer.AxisY as ValueAxisScale;
			// World Y of value 0; the first visible series closes its polygon along this line.
			float zeroY = valueAxis.ToWorldFromValue(0.0);
			float baseLine;
			float[] centers = new float[this.pointCount];
			double[] totals = new double[this.pointCount];
			for (int p = 0; p < this.pointCount; p++)
			{
				totals[p] = 0;
				float start, end;
				categoryAxis.GetPointBounds(p + this.startPoint, out start, out end);
				centers[p] = (start + end) / 2;
			}
			baseLine = zeroY;

			int seriesIndex = 0;
			SeriesView2 previousView = null;
			foreach (SeriesView2 view in Layer.SeriesViews)
			{
				if (view.Visible)
				{
					using (new DrawingScope(view.ControlMouseHandler, device, new DrawParameters(-1, categoryAxis)))
					{
						// The first area needs its tops plus two baseline corners, while later
						// areas need the previous tops reversed plus the new tops; for example, 3
						// points give 5 and 6 slots.
						PointF[] points = new PointF[previousView == null ? this.pointCount + 2 : this.pointCount * 2];
						int pointIndex = 0;

						if (previousView == null)
						{
							// close back path for first areas above 0 line
							points[pointIndex++] = new PointF(centers[this.pointCount - 1], baseLine);
							points[pointIndex++] = new PointF(centers[0], baseLine);
						}
						else
						{
							// Use previous path as reversed back path for next area.
							int x = this.pointCount;
							// Walks right to left over the totals before this series is added, so
							// the polygon runs back along the previous area's top edge.
							while (--x >= 0)
							{
								points[pointIndex++] = new PointF(centers[x], valueAxis.ToWorldFromValue(totals[x]));
							}
						}

						for (int p = 0; p < this.pointCount; p++)
						{
							// Row seriesIndex of data belongs to the seriesIndex-th visible
							// series, because the index only advances for visible ones. With rows
							// [1,2] and [3,1], the second area runs back over tops 2,1 and forward
							// over 4,3.
							totals[p] += data[seriesIndex, p];
						}

						for (int p = 0; p < this.pointCount; p++)
						{
							PointF point = new PointF(centers[p], valueAxis.ToWorldFromValue(totals[p]));
							points[pointIndex++] = point;
							PlaceMarker(seriesIndex, p, point);
						}

						ShapeSeriesStyle shapeStyle = view.Style as ShapeSeriesStyle;
						if (shapeStyle != null && shapeStyle.Backdrop != null)
						{
							// Calculate layout based on points coordinates
							float minY = float.MaxValue;
							float maxY = float.MinValue;
							int maxIndex = -1;
							int i = points.Length;
							while (--i >= 0)
							{
								minY = Math.Min(minY, points[i].Y);
								if (maxY < points[i].Y)
								{
									maxY = points[i].Y;
									maxIndex = i;
								}
							}

							// Starts the polygon at the point with the largest Y; the shape is the
							// same, and only its first vertex moves.
							PointF[] rotated = new PointF[points.Length];
							for (int p = 0; p < points.Length; p++)
							{
								rotated[p] = points[(p + maxIndex) % points.Length];
							}

							// The backdrop is fitted to the span from the first to the last center
							// and to the Y range of this polygon.
							RectangleF bounds = new RectangleF(centers[0], minY, centers[this.pointCount - 1] - centers[0], maxY - minY);

							Backdrop2 backdrop = shapeStyle.Backdrop.GraphicsBackdrop;
							if (backdrop != null)
							{
								backdrop.IsLocked = true;
								backdrop.FitToRectangle(bounds);
								device.FillPolygonStyled(backdrop, rotated);
							}
						}

						if (shapeStyle != null && shapeStyle.Line != null)
						{
							StrokeStyle lineStyle = shapeStyle.Line;
							if (lineStyle != null)
							{
								// The outline uses the unrotated point order.
								device.StrokePolyline(lineStyle, points, true);
							}
						}
					}
					previousView = view;

					seriesIndex++;
				}
			}
		}

		public override LegendItem4[] CreateLegendItems(SeriesView2 seriesView)
		{
			ChartLegendItem legendItem = new ChartLegendItem(StdLegendMarkers.Area, seriesView, seriesView.LegendText);
			return new LegendItem4[] { legendItem };
		}
	}
}
