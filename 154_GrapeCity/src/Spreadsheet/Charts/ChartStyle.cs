using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Defines styles for charts.
    /// </summary>
    public partial class ChartStyle
    {
        private const double WidthRatio = 0.3;
        /// <summary>
        /// Private constant fixed at compile time; every use within this class sees the same value.
        /// </summary>
        private const int DefaultStyleId = 201;

        /// <summary>
        /// Specifies the default gap width in pixels.
        /// </summary>
        internal const int DEFAULT_GAP_WIDTH = 150;

        /// <summary>
        /// Gets the default style for chart.
        /// </summary>
        /// <value>The ChartStyle instance which defines default styles for chart.</value>
        internal static readonly ChartStyle Default = CreateDefaultStyle();

        /// <summary>
        /// Array fields start as null until assigned, so readers of the entries should expect null
        /// as well as an empty array.
        /// </summary>
        private StyleEntry[] styleEntries;

        private MarkerLayout defaultMarker;

        private int defaultStyleCode;
    }
}
