/*
 * Flattens a ChartFrameData and a ChartAxisData into ten properties. The first six forward to the
 * frame data, and the last four forward to the axis data under different names. Reading through a
 * missing backing object returns null. Each setter builds its backing object on first use before
 * storing the value, so the two objects appear independently and are never set back to null.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    internal class ChartFrameView
    {
        /// <summary>
        /// Created by whichever of the six frame-side setters runs first, even when the value
        /// assigned is null.
        /// </summary>
        private ChartFrameData frameData;
        private ChartAxisData axisData;
        public ChartTextInfo TitleStyle { get {return this.frameData?.TitleStyle;} set { if(this.frameData == null) this.frameData = new ChartFrameData(); this.frameData.TitleStyle = value;} }
        public System.Collections.Generic.IReadOnlyList<ChartBackdropModel> SeriesItems { get {return this.frameData?.SeriesItems;} set { if(this.frameData == null) this.frameData = new ChartFrameData(); this.frameData.SeriesItems = value;} }
        public ChartOptions Legend { get {return this.frameData?.Legend;} set { if(this.frameData == null) this.frameData = new ChartFrameData(); this.frameData.Legend = value;} }
        public AxisContainer FormatStyle { get {return this.frameData?.FormatStyle;} set { if(this.frameData == null) this.frameData = new ChartFrameData(); this.frameData.FormatStyle = value;} }
        public ChartPlotLinks DataLabel { get {return this.frameData?.DataLabel;} set { if(this.frameData == null) this.frameData = new ChartFrameData(); this.frameData.DataLabel = value;} }
        public ExtensionList FrameShape { get {return this.frameData?.FrameShape;} set { if(this.frameData == null) this.frameData = new ChartFrameData(); this.frameData.FrameShape = value;} }
        /// <summary>
        /// Maps to PrimaryAxis; it shares one ChartAxisData with the three properties below it, and
        /// that object is created on the first axis-side assignment.
        /// </summary>
        public SeriesValues PrimaryMarker { get {return this.axisData?.PrimaryAxis;} set { if(this.axisData == null) this.axisData = new ChartAxisData(); this.axisData.PrimaryAxis = value;} }
        public SeriesValues SecondaryMarker { get {return this.axisData?.SecondaryAxis;} set { if(this.axisData == null) this.axisData = new ChartAxisData(); this.axisData.SecondaryAxis = value;} }
        public AxisHolder NumberStyle { get {return this.axisData?.AxisStyle;} set { if(this.axisData == null) this.axisData = new ChartAxisData(); this.axisData.AxisStyle = value;} }
        public GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeStyleSet Font { get {return this.axisData?.TextFormat;} set { if(this.axisData == null) this.axisData = new ChartAxisData(); this.axisData.TextFormat = value;} }
    }
}
