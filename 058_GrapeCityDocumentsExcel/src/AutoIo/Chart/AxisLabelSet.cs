namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    /// <summary>
    /// Flat set of optional chart strings. None is validated or trimmed, and null and empty are
    /// stored as given.
    /// </summary>
    internal class AxisLabelSet
    {
        /// <summary>
        /// The fields are declared together ahead of the properties; each property reads and writes
        /// only its own field.
        /// </summary>
        private string title;

        private string subtitle;

        private string header;

        private string footer;

        /// <summary>
        /// The three axis titles are independent, so a chart without a depth axis simply leaves
        /// ZAxisTitle null.
        /// </summary>
        private string xAxisTitle;

        private string yAxisTitle;

        private string zAxisTitle;

        /// <summary>
        /// The category, value and series labels are free text, with no link to the axis titles
        /// above.
        /// </summary>
        private string categoryLabel;

        private string valueLabel;

        private string seriesLabel;

        private string noteText;

        /// <summary>
        /// Stored as plain text with no length limit enforced here.
        /// </summary>
        private string tooltip;

        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public string Subtitle
        {
            get { return subtitle; }
            set { subtitle = value; }
        }

        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public string Header
        {
            get { return header; }
            set { header = value; }
        }

        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public string Footer
        {
            get { return footer; }
            set { footer = value; }
        }

        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public string XAxisTitle
        {
            get { return xAxisTitle; }
            set { xAxisTitle = value; }
        }

        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public string YAxisTitle
        {
            get { return yAxisTitle; }
            set { yAxisTitle = value; }
        }

        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public string ZAxisTitle
        {
            get { return zAxisTitle; }
            set { zAxisTitle = value; }
        }

        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public string CategoryLabel
        {
            get { return categoryLabel; }
            set { categoryLabel = value; }
        }

        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public string ValueLabel
        {
            get { return valueLabel; }
            set { valueLabel = value; }
        }

        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public string SeriesLabel
        {
            get { return seriesLabel; }
            set { seriesLabel = value; }
        }

        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public string NoteText
        {
            get { return noteText; }
            set { noteText = value; }
        }

        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public string Tooltip
        {
            get { return tooltip; }
            set { tooltip = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AxisLabelSet"/> class.
        /// </summary>
        public AxisLabelSet()
        {
        }
    }
}
