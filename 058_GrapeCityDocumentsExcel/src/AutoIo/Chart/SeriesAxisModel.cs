/*
 * Models one series axis with the same lazy-holder scheme as the other axis models. Its shape data
 * holds only MajorGridlines, MinorGridlines and Format. Fourteen properties forward to a
 * ChartStyleSet with the same property-to-slot mapping as CategoryAxisModel. Palette and Scheme go
 * to an annotation holder and a note holder. Each holder is created by the first setter that needs
 * it. Getters use null-conditional access and never allocate, so an untouched model reads null
 * everywhere.
 */
using GrapeCity.Documents.Excel.AutoIo.Drawing;
using GrapeCity.Documents.Excel.AutoIo;

namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    internal class SeriesAxisModel
    {
        /// <summary>
        /// Created by the first write to MajorGridlines, MinorGridlines or Format. Writing null
        /// still allocates it.
        /// </summary>
        private SeriesAxisShapeData shapeData;
        /// <summary>
        /// Created by the first write to any property from Labels through Anchor. It is private to
        /// this model.
        /// </summary>
        private ChartStyleSet styleSet;
        private ChartAnnotationHolder annotationHolder;
        private ChartNoteHolder noteHolder;

        /// <summary>
        /// MajorGridlines and MinorGridlines share the ChartShadowHolder type but are separate
        /// shape-data fields.
        /// </summary>
        public ChartShadowHolder MajorGridlines
        {
            get { return this.shapeData?.MajorGridlines; }
            set { if (this.shapeData == null) this.shapeData = new SeriesAxisShapeData(); this.shapeData.MajorGridlines = value; }
        }

        public ChartShadowHolder MinorGridlines
        {
            get { return this.shapeData?.MinorGridlines; }
            set { if (this.shapeData == null) this.shapeData = new SeriesAxisShapeData(); this.shapeData.MinorGridlines = value; }
        }

        /// <summary>
        /// Format writes the shape data's ExtensionList. Style, further down, writes the style
        /// set's Format slot instead.
        /// </summary>
        public ExtensionList Format
        {
            get { return this.shapeData?.Format; }
            set { if (this.shapeData == null) this.shapeData = new SeriesAxisShapeData(); this.shapeData.Format = value; }
        }

        /// <summary>
        /// Labels is stored in the Theme slot. Anchor, also SeriesValues, is stored separately in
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
        /// Legend and Title both take ChartReference and map to HeaderStyle and FooterStyle.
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

        /// <summary>
        /// Gridlines is stored in the style set's TextStyle slot and is separate from the Major and
        /// Minor gridline shape fields.
        /// </summary>
        public TextValue Gridlines
        {
            get { return this.styleSet?.TextStyle; }
            set { if (this.styleSet == null) this.styleSet = new ChartStyleSet(); this.styleSet.TextStyle = value; }
        }

        /// <summary>
        /// Ticks and NumberFormat share ChartAxisLabel and map to AxisStyle and SecondaryAxisStyle.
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
        /// Palette is the only value routed to the annotation holder, which is created on its first
        /// write.
        /// </summary>
        public ChartPlotAreaName Palette
        {
            get { return this.annotationHolder?.Annotation; }
            set { if (this.annotationHolder == null) this.annotationHolder = new ChartAnnotationHolder(); this.annotationHolder.Annotation = value; }
        }

        /// <summary>
        /// Scheme is the only value routed to the note holder. Reading it before any write yields
        /// null.
        /// </summary>
        public MarkerHolder Scheme
        {
            get { return this.noteHolder?.Note; }
            set { if (this.noteHolder == null) this.noteHolder = new ChartNoteHolder(); this.noteHolder.Note = value; }
        }

    }
}
