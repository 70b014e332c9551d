/*
 * Pairs an optional series style with an optional marker for one data point. IsBlank is true only
 * when both are null, and DataPointStyleAdapter then falls back to its default style.
 */
namespace GrapeCity.QuaveRen.Chart.Core.Objects
{
    internal class DataPointStyle
    {
        public DataPointStyle()
        {
        }

        public DataPointStyle(SeriesStyleBase seriesStyle, Marker marker) : this()
        {
            this.seriesStyle = seriesStyle;
            this.marker = marker;
        }

        private Marker marker;
        public Marker Marker { get => marker; set => marker = value; }

        private SeriesStyleBase seriesStyle;
        public SeriesStyleBase SeriesStyle { get => seriesStyle; set => seriesStyle = value; }

        public bool IsBlank
        {
            get { return marker == null && seriesStyle == null; }
        }
    }
}
