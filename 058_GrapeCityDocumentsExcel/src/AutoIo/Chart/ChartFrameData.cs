/*
 * Holds six values in plain fields behind pass-through properties, each null until set. These are
 * a subset of the ChartData slots, leaving out AxisItems, PlotRegion and Brush.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    internal class ChartFrameData
    {
        private ChartTextInfo titleStyle;
        private System.Collections.Generic.IReadOnlyList<ChartBackdropModel> seriesItems;
        private ChartOptions legend;
        private AxisContainer formatStyle;
        private ChartPlotLinks dataLabel;
        private ExtensionList frameShape;
        public ChartTextInfo TitleStyle { get {return this.titleStyle;} set {this.titleStyle = value;} }
        /// <summary>
        /// The list is stored by the reference it is given, not copied.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<ChartBackdropModel> SeriesItems { get {return this.seriesItems;} set {this.seriesItems = value;} }
        public ChartOptions Legend { get {return this.legend;} set {this.legend = value;} }
        public AxisContainer FormatStyle { get {return this.formatStyle;} set {this.formatStyle = value;} }
        public ChartPlotLinks DataLabel { get {return dataLabel;} set {dataLabel = value;} }
        /// <summary>
        /// Like every other slot here, this one is never filled in automatically.
        /// </summary>
        public ExtensionList FrameShape { get {return frameShape;} set {frameShape = value;} }
    }
}
