using System.Drawing;

namespace FarPoint.Win.Chart
{
    public partial class AreaSeries
    {
        public Line AreaBorder { get; set; }
        public LineCollection AreaBorders { get; } = new LineCollection();
        public Fill AreaFill { get; set; }
        public FillCollection AreaFills { get; } = new FillCollection();
        public bool AutoOrigin { get; set; } = true;
        public Line DropLinesLine { get; set; }
        public bool DropLinesVisible { get; set; }
        public float GapDepth { get; set; } = 1.5f;
        public bool LabelContainsValue { get; set; }
        public double Origin { get; set; }
        public bool SmoothedLine { get; set; }
        public DoubleCollection Values { get; } = new DoubleCollection();
    }

    public partial class BarSeries
    {
        public bool AutoOrigin { get; set; } = true;
        public Line BarBorder { get; set; }
        public LineCollection BarBorders { get; } = new LineCollection();
        public Fill BarFill { get; set; }
        public FillCollection BarFills { get; } = new FillCollection();
        public BarShape BarShape { get; set; }
        public Bevel BottomBevel { get; set; }
        public BevelCollection BottomBevels { get; } = new BevelCollection();
        public float GapDepth { get; set; } = 1.5f;
        public float GapWidth { get; set; } = 1.5f;
        public bool LabelContainsValue { get; set; }
        public double Origin { get; set; }
        public Bevel TopBevel { get; set; }
        public BevelCollection TopBevels { get; } = new BevelCollection();
        public DoubleCollection Values { get; } = new DoubleCollection();
        public bool VaryColors { get; set; }
    }

    public partial class BoxWhiskerSeries
    {
        public DoubleCollection Values { get; } = new DoubleCollection();
    }

    public partial class CandlestickSeries
    {
        public Line DownBorder { get; set; }
        public LineCollection DownBorders { get; } = new LineCollection();
        public Fill DownFill { get; set; }
        public FillCollection DownFills { get; } = new FillCollection();
        public float GapDepth { get; set; } = 1.5f;
        public Line UpBorder { get; set; }
        public LineCollection UpBorders { get; } = new LineCollection();
        public Fill UpFill { get; set; }
        public FillCollection UpFills { get; } = new FillCollection();
    }

    public partial class ClusteredBarSeries
    {
        public bool AutoOrigin { get; set; } = true;
        public float GapDepth { get; set; } = 1.5f;
        public float GapWidth { get; set; } = 1.5f;
        public double Origin { get; set; }
        public float Overlap { get; set; }
    }

    public partial class HighLowAreaSeries
    {
        public Line AreaBorder { get; set; }
        public LineCollection AreaBorders { get; } = new LineCollection();
        public Fill AreaFill { get; set; }
        public FillCollection AreaFills { get; } = new FillCollection();
        public Line DropLinesLine { get; set; }
        public bool DropLinesVisible { get; set; }
        public float GapDepth { get; set; } = 1.5f;
        public DoubleCollection HighValues { get; } = new DoubleCollection();
        public bool LabelContainsHighValue { get; set; }
        public bool LabelContainsLowValue { get; set; }
        public DoubleCollection LowValues { get; } = new DoubleCollection();
    }

    public partial class HighLowBarSeries
    {
        public Line BarBorder { get; set; }
        public LineCollection BarBorders { get; } = new LineCollection();
        public Fill BarFill { get; set; }
        public FillCollection BarFills { get; } = new FillCollection();
        public BarShape BarShape { get; set; }
        public Bevel BottomBevel { get; set; }
        public BevelCollection BottomBevels { get; } = new BevelCollection();
        public float GapDepth { get; set; } = 1.5f;
        public float GapWidth { get; set; } = 1.5f;
        public DoubleCollection HighValues { get; } = new DoubleCollection();
        public bool LabelContainsHighValue { get; set; }
        public bool LabelContainsLowValue { get; set; }
        public DoubleCollection LowValues { get; } = new DoubleCollection();
        public Bevel TopBevel { get; set; }
        public BevelCollection TopBevels { get; } = new BevelCollection();
        public bool VaryColors { get; set; }
    }

