/*
 * Draws each point as a bar spanning two values. Series 0 and 1 of the series set give the bar's
 * ends on the Y axis, and its X position comes from the point's slot on the X axis, offset by
 * series number. CalcBarRect computes the rectangle and reports whether it is large enough;
 * GetPointShape turns it into a filled, optionally bordered rectangle, and Gantt3D reuses
 * CalcBarRect for its 3D shapes.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Markers;

namespace GrapeCity.QuaveRen.Chart.Core.Draw
{
	#region Gantt Class

	/// <summary>
	/// System class. Implements drawing 2D bar series in the design of Gantt chart.
	/// </summary>
    internal class Gantt : BarBase
	{
		#region Ctor
		/// <summary>
		/// Initializes new instance of a Gantt class.
		/// </summary> 
		public Gantt(ChartLayer layer) : base(layer) 
		{
		}
		#endregion

		#region Series indexer
		/// <summary>
		/// Two values per point, a start and an end, both read as Y values starting at index 0.
		/// </summary>
		public override int SeriesIndex(SeriesIndexes idx)
		{
			int result = -1;
			switch(idx)
			{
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
		/// For Value and YValue, returns every index below the count, i.e. {0, 1}; other kinds go
		/// to the base class.
		/// </summary>
		public override int[] SeriesIndexA(SeriesIndexes idx)
		{
			int count = SeriesIndex(SeriesIndexes.Count);
			if(idx == SeriesIndexes.Value || idx == SeriesIndexes.YValue)
			{
				int[] idxArray = new int[count];
				for(int i = 0; i < count; i++)
					idxArray[i] = i;
				return idxArray;
			}
			return base.SeriesIndexA(idx);
		}
		#endregion

		protected override bool CalcBarRect(SeriesView sv, int seriesNo, int pointIndex, ref RectangleF rcBar, ref PointF markerPoint)
		{
			SeriesDataProxy ds0 = sv.SeriesSet[0];
			SeriesDataProxy ds1 = sv.SeriesSet[1];

			float coordsY0 = Layer.AxisY.ToWorldFromValue(ds0[pointIndex]);
			float coordsY1 = Layer.AxisY.ToWorldFromValue(ds1[pointIndex]);
			// Ensures coordsY0 <= coordsY1, so the height is non-negative whichever value is
			// larger.
			if(coordsY0 > coordsY1)
			{
				float temp = coordsY0;
				coordsY0 = coordsY1;
				coordsY1 = temp;
			}
			float left, right;
			Layer.AxisX.GetPointBounds(pointIndex, out left, out right);
			// Bars of several series sit side by side within the point's slot, each _barWidth
			// wide, starting at _firstItemOffset.
			rcBar = new RectangleF(left + _barWidth *  seriesNo + _firstItemOffset, coordsY0, _barWidth, coordsY1 - coordsY0);
			markerPoint = new PointF(rcBar.X + rcBar.Width / 2f, rcBar.Y + rcBar.Height / 2f);
			// Returns false when the bar is under 4 units tall or wide; the rectangle is still
			// filled in.
			return !(Math.Abs(rcBar.Height) < 4f || _barWidth < 4f);
		}		
		
		protected override void GetPointShape(SeriesView sv, int seriesNo, int pointIndex, out Shape shape, out PointF markerPointOut, MarkerLayer markerLayer)
		{
			SeriesStyle ss = sv.Point[pointIndex].SeriesStyle as SeriesStyle;
			RectangleF barRect = RectangleF.Empty;
			PointF markerPoint = PointF.Empty;

			CalcBarRect(sv, seriesNo, pointIndex, ref barRect, ref markerPoint);

			// Same size test as CalcBarRect; a bar that is too small loses its border but may keep
			// its fill.
			bool isEmpty = Math.Abs(barRect.Height) < 4f || _barWidth < 4f;
			bool isBorder = ss != null && ss.BorderLine != null && ss.BorderLine.Weight > 0;
			Line lineStyle = (!isEmpty && isBorder ? ss.BorderLine : null);
			Backdrop fillStyle = null;
			if ( ss != null && ss.Backdrop != null && barRect.Height>0)
			{
				// The style backdrop is cloned so that inverting Y and fitting it to this bar do
				// not change the shared style.
				fillStyle = ss.Backdrop.GraphicsBackdrop.Clone() as Backdrop;
				fillStyle.IsInvertedY = true;
				fillStyle.FitToRectangle(barRect);
			}

			// With neither fill nor border, no shape is made and the marker point is empty.
			if (fillStyle != null || lineStyle != null)
			{
				shape = new GrapeCity.QuaveRen.Chart.Graphics.Shapes.Rectangle(lineStyle, fillStyle, barRect);
				markerPointOut = markerPoint;
			}
			else
			{
				shape = null;
				markerPointOut = PointF.Empty;
			}
		}
	}
	#endregion
}
