using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    /// <summary>
    /// Groups the values of a series with any per-point overrides and extensions. Each part is
    /// optional.
    /// </summary>
    internal class SeriesDataModel
    {
        private SeriesValues values;

        /// <summary>
        /// Usually only points that differ from the series defaults need an entry, so this may be
        /// null or short.
        /// </summary>
        private DataPointList dataPoints;

        private ExtensionList extensions;

        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public SeriesValues Values
        {
            get { return values; }
            set { values = value; }
        }

        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public DataPointList DataPoints
        {
            get { return dataPoints; }
            set { dataPoints = value; }
        }

        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public ExtensionList Extensions
        {
            get { return extensions; }
            set { extensions = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SeriesDataModel"/> class.
        /// </summary>
        public SeriesDataModel()
        {
        }
    }
}
