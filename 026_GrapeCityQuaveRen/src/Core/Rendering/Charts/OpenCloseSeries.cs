/*
 * Variant of HiLoSeries that reads three series (high, low, close) and draws the symbol without
 * its open tick.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal class OpenCloseSeries : HiLoSeries
    {        
        protected override void PrepareSeries(ProjectedDeviceBase device, SeriesView2 seriesView)
        {
            base.PrepareSeries(device, seriesView);
            // Runs after the base setup so it clears the open line on the drawer the base just
            // built.
            ohlcDrawer.DrawStyle.OpenLine = null;
        }

        protected override void CalculateMarkerPoint(ProjectedDeviceBase device, float x, int i, out System.Drawing.PointF markerPoint)
        {
            // Series order here is high, low, close; as in the base class, a point with any of
            // them null is skipped and gets an empty marker point.
            if (seriesData[0].IsNull(i) || seriesData[1].IsNull(i) || seriesData[2].IsNull(i))
            {
                markerPoint = System.Drawing.PointF.Empty;
                return;
            }
            double high = Layer.AxisY.ToWorldFromValue(seriesData[0][i]);
            double low = Layer.AxisY.ToWorldFromValue(seriesData[1][i]);
            double close = Layer.AxisY.ToWorldFromValue(seriesData[2][i]);

            // Values go into the same argument positions the base fills with open, high, low,
            // close, with 0 in the third.
            ohlcDrawer.SetValues(x, high, low, 0, close);
            ohlcDrawer.Draw(device);

            // The marker is placed at the high value.
            markerPoint = new System.Drawing.PointF(x, (float)high);
        }

        /// <summary>
        /// Count 3 makes the inherited CreateLegendItems choose HiLoClose. Value and YValue map to
        /// the first series, and any other index returns -1 instead of the base answer.
        /// </summary>
        public override int SeriesIndex(GrapeCity.QuaveRen.Rendering.Components.Chart.Draw.SeriesIndexes idx)
        {
            switch (idx)
            {
                case GrapeCity.QuaveRen.Rendering.Components.Chart.Draw.SeriesIndexes.Count:
                    return 3;
                case GrapeCity.QuaveRen.Rendering.Components.Chart.Draw.SeriesIndexes.Value:
                case GrapeCity.QuaveRen.Rendering.Components.Chart.Draw.SeriesIndexes.YValue:
                    return 0;    
            }
            return -1;
        }

    }
}
