/*
 * Presents thirteen properties over two backing objects that are created only when first needed.
 * The first nine forward to a ChartData. The last four forward to a ChartAxisData under other
 * names: PrimaryMarker reads PrimaryAxis, NumberStyle reads AxisStyle and Font reads TextFormat.
 * Getters use null-conditional access, so reading a property before its backing object exists
 * returns null instead of throwing. Each setter creates the backing object if it is missing and
 * then stores the value, so even assigning null makes the object exist.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    internal class ChartDataView
    {
        /// <summary>
        /// Null until the first of the nine ChartData-backed setters runs; nothing in this class
        /// sets it back to null.
        /// </summary>
        private ChartData data;
        /// <summary>
        /// Created separately from data, so either backing object can exist while the other is
        /// still null.
        /// </summary>
        private ChartAxisData axisData;
        public ChartTextInfo TitleStyle { get {return this.data?.TitleStyle;} set { if(this.data == null) this.data = new ChartData(); this.data.TitleStyle = value;} }
        public System.Collections.Generic.IReadOnlyList<ChartBackdropModel> SeriesItems { get {return this.data?.SeriesItems;} set { if(this.data == null) this.data = new ChartData(); this.data.SeriesItems = value;} }
        public ChartOptions Legend { get {return this.data?.Legend;} set { if(this.data == null) this.data = new ChartData(); this.data.Legend = value;} }
        public System.Collections.Generic.IReadOnlyList<ChartModel3> AxisItems { get {return this.data?.AxisItems;} set { if(this.data == null) this.data = new ChartData(); this.data.AxisItems = value;} }
        public SeriesModelList PlotRegion { get {return this.data?.PlotRegion;} set { if(this.data == null) this.data = new ChartData(); this.data.PlotRegion = value;} }
        public AxisContainer FormatStyle { get {return this.data?.FormatStyle;} set { if(this.data == null) this.data = new ChartData(); this.data.FormatStyle = value;} }
        public ChartPlotLinks DataLabel { get {return this.data?.DataLabel;} set { if(this.data == null) this.data = new ChartData(); this.data.DataLabel = value;} }
        public GrapeCity.Documents.Excel.AutoIo.Drawing.RefText Brush { get {return this.data?.Brush;} set { if(this.data == null) this.data = new ChartData(); this.data.Brush = value;} }
        public ExtensionList FrameShape { get {return this.data?.FrameShape;} set { if(this.data == null) this.data = new ChartData(); this.data.FrameShape = value;} }
        /// <summary>
        /// Example: a new view returns null from PrimaryMarker; after SecondaryMarker = x, a
        /// ChartAxisData exists, PrimaryMarker still returns null and SecondaryMarker returns x.
        /// </summary>
        public SeriesValues PrimaryMarker { get {return this.axisData?.PrimaryAxis;} set { if(this.axisData == null) this.axisData = new ChartAxisData(); this.axisData.PrimaryAxis = value;} }
        public SeriesValues SecondaryMarker { get {return this.axisData?.SecondaryAxis;} set { if(this.axisData == null) this.axisData = new ChartAxisData(); this.axisData.SecondaryAxis = value;} }
        public AxisHolder NumberStyle { get {return this.axisData?.AxisStyle;} set { if(this.axisData == null) this.axisData = new ChartAxisData(); this.axisData.AxisStyle = value;} }
        public GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeStyleSet Font { get {return this.axisData?.TextFormat;} set { if(this.axisData == null) this.axisData = new ChartAxisData(); this.axisData.TextFormat = value;} }
    }
}
