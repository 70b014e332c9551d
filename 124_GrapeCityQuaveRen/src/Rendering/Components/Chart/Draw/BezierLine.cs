using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
    /// <summary>
    /// Line
    /// </summary>
    internal sealed class BezierLine : PlotBase
    {
        #region Public Functions

		/// <summary>
		/// Create a set of instances of <see cref="AbstractLegendItem"/> 
		/// to show the series in legend.
		/// </summary>
		/// <param name="seriesView">Series view to create legend items for.</param>
		/// <returns>Created instances.</returns>
		public override AbstractLegendItem[] CreateLegendItems(SeriesView seriesView)
		{
			return stdCreateLegendItems(seriesView, StdLegendMarkers.Line);
		}
		#endregion

		#region Overrides
		/// <summary>
		/// Draws line connecting the points in the series.
		/// </summary>
		/// <param name="device">Graphics context.</param>
		/// <param name="pointData">Points data.</param>
		/// <param name="sv">Series view to draw.</param>
		protected override void drawLine(DrawingDevice device,
			System.Collections.Generic.List<PointF> pointData, SeriesView sv)
        {
            // A style that is not a Bezier style, a missing line style or fewer than two points
            // draws nothing, because a curve needs at least two points.
            SeriesStyleBezier seriesStyle = sv.Style as SeriesStyleBezier;
            if (seriesStyle == null || seriesStyle.Line == null || pointData.Count < 2)
                return;
            Curve curve = new Curve(seriesStyle.Line, pointData.ToArray());
            // Tension is copied from the style so that each series keeps its own curvature.
            curve.Tension = seriesStyle.Tension;
            // Curve may still end up with no line style, and drawing it would then have nothing to
            // stroke.
            if (curve.LineStyle == null)
                return;
            device.Draw(curve);
		}
		#endregion
		#region Properties
		/// <summary>
		/// Gets a value indicating whether the data should be clipped before rendering.
		/// </summary>
		public override bool ClippingRequired
		{
			// Curves can bulge past their data points, so they are clipped to the plot area.
			get
			{
				return true;
			}
		}
		#endregion
    }
}
