/*
 * Presents thirteen properties backed by two objects that are created only when first needed. Nine
 * forward to a ChartOptions2. Four forward to a ChartAxisData under other names: PrimaryMarker to
 * PrimaryAxis, SecondaryMarker to SecondaryAxis, NumberStyle to AxisStyle and Font to TextFormat.
 * Its properties match ChartDataView's, but the first nine go to a ChartOptions2 instead of a
 * ChartData. Getters return null while the matching backing object is missing, and setters create
 * it first, so even assigning null makes it exist.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    internal class ChartOptionsView
    {
        /// <summary>
        /// Null until one of the nine options-side setters runs; nothing in this class clears it
        /// again.
        /// </summary>
        private ChartOptions2 options;
        /// <summary>
        /// Separate from options: writing Font creates only this object and leaves options null.
        /// </summary>
        private ChartAxisData axisData;
        public ChartTextInfo TitleStyle { get {return this.options?.TitleStyle;} set { if(this.options == null) this.options = new ChartOptions2(); this.options.TitleStyle = value;} }
        public IReadOnlyList<ChartBackdropModel> SeriesItems { get {return this.options?.SeriesItems;} set { if(this.options == null) this.options = new ChartOptions2(); this.options.SeriesItems = value;} }
        public ChartOptions Legend { get {return this.options?.Legend;} set { if(this.options == null) this.options = new ChartOptions2(); this.options.Legend = value;} }
        public IReadOnlyList<ChartModel3> AxisItems { get {return this.options?.AxisItems;} set { if(this.options == null) this.options = new ChartOptions2(); this.options.AxisItems = value;} }
        public SeriesModelList PlotRegion { get {return this.options?.PlotRegion;} set { if(this.options == null) this.options = new ChartOptions2(); this.options.PlotRegion = value;} }
        public AxisContainer FormatStyle { get {return this.options?.FormatStyle;} set { if(this.options == null) this.options = new ChartOptions2(); this.options.FormatStyle = value;} }
        public ChartPlotLinks DataLabel { get {return this.options?.DataLabel;} set { if(this.options == null) this.options = new ChartOptions2(); this.options.DataLabel = value;} }
        public RefText Brush { get {return this.options?.Brush;} set { if(this.options == null) this.options = new ChartOptions2(); this.options.Brush = value;} }
        public ExtensionList FrameShape { get {return this.options?.FrameShape;} set { if(this.options == null) this.options = new ChartOptions2(); this.options.FrameShape = value;} }
        /// <summary>
        /// Example: after NumberStyle = s on a new view, PrimaryMarker reads null from the newly
        /// created ChartAxisData, and TitleStyle reads null because options was never created.
        /// </summary>
        public SeriesValues PrimaryMarker { get {return this.axisData?.PrimaryAxis;} set { if(this.axisData == null) this.axisData = new ChartAxisData(); this.axisData.PrimaryAxis = value;} }
        public SeriesValues SecondaryMarker { get {return this.axisData?.SecondaryAxis;} set { if(this.axisData == null) this.axisData = new ChartAxisData(); this.axisData.SecondaryAxis = value;} }
        public AxisHolder NumberStyle { get {return this.axisData?.AxisStyle;} set { if(this.axisData == null) this.axisData = new ChartAxisData(); this.axisData.AxisStyle = value;} }
        public ShapeStyleSet Font { get {return this.axisData?.TextFormat;} set { if(this.axisData == null) this.axisData = new ChartAxisData(); this.axisData.TextFormat = value;} }
    }
}
