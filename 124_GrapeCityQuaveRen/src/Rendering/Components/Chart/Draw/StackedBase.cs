/*
 * Turns each visible series of a category layer into a matrix of values by series and item, which
 * the subclass's drawStacked receives before markers are drawn. Empty and missing points count as
 * 0. In 100% mode each item's stack is first rescaled so its positive and negative totals fit the
 * Y axis range.
 */
using System;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
	internal abstract class StackedBase : CategoryBasedRenderer
	{
		private bool _isStacked100Pct;

		public bool IsStacked100Pct
		{
			get
			{
				return this._isStacked100Pct;
			}
			set
			{
				this._isStacked100Pct = value;
			}
		}
		protected override void drawLayer(DrawingDevice device, ChartLayer chartLayer)
		{
			NumericalAxis numericalAxis = chartLayer.AxisY as NumericalAxis;
			// Stops at once when the Y axis range is empty or inverted.
			if (numericalAxis.Max <= numericalAxis.Min)
			{
				throw new InvalidOperationException("Stacked chart requires AxisY.Min to be less than AxisY.Max");
			}
			// Rows are visible series in order, because num counts only visible ones; columns are
			// items starting at firstDataItem.
			double[,] array = new double[this.seriesCount, this.itemCount];
			this.initMarkerPositions(this.seriesCount, this.itemCount);
			int num = 0;
			foreach (SeriesView seriesView in chartLayer.SeriesViews)
			{
				if (seriesView.Visible)
				{
					// If the series is shorter than firstDataItem this is negative, the loop is
					// skipped and the whole row is padded with zeros.
					int num2 = Math.Min(seriesView.Series.Count - this.firstDataItem, this.itemCount);
					int i;
					for (i = 0; i < num2; i++)
					{
						int num3 = this.firstDataItem + i;
						double num4 = seriesView.Series[num3];
						if (seriesView.Series.IsEmpty(num3))
						{
							num4 = 0.0;
						}
						array[num, i] = num4;
					}
					while (i < this.itemCount)
					{
						array[num, i++] = 0.0;
					}
					num++;
				}
			}
			if (this.IsStacked100Pct)
			{
				// num5 and num6 become the most negative and most positive stacked totals over all
				// items, and both start at 0.
				double num5 = 0.0;
				double num6 = 0.0;
				for (int j = 0; j < this.itemCount; j++)
				{
					double num7;
					double num8;
					StackedBase.CalcPointMinMax(chartLayer, j + this.firstDataItem, out num7, out num8);
					num5 = Math.Min(num5, num7);
					num6 = Math.Max(num6, num8);
				}
				// num9 is the largest axis extent in use: -Min when there are negative totals, Max
				// when there are positive ones. If it stays 0, nothing is rescaled.
				double num9 = 0.0;
				if (num5 < 0.0 && numericalAxis.Min < 0.0)
				{
					num9 = Math.Max(num9, -numericalAxis.Min);
				}
				if (num6 > 0.0 && numericalAxis.Max > 0.0)
				{
					num9 = Math.Max(num9, numericalAxis.Max);
				}
				for (int k = 0; k < this.itemCount; k++)
				{
					if (num9 <= 0.0)
					{
						break;
					}
					double num10 = 0.0;
					double num11 = 0.0;
					for (int i = this.seriesCount; --i >= 0; )
					{
						if (array[i, k] > 0.0)
						{
							num11 += array[i, k];
						}
						else
						{
							num10 += array[i, k];
						}
					}
					if (num10 == 0.0 && num11 == 0.0)
					{
						continue;
					}
					// The scale is the smaller of Min/negSum and Max/posSum, then capped so the
					// whole stack spans num9. Example: Min -100, Max 100, values 60 and -20 give
					// min(5, 1.67), then the cap 100/80 gives 1.25, so the segments become 75 and
					// -25.
					double num12 = double.MaxValue;
					if (num10 < 0.0 && numericalAxis.Min < 0.0)
					{
						num12 = Math.Min(num12, numericalAxis.Min / num10);
					}
					if (num11 > 0.0 && numericalAxis.Max > 0.0)
					{
						num12 = Math.Min(num12, numericalAxis.Max / num11);
					}
					if (num12 == double.MaxValue)
					{
						num12 = 0.0;
					}
					num12 = Math.Min(num12, num9 / (num11 - num10));
					for (int i = this.seriesCount; --i >= 0; )
					{
						array[i, k] *= num12;
					}
				}
			}
			this.drawStacked(device, array);
			this.drawLayerMarkers(device, chartLayer);
		}

		/// <summary>
		/// Sums one point across the layer's filtered series, with positives going into max and
		/// zero or negatives into min. Series that are too short for the index, or empty at it, are
		/// skipped.
		/// </summary>
		public static void CalcPointMinMax(ChartLayer layer, int pointIndex, out double min, out double max)
		{
			Axis axisY = layer.AxisY;
			min = (max = 0.0);
			foreach (SeriesView seriesView in layer.Renderer.GetFilteredSeriesColl())
			{
				if (seriesView.Series.Count > pointIndex && !seriesView.Series.IsEmpty(pointIndex))
				{
					double num = (double)seriesView.Series[pointIndex];
					if (num > 0.0)
					{
						max += num;
					}
					else
					{
						min += num;
					}
				}
			}
		}

		protected abstract void drawStacked(DrawingDevice device, double[,] data);
	}
}
