namespace FarPoint.Win.Chart
{
    /// <summary>One data series of a chart model.</summary>
    public abstract class Series
    {
    }

    /// <summary>A series made of child series drawn together (clustered or stacked).</summary>
    public interface ICompositeSeries
    {
        SeriesCollection Series { get; }
    }

    /// <summary>The base of clustered and stacked series: the children and their number.</summary>
    public abstract class CompositeSeries : YSeries, ICompositeSeries
    {
        public SeriesCollection Series { get; } = new SeriesCollection();

        /// <summary>The number of child series.</summary>
        public int Count => Series.Count;
    }

    /// <summary>Series of values over categories, drawn in a Y plot area.</summary>
    public abstract class YSeries : Series
    {
    }

    /// <summary>Series of x/y value pairs, drawn in an XY plot area.</summary>
    public abstract class XYSeries : Series
    {
    }

    /// <summary>Series of x/y/z values, drawn in an XYZ plot area.</summary>
    public abstract class XYZSeries : Series
    {
    }

    /// <summary>Series of angle/radius values, drawn in a polar plot area.</summary>
    public abstract class PolarSeries : Series
    {
    }

    /// <summary>Series of values on spokes around a centre, drawn in a radar plot area.</summary>
    public abstract class RadarSeries : Series
    {
    }

    public class BarSeries : YSeries
    {
    }

    public class LineSeries : YSeries
    {
    }

    public class PointSeries : YSeries
    {
    }

    public class AreaSeries : YSeries
    {
    }

    /// <summary>Bars from a low to a high value in each category.</summary>
    public class HighLowBarSeries : YSeries
    {
    }

    /// <summary>An area between a low and a high line.</summary>
    public class HighLowAreaSeries : YSeries
    {
    }

    /// <summary>Stock prices: high, low and close in each category.</summary>
    public class HighLowCloseSeries : YSeries
    {
    }

    /// <summary>Stock prices: open, high, low and close in each category.</summary>
    public class OpenHighLowCloseSeries : YSeries
    {
    }

    /// <summary>Open, high, low and close drawn as candles.</summary>
    public class CandlestickSeries : OpenHighLowCloseSeries
    {
    }

    public class HistogramSeries : YSeries
    {
    }

    /// <summary>A histogram with the sorted bars' running total as a line.</summary>
    public class ParetoSeries : HistogramSeries
    {
    }

    public class WaterfallSeries : YSeries
    {
    }

    public class FunnelSeries : YSeries
    {
    }

    public class BoxWhiskerSeries : YSeries
    {
    }

    public class PieSeries : Series
    {
    }

    public class SunburstSeries : Series
    {
    }

    public class TreemapSeries : Series
    {
    }

    public class XYPointSeries : XYSeries
    {
    }

    public class XYLineSeries : XYSeries
    {
    }

    public class XYBubbleSeries : XYSeries
    {
    }

    public class XYZPointSeries : XYZSeries
    {
    }

    public class XYZLineSeries : XYZSeries
    {
    }

    public class XYZSurfaceSeries : XYZSeries
    {
    }

    public class PolarPointSeries : PolarSeries
    {
    }

    public class PolarLineSeries : PolarSeries
    {
    }

    public class PolarAreaSeries : PolarSeries
    {
    }

    public class RadarPointSeries : RadarSeries
    {
    }

    public class RadarLineSeries : RadarSeries
    {
        /// <summary>Whether the last point is joined back to the first.</summary>
        public bool CloseContour { get; set; }
    }

    public class RadarAreaSeries : RadarSeries
    {
    }

    /// <summary>Bar series side by side in each category.</summary>
    public class ClusteredBarSeries : CompositeSeries
    {
    }

    /// <summary>Bar series stacked in each category; with Percent each stack fills the whole axis (100%).</summary>
    public class StackedBarSeries : CompositeSeries
    {
        public bool Percent { get; set; }
    }

    public class StackedLineSeries : CompositeSeries
    {
        public bool Percent { get; set; }
    }

    public class StackedPointSeries : CompositeSeries
    {
    }

    public class StackedAreaSeries : CompositeSeries
    {
        public bool Percent { get; set; }
    }

    /// <summary>Box and whisker series side by side in each category.</summary>
    public class ClusteredBoxWhiskerSeries : CompositeSeries
    {
    }

    /// <summary>A series (and a point of it, or -1) selected in a chart, with the plot area and composite series holding it.</summary>
    public class SeriesInfo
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
