using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    /// <summary>
    /// Wraps one Series, letting SeriesLinkSet hold it lazily and tell "no holder" apart from
    /// "holder with no series".
    /// </summary>
    internal class SeriesHolder
    {
        private Series series;
        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public Series Series
        {
            get { return series; }
            set { series = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SeriesHolder"/> class.
        /// </summary>
        public SeriesHolder()
        {
        }
    }
}
