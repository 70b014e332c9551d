using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    /// <summary>
    /// Holds one marker symbol, which may be a number or text as DoubleOrTextValue allows.
    /// </summary>
    internal class MarkerHolder
    {
        private DoubleOrTextValue symbol;
        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public DoubleOrTextValue Symbol
        {
            get { return symbol; }
            set { symbol = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MarkerHolder"/> class.
        /// </summary>
        public MarkerHolder()
        {
        }
    }
}
