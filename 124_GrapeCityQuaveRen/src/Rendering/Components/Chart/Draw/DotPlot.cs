using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
	/// <summary>
	/// Summary description for DotPlot.
	/// </summary>
	internal class DotPlot : BarBase
	{
		#region Constructor(s)
		public DotPlot() { }

		public DotPlot(float barGapPct) : base(barGapPct) {}
		#endregion

		#region Overrides
		/// <summary>
		/// Gets a value indicating whether the data should be clipped before rendering.
		/// </summary>
		public override bool ClippingRequired
		{
			get
			{
				return true;
			}
		}

		#endregion
		#region Public functions
		/// <summary>
		/// Create all legend items for given series view 
		/// </summary>
		/// <param name="seriesView">series view to create legend items for</param>
		/// <returns>legend items created</returns>
		public override AbstractLegendItem[] CreateLegendItems(SeriesView seriesView)
		{
			AbstractLegendItem ali = new StdLegendItem(StdLegendMarkers.None, seriesView,
				seriesView.LegendText);
			return new AbstractLegendItem[] {ali};
		}

		#endregion

        /// <summary>
        /// returns the marker location
        /// </summary>
        /// <param name="sv">the series view</param>
        /// <param name="seriesNo">the zero-based index of the series view</param>
        /// <param name="pointIndex">the index of the current point within the series view</param>
        /// <param name="shape">out param returns the shape used for the marker - always null in this case</param>
        /// <param name="markerPointOut">out param - marker location</param>
        protected override void GetPointShape(SeriesView sv, int seriesNo, int pointIndex,
            out Shape shape, out PointF markerPointOut)
        {
            // Dot plots draw only a marker, with no bar shape.
            markerPointOut = GetMarkerPlot(sv, pointIndex);
            shape = null;
        }

        /// <summary>
        /// Gets the location of the dot for the plotted data point.
        /// </summary>
        /// <param name="sv">The series view.</param>
        /// <param name="pointIndex">The point within a series to be plotted.</param>
        /// <returns>A PointF containing the location of the plotted data point.</returns>
        private PointF GetMarkerPlot(GrapeCity.QuaveRen.Rendering.Components.Chart.Items.SeriesView sv, int pointIndex)
        {
            SeriesDataProxy ys = sv.Series;
            // find the hole location of the column
            double worldY = Layer.AxisY.ToWorldFromValue(Layer.AxisY.HoleValue);
            double worldValue = Layer.AxisY.ToWorldFromValue(ys[pointIndex]);
            // Values below the hole value are raised to it, so dots never fall below the baseline.
            if (worldY > worldValue)
                worldValue = worldY;     // This is very simplistic.. look at OverlapRender for more complex behavior

            // the marker is placed in the middle of the column
            float start, end;
            Layer.AxisX.GetPointBounds(pointIndex, out start, out end);
            // The dot is centred horizontally in its category cell.
            float world_x = (end + start) / 2f;

            return new PointF(world_x, (float)worldValue);
        }
	}

}
