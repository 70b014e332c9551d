/*
 * Draws bubbles whose X positions come from a generated sequence rather than a stored series, so
 * only two series are read: Y values first, then bubble sizes. BubbleXY runs the drawing loop, and
 * this class replaces its data mapping, its drawn index range and its series-role indexes.
 */
using System;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
    sealed class Bubble : BubbleXY
    {
        protected override void prepareData(SeriesView seriesView,
            out SeriesDataProxy dataSeries1,
            out SeriesDataProxy dataSeries2,
            out SeriesDataProxy dataSeries3)
        {
            if (seriesView.SeriesSet.Count < SeriesIndex(SeriesIndexes.Count))
                throw new InvalidOperationException(
                    string.Format(System.Globalization.CultureInfo.CurrentCulture,
                        "You should specify at least {0} series in the series view for this chart type", 3));

            // X is built from 0.5 and axisX.Max + 0.5 by a SequenceDataProvider instead of being
            // read from SeriesSet, so each point's X follows the axis rather than the data.
            dataSeries1 = new SeriesDataProxy(new SequenceDataProvider(0.5, axisX.Max + 0.5));
            dataSeries2 = seriesView.SeriesSet[0];
            dataSeries3 = seriesView.SeriesSet[1];
        }

        protected override void getSeriesRange(SeriesView seriesView, out int startPoint, out int endPoint)
        {
            // The range is clipped to the X axis as well as to the data; for example, an axis Min
            // of 0 and Max of 5 over 10 points draws indexes 0 to 4.
            startPoint = System.Math.Max((int)axisX.Min, 0);
            // ReSharper disable PossibleLossOfFraction
            endPoint = System.Math.Min((int)axisX.Max - 1, seriesView.Series.Count - 1);
            // ReSharper restore PossibleLossOfFraction
        }

        /// <summary>
        /// The size values are series 1 and the Y values are series 0; XValue is not mapped here
        /// and returns -1.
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
            }
            return index;
        }
    }
}
