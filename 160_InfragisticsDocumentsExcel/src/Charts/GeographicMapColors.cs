using Infragistics.Documents.Excel.Charts;
using System.Drawing;

namespace Infragistics.Documents.Excel.Charts
{
    /// <summary>
    /// Represents the colors of a geographic map chart.
    /// </summary>
    /// <remarks>
    /// <para>The colors provided for the chart determine what colors data points in the mapped geographic region should appear as in the chart.</para>
    /// </remarks>
    ///
    public class GeographicMapColors
    {
        #region Constructors
        /// <summary>
        /// Create a new instance of the GeographicMapColors class.
        /// </summary>
        /// <param name="seriesColor">The series color of the map.</param>
        /// <param name="minimum">The fill color for the minimum value in the range of data points for a series.</param>
        /// <param name="midpoint">The fill color for the midpoint value in the range of data points for a series.</param>
        /// <param name="maximum">The fill color for the maximum value in the range of data points for a series.</param>
        public GeographicMapColors ( GeographicMapSeriesColor seriesColor, WorkbookColorInfo minimum, 
                                     WorkbookColorInfo midpoint, WorkbookColorInfo maximum )
        {
            this.SeriesColor = seriesColor;
            this.Minimum = minimum;
            this.Midpoint = midpoint;
            this.Maximum = maximum;
        }
        #endregion

        #region Properties

        #region Public
        /// <summary>
        /// Gets the fill color for the minimum value in the range of data points for a series.
        /// </summary>
        public WorkbookColorInfo Minimum { get; private set; }

        internal readonly byte[] DEFAULT_MINIMUM = new byte[] { 0xda, 0xe3, 0xf3 };

        internal WorkbookColorInfo MinimumResolved {
            get {
                if ( Minimum != null )
                    return Minimum;

                return new WorkbookColorInfo( Color.FromArgb( 0xff, 
                                                              this.DEFAULT_MINIMUM[ 0 ], 
                                                              this.DEFAULT_MINIMUM[ 1 ], 
                                                              this.DEFAULT_MINIMUM[ 2 ] ) );
            }
        }

        /// <summary>
        /// Gets the fill color for the midpoint value in the range of data points for a series.
        /// </summary>
        public WorkbookColorInfo Midpoint { get; private set; }

        internal readonly byte[] DEFAULT_MIDPOINT = new byte[] { 0xed, 0x7d, 0x31 };

        internal WorkbookColorInfo MidpointResolved {
            get {
                if ( Midpoint != null )
                    return Midpoint;

                return new WorkbookColorInfo( Color.FromArgb( 0xff,
                                                              this.DEFAULT_MIDPOINT[ 0 ],
                                                              this.DEFAULT_MIDPOINT[ 1 ],
                                                              this.DEFAULT_MIDPOINT[ 2 ] ) );
            }
        }

        /// <summary>
        /// Gets the fill color for the maximum value in the range of data points for a series.
        /// </summary>
        public WorkbookColorInfo Maximum { get; private set; }

        internal readonly byte[] DEFAULT_MAXIMUM = new byte[] { 0x2f, 0x55, 0x97 };

        internal WorkbookColorInfo MaximumResolved {
            get {
                if ( Maximum != null )
                    return Maximum;

                return new WorkbookColorInfo( Color.FromArgb( 0xff,
                                                              this.DEFAULT_MAXIMUM[ 0 ],
                                                              this.DEFAULT_MAXIMUM[ 1 ],
                                                              this.DEFAULT_MAXIMUM[ 2 ] ) );
            }
        }

        /// <summary>
        /// Gets the series color of the map.
        /// </summary>
        public GeographicMapSeriesColor SeriesColor { get; private set; }
        #endregion

        #endregion
    }
}
