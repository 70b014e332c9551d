using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    /// <summary>
    /// Wraps one DocumentStyles so that SeriesLinkSet can create it only when a value format is
    /// first set.
    /// </summary>
    internal class ValueFormatHolder
    {
        private DocumentStyles valueFormat;
        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public DocumentStyles ValueFormat
        {
            get { return valueFormat; }
            set { valueFormat = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValueFormatHolder"/> class.
        /// </summary>
        public ValueFormatHolder()
        {
        }
    }
}
