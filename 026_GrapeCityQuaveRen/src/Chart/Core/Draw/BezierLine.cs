/*
 * Draws a series as a smoothed line through its points and computes the value range the curve
 * covers, so an axis sized from that range fits the spline's swing rather than only the raw
 * values. The range helper is internal static, so it can be called without an instance.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;

using GrapeCity.QuaveRen.Chart.Interfaces;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Chart.Core.CoreClasses;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Core.Layouts;

namespace GrapeCity.QuaveRen.Chart.Core.Draw
{
    internal sealed class BezierLine : PlotBase, ICalculateValuesRange
    {
        public BezierLine(ChartLayer layer)
            : base(layer)
        {
        }

        public override AbstractLegendItem[] CreateLegendItems(SeriesView seriesView)
        {
            return stdCreateLegendItems(seriesView, StdLegendMarkers.Line);
        }
        protected override void DrawLine(Device device, ArrayList pointData, SeriesView sv)
        {
            SeriesStyleBezier style = sv.Style as SeriesStyleBezier;
            // Nothing is drawn without a bezier style that has a line, or with fewer than two
            // points.
            if (style == null || style.Line == null || pointData.Count < 2)
            {
                return;
            }

            Curve c = new Curve(style.Line, (PointF[])pointData.ToArray(typeof(PointF)));
            c.Tension = style.Tension;
            if (c.LineStyle != null)
            {
                device.Draw(c);
            }
        }
        #region ICalculateValuesRange Members
        /// <summary>
        /// ICalculateValuesRange.CalcMinMaxValue implementation
        /// </summary>
        public void CalcMinMaxValue(ISeriesDataProvider dataProvider,
            out double minValue, out double maxValue)
        {
            CalcMinMaxValueImpl(dataProvider, out minValue, out maxValue);
        }

        internal static void CalcMinMaxValueImpl(ISeriesDataProvider dataProvider,
            out double minValue, out double maxValue)
        {
            using (GraphicsPath gp = new GraphicsPath())
            {
                // Non-empty items are packed to the front with X set to their original index, so
                // gaps keep their positions; Resize then trims the unused tail.
                PointF[] points = new PointF[dataProvider.Count];
                int nonNullCount = 0;
                for (int i = 0; i < points.Length; i++)
                {
                    // Empty items are skipped, so they take no part in the curve.
                    if (!dataProvider.IsEmpty(i))
                    {
                        points[nonNullCount] = new PointF(i, (float)dataProvider[i]);
                        nonNullCount++;
                    }
                }
                Array.Resize(ref points, nonNullCount);
                // With fewer than two points the path stays empty; otherwise the range comes from
                // the bounds of a tension-0.5 spline.
                if (nonNullCount > 1)
                {
                    gp.AddCurve(points, 0.5f);
                }
                RectangleF bounds = gp.GetBounds();
                // Taking Min and Max of Top and Bottom gives the range whichever way the rectangle
                // is oriented.
                minValue = Math.Min(bounds.Top, bounds.Bottom);
                maxValue = Math.Max(bounds.Top, bounds.Bottom);
            }
        }
        #endregion
    }
}
