/*
 * Draws a series as a 3D Bezier ribbon. DrawLine replaces the base line drawing: it trims vertical
 * end segments from the dots the same way Area3D does, builds the ribbon from style width and
 * tension, and draws it only if it has an outline or a fill. Legend items take their line, border
 * and backdrop from a SeriesStyleArea3D style. The value range is computed by BezierLine.
 */
using System;
using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core.CoreUtil;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;

namespace GrapeCity.QuaveRen.Chart.Core.Draw
{
	internal sealed class Bezier3D : PlotBase, ICalculateValuesRange
	{
		public Bezier3D(ChartLayer layer): base(layer) {}

		public override AbstractLegendItem[] CreateLegendItems(SeriesView seriesView)
		{
			return stdCreateLegendItems(seriesView, StdLegendMarkers.Area);
		}

		/// <summary>
		/// Non-Area3D styles yield a legend item with only marker style, text and marker set.
		/// </summary>
		public override AbstractLegendItem CreateLegendItem(StdLegendMarkers markerStyle,
			SeriesStyleBase seriesStyle, string text, Marker marker)
		{
			CustomLegendItem legend = new CustomLegendItem();
			legend.Style = markerStyle;
			legend.Text = text;
			legend.Marker = marker;

			SeriesStyleArea3D seriesStyle2 = seriesStyle as SeriesStyleArea3D;
			if (seriesStyle2 != null)
			{
				legend.Backdrop = seriesStyle2.LineBackdrop;
				legend.Border = new Border(seriesStyle2.BorderLine, 0);
				legend.Line = seriesStyle2.Line;
			}
			return new StdLegendItem(legend);
		}

		protected override void DrawLine(Device device, ArrayList lineDots, SeriesView sv)
		{
			//Note: this method doesn't call the base class implementation,
			//	it completely overrides it
			SeriesStyleBezier3D seriesStyle = sv.Style as SeriesStyleBezier3D;
			if (seriesStyle == null) return;

			if (lineDots.Count < 2) return;

			//calculate and create a polygon from the line to render the fake one
			int usedCount = lineDots.Count;
			int startIndex = 0;
			// A matching X on the last two or the first two dots marks a vertical end segment,
			// which is dropped from the ribbon.
			if (((PointF)lineDots[usedCount - 1]).X == ((PointF)lineDots[usedCount - 2]).X)  usedCount--;
			if (((PointF)lineDots[0]).X == ((PointF)lineDots[1]).X)  { usedCount--; startIndex = 1; }
			if (usedCount < 2)  return;

			PointF[] basePolygon = new PointF[usedCount];
			for (int i = 0; i < usedCount; i++)  basePolygon[i] = (PointF)lineDots[i + startIndex];

			// LineBackdrop takes precedence over Backdrop.
			Backdrop backdrop = null;
			if (seriesStyle.LineBackdrop != null)
				backdrop = seriesStyle.LineBackdrop.GraphicsBackdrop;
			else if (seriesStyle.Backdrop != null)
				backdrop = seriesStyle.Backdrop.GraphicsBackdrop;
			GrapeCity.QuaveRen.Chart.Graphics.Shapes.Bezier3D shapeBezier = new GrapeCity.QuaveRen.Chart.Graphics.Shapes.Bezier3D(seriesStyle.Line,
				backdrop, (ShrinkRatio)*seriesStyle.Width, seriesStyle.Tension, basePolygon);
			// A zero-weight line counts as no outline; with no fill either, nothing is drawn.
			if (shapeBezier.LineStyle != null && shapeBezier.LineStyle.Weight == 0)
				shapeBezier.LineStyle = null;

			if (shapeBezier.LineStyle != null || shapeBezier.FillStyle != null)
				device.Draw(shapeBezier);
		}

		/// <summary>
		/// The width comes from a SeriesStyleArea3D style when the style is one, otherwise from the
		/// base class.
		/// </summary>
		protected override float getWidth(SeriesView sv)
		{
			SeriesStyleArea3D seriesStyle = sv.Style as SeriesStyleArea3D;
			if (seriesStyle != null)
				return seriesStyle.Width;
			return base.getWidth(sv);
		}

        //CalcMinMaxValue
        public void CalcMinMaxValue(ISeriesDataProvider dataProvider, out double minValue, out double maxValue)
        {
            // The value range comes from BezierLine.CalcMinMaxValueImpl.
            BezierLine.CalcMinMaxValueImpl(dataProvider, out minValue, out maxValue);
        }
    }
}
