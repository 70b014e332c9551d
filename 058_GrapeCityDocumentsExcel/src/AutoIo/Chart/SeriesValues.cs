namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    /// <summary>
    /// Holds the series values as one IntegerValue. Null means no values have been assigned.
    /// </summary>
    internal class SeriesValues
    {
        private IntegerValue data;
        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public IntegerValue Data
        {
            get { return data; }
            set { data = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SeriesValues"/> class.
        /// </summary>
        public SeriesValues()
        {
        }
    }
}
