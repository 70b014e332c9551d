using System;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
	/// <summary>
	/// Bubble chart.
	/// </summary>
	internal sealed class Bubble : BubbleXY
    {
		#region Overrides

		/// <summary>
		/// Prepare data for bubble chart.
		/// </summary>
		/// <param name="seriesView">The collection of series view.</param>
		/// <param name="dataSeries1">X series in data series collection.</param>
		/// <param name="dataSeries2">Y series in the data series collection.</param>
		/// <param name="dataSeries3">Size series in the data series collection.</param>
		protected override void prepareData(SeriesView seriesView, out SeriesDataProxy dataSeries1, out SeriesDataProxy dataSeries2, out SeriesDataProxy dataSeries3)
        {
            // This chart needs two series, a value series and a size series.
            if (seriesView.SeriesSet.Count < SeriesIndex(SeriesIndexes.Count))
                throw new InvalidOperationException(string.Format(System.Globalization.CultureInfo.CurrentCulture, "You should specify at least {0} series in the series view for this chart type", 3));
            // X is generated as a sequence at half-unit offsets, centring each bubble in its
            // category cell.
            dataSeries1 = new SeriesDataProxy(new SequenceDataProvider(0.5, axisX.Max + 0.5));
            dataSeries2 = seriesView.SeriesSet[0];
            dataSeries3 = seriesView.SeriesSet[1];
        }

		/// <summary>
		/// Set range of the series view to draw.
		/// </summary>
		/// <param name="seriesView">The series view to draw.</param>
		/// <param name="startPoint">Start point of data to draw: out.</param>
		/// <param name="endPoint">End point of data to draw: out.</param>
		protected override void getSeriesRange(SeriesView seriesView, out int startPoint, out int endPoint)
        {
            // The range is limited to the points visible on the X axis; the index is never
            // negative.
            startPoint = Math.Max((int)axisX.Min, 0);
            endPoint = Math.Min((int)axisX.Max - 1, seriesView.Series.Count - 1);
        }
        /// <summary>
        /// Returns the index of specified series.
        /// </summary>
        public override int SeriesIndex(SeriesIndexes idx)
        {
            int index = -1;

            switch (idx)
            {
                case SeriesIndexes.Count:
                    index = 2;
                    break;
                case SeriesIndexes.Value:
                    index = 1;
                    break;
                case SeriesIndexes.YValue:
                    index = 0;
                    break;
                default:
                    break;
            }

            return index;
        }
        #endregion
    }
}
