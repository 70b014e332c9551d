/*
 * Stacks category values from several series and draws them as filled areas, optionally rescaled
 * so each category spans the Y axis for 100% stacking. StackedBase.drawLayer copies the visible
 * series into a series-by-category matrix and rescales it in place when IsStacked100Pct is set. It
 * then hands the matrix to the derived drawStacked and finally draws markers.
 * StackedArea.drawStacked accumulates the rows into running totals, builds one polygon per series
 * between the previous and new totals, and records marker positions. The 100% subclasses only
 * switch the flag on in their constructors.
 */
using System;
using System.Drawing;
using System.Collections;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
	internal abstract class StackedBase : CategoryBasedRenderer
	{
        //------------------------------------------------------
        // Public
        //------------------------------------------------------
		public bool IsStacked100Pct
		{
			get { return _isStacked100Pct; }
			set { _isStacked100Pct = value; }
		}

        //------------------------------------------------------
        // Protected
        //------------------------------------------------------
		protected override void drawLayer(DrawingDevice device, ChartLayer chartLayer)
		{
			NumericalAxis axis = chartLayer.AxisY as NumericalAxis;

			// A reversed or empty Y range is rejected before any data is read, so the 100% scaling
			// below can rely on axis.Min < axis.Max.
			if (axis.Max <= axis.Min)
				throw new InvalidOperationException("Stacked chart requires AxisY.Min to be less than AxisY.Max");

			// Prepare values.
			// They are used for drawing/marker positioning.
			double[,] data = new double[seriesCount, itemCount];
			// initialize marker collection
			initMarkerPositions(seriesCount, itemCount);

			// Counts visible series only, so hidden series leave no row and the rows stay packed
			// in visible order.
			int iss = 0;
			foreach (SeriesView seriesView in chartLayer.SeriesViews)
			{
				if (! seriesView.Visible)
					continue;
				
				// A series shorter than the visible window fills only its existing points, and the
				// second loop pads the rest of its row.
				int nPoints = Math.Min(seriesView.Series.Count - firstDataItem, itemCount);
				int i;
				for (i = 0; i < nPoints; i++)
				{
					int index = firstDataItem + i;
					double val = seriesView.Series[index];
					// Empty points are read first and then replaced by zero, so they add nothing
					// to the stack.
					if (seriesView.Series.IsEmpty(index))
						val = 0.0;
					data[iss, i] = val;
				}
				for (; i < itemCount; i++)
					data[iss, i] = 0.0; // stacking is easier if we set missing values to zero
				iss += 1;
			}

			if (IsStacked100Pct)
			{
				// Both start at zero, so they end up as the most negative and most positive
				// category sums, or zero when a side has no data.
				double minAllY = 0.0;
				double maxAllY = 0.0;
				int i;
				for (i = 0; i < itemCount; i++)
				{
					double minY, maxY;
					CalcPointMinMax(chartLayer, i + firstDataItem ,out minY, out maxY);
					
					minAllY = Math.Min(minAllY, minY);
					maxAllY = Math.Max(maxAllY, maxY);
				}
				// Becomes the largest positive axis end that the data can reach. A negative
				// axis.Min contributes its magnitude.
				double maxAxis = 0;
				if (minAllY < 0 && axis.Min < 0)
					maxAxis = Math.Max (maxAxis, -axis.Min);
				if (maxAllY > 0 && axis.Max > 0)
					maxAxis = Math.Max (maxAxis, axis.Max);
				// When maxAxis is zero, for example an axis lying entirely on one side with all
				// data on the other, no category is scaled.
				for (i = 0; i < itemCount && maxAxis > 0; i++)
				{
					double minPoint = 0.0;
					double maxPoint = 0.0;
					int s;
					// Positive values sum into maxPoint and the rest into minPoint, so each
					// category splits into an upward and a downward stack.
					for (s = seriesCount; --s >= 0; )
						if (data[s, i] > 0)
							maxPoint += data[s, i];
						else
							minPoint += data[s, i];

					// A category whose values are all zero is left untouched, which also avoids
					// dividing by a zero span.
					if (minPoint != 0 || maxPoint != 0)
					{
						double factor = double.MaxValue;
						if (minPoint < 0 && axis.Min < 0)
							factor = Math.Min (factor, axis.Min / minPoint);
						if (maxPoint > 0 && axis.Max > 0)
							factor = Math.Min (factor, axis.Max / maxPoint);
						// The factor stays double.MaxValue only when no side limited it, so such a
						// category is collapsed to zero.
						if (factor == double.MaxValue)
							factor = 0.0;
						// Example: axis -50..100 with values 30 and -10 gives maxAxis 100. The
						// side limits give min(5, 3.33), and the span cap gives 100/40 = 2.5. The
						// scaled values 75 and -25 span exactly 100.
						factor = Math.Min (factor, maxAxis / (maxPoint - minPoint));
						
						for (s = seriesCount; --s >= 0; )
							data[s, i] *= factor;
					}
				}
			}


			// Markers are drawn after the areas, which lets drawStacked fill the marker positions
			// first.
			drawStacked(device, data);

			drawLayerMarkers(device, chartLayer);
		}

        //------------------------------------------------------
        // Public Static
        //------------------------------------------------------
		public static void CalcPointMinMax(ChartLayer layer, int pointIndex, out double min, out double max)
		{
			AxisLite axisY = layer.AxisY;

			// Like the stacking above, this puts positive values in max and the rest in min, but
			// it skips empty points and points past a series' end.
			min = max = 0;
			// The sums come from the renderer's filtered series collection, not from the Visible
			// flag that drawLayer checks.
			IEnumerable series = layer.Renderer.GetFilteredSeriesColl ();
			foreach (SeriesView seriesView in series)
				if (seriesView.Series.Count > pointIndex && ! seriesView.Series.IsEmpty(pointIndex))
				{
					double val = seriesView.Series[pointIndex];
					if (val > 0)
						max += val;
					else
						min += val;
				}
		}
		
		//------------------------------------------------------
		// Private
		//------------------------------------------------------
		private bool _isStacked100Pct = false;

		//------------------------------------------------------
		// Abstract
		//------------------------------------------------------
		protected abstract void drawStacked(DrawingDevice device, double[,] data);

	}

	internal class StackedArea : StackedBase
	{
        //------------------------------------------------------
        // Protected
        //------------------------------------------------------
		protected override void drawStacked(DrawingDevice device, double[,] data)
		{
			CategoricalAxis xAxis = Layer.AxisX as CategoricalAxis;
			NumericalAxis yAxis = Layer.AxisY as NumericalAxis;

			// The screen Y of value zero is the baseline under the first series.
			float lineY = yAxis.ToWorldFromValue(0);
			float[] itemX = new float[itemCount];
			double[] itemY = new double[itemCount];
			for (int i = 0; i < itemCount; i++)
			{
				itemY[i] = 0;
				float posX1, posX2;
				xAxis.GetPointBounds(i + firstDataItem, out posX1, out posX2);
				// Each category's X is the midpoint of its axis bounds.
				itemX[i] = (posX1 + posX2) / 2;
			}

			// iser indexes rows of data and must advance only for visible series, the same way
			// drawLayer filled them.
			int iser = 0;
			SeriesView prevSeriesView = null;
			foreach (SeriesView seriesView in Layer.SeriesViews)
			{
				if (! seriesView.Visible)
					continue;

				using (CoreUtil.RegisteredDrawHelper h = new CoreUtil.RegisteredDrawHelper(
					seriesView.ControlMouseHandler,
					device, new DrawParams(-1, xAxis)))
				{
				    // Create points
					PointF[] pather = new PointF[prevSeriesView == null ? itemCount + 2 : itemCount * 2];
					// For the first series the polygon is two baseline corners followed by the top
					// edge, giving itemCount + 2 points. Each later series starts with the
					// previous top edge traced right to left, then adds its own top, giving 2 ×
					// itemCount points.
					int nity = 0;
					if (prevSeriesView == null)
					{
						pather[nity++] = new PointF(itemX[itemCount - 1], lineY);
						pather[nity++] = new PointF(itemX[0], lineY);
					}
					else
					{
						for (int i = itemCount; --i >= 0; )
							pather[nity++] = new PointF(itemX[i], yAxis.ToWorldFromValue(itemY[i]));
					}
					// itemY becomes the running total up to this series, so the next series uses
					// this top edge as its lower edge.
					for (int i = 0; i < itemCount; i++)
						itemY[i] += data[iser, i];
					for (int i = 0; i < itemCount; i++)
					{
						PointF mp = new PointF(itemX[i], yAxis.ToWorldFromValue(itemY[i]));
						pather[nity++] = mp;
						putMarkerPosition(iser, i, mp);
					}


					// Draw fill area
					SeriesStyle style = seriesView.Style as SeriesStyle;
					if (style != null && style.Backdrop != null)
					{
						float minY = float.MaxValue;
						float maxY = float.MinValue;
						int max = -1;
						// This scans for the smallest and largest screen Y. It keeps the highest
						// index that holds the largest Y.
						for (int j = pather.Length; --j >= 0; )
						{
							minY = Math.Min(minY, pather[j].Y);
							if (maxY < pather[j].Y)
							{
								maxY = pather[j].Y;
								max = j;
							}
						}
						PointF[] back = new PointF[pather.Length];
						// This rotates the polygon so that the point with the largest screen Y
						// comes first, without changing its shape.
						for (int j = 0; j < pather.Length; j++)
							back[j] = pather[(j + max) % pather.Length];
						// fill rectangle is a bounds for backdrop fill lines
						RectangleF fill = new RectangleF(itemX[0], minY, itemX[itemCount - 1] - itemX[0], maxY - minY);
						
						if (style.Backdrop.GraphicsBackdrop != null)
						{
							style.Backdrop.GraphicsBackdrop.IsInvertedY = true;
							// Define backdrop fill lines parameters
							style.Backdrop.GraphicsBackdrop.FitToRectangle(fill);
							device.DrawPolygon(style.Backdrop.GraphicsBackdrop, back);
						}
					}

					// Draw the line
					if (style != null && style.Line != null)
						if (style.Line != null)
							device.DrawPolyline(style.Line, pather, /* closed: */ true);
				}

				prevSeriesView = seriesView;
				iser++;
			}
		}

		/// <summary>
		/// Each series gets one legend entry with the area marker and its legend text.
		/// </summary>
		public override AbstractLegendItem[] CreateLegendItems(SeriesView seriesView)
		{
			StdLegendItem item1 = new StdLegendItem(StdLegendMarkers.Area, seriesView, seriesView.LegendText);
			return new AbstractLegendItem[] {item1};
		}
	}

	internal sealed class StackedArea100Pct : StackedArea
	{
        //------------------------------------------------------
        // Public
        //------------------------------------------------------
		public StackedArea100Pct()
		{
			// This only switches on the 100% rescaling in StackedBase.drawLayer, and the drawing
			// itself is inherited unchanged.
			IsStacked100Pct = true;
		}
	}

	internal sealed class StackedArea3D100Pct : StackedArea3D
	{
        //------------------------------------------------------
        // Public
        //------------------------------------------------------
		public StackedArea3D100Pct()
		{
			// The constructor only sets IsStacked100Pct, so StackedBase.drawLayer rescales the
			// data before drawing.
			IsStacked100Pct = true;
		}
	}
}
