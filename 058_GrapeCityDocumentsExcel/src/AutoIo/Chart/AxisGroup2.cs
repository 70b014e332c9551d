using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    /// <summary>
    /// One axis group: its linked series, trend lines and the formats of its axis, grid and ticks.
    /// No property is created on demand, unlike those in SeriesLinkSet.
    /// </summary>
    internal class AxisGroup2
    {
        /// <summary>
        /// Stays null until assigned; reading SeriesLink.SeriesRef first needs a non-null
        /// SeriesLink.
        /// </summary>
        private SeriesLinkSet seriesLink;
        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public SeriesLinkSet SeriesLink
        {
            get { return seriesLink; }
            set { seriesLink = value; }
        }

        private TrendLineGroup trendLineGroup;
        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public TrendLineGroup TrendLineGroup
        {
            get { return trendLineGroup; }
            set { trendLineGroup = value; }
        }

        private RefText axisFormat;
        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public RefText AxisFormat
        {
            get { return axisFormat; }
            set { axisFormat = value; }
        }

        private ShapeStyleSet gridFormat;
        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public ShapeStyleSet GridFormat
        {
            get { return gridFormat; }
            set { gridFormat = value; }
        }

        /// <summary>
        /// Uses the same DocumentStyles type as ChartModel.BorderFormat, so the two can hold the
        /// same instance.
        /// </summary>
        private DocumentStyles tickFormat;
        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public DocumentStyles TickFormat
        {
            get { return tickFormat; }
            set { tickFormat = value; }
        }

        private ExtensionList extensionItems;
        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public ExtensionList ExtensionItems
        {
            get { return extensionItems; }
            set { extensionItems = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AxisGroup2"/> class.
        /// </summary>
        public AxisGroup2()
        {
        }
    }
}