    public partial class HighLowCloseSeries
    {
        public DoubleCollection CloseValues { get; } = new DoubleCollection();
        public float GapWidth { get; set; } = 1.5f;
        public DoubleCollection HighValues { get; } = new DoubleCollection();
        public bool LabelContainsCloseValue { get; set; }
        public bool LabelContainsHighValue { get; set; }
        public bool LabelContainsLowValue { get; set; }
        public Line Line { get; set; }
        public LineCollection Lines { get; } = new LineCollection();
        public DoubleCollection LowValues { get; } = new DoubleCollection();
    }

    public partial class HistogramSeries
    {
        public DoubleCollection Values { get; } = new DoubleCollection();
    }

    public partial class LineSeries
    {
        public Line DropLinesLine { get; set; }
        public bool DropLinesVisible { get; set; }
        public float GapDepth { get; set; } = 1.5f;
        public bool LabelContainsValue { get; set; }
        public Line LineBorder { get; set; }
        public LineCollection LineBorders { get; } = new LineCollection();
        public Fill LineFill { get; set; }
        public FillCollection LineFills { get; } = new FillCollection();
        public Line PointBorder { get; set; }
        public LineCollection PointBorders { get; } = new LineCollection();
        public Fill PointFill { get; set; }
        public FillCollection PointFills { get; } = new FillCollection();
        public Marker PointMarker { get; set; }
        public MarkerCollection PointMarkers { get; } = new MarkerCollection();
        public bool SmoothedLine { get; set; }
        public DoubleCollection Values { get; } = new DoubleCollection();
        public bool VaryColors { get; set; }
    }

    public partial class OpenHighLowCloseSeries
    {
        public DoubleCollection CloseValues { get; } = new DoubleCollection();
        public Line DownLine { get; set; }
        public LineCollection DownLines { get; } = new LineCollection();
        public float GapWidth { get; set; } = 1.5f;
        public DoubleCollection HighValues { get; } = new DoubleCollection();
        public bool LabelContainsCloseValue { get; set; }
        public bool LabelContainsHighValue { get; set; }
        public bool LabelContainsLowValue { get; set; }
        public bool LabelContainsOpenValue { get; set; }
        public DoubleCollection LowValues { get; } = new DoubleCollection();
        public DoubleCollection OpenValues { get; } = new DoubleCollection();
        public Line UpLine { get; set; }
        public LineCollection UpLines { get; } = new LineCollection();
    }

    public partial class PieSeries
    {
        public Bevel BottomBevel { get; set; }
        public BevelCollection BottomBevels { get; } = new BevelCollection();
        public StringCollection CategoryNames { get; } = new StringCollection();
        public bool LabelContainsCategoryName { get; set; }
        public bool LabelContainsPercentage { get; set; }
        public bool LabelContainsValue { get; set; }
        public Line PieBorder { get; set; }
        public LineCollection PieBorders { get; } = new LineCollection();
        public DetachmentCollection PieDetachments { get; } = new DetachmentCollection();
        public Fill PieFill { get; set; }
        public FillCollection PieFills { get; } = new FillCollection();
        public Bevel TopBevel { get; set; }
        public BevelCollection TopBevels { get; } = new BevelCollection();
        public DoubleCollection Values { get; } = new DoubleCollection();
        public bool VaryColors { get; set; }
    }

    public partial class PointSeries
    {
        public Line DropLinesLine { get; set; }
        public bool DropLinesVisible { get; set; }
        public float GapDepth { get; set; } = 1.5f;
        public bool LabelContainsValue { get; set; }
        public Line PointBorder { get; set; }
        public LineCollection PointBorders { get; } = new LineCollection();
        public Fill PointFill { get; set; }
        public FillCollection PointFills { get; } = new FillCollection();
        public Marker PointMarker { get; set; }
        public MarkerCollection PointMarkers { get; } = new MarkerCollection();
        public DoubleCollection Values { get; } = new DoubleCollection();
        public bool VaryColors { get; set; }
    }

