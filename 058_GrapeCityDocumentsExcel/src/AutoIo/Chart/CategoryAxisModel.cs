/*
 * Models one category axis as a front over four private holder objects. The shape properties,
 * Frame through Format, forward to a CategoryAxisShapeData. The fourteen properties from Labels
 * through Anchor forward to a ChartStyleSet. Palette and Scheme go to an annotation holder and a
 * note holder. No holder exists until a setter touches it, so a fresh model reads null from every
 * property. Getters use null-conditional access and never allocate, while each setter creates its
 * holder on first use. Holders are private and created per instance, so two axis models never
 * share one.
 */
using GrapeCity.Documents.Excel.AutoIo.Drawing;
using GrapeCity.Documents.Excel.AutoIo;

namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    internal class CategoryAxisModel
    {
        /// <summary>
        /// Created by the first write to any of Frame, Fill, Layout, Position, Alignment, Border or
        /// Format. It stays null if only style properties are set, and those shape getters then
        /// return null.
        /// </summary>
        private CategoryAxisShapeData shapeData;
        /// <summary>
        /// Each style property maps to a differently named slot. For example, Labels maps to Theme,
        /// Title to FooterStyle and Style to Format. This Format slot is separate from the
        /// shape-data Format used by the Format property.
        /// </summary>
        private ChartStyleSet styleSet;
        private ChartAnnotationHolder annotationHolder;
        private ChartNoteHolder noteHolder;

        /// <summary>
        /// The read returns null while no shape data exists. Writing null still allocates the
        /// holder, so later reads return null but the holder remains.
        /// </summary>
        public RefText Frame
        {
            get { return this.shapeData?.Frame; }
            set { if (this.shapeData == null) this.shapeData = new CategoryAxisShapeData(); this.shapeData.Frame = value; }
        }

        public ChartTitleTextHolder Fill
        {
            get { return this.shapeData?.Fill; }
            set { if (this.shapeData == null) this.shapeData = new CategoryAxisShapeData(); this.shapeData.Fill = value; }
        }

        public ChartOutlineHolder Layout
        {
            get { return this.shapeData?.Layout; }
            set { if (this.shapeData == null) this.shapeData = new CategoryAxisShapeData(); this.shapeData.Layout = value; }
        }

        public ChartShadowHolder Position
        {
            get { return this.shapeData?.Position; }
            set { if (this.shapeData == null) this.shapeData = new CategoryAxisShapeData(); this.shapeData.Position = value; }
        }

        /// <summary>
        /// Position and Alignment share the ChartShadowHolder type but sit in separate shape-data
        /// fields, so writing one leaves the other unchanged.
        /// </summary>
        public ChartShadowHolder Alignment
        {
            get { return this.shapeData?.Alignment; }
            set { if (this.shapeData == null) this.shapeData = new CategoryAxisShapeData(); this.shapeData.Alignment = value; }
        }

        public RefText Border
        {
            get { return this.shapeData?.Border; }
            set { if (this.shapeData == null) this.shapeData = new CategoryAxisShapeData(); this.shapeData.Border = value; }
        }

        public ExtensionList Format
        {
            get { return this.shapeData?.Format; }
            set { if (this.shapeData == null) this.shapeData = new CategoryAxisShapeData(); this.shapeData.Format = value; }
        }

        /// <summary>
        /// Labels and Anchor are both SeriesValues but are stored in different slots, Theme and
        /// Extra.
        /// </summary>
        public SeriesValues Labels
        {
            get { return this.styleSet?.Theme; }
            set { if (this.styleSet == null) this.styleSet = new ChartStyleSet(); this.styleSet.Theme = value; }
        }

        public ChartShapeStyle Text
        {
            get { return this.styleSet?.Palette; }
            set { if (this.styleSet == null) this.styleSet = new ChartStyleSet(); this.styleSet.Palette = value; }
        }

        public RefText Outline
        {
            get { return this.styleSet?.Stroke; }
            set { if (this.styleSet == null) this.styleSet = new ChartStyleSet(); this.styleSet.Stroke = value; }
        }

        public ChartSeriesNameHolder Marker
        {
            get { return this.styleSet?.Gradient; }
            set { if (this.styleSet == null) this.styleSet = new ChartStyleSet(); this.styleSet.Gradient = value; }
        }

        /// <summary>
        /// Legend and Title both hold ChartReference values, stored in HeaderStyle and FooterStyle
        /// respectively.
        /// </summary>
        public ChartReference Legend
        {
            get { return this.styleSet?.HeaderStyle; }
            set { if (this.styleSet == null) this.styleSet = new ChartStyleSet(); this.styleSet.HeaderStyle = value; }
        }

        public ChartReference Title
        {
            get { return this.styleSet?.FooterStyle; }
            set { if (this.styleSet == null) this.styleSet = new ChartStyleSet(); this.styleSet.FooterStyle = value; }
        }

        public AxisGroup2 Style
        {
            get { return this.styleSet?.Format; }
            set { if (this.styleSet == null) this.styleSet = new ChartStyleSet(); this.styleSet.Format = value; }
        }

        public TextValue Gridlines
        {
            get { return this.styleSet?.TextStyle; }
            set { if (this.styleSet == null) this.styleSet = new ChartStyleSet(); this.styleSet.TextStyle = value; }
        }

        /// <summary>
        /// Ticks and NumberFormat share the ChartAxisLabel type and map to AxisStyle and
        /// SecondaryAxisStyle.
        /// </summary>
        public ChartAxisLabel Ticks
        {
            get { return this.styleSet?.AxisStyle; }
            set { if (this.styleSet == null) this.styleSet = new ChartStyleSet(); this.styleSet.AxisStyle = value; }
        }

        public ChartAxisLabel NumberFormat
        {
            get { return this.styleSet?.SecondaryAxisStyle; }
            set { if (this.styleSet == null) this.styleSet = new ChartStyleSet(); this.styleSet.SecondaryAxisStyle = value; }
        }

        public ChartFormatCodeHolder Orientation
        {
            get { return this.styleSet?.GridStyle; }
            set { if (this.styleSet == null) this.styleSet = new ChartStyleSet(); this.styleSet.GridStyle = value; }
        }

        public ShapeStyleSet Transform
        {
            get { return this.styleSet?.SymbolStyle; }
            set { if (this.styleSet == null) this.styleSet = new ChartStyleSet(); this.styleSet.SymbolStyle = value; }
        }

        public DocumentStyles Effects
        {
            get { return this.styleSet?.Background; }
            set { if (this.styleSet == null) this.styleSet = new ChartStyleSet(); this.styleSet.Background = value; }
        }

        public SeriesValues Anchor
        {
            get { return this.styleSet?.Extra; }
            set { if (this.styleSet == null) this.styleSet = new ChartStyleSet(); this.styleSet.Extra = value; }
        }

        /// <summary>
        /// Palette is the only property routed to the annotation holder, which is created on its
        /// first write.
        /// </summary>
        public ChartPlotAreaName Palette
        {
            get { return this.annotationHolder?.Annotation; }
            set { if (this.annotationHolder == null) this.annotationHolder = new ChartAnnotationHolder(); this.annotationHolder.Annotation = value; }
        }

        /// <summary>
        /// Scheme is the only property routed to the note holder. Reading it before any write
        /// yields null.
        /// </summary>
        public MarkerHolder Scheme
        {
            get { return this.noteHolder?.Note; }
            set { if (this.noteHolder == null) this.noteHolder = new ChartNoteHolder(); this.noteHolder.Note = value; }
        }

    }
}
