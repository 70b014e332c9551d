/*
 * Exposes eight properties over two objects that are created only when first needed. Three forward
 * to a ChartSeriesData2 and five to a ChartPlot, with the same names on both sides. Getters return
 * null while the matching object is missing. Each setter creates its object first, so the first
 * write on either side, even of null, makes that object exist for all of its properties.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    internal class ChartSeriesView
    {
        private ChartSeriesData2 seriesData;
        /// <summary>
        /// Created separately from seriesData; writing Brush, for example, still leaves RangeSpan
        /// reading null.
        /// </summary>
        private ChartPlot plot;
        public TitleHolder RangeSpan { get {return this.seriesData?.RangeSpan;} set { if(this.seriesData == null) this.seriesData = new ChartSeriesData2(); this.seriesData.RangeSpan = value;} }
        public IReadOnlyList<SeriesValues> Markers { get {return this.seriesData?.Markers;} set { if(this.seriesData == null) this.seriesData = new ChartSeriesData2(); this.seriesData.Markers = value;} }
        public ExtensionList FrameShape { get {return this.seriesData?.FrameShape;} set { if(this.seriesData == null) this.seriesData = new ChartSeriesData2(); this.seriesData.FrameShape = value;} }
        public ChartNameHolder SeriesRef { get {return this.plot?.SeriesRef;} set { if(this.plot == null) this.plot = new ChartPlot(); this.plot.SeriesRef = value;} }
        public RefText Brush { get {return this.plot?.Brush;} set { if(this.plot == null) this.plot = new ChartPlot(); this.plot.Brush = value;} }
        public IReadOnlyList<ChartDataView> Plots { get {return this.plot?.Plots;} set { if(this.plot == null) this.plot = new ChartPlot(); this.plot.Plots = value;} }
        public ChartOptions Legend { get {return this.plot?.Legend;} set { if(this.plot == null) this.plot = new ChartPlot(); this.plot.Legend = value;} }
        public ChartReference AxisSettings { get {return this.plot?.AxisSettings;} set { if(this.plot == null) this.plot = new ChartPlot(); this.plot.AxisSettings = value;} }
    }
}
