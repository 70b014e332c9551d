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
    public abstract class CompositeSeries : Series, ICompositeSeries
    {
        public SeriesCollection Series { get; } = new SeriesCollection();

        /// <summary>The number of child series.</summary>
        public int Count => Series.Count;
    }

    public class BarSeries : Series
    {
    }

    public class LineSeries : Series
    {
    }

    public class PointSeries : Series
    {
    }

    public class AreaSeries : Series
    {
    }

    public class PieSeries : Series
    {
    }

    public class XYPointSeries : Series
    {
    }

    public class XYBubbleSeries : Series
    {
    }

    public class RadarLineSeries : Series
    {
        /// <summary>Whether the last point is joined back to the first.</summary>
        public bool CloseContour { get; set; }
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
