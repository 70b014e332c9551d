using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    using TextRun2 = GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2; // the text holder (Excel.TextRun2 is the rich-text range)
    /// <summary>
    /// One chart series with its shape, data and extensions. All three are optional and start as
    /// null.
    /// </summary>
    internal class Series
    {
        private TextRun2 seriesShape;

        /// <summary>
        /// Values and individual data points live in SeriesDataModel, not here.
        /// </summary>
        private SeriesDataModel seriesData;

        private ExtensionList seriesExtensions;

        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public TextRun2 SeriesShape
        {
            get { return seriesShape; }
            set { seriesShape = value; }
        }

        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public SeriesDataModel SeriesData
        {
            get { return seriesData; }
            set { seriesData = value; }
        }

        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public ExtensionList SeriesExtensions
        {
            get { return seriesExtensions; }
            set { seriesExtensions = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Series"/> class.
        /// </summary>
        public Series()
        {
        }
    }
}
