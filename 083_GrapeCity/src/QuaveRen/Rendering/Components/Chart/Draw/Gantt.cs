/*
 * Builds 2D Gantt bars. Each bar spans a category slot horizontally and the range between two
 * value series vertically. CalcBarRect turns a point's start and end values into a world rectangle
 * and reports whether it is large enough for a border. GetPointShape wraps that rectangle in a
 * Rectangle shape with the point's border line and a fitted copy of its backdrop. SeriesIndex and
 * SeriesIndexA declare a layout of two series.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
using Line = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Line;
using Rectangle = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes.Rectangle;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
	/// <summary>
	/// GanttRenderer class.
	/// 
	/// The class is a descendant of the BarBase class
	/// and performs the 2D renderer logic for gantt charts.
	/// </summary>
	internal class Gantt : BarBase {

		public Gantt()
			: this(100f) { }
		public Gantt(float barGapPct)
			: base(barGapPct) { }

		/// <summary>
		/// Two series are expected, start and end. Both value kinds map to series 0, and any other
		/// index kind yields -1.
		/// </summary>
		public override int SeriesIndex(SeriesIndexes idx) {
			int result = -1;

			switch (idx) {
				case SeriesIndexes.Count:
					result = 2;
					break;
				case SeriesIndexes.Value:
				case SeriesIndexes.YValue:
					result = 0;
					break;
			}
			return result;
		}

		/// <summary>
		/// For value lookups every series index from 0 to Count-1 is returned, so with Count 2 the
		/// result is {0, 1}. Other kinds fall back to the base behaviour.
		/// </summary>
		public override int[] SeriesIndexA(SeriesIndexes idx)
		{
			if (idx == SeriesIndexes.Value || idx == SeriesIndexes.YValue) {
				int n = SeriesIndex(SeriesIndexes.Count);
				int[] result = new int[n];
				for (int i = 0; i < n; i ++)
					result[i] = i;
				return result;
			}
			return base.SeriesIndexA(idx);
		}

		protected override bool CalcBarRect(SeriesView sv, int seriesNo, int pointIndex, ref RectangleF rcBar, ref PointF markerPoint) {
			// Series 0 and 1 are read for every seriesNo; seriesNo only shifts the bar sideways.
			SeriesDataProxy startData = sv.SeriesSet[0];
			SeriesDataProxy endData = sv.SeriesSet[1];
			float value1 = Layer.AxisY.ToWorldFromValue(startData[pointIndex]);
			float value2 = Layer.AxisY.ToWorldFromValue(endData[pointIndex]);
			// Swapping keeps the rectangle height non-negative when the end value maps below the
			// start value.
			if (value1 > value2) {
				float temp = value1;
				value1 = value2;
				value2 = temp;
			}
			float x1, x2;
			Layer.AxisX.GetPointBounds(pointIndex, out x1, out x2);
			// Example: a slot starting at 1000, bar width 200, seriesNo 1 and first-bar offset 50
			// give X = 1250.
			rcBar = new RectangleF(x1 + _barWidth * seriesNo + _1stBarOffset, value1, _barWidth, value2 - value1);
			markerPoint = new PointF(rcBar.X + rcBar.Width / 2, rcBar.Y + rcBar.Height / 2);
			// A bar under 80 world units high or wide is still built, but the false result
			// suppresses its border line.
			bool isBarTooSmall = Math.Abs(rcBar.Height) < 80f || _barWidth < 80f;
			return !isBarTooSmall;
		}

		protected override void GetPointShape(SeriesView sv, int seriesNo, int pointIndex, out Shape shape, out PointF markerPointOut) {
			SeriesStyle seriesStyle = sv.Point[pointIndex].SeriesStyle as SeriesStyle;
			RectangleF rcBar = RectangleF.Empty;
			PointF markerPoint = PointF.Empty;
			bool isBarVisible = CalcBarRect(sv, seriesNo, pointIndex, ref rcBar, ref markerPoint);
			bool drawThisLine = seriesStyle != null && !GraphicUtils.LineIsNullOrInvisible(seriesStyle.BorderLine);
			Line lineForThisElem = (isBarVisible && drawThisLine) ? seriesStyle.BorderLine : null;
			Backdrop _backdrop = null;
			// A bar of zero height gets no fill. The backdrop is cloned so that inverting and
			// fitting it leave the style's own backdrop object as it was.
			if (seriesStyle != null && seriesStyle.Backdrop != null && rcBar.Height > 0f) {
				_backdrop = seriesStyle.Backdrop.GraphicsBackdrop.Clone() as Backdrop;
				_backdrop.IsInvertedY = true;
				_backdrop.FitToRectangle(rcBar);
			}

			// With neither fill nor border, the point yields no shape and an empty marker.
			if (_backdrop != null || lineForThisElem != null) {
				shape = new Rectangle(lineForThisElem, _backdrop, rcBar);
				markerPointOut = markerPoint;
			}
			else {
				shape = null;
				markerPointOut = PointF.Empty;
			}
		}
	}
}
