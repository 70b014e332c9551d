using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    /// <summary>
    /// A trend line with its own extension list, separate from the extensions of the axis group
    /// that holds it.
    /// </summary>
    internal class TrendLineGroup
    {
        private TrendLineSettings trendLine;
        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public TrendLineSettings TrendLine
        {
            get { return trendLine; }
            set { trendLine = value; }
        }

        private ExtensionList extensions;
        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public ExtensionList Extensions
        {
            get { return extensions; }
            set { extensions = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TrendLineGroup"/> class.
        /// </summary>
        public TrendLineGroup()
        {
        }
    }
}
