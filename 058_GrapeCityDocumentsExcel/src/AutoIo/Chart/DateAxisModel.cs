/*
 * Models one date axis with the same lazy-holder scheme as the category axis: shape data, a
 * ChartStyleSet, an annotation holder and a note holder. Each holder is created only by a setter.
 * Getters return null until then and never allocate. The shape data here has eight slots with a
 * different layout from the category axis. Properties with the same name can also map to different
 * slots: here Marker reads Stroke and Tick reads Extra. Match each property to its slot by the
 * code, not by its name.
 */
using GrapeCity.Documents.Excel.AutoIo.Drawing;
using GrapeCity.Documents.Excel.AutoIo;

namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    internal class DateAxisModel
    {
        /// <summary>
        /// Created by the first write to Frame, Layout, Position, Alignment, Border, Format, Fill
        /// or Outline. Outline lives here, not in the style set.
        /// </summary>
        private DateAxisShapeData shapeData;
        /// <summary>
        /// Backs fourteen properties, from Labels through Tick. The mapping is shifted from
        /// CategoryAxisModel: for example, Legend reads Gradient and Style reads FooterStyle.
        /// </summary>
        private ChartStyleSet styleSet;
        private ChartAnnotationHolder annotationHolder;
        private ChartNoteHolder noteHolder;

        /// <summary>
        /// Writing null still allocates the shape data. Reads then return null while the holder
        /// remains.
        /// </summary>
        public RefText Frame
        {
            get { return this.shapeData?.Frame; }
            set { if (this.shapeData == null) this.shapeData = new DateAxisShapeData(); this.shapeData.Frame = value; }
        }

        public ChartOutlineHolder Layout
        {
            get { return this.shapeData?.Layout; }
            set { if (this.shapeData == null) this.shapeData = new DateAxisShapeData(); this.shapeData.Layout = value; }
        }

        /// <summary>
        /// Position, Border and Fill share the ChartSubtitleHolder type but are separate shape-data
        /// fields.
        /// </summary>
        public ChartSubtitleHolder Position
        {
            get { return this.shapeData?.Position; }
            set { if (this.shapeData == null) this.shapeData = new DateAxisShapeData(); this.shapeData.Position = value; }
        }

        /// <summary>
        /// Alignment and Format both hold ChartGradientHolder values in separate fields.
        /// </summary>
        public ChartGradientHolder Alignment
        {
            get { return this.shapeData?.Alignment; }
            set { if (this.shapeData == null) this.shapeData = new DateAxisShapeData(); this.shapeData.Alignment = value; }
        }

        public ChartSubtitleHolder Border
        {
            get { return this.shapeData?.Border; }
            set { if (this.shapeData == null) this.shapeData = new DateAxisShapeData(); this.shapeData.Border = value; }
        }

        public ChartGradientHolder Format
        {
            get { return this.shapeData?.Format; }
            set { if (this.shapeData == null) this.shapeData = new DateAxisShapeData(); this.shapeData.Format = value; }
        }

        public ChartSubtitleHolder Fill
        {
            get { return this.shapeData?.Fill; }
            set { if (this.shapeData == null) this.shapeData = new DateAxisShapeData(); this.shapeData.Fill = value; }
        }

        public ExtensionList Outline
        {
            get { return this.shapeData?.Outline; }
            set { if (this.shapeData == null) this.shapeData = new DateAxisShapeData(); this.shapeData.Outline = value; }
        }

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

        /// <summary>
        /// The value is stored in the Stroke slot of the style set.
        /// </summary>
        public RefText Marker
        {
            get { return this.styleSet?.Stroke; }
            set { if (this.styleSet == null) this.styleSet = new ChartStyleSet(); this.styleSet.Stroke = value; }
        }

        public ChartSeriesNameHolder Legend
        {
            get { return this.styleSet?.Gradient; }
            set { if (this.styleSet == null) this.styleSet = new ChartStyleSet(); this.styleSet.Gradient = value; }
        }

        /// <summary>
        /// Title and Style both take ChartReference, stored in HeaderStyle and FooterStyle
        /// respectively.
        /// </summary>
        public ChartReference Title
        {
            get { return this.styleSet?.HeaderStyle; }
            set { if (this.styleSet == null) this.styleSet = new ChartStyleSet(); this.styleSet.HeaderStyle = value; }
        }

        public ChartReference Style
        {
            get { return this.styleSet?.FooterStyle; }
            set { if (this.styleSet == null) this.styleSet = new ChartStyleSet(); this.styleSet.FooterStyle = value; }
        }

        /// <summary>
        /// Gridlines is stored in the style set's Format slot, not in the shape data's Format
        /// field.
        /// </summary>
        public AxisGroup2 Gridlines
        {
            get { return this.styleSet?.Format; }
            set { if (this.styleSet == null) this.styleSet = new ChartStyleSet(); this.styleSet.Format = value; }
        }

        public TextValue Ticks
        {
            get { return this.styleSet?.TextStyle; }
            set { if (this.styleSet == null) this.styleSet = new ChartStyleSet(); this.styleSet.TextStyle = value; }
        }

        public ChartAxisLabel NumberFormat
        {
            get { return this.styleSet?.AxisStyle; }
            set { if (this.styleSet == null) this.styleSet = new ChartStyleSet(); this.styleSet.AxisStyle = value; }
        }

        /// <summary>
        /// NumberFormat and Orientation share ChartAxisLabel and map to AxisStyle and
        /// SecondaryAxisStyle.
        /// </summary>
        public ChartAxisLabel Orientation
        {
            get { return this.styleSet?.SecondaryAxisStyle; }
            set { if (this.styleSet == null) this.styleSet = new ChartStyleSet(); this.styleSet.SecondaryAxisStyle = value; }
        }

        public ChartFormatCodeHolder Transform
        {
            get { return this.styleSet?.GridStyle; }
            set { if (this.styleSet == null) this.styleSet = new ChartStyleSet(); this.styleSet.GridStyle = value; }
        }

        public ShapeStyleSet Effects
        {
            get { return this.styleSet?.SymbolStyle; }
            set { if (this.styleSet == null) this.styleSet = new ChartStyleSet(); this.styleSet.SymbolStyle = value; }
        }

        /// <summary>
        /// Anchor is stored in the style set's Background slot.
        /// </summary>
        public DocumentStyles Anchor
        {
            get { return this.styleSet?.Background; }
            set { if (this.styleSet == null) this.styleSet = new ChartStyleSet(); this.styleSet.Background = value; }
        }

        /// <summary>
        /// Tick is the last style property and is stored in the Extra slot. Labels is also
        /// SeriesValues but is stored separately in Theme.
        /// </summary>
        public SeriesValues Tick
        {
            get { return this.styleSet?.Extra; }
            set { if (this.styleSet == null) this.styleSet = new ChartStyleSet(); this.styleSet.Extra = value; }
        }

        /// <summary>
        /// Palette is the only value kept in the annotation holder, which is created on its first
        /// write.
        /// </summary>
        public ChartPlotAreaName Palette
        {
            get { return this.annotationHolder?.Annotation; }
            set { if (this.annotationHolder == null) this.annotationHolder = new ChartAnnotationHolder(); this.annotationHolder.Annotation = value; }
        }

        /// <summary>
        /// Scheme is the only value kept in the note holder. Reading it before any write returns
        /// null.
        /// </summary>
        public MarkerHolder Scheme
        {
            get { return this.noteHolder?.Note; }
            set { if (this.noteHolder == null) this.noteHolder = new ChartNoteHolder(); this.noteHolder.Note = value; }
        }

    }
}
