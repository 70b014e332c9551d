/*
 * Draws each Gantt point as a bar spanning two values, with the start taken from the first data
 * series and the end from the second. CalcBarRect maps both values to world Y, orders them, and
 * places the bar in its X cell beside the bars of other series; GetPointShape turns that rectangle
 * and the point's style into a filled, optionally bordered rectangle and reports the marker at the
 * bar's centre.
 */
using System.Drawing;

using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
using Shapes = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using Backdrop = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Backdrop;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
	/// <summary>
	/// Renders Gantt bars between a start and an end value.
	/// </summary>
	internal class Gantt : BarBase
	{
		/// <summary>
		/// Default bar gap of 100 percent, passed on to BarBase.
		/// </summary>
		public Gantt() : this(100.0f)
		{
		}

		public Gantt(float barGapPct) : base(barGapPct)
		{
		}

		public override int SeriesIndex(SeriesIndexes idx)
		{
			int count = -1;
			switch (idx)
			{
				case SeriesIndexes.Count:
					count = 2;
					break;
				case SeriesIndexes.Value:
				case SeriesIndexes.YValue:
					count = 0;
					break;
			}
			return count;
		}

		public override int[] SeriesIndexA(SeriesIndexes idx)
		{
			int count = SeriesIndex(SeriesIndexes.Count);
			if (idx == SeriesIndexes.Value || idx == SeriesIndexes.YValue)
			{
				// Both data series hold Y values, so indices 0 and 1 are returned, giving {0, 1}.
				int[] result = new int[count];
				for (int i = 0; i < count; i++)
				{
					result[i] = i;
				}
				return result;
			}
			return base.SeriesIndexA(idx);
		}

		protected override bool CalcBarRect(SeriesView sv, int seriesNo, int pointIndex, ref RectangleF rcBar, ref PointF markerPoint)
		{
			SeriesDataProxy startData = sv.SeriesSet[0];
			SeriesDataProxy endData = sv.SeriesSet[1];

			float top = Layer.AxisY.ToWorldFromValue(startData[pointIndex]);
			float bottom = Layer.AxisY.ToWorldFromValue(endData[pointIndex]);
			// The start may lie above or below the end; after the swap bottom - top is never
			// negative.
			if (top > bottom)
			{
				// swap so that top is the smaller value
				float tmp = top;
				top = bottom;
				bottom = tmp;
			}

			float left, right;
			Layer.AxisX.GetPointBounds(pointIndex, out left, out right);

			// Each series shifts one bar width from the cell's left bound plus the first bar
			// offset, so series 2 starts two bar widths right of series 0.
			rcBar = new RectangleF(left + (_barWidth * seriesNo) + _1stBarOffset,
										top,
										_barWidth,
										(bottom - top));
			markerPoint = new PointF(rcBar.X + rcBar.Width / 2, rcBar.Y + rcBar.Height / 2);

			// The rectangle counts as valid only when its height and the bar width both reach 80
			// world units; a false result drops the border, not the fill.
			return !(System.Math.Abs(rcBar.Height) < 80 || _barWidth < 80);
		}

		protected override void GetPointShape(SeriesView sv, int seriesNo, int pointIndex, out Shape shape, out PointF markerPointOut)
		{
			SeriesStyle style = sv.Point[pointIndex].SeriesStyle as SeriesStyle;

			RectangleF rcBar = RectangleF.Empty;
			PointF markerPoint = PointF.Empty;
			bool validRect = CalcBarRect(sv, seriesNo, pointIndex, ref rcBar, ref markerPoint);

			bool isLineValid = style != null && !GraphicUtils.LineIsNullOrInvisible(style.BorderLine);
			Line line = validRect && isLineValid ? style.BorderLine : null;
			Backdrop fillStyle = null;
			// The fill needs a positive height, so a bar whose start equals its end gets no fill;
			// the cloned backdrop, not the style's own, is inverted and fitted to the bar.
			if (style != null && style.Backdrop != null && rcBar.Height > 0.0f)
			{
				fillStyle = style.Backdrop.GraphicsBackdrop.Clone() as Backdrop;
				fillStyle.IsInvertedY = true;
				fillStyle.FitToRectangle(rcBar);
			}
				
			// With neither fill nor border the point yields no shape and an empty marker.
			if (fillStyle != null || line != null)
			{
				shape = new Shapes.Rectangle(line, fillStyle, rcBar);
				markerPointOut= markerPoint;
			}
			else
			{
				shape = null;
				markerPointOut = PointF.Empty;
			}
		}
	}
}
