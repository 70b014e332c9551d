/*
 * Describes one data series: its data as Values, XValues and BubbleSizes or as Formula or
 * FormulaR1C1, plus its name, chart type, axis group, plot order and formatting. It reaches its
 * data labels, points, trendlines and the X and Y error bars. Its Parent is the IChartGroup it
 * plots in, not the chart itself.
 */
using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel.Drawing
{
    public interface ISeries
    {
        AxisGroup AxisGroup { get; set; }
        BarShape BarShape { get; set; }
        /// <summary>
        /// BubbleSizes and Values are double? arrays, so single entries can be null, while XValues
        /// is object[] and can hold values of any type.
        /// </summary>
        double?[] BubbleSizes { get; set; }
        ChartType ChartType { get; set; }
        IErrorBar XErrorBar { get; }
        IErrorBar YErrorBar { get; }
        int Explosion { get; set; }
        IChartFormat Format { get; }
        string Formula { get; set; }
        string FormulaR1C1 { get; set; }
        bool Has3DEffect { get; set; }
        bool HasDataLabels { get; set; }
        /// <summary>
        /// HasErrorBars and HasDataLabels are flags that sit alongside the XErrorBar, YErrorBar and
        /// DataLabels accessors.
        /// </summary>
        bool HasErrorBars { get; set; }
        IColorFormat InvertColor { get; }
        bool InvertIfNegative { get; set; }
        IChartFormat MarkerFormat { get; }
        int MarkerSize { get; set; }
        MarkerStyle MarkerStyle { get; set; }
        string Name { get; set; }
        IChartGroup Parent { get; }
        DrawingPictureType PictureType { get; set; }
        double PictureUnit { get; set; }
        int PlotOrder { get; set; }
        bool Smooth { get; set; }
        bool ShowInnerPoints { get; set; }
        bool ShowOutlierPoints { get; set; }
        bool ShowMeanMarkers { get; set; }
        bool ShowMeanLine { get; set; }
        bool ShowConnectorLines { get; set; }
        bool QuartileCalculationInclusiveMedian { get; set; }
        double?[] Values { get; set; }
        object[] XValues { get; set; }
        ParentDataLabelOptions ParentDataLabelOption { get; set; }
        IDataLabels DataLabels { get; }
        IPoints Points { get; }
        ITrendlines Trendlines { get; }
        /// <summary>
        /// ClearFormats and Delete are separate calls: one takes formatting away, the other the
        /// series.
        /// </summary>
        void ClearFormats();
        void Delete();
    }
}