    public partial class PolarAreaSeries
    {
        public Line AreaBorder { get; set; }
        public LineCollection AreaBorders { get; } = new LineCollection();
        public Fill AreaFill { get; set; }
        public FillCollection AreaFills { get; } = new FillCollection();
        public bool CloseContour { get; set; }
    }

    public partial class PolarLineSeries
    {
        public bool CloseContour { get; set; }
        public Line LineBorder { get; set; }
        public LineCollection LineBorders { get; } = new LineCollection();
        public Fill LineFill { get; set; }
        public FillCollection LineFills { get; } = new FillCollection();
        public Line PointBorder { get; set; }
        public LineCollection PointBorders { get; } = new LineCollection();
        public Fill PointFill { get; set; }
        public FillCollection PointFills { get; } = new FillCollection();
        public Marker PointMarker { get; set; }
        public MarkerCollection PointMarkers { get; } = new MarkerCollection();
        public bool VaryColors { get; set; }
    }

    public partial class PolarPointSeries
    {
        public Line PointBorder { get; set; }
        public LineCollection PointBorders { get; } = new LineCollection();
        public Fill PointFill { get; set; }
        public FillCollection PointFills { get; } = new FillCollection();
        public Marker PointMarker { get; set; }
        public MarkerCollection PointMarkers { get; } = new MarkerCollection();
        public bool VaryColors { get; set; }
    }

    public partial class PolarSeries
    {
        public float GapDepth { get; set; } = 1.5f;
        public bool LabelContainsXValue { get; set; }
        public bool LabelContainsYValue { get; set; }
        public DoubleCollection XValues { get; } = new DoubleCollection();
        public DoubleCollection YValues { get; } = new DoubleCollection();
    }

    public partial class RadarAreaSeries
    {
        public Line AreaBorder { get; set; }
        public LineCollection AreaBorders { get; } = new LineCollection();
        public Fill AreaFill { get; set; }
        public FillCollection AreaFills { get; } = new FillCollection();
        public bool CloseContour { get; set; }
    }

    public partial class RadarLineSeries
    {
        public Line LineBorder { get; set; }
        public LineCollection LineBorders { get; } = new LineCollection();
        public Fill LineFill { get; set; }
        public FillCollection LineFills { get; } = new FillCollection();
        public Line PointBorder { get; set; }
        public LineCollection PointBorders { get; } = new LineCollection();
        public Fill PointFill { get; set; }
        public FillCollection PointFills { get; } = new FillCollection();
        public Marker PointMarker { get; set; }
        public MarkerCollection PointMarkers { get; } = new MarkerCollection();
        public bool VaryColors { get; set; }
    }

    public partial class RadarPointSeries
    {
        public Line PointBorder { get; set; }
        public LineCollection PointBorders { get; } = new LineCollection();
        public Fill PointFill { get; set; }
        public FillCollection PointFills { get; } = new FillCollection();
        public Marker PointMarker { get; set; }
        public MarkerCollection PointMarkers { get; } = new MarkerCollection();
        public bool VaryColors { get; set; }
    }

    public partial class RadarSeries
    {
        public StringCollection CategoryNames { get; } = new StringCollection();
        public bool LabelContainsCategoryName { get; set; }
        public float GapDepth { get; set; } = 1.5f;
        public bool LabelContainsValue { get; set; }
        public DoubleCollection Values { get; } = new DoubleCollection();
    }

    public partial class StackedAreaSeries
    {
        public float GapDepth { get; set; } = 1.5f;
    }

    public partial class StackedBarSeries
    {
        public float GapDepth { get; set; } = 1.5f;
        public float GapWidth { get; set; } = 1.5f;
    }

    public partial class StackedLineSeries
    {
        public float GapDepth { get; set; } = 1.5f;
    }

    public partial class StackedPointSeries
    {
        public float GapDepth { get; set; } = 1.5f;
        public bool Percent { get; set; }
    }

    public partial class SunburstSeries
    {
        public StringCollection CategoryNames { get; } = new StringCollection();
        public DoubleCollection Values { get; } = new DoubleCollection();
    }

