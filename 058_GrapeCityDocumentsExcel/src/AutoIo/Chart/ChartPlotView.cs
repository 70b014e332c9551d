/*
 * Combines a LegendOptions and a ChartPlot behind eleven properties, creating each backing object
 * on the first write to any property that forwards to it. Six properties map to LegendOptions
 * members under different names, such as RenderAxisSettings to Anchor, LabelSettings to Layout,
 * RenderBrush to Shape and RenderSecondaryBrush to Outline. The other five map to ChartPlot. Reads
 * return null while the matching backing object is missing.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    internal class ChartPlotView
    {
        private LegendOptions legendOptions;
        private ChartPlot plot;
        public ChartReference RenderAxisSettings { get {return this.legendOptions?.Anchor;} set { if(this.legendOptions == null) this.legendOptions = new LegendOptions(); this.legendOptions.Anchor = value;} }
        public ChartLabelData LabelSettings { get {return this.legendOptions?.Layout;} set { if(this.legendOptions == null) this.legendOptions = new LegendOptions(); this.legendOptions.Layout = value;} }
        /// <summary>
        /// RenderBrush and RenderSecondaryBrush use two separate LegendOptions slots, Shape and
        /// Outline, and PlotBrush below is a third brush held by the ChartPlot.
        /// </summary>
        public RefText RenderBrush { get {return this.legendOptions?.Shape;} set { if(this.legendOptions == null) this.legendOptions = new LegendOptions(); this.legendOptions.Shape = value;} }
        public RefText RenderSecondaryBrush { get {return this.legendOptions?.Outline;} set { if(this.legendOptions == null) this.legendOptions = new LegendOptions(); this.legendOptions.Outline = value;} }
        public System.Collections.Generic.IReadOnlyList<SeriesValues> Markers { get {return this.legendOptions?.ValueSources;} set { if(this.legendOptions == null) this.legendOptions = new LegendOptions(); this.legendOptions.ValueSources = value;} }
        public ExtensionList FrameShape { get {return this.legendOptions?.Extensions;} set { if(this.legendOptions == null) this.legendOptions = new LegendOptions(); this.legendOptions.Extensions = value;} }
        /// <summary>
        /// Writing SeriesRef alone creates the ChartPlot. After that, Plots, Legend and the other
        /// plot-side getters read null from the plot's own fields instead of stopping at a missing
        /// plot.
        /// </summary>
        public ChartNameHolder SeriesRef { get {return this.plot?.SeriesRef;} set { if(this.plot == null) this.plot = new ChartPlot(); this.plot.SeriesRef = value;} }
        public RefText PlotBrush { get {return this.plot?.Brush;} set { if(this.plot == null) this.plot = new ChartPlot(); this.plot.Brush = value;} }
        public System.Collections.Generic.IReadOnlyList<ChartDataView> Plots { get {return this.plot?.Plots;} set { if(this.plot == null) this.plot = new ChartPlot(); this.plot.Plots = value;} }
        public ChartOptions Legend { get {return this.plot?.Legend;} set { if(this.plot == null) this.plot = new ChartPlot(); this.plot.Legend = value;} }
        public ChartReference PlotAxisSettings { get {return this.plot?.AxisSettings;} set { if(this.plot == null) this.plot = new ChartPlot(); this.plot.AxisSettings = value;} }
    }
}
