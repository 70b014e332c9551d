namespace FarPoint.Win.Chart
{
    /// <summary>One data series of a chart model.</summary>
    public abstract partial class Series
    {
    }

    /// <summary>A series made of child series drawn together (clustered or stacked).</summary>
    public interface ICompositeSeries
    {
        SeriesCollection Series { get; }
    }

    /// <summary>The base of clustered and stacked series: the children and their number.</summary>
    public abstract partial class CompositeSeries : YSeries, ICompositeSeries
    {
        public SeriesCollection Series { get; } = new SeriesCollection();

        /// <summary>The number of child series.</summary>
        public int Count => Series.Count;
    }

    /// <summary>Series of values over categories, drawn in a Y plot area.</summary>
    public abstract partial class YSeries : Series
    {
    }

    /// <summary>Series of x/y value pairs, drawn in an XY plot area.</summary>
    public abstract partial class XYSeries : Series
    {
    }

    /// <summary>Series of x/y/z values, drawn in an XYZ plot area.</summary>
    public abstract partial class XYZSeries : Series
    {
    }

    /// <summary>Series of angle/radius values, drawn in a polar plot area.</summary>
    public abstract partial class PolarSeries : Series
    {
    }

    /// <summary>Series of values on spokes around a centre, drawn in a radar plot area.</summary>
    public abstract partial class RadarSeries : Series
    {
    }

    public partial class BarSeries : YSeries
    {
    }

    public partial class LineSeries : YSeries
    {
    }

    public partial class PointSeries : YSeries
    {
    }

    public partial class AreaSeries : YSeries
    {
    }

    /// <summary>Bars from a low to a high value in each category.</summary>
    public partial class HighLowBarSeries : YSeries
    {
    }

    /// <summary>An area between a low and a high line.</summary>
    public partial class HighLowAreaSeries : YSeries
    {
    }

    /// <summary>Stock prices: high, low and close in each category.</summary>
    public partial class HighLowCloseSeries : YSeries
    {
    }

    /// <summary>Stock prices: open, high, low and close in each category.</summary>
    public partial class OpenHighLowCloseSeries : YSeries
    {
    }

    /// <summary>Open, high, low and close drawn as candles.</summary>
    public partial class CandlestickSeries : OpenHighLowCloseSeries
    {
    }

    public partial class HistogramSeries : YSeries
    {
    }

    /// <summary>A histogram with the sorted bars' running total as a line.</summary>
    public partial class ParetoSeries : HistogramSeries
    {
    }

    public partial class WaterfallSeries : YSeries
    {
    }

    public partial class FunnelSeries : BarSeries
    {
    }

    public partial class BoxWhiskerSeries : YSeries
    {
    }

    public partial class PieSeries : Series
    {
    }

    public partial class SunburstSeries : Series
    {
    }

    public partial class TreemapSeries : Series
    {
    }

    public partial class XYPointSeries : XYSeries
    {
    }

    public partial class XYLineSeries : XYSeries
    {
    }

    public partial class XYBubbleSeries : XYSeries
    {
    }

    public partial class XYZPointSeries : XYZSeries
    {
    }

    public partial class XYZLineSeries : XYZSeries
    {
    }

    public partial class XYZSurfaceSeries : XYZSeries
    {
    }

    public partial class PolarPointSeries : PolarSeries
    {
    }

    public partial class PolarLineSeries : PolarSeries
    {
    }

    public partial class PolarAreaSeries : PolarSeries
    {
    }

    public partial class RadarPointSeries : RadarSeries
    {
    }

    public partial class RadarLineSeries : RadarSeries
    {
        /// <summary>Whether the last point is joined back to the first.</summary>
        public bool CloseContour { get; set; }
    }

    public partial class RadarAreaSeries : RadarSeries
    {
    }

    /// <summary>Bar series side by side in each category.</summary>
    public partial class ClusteredBarSeries : CompositeSeries
    {
    }

    /// <summary>Bar series stacked in each category; with Percent each stack fills the whole axis (100%).</summary>
    public partial class StackedBarSeries : CompositeSeries
    {
        public bool Percent { get; set; }
    }

    public partial class StackedLineSeries : CompositeSeries
    {
        public bool Percent { get; set; }
    }

    public partial class StackedPointSeries : CompositeSeries
    {
    }

    public partial class StackedAreaSeries : CompositeSeries
    {
        public bool Percent { get; set; }
    }

    /// <summary>Box and whisker series side by side in each category.</summary>
    public partial class ClusteredBoxWhiskerSeries : CompositeSeries
    {
    }

    /// <summary>A series (and a point of it, or -1) selected in a chart, with the plot area and composite series holding it.</summary>
    public partial class SeriesInfo
    {
        public SeriesInfo(PlotArea plotArea, Series parentSeries, Series series, int pointIndex)
        {
            PlotArea = plotArea;
            ParentSeries = parentSeries;
            Series = series;
            PointIndex = pointIndex;
        }

        public PlotArea PlotArea { get; }

        public Series ParentSeries { get; }

        public Series Series { get; }

        public int PointIndex { get; }
    }
}