    public partial class TreemapSeries
    {
        public StringCollection CategoryNames { get; } = new StringCollection();
        public DoubleCollection Values { get; } = new DoubleCollection();
    }

    public partial class WaterfallSeries
    {
        public DoubleCollection Values { get; } = new DoubleCollection();
    }

    public partial class XYBubbleSeries
    {
        public float BubbleSize { get; set; } = 0.25f;
        public bool LabelContainsSizeValue { get; set; }
        public Line NegativeBorder { get; set; }
        public LineCollection NegativeBorders { get; } = new LineCollection();
        public Fill NegativeFill { get; set; }
        public FillCollection NegativeFills { get; } = new FillCollection();
        public bool NegativeVisible { get; set; }
        public Line PositiveBorder { get; set; }
        public LineCollection PositiveBorders { get; } = new LineCollection();
        public Fill PositiveFill { get; set; }
        public FillCollection PositiveFills { get; } = new FillCollection();
        public bool SizeRepresentsArea { get; set; } = true;
        public DoubleCollection SizeValues { get; } = new DoubleCollection();
    }

    public partial class XYLineSeries
    {
        public Line LineBorder { get; set; }
        public LineCollection LineBorders { get; } = new LineCollection();
        public Fill LineFill { get; set; }
        public FillCollection LineFills { get; } = new FillCollection();
        public Line PointBorder { get; set; }
        public LineCollection PointBorders { get; } = new LineCollection();
        public Fill PointFill { get; set; }
        public FillCollection PointFills { get; } = new FillCollection();
        public Marker PointMarker { get; set; }
        public MarkerCollection PointMarkers { get; } = new MarkerCollection();
        public bool SmoothedLine { get; set; }
    }

    public partial class XYPointSeries
    {
        public Line PointBorder { get; set; }
        public LineCollection PointBorders { get; } = new LineCollection();
        public Fill PointFill { get; set; }
        public FillCollection PointFills { get; } = new FillCollection();
        public Marker PointMarker { get; set; }
        public MarkerCollection PointMarkers { get; } = new MarkerCollection();
    }

    public partial class XYSeries
    {
        public float GapDepth { get; set; } = 1.5f;
        public bool LabelContainsXValue { get; set; }
        public bool LabelContainsYValue { get; set; }
        public bool VaryColors { get; set; }
        public DoubleCollection XValues { get; } = new DoubleCollection();
        public DoubleCollection YValues { get; } = new DoubleCollection();
    }

    public partial class XYZLineSeries
    {
        public Line LineBorder { get; set; }
        public LineCollection LineBorders { get; } = new LineCollection();
        public Line PointBorder { get; set; }
        public LineCollection PointBorders { get; } = new LineCollection();
        public Fill PointFill { get; set; }
        public FillCollection PointFills { get; } = new FillCollection();
        public Marker PointMarker { get; set; }
        public MarkerCollection PointMarkers { get; } = new MarkerCollection();
        public bool SmoothedLine { get; set; }
    }

    public partial class XYZPointSeries
    {
        public Line PointBorder { get; set; }
        public LineCollection PointBorders { get; } = new LineCollection();
        public Fill PointFill { get; set; }
        public FillCollection PointFills { get; } = new FillCollection();
        public Marker PointMarker { get; set; }
        public MarkerCollection PointMarkers { get; } = new MarkerCollection();
    }

    public partial class XYZSeries
    {
        public bool LabelContainsXValue { get; set; }
        public bool LabelContainsYValue { get; set; }
        public bool LabelContainsZValue { get; set; }
        public DoubleCollection XValues { get; } = new DoubleCollection();
        public DoubleCollection YValues { get; } = new DoubleCollection();
        public DoubleCollection ZValues { get; } = new DoubleCollection();
        public bool VaryColors { get; set; }
    }

    public partial class XYZSurfaceSeries
    {
        public Fill SurfaceFill { get; set; }
        public Line SurfaceLine { get; set; }
    }

    public partial class YSeries
    {
        public StringCollection CategoryNames { get; } = new StringCollection();
        public bool LabelContainsCategoryName { get; set; }
    }
}
