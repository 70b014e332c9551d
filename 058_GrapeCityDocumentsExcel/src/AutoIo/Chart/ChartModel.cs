using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    /// <summary>
    /// Plain holder for the top-level parts of a chart while it is read or written. Every property
    /// is a bare field with no checks, so any of them may be null until a reader or caller assigns
    /// it.
    /// </summary>
    internal class ChartModel
    {
        /// <summary>
        /// Kept separate from Caption so the title's formatting can be set without any caption
        /// text, and the reverse.
        /// </summary>
        private RefText titleFormat;
        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public RefText TitleFormat
        {
            get { return titleFormat; }
            set { titleFormat = value; }
        }

        private CaptionText caption;
        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public CaptionText Caption
        {
            get { return caption; }
            set { caption = value; }
        }

        /// <summary>
        /// The legend's formatting lives apart from its content in Legend, so either may be present
        /// without the other.
        /// </summary>
        private RefText legendFormat;
        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public RefText LegendFormat
        {
            get { return legendFormat; }
            set { legendFormat = value; }
        }

        private LegendInfo legend;
        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public LegendInfo Legend
        {
            get { return legend; }
            set { legend = value; }
        }

        private AxisLabelSet axisLabels;
        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public AxisLabelSet AxisLabels
        {
            get { return axisLabels; }
            set { axisLabels = value; }
        }

        /// <summary>
        /// Despite the name, the plot area's fill, line, shadow, glow and theme formats are kept
        /// here rather than in PlotArea.
        /// </summary>
        private SeriesFormatSet plotAreaFormats;
        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public SeriesFormatSet PlotAreaFormats
        {
            get { return plotAreaFormats; }
            set { plotAreaFormats = value; }
        }

        private PlotAreaModel plotArea;
        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public PlotAreaModel PlotArea
        {
            get { return plotArea; }
            set { plotArea = value; }
        }

        private ShapeStyleSet dataFormat;
        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public ShapeStyleSet DataFormat
        {
            get { return dataFormat; }
            set { dataFormat = value; }
        }

        private DocumentStyles borderFormat;
        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public DocumentStyles BorderFormat
        {
            get { return borderFormat; }
            set { borderFormat = value; }
        }

        /// <summary>
        /// The three group properties are typed differently, so a value meant for one cannot be
        /// assigned to another.
        /// </summary>
        private ItemModel chartGroups;
        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public ItemModel ChartGroups
        {
            get { return chartGroups; }
            set { chartGroups = value; }
        }

        private ChartStyleSet2 axisGroups;
        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public ChartStyleSet2 AxisGroups
        {
            get { return axisGroups; }
            set { axisGroups = value; }
        }

        private NoteModel seriesGroups;
        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public NoteModel SeriesGroups
        {
            get { return seriesGroups; }
            set { seriesGroups = value; }
        }

        /// <summary>
        /// Null when the chart carries no extensions; nothing here creates an empty list.
        /// </summary>
        private ExtensionList extensionList;
        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public ExtensionList ExtensionList
        {
            get { return extensionList; }
            set { extensionList = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChartModel"/> class.
        /// </summary>
        public ChartModel()
        {
        }
    }
}
