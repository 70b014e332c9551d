/*
 * Keeps the same nine slots as ChartData, with the same names and types, in plain fields behind
 * pass-through properties, each null until set. ChartOptionsView creates one of these on its first
 * write to any of the nine properties it forwards. An instance reached through a view therefore
 * exists only after such a write.
 */
using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    internal class ChartOptions2
    {
        private ChartTextInfo titleStyle;
        private System.Collections.Generic.IReadOnlyList<ChartBackdropModel> seriesItems;
        private ChartOptions legend;
        private System.Collections.Generic.IReadOnlyList<ChartModel3> axisItems;
        private SeriesModelList plotRegion;
        private AxisContainer formatStyle;
        private ChartPlotLinks dataLabel;
        private RefText brush;
        private ExtensionList frameShape;
        public ChartTextInfo TitleStyle { get {return this.titleStyle;} set {this.titleStyle = value;} }
        /// <summary>
        /// Lists are held by reference, so assigning a new one replaces the whole list rather than
        /// merging items into it.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<ChartBackdropModel> SeriesItems { get {return this.seriesItems;} set {this.seriesItems = value;} }
        public ChartOptions Legend { get {return this.legend;} set {this.legend = value;} }
        public System.Collections.Generic.IReadOnlyList<ChartModel3> AxisItems { get {return this.axisItems;} set {this.axisItems = value;} }
        public SeriesModelList PlotRegion { get {return plotRegion;} set {plotRegion = value;} }
        public AxisContainer FormatStyle { get {return formatStyle;} set {formatStyle = value;} }
        public ChartPlotLinks DataLabel { get {return dataLabel;} set {dataLabel = value;} }
        public RefText Brush { get {return brush;} set {brush = value;} }
        public ExtensionList FrameShape { get {return frameShape;} set {frameShape = value;} }
    }
}
