/*
 * Builds 3D Gantt bars from the rectangles computed by Gantt.CalcBarRect. Each bar is a plain box
 * whose depth is a percentage of the bar width, or a pyramid or cone made by Bar3D when the
 * SeriesStyleBar3D asks for one. Points with nothing to draw get an empty marker position.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Markers;

namespace GrapeCity.QuaveRen.Chart.Core.Draw
{
	#region Gantt3D Class

	/// <summary>
	/// System class. Implements drawing 3D bar series in the design of Gantt chart.
	/// </summary>
	internal sealed class Gantt3D : Gantt
	{
		#region Ctor

		/// <summary>
		/// Initializes a new instance of Gantt3D class.
		/// </summary>
		public Gantt3D(ChartLayer layer) : base(layer) 
		{
		}
		#endregion

		protected override void GetPointShape(SeriesView sv, int seriesNo, int pointIndex, out Shape shape, out PointF markerPointOut, MarkerLayer markerLayer)
		{
			SeriesStyle ss = sv.Point[pointIndex].SeriesStyle as SeriesStyle;
			RectangleF barRect = RectangleF.Empty;
			PointF markerPoint = PointF.Empty;
		
			// A false result means the bar is under 4 units, which drops only the border.
			bool isEmpty = !CalcBarRect(sv, seriesNo, pointIndex, ref barRect, ref markerPoint);
			bool isBorder = ss != null && ss.BorderLine != null && ss.BorderLine.Weight > 0;
			Line lineStyle = (!isEmpty && isBorder ? ss.BorderLine : null);
			Backdrop backdrop = null;
			if(ss != null && ss.Backdrop != null && barRect.Height > 0)
			{
				backdrop = ss.Backdrop.GraphicsBackdrop.Clone() as Backdrop;
				backdrop.IsInvertedY = true;
			}
			// Unlike Gantt, the backdrop is not fitted to the bar rectangle here. With no fill and
			// no border, or a bar width below float.Epsilon, the marker position is set empty at
			// an index relative to _firstDataItem, and no shape is produced.
			if((backdrop == null && lineStyle == null) || _barWidth < float.Epsilon)
			{
				markerLayer.PutMarkerPosition(seriesNo, pointIndex - _firstDataItem, PointF.Empty);
				shape = null;
				markerPointOut = PointF.Empty;
				return;
			}

			SeriesStyleBar3D seriesStyle = ss as SeriesStyleBar3D;
			if(IsSimpleBarSpecifiedIn(seriesStyle))
			{
				GrapeCity.QuaveRen.Chart.Graphics.Shapes.Bar bar;
				float depthPct = 100;
				if(seriesStyle != null)
					depthPct = seriesStyle.DepthPct;
				bar = new GrapeCity.QuaveRen.Chart.Graphics.Shapes.Bar(lineStyle, backdrop, barRect);
				// Depth is DepthPct percent of the width, defaulting to 100; e.g. width 20 at 50
				// percent gives depth 10, and OffsetZ 5 centres the bar on the plane.
				bar.Depth = barRect.Width * depthPct / 100;
				bar.OffsetZ = bar.Depth / 2;

				shape = bar;
			}
			else
			{
				// seriesStyle is non-null here because a null style takes the simple-bar branch.
				// BarType 0, Pyramid and Custom make a pyramid; every other type makes a cone.
				if(seriesStyle.BarType == 0 || seriesStyle.BarType == BarStyle.Pyramid || seriesStyle.BarType == BarStyle.Custom)
					shape = Bar3D.CreatePyramidShape(seriesStyle, barRect, backdrop, lineStyle, GrapeCity.QuaveRen.Chart.Graphics.Shapes.SpikeDirections.Up);
				else 
					shape = Bar3D.CreateCone3DShape(seriesStyle, barRect, backdrop, lineStyle, GrapeCity.QuaveRen.Chart.Graphics.Shapes.SpikeDirections.Up);
			}
			markerPointOut = markerPoint;
		}
			
		private static bool IsSimpleBarSpecifiedIn(SeriesStyleBar3D seriesStyle)
		{
			return seriesStyle == null || seriesStyle.BarType == BarStyle.Bar;
		}
	}
	#endregion
}
